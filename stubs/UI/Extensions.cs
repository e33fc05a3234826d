// Stand-in for the UI Extensions add-on (UnityEngine.UI.Extensions: ScrollSnap, TextPic); no layout, no links drawn.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        public Button prevButton;
        public Button nextButton;

        public int CurrentScreen { get; private set; }

        public void NextScreen()
        {
            CurrentScreen++;
        }
    }

    // A Text whose inline links raise onHrefClick with the link name.
    public class TextPic : Text
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();
    }
}
