// Stands in for Steamworks.NET (SteamAPI, SteamApps, SteamUser, SteamFriends, SteamUserStats, CSteamID).
// Plain: no Steam client, no network. The signed-in user's id, persona name and languages come from
// environment variables, read on every call:
//   STEAM_STANDIN_ID (default 76561190000000001), STEAM_STANDIN_NAME (default "Player"),
//   STEAM_STANDIN_LANGUAGE (default "english"), STEAM_STANDIN_LANGUAGES (comma list).
// Achievements set are kept in memory for the process and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    static class StandInSetting
    {
        public static string Get(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public static class SteamAPI
    {
        static bool running;

        public static bool Init()
        {
            running = true;
            Debug.Log("[steam] init as " + SteamUser.GetSteamID() + " (" + SteamFriends.GetPersonaName() + ", " + SteamApps.GetCurrentGameLanguage() + ")");
            return true;
        }

        // No client to pump; kept so a per-frame caller has something to call.
        public static void RunCallbacks() { }

        public static void Shutdown()
        {
            if (running) { Debug.Log("[steam] shutdown"); }
            running = false;
        }
    }

    public static class SteamApps
    {
        public static string GetAvailableGameLanguages()
        {
            return StandInSetting.Get("STEAM_STANDIN_LANGUAGES", "english,german,french,italian,spanish,brazilian,japanese,koreana,schinese,russian");
        }

        public static string GetCurrentGameLanguage()
        {
            return StandInSetting.Get("STEAM_STANDIN_LANGUAGE", "english");
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            ulong id;
            if (!ulong.TryParse(StandInSetting.Get("STEAM_STANDIN_ID", "76561190000000001"), out id)) { id = 76561190000000001UL; }
            return new CSteamID(id);
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return StandInSetting.Get("STEAM_STANDIN_NAME", "Player"); }
    }

    public static class SteamUserStats
    {
        static HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement(string name)
        {
            if (string.IsNullOrEmpty(name)) { return false; }
            if (achieved.Add(name)) { Debug.Log("[steam] achievement " + name + " unlocked"); }
            return true;
        }

        public static bool GetAchievement(string name, out bool achievedFlag)
        {
            achievedFlag = name != null && achieved.Contains(name);
            return name != null;
        }

        public static bool StoreStats()
        {
            Debug.Log("[steam] stats stored (" + achieved.Count + " achievements)");
            return true;
        }
    }
}
