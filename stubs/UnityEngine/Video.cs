// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip): no picture. A VideoPlayer logs
// "[video] play NAME" and plays for its clip's length of game time (DefaultLength without a clip),
// then raises loopPointReached and stops, or starts over when looping. playOnAwake starts it on its
// first frame. Clips are named placeholders made with StandIn.MediaAssets.
using UnityEngine.StandIn;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; internal set; }
    }

    public sealed class VideoPlayer : Behaviour, IFrameTick
    {
        public delegate void EventHandler(VideoPlayer source);

        /// <summary>Stand-in: how long a video plays that has no clip (a URL source).</summary>
        internal const double DefaultLength = 10.0;
        bool awoken;

        public VideoClip clip { get; set; }
        public string url { get; set; } = "";
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        public double length { get { return clip != null ? clip.length : DefaultLength; } }
        public event EventHandler loopPointReached;
        public event EventHandler started;

        string Source { get { return clip != null ? clip.name : url; } }

        public void Play()
        {
            if (isPlaying) return;
            isPlaying = true;
            Debug.Log("[video] play " + Source + " (" + length.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " s)");
            started?.Invoke(this);
        }
        public void Pause() { isPlaying = false; }
        public void Stop()
        {
            if (isPlaying) Debug.Log("[video] stop " + Source);
            isPlaying = false;
            time = 0;
        }

        void IFrameTick.Tick()
        {
            if (!awoken)
            {
                awoken = true;
                if (playOnAwake) Play();
            }
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < length - 1E-6) return;
            Debug.Log("[video] end " + Source);
            if (isLooping) time = 0;
            else { isPlaying = false; time = 0; }
            loopPointReached?.Invoke(this);
        }
    }
}
