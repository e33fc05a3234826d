// Stand-in for Unity's immediate-mode GUI (UnityEngine: GUI, GUIUtility, Gizmos): draws nothing; not the engine.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        // True in the frame after the player clicked the button with this label (EngineHost.GuiClick).
        public static bool Button(Rect position, string text)
        {
            EngineHost.GuiButtons.Add(text);
            return text != null && text == EngineHost.GuiClick;
        }

        public static void Label(Rect position, string text) { }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
