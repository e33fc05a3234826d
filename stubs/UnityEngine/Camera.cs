// Stand-in for Unity's Camera (UnityEngine): a top-down orthographic view of a 1920x1080 screen; not the engine.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public int pixelHeight => Screen.height;

        // The first active object tagged MainCamera that has an enabled Camera.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineHost.objects.ToArray())
                {
                    if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // World units per screen pixel.
        float K => 2f * orthographicSize / Screen.height;

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + (position.x - Screen.width / 2f) * K, c.y + 100f, c.z + (position.y - Screen.height / 2f) * K), Vector3.down);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - c.x) / K, Screen.height / 2f + (position.z - c.z) / K, c.y - position.y);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * K, c.y - position.z, c.z + (position.y - Screen.height / 2f) * K);
        }
    }
}
