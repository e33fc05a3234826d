// Stand-in for Unity's Input (UnityEngine): the pointer and keys set by the player through EngineHost; not the engine.
using System;

namespace UnityEngine
{
    public static class Input
    {
        static bool held, wasHeld;
        static Vector3 lastMouse, mouseDelta;

        internal static void Advance()
        {
            wasHeld = held;
            held = EngineHost.MouseHeld;
            // As a touch does, the pointer moves only while it is held; a press starts where it lands.
            mouseDelta = held && wasHeld ? EngineHost.MousePosition - lastMouse : Vector3.zero;
            lastMouse = EngineHost.MousePosition;
        }

        internal static void Reset() => held = wasHeld = false;

        /// "Mouse X" and "Mouse Y": the pointer's movement since the last frame, in pixels.
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseDelta.x : axisName == "Mouse Y" ? mouseDelta.y : 0f;

        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKey(string name) => EngineHost.KeysHeld.Contains(name);
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
