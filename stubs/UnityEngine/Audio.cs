// Stand-in for UnityEngine's audio: no sound is made. AudioSource logs what it plays and counts as
// playing for its clip's length of game time; AudioClip is a named placeholder with a length;
// AudioListener keeps the global volume.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }

        /// <summary>A silent clip (Unity's AudioClip.Create), here a named placeholder of the given length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return clip != null && startedAt > float.NegativeInfinity && (loop || Time.time - startedAt < clip.length); } }

        public void Play()
        {
            startedAt = Time.time;
            Debug.Log("[audio] play " + (clip != null ? clip.name : "(no clip)") + " on " + name);
        }
        public void Stop() { startedAt = float.NegativeInfinity; }
    }

    public static class AudioListener
    {
        static float level = 1f;
        public static float volume
        {
            get { return level; }
            set { if (level != value) Debug.Log("[audio] master volume " + value); level = value; }
        }
    }
}
