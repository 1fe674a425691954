// Stand-in for UnityEngine's rendering side, which is not rebuilt: renderers (Renderer, MeshRenderer,
// SpriteRenderer, LineRenderer), Material (its properties kept by name), Shader, Texture, Texture2D,
// Sprite, TextMesh (shows its text to the player's dump), ParticleSystem, QualitySettings, Gizmos
// (editor drawing, never shown in a player), ScreenCapture and TouchScreenKeyboard. They keep the
// state the game sets and reads; art is a named placeholder.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Shader : Object
    {
        static Dictionary<string, int> ids = new Dictionary<string, int>();
        static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        internal static string NameOf(int id)
        {
            foreach (KeyValuePair<string, int> p in ids) if (p.Value == id) return p.Key;
            return "#" + id;
        }
        /// <summary>
        /// An unknown name gives a new empty Shader of that name, kept and returned again for the
        /// same name, while Unity's Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
        }
        protected override Object CloneAsset() { return new Material(this); }

        public Shader shader { get; set; }
        public Color color { get { object c; return properties.TryGetValue("_Color", out c) ? (Color)c : Color.white; } set { properties["_Color"] = value; } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { object t; return properties.TryGetValue(name, out t) ? t as Texture : null; }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST.offset"] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Only the size is kept and no pixel data is made, unlike Unity's Texture2D, which
        /// allocates its pixels.
        /// </summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // pivot reads back exactly as passed, while in Unity the argument is relative to the
            // rect (0 to 1) and Sprite.pivot reports pixels, so (0.5, 0.5) on a 64-pixel rect
            // reads (32, 32) there.
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        Material shared;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return shared; } set { shared = value; } }
        /// <summary>As in Unity, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (shared == null || shared.owner != this)
                {
                    shared = shared != null ? new Material(shared) : new Material(Shader.Find("Standard")) { name = "Default-Material" };
                    shared.name = shared.name.EndsWith(" (Instance)") ? shared.name : shared.name + " (Instance)";
                    shared.owner = this;
                }
                return shared;
            }
            set { shared = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get { return points.Count; }
            set
            {
                while (points.Count > value) points.RemoveAt(points.Count - 1);
                while (points.Count < value) points.Add(Vector3.zero);
            }
        }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        [System.Obsolete] public void SetVertexCount(int count) { positionCount = count; }
        [System.Obsolete] public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class TextMesh : Component, IShowsText
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        string IShowsText.ShownText { get { return text; } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, while in Unity a system that does not loop stops
        /// playing once its duration and particles are over.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
    }

    /// <summary>Editor-only drawing (OnDrawGizmos): a player never shows it.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { Debug.Log("[screen] screenshot " + filename + " (no picture: the renderer is not rebuilt)"); }
    }

    /// <summary>The on-screen keyboard: here it only holds the text the game edits.</summary>
    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }
        public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard { text = text ?? "", active = true }; }
    }
}
