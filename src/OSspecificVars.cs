/*
 * Maps the Steam client's current game language to a key for the localisation table, and builds
 * per-user save paths under Unity's persistent data folder keyed by the Steam ID. GetLanguage
 * first replaces the static language list with the comma-separated list Steam reports. It converts
 * the current language only if it appears in that list, and falls back to English otherwise.
 */
using UnityEngine;
using Steamworks;


public class OSspecificVars : MonoBehaviour {

    private static string[] defSupportedLanguages = new string[] { "English", "German", "Portuguese",
                                                                    "Italian" , "Spanish","French",
                                                                    "Japanese","Korean","Chinese","Russian"};

    public static string GetLanguage()
    {
        string outLanguage = "English";
        string curLang = "";

		// Entries are kept exactly as Steam writes them, so the comparison below needs an exact
		// match with the current language string.
		defSupportedLanguages = SteamApps.GetAvailableGameLanguages().Split(',');
		curLang = SteamApps.GetCurrentGameLanguage();
        
        foreach (string l in defSupportedLanguages)
        {
            if (l == curLang)
            {
                outLanguage = ConvertSteamToLokaTableKey(l);
                break;
            }         
        }
        return outLanguage;

    }

    static string ConvertSteamToLokaTableKey(string str)
    {

        Debug.Log("convert"+str);

        if (str == null)
        {
            return null;
        }
        else if (str == "koreana")
        {
            return "Korean";
        }
        else if (str == "schinese")
        {
            return "Chinese";
        }
        else if (str == "brazilian")
        {
            Debug.Log("converted bra" + str);
            return "Portuguese";
        }
        // Any other name gets its first letter upper-cased, e.g. "german" becomes "German"; a
        // one-letter or empty string is upper-cased whole.
        if (str.Length > 1)
        {
            return char.ToUpper(str[0]) + str.Substring(1);
        }
        return str.ToUpper();

    }
    //just similar method to get only savefile to actual user
    public static string GetSaveFilePath()
    {
        string _filename = "/save.love";       
		// The save file sits inside the folder that GetDirectoryFilePath returns, e.g.
		// <persistentDataPath>/<steamId>/save.love.
		string _newFileName = "/"+ SteamUser.GetSteamID() + _filename;
        
        return Application.persistentDataPath + _newFileName;
    }
	public static string GetDirectoryFilePath()
	{
		return Application.persistentDataPath+"/"+SteamUser.GetSteamID();
	}
}
