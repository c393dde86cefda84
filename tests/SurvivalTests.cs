/*
 * Checks the first stage's survival rules: water and food ticking down with a warning line, death
 * at zero food, a zombie touch costing a life followed by an untouchable period, the last life
 * ending the run, the pause menu, and the volume keys. Warning sets both stats directly and waits
 * one short frame so the screen reflects them.
 */
using UnityEngine;
using Xunit;

public class SurvivalTests
{
    static PlayerController Hero => Game.Get<PlayerController>("Player");

    static string Warning(int water, int food)
    {
        PlayerStats.Water = water;
        PlayerStats.Food = food;
        return Game.Do("wait 0.02");
    }

    [Fact]
    public void WaterAndFoodFallEachTickAndTheHeroWarns()
    {
        Program.Start("Stage01");
        // Starting from 33, water reads 32 after the first tick and 30 half a second later while
        // food goes 99 then 98, so water falls three while food falls two; the warning shows at 30
        // but not at 32.
        PlayerStats.Water = 33;
        string screen = Game.Do("wait 1", "press Space", "wait 0.3");
        Assert.Contains("WaterBar: 32\nFoodBar: 99\n", screen);
        Assert.DoesNotContain("txtAboutStatus", screen);
        screen = Game.Do("wait 0.5");
        Assert.Contains("WaterBar: 30\nFoodBar: 98\n", screen);
        Assert.Contains("txtAboutStatus: I'm thirst!", screen);
        Assert.DoesNotContain("txtAboutStatus", Warning(100, 100));
    }

    [Fact]
    public void BothLowNamesTheLowerAndZeroKills()
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space", "wait 0.1");
        // Traced row by row, the expected rule is that a stat at 30 or below warns, when both are
        // low the lower one is named, and the tie at 25 names water.
        Assert.Contains("txtAboutStatus: I'm hunger!", Warning(100, 30));
        Assert.Contains("txtAboutStatus: I'm thirst!", Warning(20, 25));
        Assert.Contains("txtAboutStatus: I'm thirst!", Warning(25, 25));
        Assert.Contains("txtAboutStatus: I'm hunger!", Warning(26, 25));
        // Food at zero kills the hero outright, shows Game Over and hides the warning even though
        // water is fine.
        string screen = Warning(50, 0);
        Assert.True(Hero.isDead);
        Assert.Contains("LabelDead: G a m e   O v e r", screen);
        Assert.DoesNotContain("txtAboutStatus", screen);
    }

    [Fact]
    public void ZombieTouchCostsALifeThenTheHeroBlinksUntouchable()
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space");
        float x = Hero.transform.position.x;
        // Placing the zombie on the hero's own x makes the touch happen within the 1.1 second
        // wait.
        ZombieController zombie = WaveTests.Zombie(x, Direction.Left);
        Game.Do("wait 1.1");
        Assert.Equal(2, PlayerStats.Lifes);
        Assert.True(Hero.isRespawing);
        Assert.True(Hero.hitHurt.isPlaying);
        Assert.True(zombie.attacking);
        // A second zombie arrives while the hero is untouchable; lives stay at 2 for the next 2.5
        // seconds, and the protection is over 1.2 seconds after that.
        WaveTests.Zombie(x, Direction.Left);
        Game.Do("wait 0.5");
        Assert.False(zombie.attacking);
        Game.Do("wait 2");
        Assert.Equal(2, PlayerStats.Lifes);
        Game.Do("wait 1.2");
        Assert.False(Hero.isRespawing);
    }

    [Fact]
    public void TheLastLifeEndsTheRunAndReturnsToTheTitle()
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space");
        // With one life and seven kills, the touch must end the run, replace the song with the
        // dead song at 0.2, and post 7 to the leaderboard.
        PlayerStats.Lifes = 1;
        PlayerStats.Kills = 7;
        AudioSource song = Game.Get<AudioSource>("Song");
        WaveTests.Zombie(Hero.transform.position.x, Direction.Left);
        string log = Game.Log("wait 1.1");
        Assert.True(Hero.isDead);
        Assert.False(song.isPlaying);
        Assert.Null(GameObject.Find("Song"));
        Assert.Equal(0.2f, Game.Get<AudioSource>("DeadSong").volume);
        Assert.Contains("LabelDead: G a m e   O v e r", Program.Screen());
        Assert.Contains("Steam: leaderboard Terminator got 7", log);
        Assert.StartsWith("-- Stage01 ", Game.Do("wait 5.5"));
        Assert.StartsWith("-- Stage00_Start ", Game.Do("wait 1"));
    }

    [Fact]
    public void PauseStopsTimeAndTheMenuResumesOrQuits()
    {
        Program.Start("Stage01");
        Game.Do("press Escape", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Game.Do("press Space", "wait 1");
        string screen = Game.Do("press Escape", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Game.Get<AudioSource>("Song").isPlaying);
        Assert.Contains("Continue: Continue\nQuit: Quit\n", screen);
        // Everything after the first screen line must be identical two seconds later, showing that
        // nothing moves while paused.
        Assert.Equal(screen.Substring(screen.IndexOf("\n")), Game.Do("wait 2").Substring(screen.IndexOf("\n")));
        Transform arrow = GameObject.Find("Icon").transform;
        Assert.Equal(GameObject.Find("CursorPosPause1").transform.position, arrow.position);
        Game.Do("axis Vertical -1", "wait 0.1", "axis Vertical 0", "wait 0.3");
        Assert.Equal(GameObject.Find("CursorPosPause2").transform.position, arrow.position);
        Game.Do("axis Vertical 1", "wait 0.1", "axis Vertical 0", "wait 0.3", "press Return");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.Get<AudioSource>("Song").isPlaying);
        Assert.DoesNotContain("Continue", Game.Do("wait 0.1"));

        // The gamepad button opens the pause menu and the cursor moves to Quit; Escape then ends
        // the program and posts the score.
        Game.Do("press StartButton", "axis Vertical -1", "wait 0.1", "axis Vertical 0");
        string log = Game.Log("press Escape");
        Assert.True(Engine.Quit);
        Assert.Contains("Steam: leaderboard Terminator", log);
    }

    [Fact]
    public void VolumeKeysMoveTheSourcesWithinZeroAndOne()
    {
        Program.Start("Stage01");
        AudioSource song = Game.Get<AudioSource>("Song"), shot = Game.Get<AudioSource>("Audio/Shoot");
        // One second of L drives the song to the floor of zero and one second of O drives the shot
        // to the ceiling of one; the other two holds check partial moves away from those limits.
        Game.Do("hold L", "wait 1", "release L");
        Assert.Equal(0f, song.volume);
        Game.Do("hold P", "wait 2", "release P");
        Assert.Equal(0.65f, song.volume, 3);
        Game.Do("hold O", "wait 1", "release O");
        Assert.Equal(1f, shot.volume);
        Game.Do("hold K", "wait 0.5", "release K");
        Assert.Equal(0.55f, shot.volume, 3);
    }
}
