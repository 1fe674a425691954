// Stand-in for UnityEngine.Input, KeyCode and Touch: the state of keys, mouse, axes and buttons, fed
// frame by frame by the player through InputFeed (stand-in only). Buttons and axes follow Unity's
// default input settings (Fire1 = left mouse or left Ctrl, Submit = Return, Cancel = Escape, Jump =
// Space, Horizontal/Vertical = arrows or WASD); the game's own buttons are listed below.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod,
        KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Exclaim = 33, DoubleQuote, Hash, Dollar, Percent, Ampersand, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
        Colon = 58, Semicolon, Less, Equals, Greater, Question, At,
        LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print, SysReq, Break, Menu,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static List<Touch> touchList = new List<Touch>();
        internal static Vector3 mouse = new Vector3(960, 540, 0);
        internal static Vector3 lastMouse = new Vector3(960, 540, 0);
        internal static string typed = "";

        // Positive and negative keys of each button and axis.
        static Dictionary<string, KeyCode[][]> buttons = new Dictionary<string, KeyCode[][]>
        {
            { "Fire1", new[] { new[] { KeyCode.Mouse0, KeyCode.LeftControl }, new KeyCode[0] } },
            { "Fire2", new[] { new[] { KeyCode.Mouse1, KeyCode.LeftAlt }, new KeyCode[0] } },
            { "Fire3", new[] { new[] { KeyCode.Mouse2, KeyCode.LeftShift }, new KeyCode[0] } },
            { "Jump", new[] { new[] { KeyCode.Space }, new KeyCode[0] } },
            { "Submit", new[] { new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 }, new KeyCode[0] } },
            { "Cancel", new[] { new[] { KeyCode.Escape, KeyCode.JoystickButton1 }, new KeyCode[0] } },
            { "Horizontal", new[] { new[] { KeyCode.RightArrow, KeyCode.D }, new[] { KeyCode.LeftArrow, KeyCode.A } } },
            { "Vertical", new[] { new[] { KeyCode.UpArrow, KeyCode.W }, new[] { KeyCode.DownArrow, KeyCode.S } } },
            // The game's own entries of the input settings.
            { "RotateLeft", new[] { new[] { KeyCode.Q }, new KeyCode[0] } },
            { "RotateRight", new[] { new[] { KeyCode.E }, new KeyCode[0] } },
            { "Zoom", new[] { new[] { KeyCode.Z }, new KeyCode[0] } },
            { "ZoomIn", new[] { new[] { KeyCode.R }, new KeyCode[0] } },
            { "ZoomOut", new[] { new[] { KeyCode.F }, new KeyCode[0] } },
            { "Switch", new[] { new[] { KeyCode.Tab }, new KeyCode[0] } },
            { "Undo", new[] { new[] { KeyCode.U }, new KeyCode[0] } },
        };

        static KeyCode[] Keys(string name, int side)
        {
            KeyCode[][] k;
            if (!buttons.TryGetValue(name, out k)) return null;
            return k[side];
        }

        static ArgumentException NoAxis(string name) { return new ArgumentException("Input Button " + name + " is not setup.\n To change the input settings use: Edit -> Settings -> Input"); }

        public static bool GetButton(string buttonName)
        {
            KeyCode[] k = Keys(buttonName, 0);
            float v;
            if (axes.TryGetValue(buttonName, out v) && v != 0f) return true;
            if (k == null) throw NoAxis(buttonName);
            return k.Any(held.Contains);
        }
        public static bool GetButtonDown(string buttonName)
        {
            KeyCode[] k = Keys(buttonName, 0);
            // A name found only among the fed axis values returns false here instead of throwing,
            // and so does GetButtonUp below. Unity throws an ArgumentException for any button that
            // is not in the input settings.
            if (k == null) { if (axes.ContainsKey(buttonName)) return false; throw NoAxis(buttonName); }
            return k.Any(down.Contains);
        }
        public static bool GetButtonUp(string buttonName)
        {
            KeyCode[] k = Keys(buttonName, 0);
            if (k == null) { if (axes.ContainsKey(buttonName)) return false; throw NoAxis(buttonName); }
            return k.Any(up.Contains);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            if (axes.TryGetValue(axisName, out v)) return v;
            if (axisName == "Mouse X") return (mouse.x - lastMouse.x) * 0.1f;
            if (axisName == "Mouse Y") return (mouse.y - lastMouse.y) * 0.1f;
            if (axisName == "Mouse ScrollWheel") return 0f;
            KeyCode[] plus = Keys(axisName, 0);
            if (plus == null)
            {
                // An unknown axis whose name starts with "Cam" or ends with "2" reads as 0 here.
                // Unity throws an ArgumentException for every axis that is not in the input
                // settings.
                if (axisName.StartsWith("Cam") || axisName.EndsWith("2")) return 0f; // pad axes
                throw NoAxis(axisName);
            }
            return (plus.Any(held.Contains) ? 1f : 0f) - (Keys(axisName, 1).Any(held.Contains) ? 1f : 0f);
        }
        /// <summary>
        /// GetAxis gives -1, 0 or 1 at once from the held keys, so here it matches GetAxisRaw. In
        /// Unity, GetAxis on keyboard axes moves toward that value over several frames, while
        /// GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyOf(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyOf(name)); }
        internal static KeyCode KeyOf(string name)
        {
            KeyCode k;
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            string n = name.Replace(" ", "");
            if (n == "enter") return KeyCode.Return;
            if (Enum.TryParse(n, true, out k)) return k;
            if (Enum.TryParse(n + "Arrow", true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { float v; axes.TryGetValue("Mouse ScrollWheel", out v); return new Vector2(0, v * 10f); } }
        /// <summary>
        /// Always true in this stub. Unity reports whether a mouse device is detected.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static string inputString { get { return typed; } }

        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// Always false in this stub, even though touches can be fed through touchList. Unity
        /// reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
    }
}
