// Stand-in for Unity's Time (UnityEngine): a fixed frame step times timeScale, no wall clock; not the engine.
namespace UnityEngine
{
    /// <summary>
    /// Advance adds one EngineHost.FrameTime step per frame, scaled by timeScale except for the
    /// unscaled delta and real time; Reset restores the start state.
    /// </summary>
    public static class Time
    {
        internal static double now, real, sinceLoad;
        internal static int frames;
        static float scale = 1f, delta = EngineHost.FrameTime, unscaledDelta = EngineHost.FrameTime;

        public static float time => (float)now;
        public static float deltaTime => delta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float timeSinceLevelLoad => (float)sinceLoad;
        public static int frameCount => frames;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            unscaledDelta = EngineHost.FrameTime;
            delta = EngineHost.FrameTime * scale;
            now += delta;
            real += unscaledDelta;
            sinceLoad += delta;
            frames++;
        }

        internal static void Reset()
        {
            now = real = sinceLoad = 0;
            frames = 0;
            scale = 1f;
            delta = unscaledDelta = EngineHost.FrameTime;
        }
    }
}
