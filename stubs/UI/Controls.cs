// Stand-in for Unity UI's controls (UnityEngine.UI: Selectable, Button, Slider, ScrollRect, InputField); the player presses buttons by invoking onClick.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        // The Image on the same object (the button's target graphic in a scene).
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
