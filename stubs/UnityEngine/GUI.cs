// Stand-in for UnityEngine's immediate-mode GUI (OnGUI): GUI, GUISkin, GUIStyle, Event and EventType.
// Nothing is drawn. EngineLoop runs one OnGUI pass a frame after LateUpdate; during it Event.current is
// the first key pressed this frame (KeyDown), else a mouse press or release, else Repaint. Buttons and
// text fields are fed by the player through GuiFeed: a pressed label makes GUI.Button return true in
// the next pass, typed text is appended to the focused text field and Backspace takes its last
// character away.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name { get; set; } = "";
        public int fontSize { get; set; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }

    public class Event
    {
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public int button { get; set; }
        public Vector2 mousePosition { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type <= EventType.MouseDrag; } }

        /// <summary>The event of the OnGUI pass running now; null outside OnGUI.</summary>
        public static Event current { get; internal set; }

        /// <summary>A KeyDown event for a key name such as "escape", "a" or "f1" (modifier prefixes &amp;^%# are dropped).</summary>
        public static Event KeyboardEvent(string key)
        {
            return new Event { type = EventType.KeyDown, keyCode = Input.KeyOf(key.Length > 1 ? key.TrimStart('&', '^', '%', '#') : key) };
        }

        public override bool Equals(object obj)
        {
            Event e = obj as Event;
            if (e == null || e.type != type) return false;
            if (isKey) return e.keyCode == keyCode;
            if (isMouse) return e.button == button && e.mousePosition == mousePosition;
            return true;
        }
        public override int GetHashCode() { return (int)type * 1000 + (int)keyCode; }
        public override string ToString() { return "Event:" + type + (isKey ? " " + keyCode : ""); }
    }

    public static class GUI
    {
        static int groups;
        static GUISkin defaultSkin;
        static GUISkin current;

        public static GUISkin skin
        {
            get { return current ?? (defaultSkin ?? (defaultSkin = new GUISkin { name = "GameSkin" })); }
            set { current = value; }
        }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void BeginGroup(Rect position) { groups++; }
        public static void EndGroup()
        {
            if (groups == 0) Debug.LogError("GUI Error: You are popping more GUIClips than you are pushing.");
            else groups--;
        }

        public static bool Button(Rect position, string text) { return GuiFeed.Button(text); }
        public static string TextField(Rect position, string text) { return GuiFeed.Field(text, '\0'); }
        public static string PasswordField(Rect position, string password, char maskChar) { return GuiFeed.Field(password, maskChar); }

        internal static void ResetPass() { groups = 0; }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>Stand-in only: what the player presses and types into the OnGUI controls, and what
    /// the last OnGUI pass drew. "gui LABEL" presses the button LABEL in the next pass; a label
    /// "field N" instead focuses the Nth text field drawn (0 is the first). Typed text goes to the
    /// focused field, by default the last field drawn in the last pass.</summary>
    public static class GuiFeed
    {
        static string toPress, pressing;
        static string toType = "";
        static int focus = -1, fieldsDrawn, lastFieldsDrawn;
        static List<string> drawn = new List<string>(), lastDrawn = new List<string>();

        public static void PressButton(string label)
        {
            int n;
            if (label.StartsWith("field ") && int.TryParse(label.Substring(6), out n)) focus = n;
            else toPress = label;
        }

        public static void Type(string text)
        {
            if (focus < 0) focus = lastFieldsDrawn - 1;
            toType += text;
        }

        /// <summary>What the last OnGUI pass drew: "button LABEL" and "field N: TEXT" (passwords masked).</summary>
        public static IReadOnlyList<string> LastPass { get { return lastDrawn; } }

        internal static void BeginPass()
        {
            drawn = new List<string>();
            fieldsDrawn = 0;
            pressing = toPress;
            toPress = null;
            GUI.ResetPass();
            KeyCode key = Input.down.Where(k => k != KeyCode.None && k < KeyCode.Mouse0).DefaultIfEmpty(KeyCode.None).First();
            Event e = new Event { type = EventType.Repaint, mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
            if (key != KeyCode.None) { e.type = EventType.KeyDown; e.keyCode = key; }
            else if (Input.GetMouseButtonDown(0)) e.type = EventType.MouseDown;
            else if (Input.GetMouseButtonUp(0)) e.type = EventType.MouseUp;
            Event.current = e;
        }

        internal static void EndPass()
        {
            if (pressing != null) Debug.LogWarning("[gui] no button '" + pressing + "' in this OnGUI pass");
            pressing = null;
            toType = "";
            lastDrawn = drawn;
            lastFieldsDrawn = fieldsDrawn;
            Event.current = null;
        }

        internal static bool Button(string label)
        {
            drawn.Add("button " + label);
            if (pressing == null || pressing != label) return false;
            pressing = null;
            return true;
        }

        internal static string Field(string text, char mask)
        {
            int index = fieldsDrawn++;
            text = text ?? "";
            if (index == focus && text.Length > 0 && Event.current != null && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Backspace)
                text = text.Substring(0, text.Length - 1);
            if (index == focus && toType.Length > 0)
            {
                text += toType;
                toType = "";
            }
            drawn.Add("field " + index + ": " + (mask != '\0' ? new string(mask, text.Length) : text) + (index == focus ? " (focused)" : ""));
            return text;
        }
    }
}
