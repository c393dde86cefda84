/*
 * Checks the Steam messages that Game.Log captures: the kill that makes 500 unlocks its
 * achievement, a direct IncreaseZombiesKilled call unlocks at most the one tier reached and
 * nothing in the endless stage, and quitting from the title logs nothing.
 */
using UnityEngine;
using Xunit;

public class SteamTests
{
    static GameController Manager => Game.Get<GameController>("GameManager");

    [Fact]
    public void TheFiveHundredthKillUnlocksItsAchievement()
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space", "wait 0.5");
        // With 499 set, the single kill from the shot below must bring the count to exactly 500.
        PlayerStats.Kills = 499;
        WaveTests.Zombie(GameObject.Find("Player").transform.position.x + 4f, Direction.Left);
        string log = Game.Log("wait 1.1", "press Mouse0", "wait 0.3");
        Assert.Equal(500, PlayerStats.Kills);
        Assert.Equal("Steam: achievement 7 unlocked\n", log);
    }

    [Theory]
    [InlineData("Stage01", 5, "")]
    [InlineData("Stage01", 999, "Steam: achievement 8 unlocked\n")]
    [InlineData("Stage02_Bonus", 1600, "Steam: achievement 9 unlocked\n")]
    [InlineData("Stage01_Endless", 499, "")]
    public void OnlyTheHighestTierReachedIsUnlockedAndNoneInEndless(string scene, int kills, string expected)
    {
        Program.Start(scene);
        PlayerStats.Kills = kills;
        Assert.Equal(expected, Game.Log(() => Manager.IncreaseZombiesKilled()));
    }

    [Fact]
    public void TheTitleHasNoSteamAndSendsNothingOnQuit()
    {
        Program.Start("Stage00_Start");
        string log = Game.Log("axis Vertical 1", "wait 0.1", "press Return");
        Assert.True(Engine.Quit);
        Assert.Equal("", log);
    }
}
