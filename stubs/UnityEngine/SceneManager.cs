// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): scenes registered by the player; not the engine.
namespace UnityEngine
{
    /// <summary>
    /// Scene wraps a registered SceneData; each SceneManager call passes its load or unload to
    /// EngineHost.
    /// </summary>
    internal sealed class SceneData
    {
        public readonly int index;
        public readonly string name;
        public SceneData(int index, string name) { this.index = index; this.name = name; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1, unlike Unity, where it rises during the load.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public int buildIndex => data != null ? data.index : -1;
        public string name => data?.name;
    }

    // Loads requested during a frame happen at its end; outside a frame at once.
    public static class SceneManager
    {
        public static int sceneCount => EngineHost.loaded.Count;
        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);

        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestLoad(sceneBuildIndex, null, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => EngineHost.RequestLoad(sceneBuildIndex, null, mode);
        public static void LoadScene(string sceneName) => EngineHost.RequestLoad(-1, sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestLoad(-1, sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => EngineHost.RequestLoad(sceneBuildIndex, null, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.RequestLoad(-1, sceneName, LoadSceneMode.Single);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => EngineHost.RequestUnload(sceneName);
    }
}
