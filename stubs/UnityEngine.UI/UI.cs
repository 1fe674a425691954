// Stand-in for UnityEngine.UI (uGUI): the controls and graphics the game's menus use. Nothing is
// drawn; the controls keep their state and fire their events as in Unity (a value set in code fires
// onValueChanged only when it changes), and the player presses Button and Toggle through IClickable.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour { }

    public class Image : Graphic
    {
        float fill = 1f;
        /// <summary>How much of a filled image shows, 0 to 1.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic, IShowsText
    {
        public string text { get; set; } = "";
        public string ShownText { get { return isActiveAndEnabled ? text : null; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Interactable, and no enabled CanvasGroup above it turns interaction off.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        /// <summary>Whether a click of the player reaches the control; logs why not.</summary>
        protected bool Pressable()
        {
            if (isActiveAndEnabled && IsInteractable()) return true;
            Debug.Log("[ui] " + name + " is not interactable, the click does nothing");
            return false;
        }
    }

    public class Button : Selectable, IClickable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void Click() { if (Pressable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IClickable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        bool on = true;
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }
        public void Click() { if (Pressable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float min, max = 1f, current;
        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        /// <summary>The label showing the chosen option (set up with the dropdown, as in the scene).</summary>
        public Text captionText { get; set; }
        int chosen;
        public int value
        {
            get { return chosen; }
            set
            {
                if (options.Count == 0) return;
                int v = Mathf.Clamp(value, 0, options.Count - 1);
                if (v == chosen) return;
                chosen = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData(t));
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = chosen >= 0 && chosen < options.Count ? options[chosen].text : "";
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }

        /// <summary>Scroll position from 0 to 1 on each axis: 0 is left / bottom, 1 right / top, of
        /// the content part the view cannot show.</summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(Normalized(0), Normalized(1)); }
            set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
        }

        // The content's lower corner in the view's space, and how much of the content is hidden.
        float Hidden(int axis, out float contentMin, out float viewMin)
        {
            RectTransform view = View;
            Rect c = content.rect, v = view.rect;
            Vector3 min = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.x, c.y, 0f)));
            contentMin = axis == 0 ? min.x : min.y;
            viewMin = axis == 0 ? v.x : v.y;
            return axis == 0 ? c.width - v.width : c.height - v.height;
        }

        float Normalized(int axis)
        {
            float contentMin, viewMin;
            float hidden = Hidden(axis, out contentMin, out viewMin);
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(int axis, float value)
        {
            float contentMin, viewMin;
            float hidden = Hidden(axis, out contentMin, out viewMin);
            float shift = viewMin - value * Mathf.Max(hidden, 0f) - contentMin;
            if (Mathf.Abs(shift) < 0.001f) return;
            Vector3 delta = axis == 0 ? new Vector3(shift, 0f, 0f) : new Vector3(0f, shift, 0f);
            content.position += View.TransformVector(delta);
        }
    }
}
