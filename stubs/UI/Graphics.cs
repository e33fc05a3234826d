// Stand-in for Unity UI's Graphic, Text and Image (UnityEngine.UI); nothing is drawn, the values are kept.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        private float fill = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}
