// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): UI hit tests on RectTransform rects; not the engine.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    // Not a scene object: one lazily made instance, renewed by EngineHost.Reset.
    public class EventSystem
    {
        static EventSystem instance;

        public static EventSystem current
        {
            get { return instance ?? (instance = new EventSystem()); }
            internal set { instance = value; }
        }

        public int pixelDragThreshold = 10;

        // Active objects whose RectTransform (non-zero sizeDelta, centred on its position) holds the point; last created first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<GameObject> all = EngineHost.objects;
            for (int i = all.Count - 1; i >= 0; i--)
            {
                GameObject g = all[i];
                if (g.activeInHierarchy && g.transform is RectTransform rt && rt.ScreenContains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = g });
            }
        }

        public bool IsPointerOverGameObject()
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
