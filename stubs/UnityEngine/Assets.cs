// Stand-in for Unity's asset types and Resources (UnityEngine): blank placeholders with a name; not the engine.
using System;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect textureRect { get; set; }
        public Vector4 border { get; set; }
        public Texture2D texture { get; set; }
    }

    public class Texture2D : Object
    {
        public Color GetPixel(int x, int y) => Color.white;
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // TextAssets come from <app dir>/Resources/<path>.txt; anything else, or a missing file, is null.
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }
}
