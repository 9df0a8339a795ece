// Stand-in for the Steamworks API (Steam client: a sign-in service). There is no Steam client
// here: SteamAPI.Init() returns false as the real call does without one. The local user's id
// comes from the setting STEAM_USER_ID; achievements are kept in a local set.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public override string ToString() => m_SteamID.ToString();
    }

    public static class SteamAPI
    {
        public static bool Init() => false;
        public static void RunCallbacks() { }
        public static bool IsShutDown { get; private set; }
        public static void Shutdown() { IsShutDown = true; }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() =>
            new CSteamID { m_SteamID = ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_USER_ID"), out var id) ? id : 0UL };
    }

    public static class SteamApps
    {
        public static int GetAppBuildId() => 0;
    }

    public static class SteamUserStats
    {
        /// <summary>Achievements set so far, with how many times each was set.</summary>
        public static readonly Dictionary<string, int> achieved = new Dictionary<string, int>();
        public static bool GetAchievement(string name, out bool achieved_) { achieved_ = achieved.ContainsKey(name); return true; }
        public static bool SetAchievement(string name) { achieved[name] = achieved.TryGetValue(name, out var n) ? n + 1 : 1; return true; }
        public static bool StoreStats() => true;
    }
}
