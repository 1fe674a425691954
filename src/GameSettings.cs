using System;

/// <summary>
/// Display and audio settings, written with JsonUtility to gamesettings.json. The defaults are what
/// a first start without a settings file uses.
/// </summary>
[Serializable]
public class GameSettings
{
    public int resolutionIndex = 0;
    // Volumes are percentages from 0 to 100; they are divided by 100 for the audio categories.
    public float musicVolume = 80f;
    public float fxVolume = 80f;
    public bool soundOn = true;
    // Used as QualitySettings.masterTextureLimit: 0 is full-size textures, each step halves them.
    public int textureQuality = 0;
    public bool fullscreen = true;
    public bool vSync = true;
}
