// Stand-in only (not a Unity API): how the player feeds Input. What is fed now shows from the next
// frame on: a pressed key is down for one frame and released on the frame after.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class InputFeed
    {
        static List<KeyCode> toPress = new List<KeyCode>();
        static List<KeyCode> toRelease = new List<KeyCode>();
        static List<KeyCode> releaseAfter = new List<KeyCode>();
        static string toType = "";

        public static KeyCode ParseKey(string name) { return Input.KeyOf(name); }

        /// <summary>Down on the next frame, up on the one after.</summary>
        public static void Press(KeyCode key) { toPress.Add(key); releaseAfter.Add(key); }
        public static void Hold(KeyCode key) { toPress.Add(key); }
        public static void Release(KeyCode key) { toRelease.Add(key); }
        public static void SetAxis(string name, float value) { if (value == 0f) Input.axes.Remove(name); else Input.axes[name] = value; }
        public static void MoveMouse(float x, float y) { Input.mouse = new Vector3(x, y, 0f); }
        public static void Type(string text) { toType += text; }

        /// <summary>Called at the start of each frame by the frame loop.</summary>
        internal static void Apply()
        {
            Input.down.Clear();
            Input.up.Clear();
            Input.typed = toType;
            toType = "";
            foreach (KeyCode k in toRelease)
                if (Input.held.Remove(k)) Input.up.Add(k);
            toRelease.Clear();
            foreach (KeyCode k in toPress)
                if (Input.held.Add(k)) Input.down.Add(k);
            toPress.Clear();
            toRelease.AddRange(releaseAfter);
            releaseAfter.Clear();
        }

        internal static void EndFrame() { Input.lastMouse = Input.mouse; }
    }
}
