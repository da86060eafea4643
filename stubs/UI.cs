// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events) and TextMeshPro: the components that
// the scripts set, with Unity's event rules (a Toggle fires only when its value changes).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> calls = new List<Action>();

        public void AddListener(Action call) => calls.Add(call);

        public void Invoke() => calls.ToList().ForEach(c => c());
    }

    public class UnityEvent<T>
    {
        private readonly List<Action<T>> calls = new List<Action<T>>();

        public void AddListener(Action<T> call) => calls.Add(call);

        public void Invoke(T value) => calls.ToList().ForEach(c => c(value));
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        internal override Component Clone()
        {
            var clone = (Button)base.Clone();
            clone.onClick = new UnityEvent();
            return clone;
        }
    }

    // The toggles of a group are the children of its object; one of them is on.
    public class ToggleGroup : Component { }

    public class Toggle : Component
    {
        private bool on;
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && group != null)
                {
                    foreach (Transform t in group.transform)
                        if (t != transform) t.GetComponent<Toggle>().isOn = false;
                }
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
