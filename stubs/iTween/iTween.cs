// Stand-in for iTween: ScaleTo, PunchScale, ShakePosition, ColorTo and Hash. As in iTween, each call
// adds an iTween component to the target that runs the tween in its Update, in game time, and
// removes itself when done; when it starts it stops the earlier tween of the same kind on that
// object. Hash keys read: "scale" / "x" / "y" / "z", "time", "delay", "easetype".
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these easing curves exist here, while iTween also has quart, quint, spring, bounce,
    /// back, elastic and punch curves. A name among those, given as a string, makes Enum.Parse in
    /// Launch throw.
    /// </summary>
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear
    }

    enum Kind { Scale, PunchScale, ShakePosition, Color }

    /// <summary>
    /// Shakes draw from one generator with a fixed seed, so they repeat from run to run, unlike
    /// iTween, which uses UnityEngine.Random.
    /// </summary>
    static System.Random shakeRandom = new System.Random(7);

    Kind kind;
    Vector3 amount;
    Color toColor;
    float time = 1f, delay, elapsed;
    EaseType easeType = EaseType.easeOutExpo;
    bool running;
    Vector3 fromVector;
    Renderer[] renderers;
    Color[] fromColors;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            // An odd count logs the error and returns an empty table in this stub, whereas
            // iTween's Hash returns null.
            return table;
        }
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    /// <summary>Scales to "scale", or to the given "x" / "y" / "z" with the other axes kept.</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 to = args["scale"] is Vector3 s ? s : target.transform.localScale;
        if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
        Launch(target, Kind.Scale, args).amount = to;
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.PunchScale, Hash("time", time)).amount = amount;
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.ShakePosition, Hash("time", time)).amount = amount;
    }

    /// <summary>Tints the material colour of the target's renderers and those of its children.</summary>
    public static void ColorTo(GameObject target, Color color, float time)
    {
        Launch(target, Kind.Color, Hash("time", time)).toColor = color;
    }

    static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        if (args.ContainsKey("time")) tween.time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        // Other iTween keys such as "oncomplete", "looptype" or "islocal" are not read here, so no
        // completion message is sent and no tween loops.
        object ease = args["easetype"];
        if (ease is EaseType e) tween.easeType = e;
        else if (ease is string name) tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), name, true);
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!running) Begin();
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        Apply(t);
        if (t >= 1f) Destroy(this);
    }

    void Begin()
    {
        running = true;
        elapsed = delay;
        foreach (iTween other in GetComponents<iTween>().Where(o => o != this && o.running && o.kind == kind)) Destroy(other);
        Transform tr = transform;
        fromVector = kind == Kind.ShakePosition ? tr.position : tr.localScale;
        if (kind == Kind.Color)
        {
            renderers = GetComponentsInChildren<Renderer>();
            fromColors = renderers.Select(r => r.material.color).ToArray();
        }
    }

    void Apply(float t)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Scale:
                tr.localScale = Vector3.LerpUnclamped(fromVector, amount, Ease(easeType, t));
                break;
            case Kind.PunchScale:
                // A kick out to the full amount that swings back and dies away.
                tr.localScale = fromVector + amount * (t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 3f) * (1f - t));
                break;
            case Kind.ShakePosition:
                float left = t >= 1f ? 0f : 1f - t;
                tr.position = fromVector + new Vector3(Jitter(amount.x), Jitter(amount.y), Jitter(amount.z)) * left;
                break;
            case Kind.Color:
                float k = Ease(easeType, t);
                for (int i = 0; i < renderers.Length; i++)
                    if (renderers[i]) renderers[i].material.color = Color.Lerp(fromColors[i], toColor, k);
                break;
        }
    }

    static float Jitter(float range) { return ((float)shakeRandom.NextDouble() * 2f - 1f) * range; }

    static float Ease(EaseType type, float t)
    {
        float u = 1f - t;
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - u * u;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - u * u * u;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : 1f - Mathf.Pow(2f, 10f - 20f * t) / 2f;
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - u * u);
            case EaseType.easeInOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (1f + Mathf.Sqrt(1f - 4f * u * u)) / 2f;
            default: return t;
        }
    }
}
