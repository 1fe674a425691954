using UnityEngine;
using Steamworks;

/// <summary>
/// Keeps the Steam API alive for the whole session. AppEntry calls InitSteam from its Awake; the
/// object survives scene loads, pumps the Steam callbacks every frame and shuts Steam down on quit.
/// </summary>
public class SteamDummy : MonoBehaviour
{
    private static SteamDummy instance;
    // Steam runs once per process, whichever dummy started it.
    private static bool initialized;

    void Awake()
    {
        // Only the first dummy lives on; the boot scene brings a new one every time it is loaded.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Safe to call more than once; Steam is only started the first time.
    /// </summary>
    public void InitSteam()
    {
        if (initialized)
        {
            return;
        }
        initialized = SteamAPI.Init();
        if (!initialized)
        {
            Debug.LogError("SteamAPI.Init failed. Is Steam running?");
        }
    }

    void Update()
    {
        if (initialized && instance == this)
        {
            SteamAPI.RunCallbacks();
        }
    }

    void OnApplicationQuit()
    {
        if (initialized && instance == this)
        {
            SteamAPI.Shutdown();
            initialized = false;
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
