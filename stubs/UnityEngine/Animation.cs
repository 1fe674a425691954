// Stand-in for UnityEngine's Animator and legacy Animation components: no pose is computed (no
// renderer here); they keep which state or clip plays, for how long in game time, and log a change
// of what plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        public bool legacy = true;
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public AnimationClip clip;
        public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float normalized;
        public bool IsName(string name) { return stateName == name || (stateName != null && stateName.EndsWith("." + name)); }
        public float normalizedTime { get { return normalized; } }
        /// <summary>
        /// Always 1 here, unlike Unity, which gives the state's length in seconds.
        /// </summary>
        public float length { get { return 1f; } }
        public int shortNameHash { get { return stateName == null ? 0 : stateName.GetHashCode(); } }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        string state;
        float stateStart;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (state != stateName) Debug.Log("[anim] " + name + " plays " + stateName);
            state = stateName;
            stateStart = Time.time - normalizedTime;
        }
        /// <summary>
        /// Switches at once with no blend and ignores duration, unlike Unity, which fades between
        /// the states over it.
        /// </summary>
        public void CrossFade(string stateName, float duration) { Play(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = state, normalized = (Time.time - stateStart) * speed };
        }
        public void SetLayerWeight(int layerIndex, float weight) { }
        /// <summary>Moves the current state on by deltaTime seconds.</summary>
        public void Update(float deltaTime) { stateStart -= deltaTime; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
    }

    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState playing;
        float playStart;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // Any name gets a new state here, even with no clip behind it, unlike Unity, whose
                // indexer gives null for an unknown name; Play therefore always returns true.
                if (!states.TryGetValue(name, out s))
                {
                    s = new AnimationState { name = name };
                    if (clip != null && clip.name == name) { s.clip = clip; s.length = clip.length; }
                    states[name] = s;
                }
                return s;
            }
        }
        public System.Collections.IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
        public void AddClip(AnimationClip c, string newName) { this[newName].clip = c; this[newName].length = c.length; }
        public int GetClipCount() { return states.Count; }

        public bool Play() { return clip != null ? Play(clip.name) : false; }
        public bool Play(string animation)
        {
            Debug.Log("[anim] " + name + " plays " + animation);
            playing = this[animation];
            playing.enabled = true;
            playing.time = 0f;
            playStart = Time.time;
            return true;
        }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { if (playing != null) playing.enabled = false; playing = null; }
        public void Stop(string name) { if (playing != null && playing.name == name) Stop(); }
        public void Rewind() { playStart = Time.time; }
        public void Sample() { }
        /// <summary>
        /// Turns false after one clip length even when the wrap mode loops, unlike Unity, where a
        /// looping clip keeps playing.
        /// </summary>
        public bool isPlaying { get { return playing != null && (Time.time - playStart) * playing.speed < playing.length; } }
        public bool IsPlaying(string name) { return isPlaying && playing.name == name; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
