// Stand-in for UnityEngine.Playables (PlayableDirector, PlayableAsset): a timeline is not evaluated,
// but it runs: a PlayableDirector logs "[timeline] play NAME", advances its time with game time up to
// its asset's duration (DefaultLength without an asset) and then holds, loops or stops as its
// extrapolationMode says. playOnAwake starts it on its first frame. Timeline assets are named
// placeholders made with StandIn.MediaAssets.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public class PlayableAsset : Object
    {
        internal double length;
        public virtual double duration { get { return length; } }
    }

    public class PlayableDirector : Behaviour, IFrameTick
    {
        /// <summary>Stand-in: how long a director runs that has no asset.</summary>
        internal const double DefaultLength = 10.0;
        bool awoken;

        public PlayableAsset playableAsset { get; set; }
        public bool playOnAwake { get; set; } = true;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public PlayState state { get; private set; }
        public double time { get; set; }
        public double duration { get { return playableAsset != null ? playableAsset.duration : DefaultLength; } }
        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        string Source { get { return playableAsset != null ? playableAsset.name : name; } }

        public void Play()
        {
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
            Debug.Log("[timeline] play " + Source + " (" + duration.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " s)");
            played?.Invoke(this);
        }
        public void Pause()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            paused?.Invoke(this);
        }
        public void Resume() { Play(); }
        public void Stop()
        {
            bool was = state == PlayState.Playing;
            state = PlayState.Paused;
            time = 0;
            if (!was) return;
            Debug.Log("[timeline] stop " + Source);
            stopped?.Invoke(this);
        }

        void IFrameTick.Tick()
        {
            if (!awoken)
            {
                awoken = true;
                if (playOnAwake) Play();
            }
            if (state != PlayState.Playing || time >= duration) return;
            time = Math.Min(time + Time.deltaTime, duration);
            if (time < duration - 1E-6) return;
            Debug.Log("[timeline] end " + Source);
            if (extrapolationMode == DirectorWrapMode.Loop) time = 0;
            else if (extrapolationMode == DirectorWrapMode.None) Stop();
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>Stand-in only: the placeholder media a scene stand-in hands to its objects.</summary>
    public static class MediaAssets
    {
        public static Video.VideoClip Video(string name, double seconds) { return new Video.VideoClip { name = name, length = seconds }; }
        public static Playables.PlayableAsset Timeline(string name, double seconds) { return new Playables.PlayableAsset { name = name, length = seconds }; }
    }
}
