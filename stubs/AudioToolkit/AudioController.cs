// Stand-in for the audio toolkit's AudioController (a component with static calls): there is no sound
// here, so it keeps what plays, category volumes and their state, and logs each play and stop.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    static Dictionary<string, float> playingUntil = new Dictionary<string, float>();
    /// <summary>
    /// Every play counts as lasting two seconds for IsPlaying, whatever the clip, unlike the Audio
    /// Toolkit, which reports the actual playback.
    /// </summary>
    const float ClipLength = 2f;

    public static AudioObject Play(string audioID) { return Play(audioID, Vector3.zero, null); }
    public static AudioObject Play(string audioID, Vector3 worldPosition) { return Play(audioID, worldPosition, null); }
    public static AudioObject Play(string audioID, Transform parentObj) { return Play(audioID, Vector3.zero, parentObj); }
    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj)
    {
        Debug.Log("[audio] play " + audioID);
        playingUntil[audioID] = Time.time + ClipLength;
        return new AudioObject { audioID = audioID };
    }

    public static bool Stop(string audioID)
    {
        Debug.Log("[audio] stop " + audioID);
        return playingUntil.Remove(audioID);
    }

    public static void StopAll()
    {
        Debug.Log("[audio] stop all");
        playingUntil.Clear();
    }

    public static bool IsPlaying(string audioID)
    {
        float until;
        return playingUntil.TryGetValue(audioID, out until) && Time.time < until;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
        Debug.Log("[audio] category " + name + " volume " + volume.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public static float GetCategoryVolume(string name)
    {
        float v;
        return categoryVolumes.TryGetValue(name, out v) ? v : 1f;
    }
}

public class AudioObject
{
    public string audioID;
}
