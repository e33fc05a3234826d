// Stand-in for Unity's Animator (UnityEngine): records triggers and played states, runs no clips; not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public class Animator : Behaviour
    {
        const int Keep = 200;

        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorCullingMode cullingMode;
        // For tests: the triggers set and the state hashes played, oldest first (last 200 kept).
        public readonly List<string> Triggers = new List<string>();
        public readonly List<int> PlayedStates = new List<int>();

        public bool isInitialized => true;

        public void SetTrigger(string name) => Record(Triggers, name);
        public void Play(int stateNameHash) => Record(PlayedStates, stateNameHash);

        static void Record<T>(List<T> list, T item)
        {
            if (list.Count >= Keep) list.RemoveAt(0);
            list.Add(item);
        }

        // FNV-1a: stable across runs.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }
    }

    public class RuntimeAnimatorController : Object { }
}
