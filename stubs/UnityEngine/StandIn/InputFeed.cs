// Stand-in only (not a Unity API): how the player feeds Input. What is fed now shows from the next
// frame on: a pressed key is down for one frame and released on the frame after.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class InputFeed
    {
        static List<KeyCode> toPress = new List<KeyCode>();
        static List<KeyCode> toRelease = new List<KeyCode>();
        static List<KeyCode> releaseAfter = new List<KeyCode>();
        static string toType = "";
        static List<Vector2> fingers = new List<Vector2>();

        public static KeyCode ParseKey(string name) { return Input.KeyOf(name); }

        /// <summary>Down on the next frame, up on the one after.</summary>
        public static void Press(KeyCode key) { toPress.Add(key); releaseAfter.Add(key); }
        public static void Hold(KeyCode key) { toPress.Add(key); }
        public static void Release(KeyCode key) { toRelease.Add(key); }
        public static void SetAxis(string name, float value) { if (value == 0f) Input.axes.Remove(name); else Input.axes[name] = value; }
        public static void MoveMouse(float x, float y) { Input.mouse = new Vector3(x, y, 0f); }
        public static void Type(string text) { toType += text; }
        /// <summary>The fingers on the screen from the next frame on, by index (fewer than before lifts the
        /// last ones, none lifts all).</summary>
        public static void SetTouches(params Vector2[] positions) { fingers = new List<Vector2>(positions); }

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
            ApplyTouches();
        }

        // As in Unity: a finger is Began on its first frame, then Moved or Stationary with its move since
        // the last frame; a lifted finger stays one more frame as Ended, then is gone.
        static void ApplyTouches()
        {
            List<Touch> last = Input.touchList.Where(t => t.phase != TouchPhase.Ended).ToList();
            List<Touch> now = new List<Touch>();
            for (int i = 0; i < System.Math.Max(fingers.Count, last.Count); i++)
            {
                if (i >= fingers.Count) { Touch lifted = last[i]; lifted.deltaPosition = Vector2.zero; lifted.phase = TouchPhase.Ended; now.Add(lifted); continue; }
                Vector2 delta = i < last.Count ? fingers[i] - last[i].position : Vector2.zero;
                TouchPhase phase = i >= last.Count ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                now.Add(new Touch { fingerId = i, position = fingers[i], deltaPosition = delta, deltaTime = Time.deltaTime, phase = phase });
            }
            Input.touchList = now;
        }

        internal static void EndFrame() { Input.lastMouse = Input.mouse; }
    }
}
