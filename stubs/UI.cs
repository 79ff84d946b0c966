// Stand-in for Unity's UI Button and TextMeshPro's text.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Has no interactable state, unlike Unity's Button.
    /// </summary>
    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action listeners;

            public void AddListener(Action call) => listeners += call;

            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}
