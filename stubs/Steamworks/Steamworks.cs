// Stand-in for the Steam client (not Steam): SteamManager, and the SteamUserStats calls that
// SteamScript makes. It prints each unlocked achievement, and each leaderboard score with the
// best one the leaderboard keeps, with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    /// <summary>True once the scene's SteamManager is awake.</summary>
    public static bool Initialized { get; private set; }

    void Awake()
    {
        Initialized = true;
    }
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> leaderboards = new Dictionary<string, int>();

        public static bool SetAchievement(string name)
        {
            Debug.Log("Steam: achievement " + name + " unlocked");
            return true;
        }

        /// <summary>The leaderboard keeps the best score sent to it.</summary>
        public static bool UploadLeaderboardScore(string leaderboard, int score)
        {
            if (!leaderboards.TryGetValue(leaderboard, out int best) || score > best)
            {
                leaderboards[leaderboard] = best = score;
            }
            Debug.Log("Steam: leaderboard " + leaderboard + " got " + score + ", best " + best);
            return true;
        }
    }
}
