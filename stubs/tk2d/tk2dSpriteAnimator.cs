// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation,
// tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame). Clips play in game time: each frame lasts 1/fps
// seconds, frames flagged with triggerEvent call AnimationEventTriggered as they are reached, and a
// clip that does not loop calls AnimationCompleted when it ends. A clip name the library does not
// hold plays as a clip without frames that lasts one second. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public bool triggerEvent;
    public string eventInfo = "";
    public int eventInt;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Once;

    /// <summary>Length in seconds; a clip without frames lasts one second.</summary>
    internal float Duration { get { return frames.Length > 0 ? frames.Length / Mathf.Max(fps, 0.0001f) : 1f; } }
}

/// <summary>A library of clips (a prefab in 2D Toolkit).</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name) { return clips.FirstOrDefault(c => c != null && c.name == name); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public int DefaultClipId;
    public bool playAutomatically;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip currentClip;
    float clipTime;
    int lastFrame = -1;
    bool playing;
    bool paused;

    void Start()
    {
        if (playAutomatically) Play();
    }

    /// <summary>Plays the current clip, or the default clip if none was played yet.</summary>
    public void Play()
    {
        if (currentClip == null)
        {
            tk2dSpriteAnimationClip[] clips = Library != null ? Library.clips : new tk2dSpriteAnimationClip[0];
            currentClip = DefaultClipId >= 0 && DefaultClipId < clips.Length ? clips[DefaultClipId] : new tk2dSpriteAnimationClip { name = "default" };
        }
        Begin(currentClip);
    }

    /// <summary>Plays the clip of that name from its first frame; the clip already playing goes on.</summary>
    public void Play(string name)
    {
        if (playing && currentClip != null && currentClip.name == name) return;
        tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
        Begin(clip ?? new tk2dSpriteAnimationClip { name = name });
    }

    public void Stop() { playing = false; }

    /// <summary>Holds the clip where it is until Resume; playing another clip keeps it held.</summary>
    public void Pause() { paused = true; }

    public void Resume() { paused = false; }

    void Begin(tk2dSpriteAnimationClip clip)
    {
        currentClip = clip;
        clipTime = 0f;
        lastFrame = -1;
        playing = true;
        FireEvents(0);
    }

    void Update()
    {
        if (!playing || paused || currentClip == null) return;
        tk2dSpriteAnimationClip clip = currentClip;
        clipTime += Time.deltaTime;
        float duration = clip.Duration;
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
        {
            while (clipTime >= duration)
            {
                FireEvents(clip.frames.Length - 1);
                clipTime -= duration;
                lastFrame = -1;
            }
            FireEvents(Mathf.FloorToInt(clipTime * clip.fps));
            return;
        }
        FireEvents(Mathf.Min(Mathf.FloorToInt(clipTime * clip.fps), clip.frames.Length - 1));
        if (clipTime < duration - 1E-4f) return;
        playing = false;
        if (AnimationCompleted != null) AnimationCompleted(this, clip);
    }

    /// <summary>Calls AnimationEventTriggered for each event frame reached up to frame index upTo.</summary>
    void FireEvents(int upTo)
    {
        tk2dSpriteAnimationClip clip = currentClip;
        upTo = Mathf.Min(upTo, clip.frames.Length - 1);
        while (lastFrame < upTo && currentClip == clip && playing)
        {
            lastFrame++;
            tk2dSpriteAnimationFrame frame = clip.frames[lastFrame];
            if (frame != null && frame.triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, lastFrame);
        }
    }
}
