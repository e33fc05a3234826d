// Stand-in for Unity Analytics (UnityEngine.Analytics): accepts the level events and sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void LevelStart(string levelName, Dictionary<string, object> eventData) { }
        public static void LevelComplete(string levelName, Dictionary<string, object> eventData) { }
        public static void LevelFail(string levelName, Dictionary<string, object> eventData) { }
        public static void LevelQuit(string levelName, Dictionary<string, object> eventData) { }
    }
}
