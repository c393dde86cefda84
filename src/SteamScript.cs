/*
 * Passes achievement unlocks, with the numeric id turned into a string, and leaderboard scores on
 * to SteamUserStats.
 */
using Steamworks;
using UnityEngine;

public class SteamScript : MonoBehaviour
{
    public void UnlockAch(int id)
    {
        SteamUserStats.SetAchievement(id.ToString());
    }

    public void UpdateRankScore(string name, int value)
    {
        SteamUserStats.UploadLeaderboardScore(name, value);
    }
}
