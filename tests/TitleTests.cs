/*
 * Checks the title stage and the shared screen text: stats reset when the title starts, background
 * zombies rise until there are 21, the menu cursor wraps with the arrow following, Return fades to
 * the chosen stage or quits, the press-start text blinks, and the screen lists shown sprites and
 * playing sounds with positions and volumes.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    static int Zombies()
    {
        // Counts instantiated zombies by their clone name across every object the engine tracks.
        return Engine.Objects.Count(go => go.name == "Zombie(Clone)");
    }

    [Fact]
    public void NewRunResetsStatsAndZombiesRiseUntilMoreThanTwenty()
    {
        // The stats are set to other values first so the equality below proves the title resets
        // them to 3 lives, 30 ammo, full water and food, and no kills or money.
        PlayerStats.Lifes = 0;
        PlayerStats.Water = 5;
        PlayerStats.Kills = 42;
        Program.Start("Stage00_Start");
        Assert.Equal(new[] { 3, 30, 100, 100, 0, 0 },
            new[] { PlayerStats.Lifes, PlayerStats.Ammo, PlayerStats.Water, PlayerStats.Food, PlayerStats.Kills, PlayerStats.Money });

        Game.Do("wait 1.5");
        GameObject zombie = Engine.Objects.First(go => go.name == "Zombie(Clone)");
        Assert.False(zombie.GetComponent<ZombieController>().alive);
        Game.Do("wait 1");
        Assert.True(zombie.GetComponent<ZombieController>().alive);

        // After 30 more seconds the count is 21 and five seconds later still 21, so rising stops
        // once there are more than twenty.
        Game.Do("wait 30");
        Assert.Equal(21, Zombies());
        Game.Do("wait 5");
        Assert.Equal(21, Zombies());
    }

    [Fact]
    public void CursorWrapsAndTheArrowFollows()
    {
        Program.Start("Stage00_Start");
        // Up from the first entry wraps to index 2 and down from there wraps back to 0, with the
        // arrow moving to the matching cursor marker each time.
        Game.Do("axis Vertical 1", "wait 0.1", "axis Vertical 0", "wait 0.3");
        Assert.Equal(2, Game.Get<MenuController>("CanvasMenu").CurrentPosition);
        Assert.Equal(GameObject.Find("CursorPos3").transform.position.y, GameObject.Find("Icon").transform.position.y);

        Game.Do("axis Vertical -1", "wait 0.1", "axis Vertical 0", "wait 0.3");
        Assert.Equal(0, Game.Get<MenuController>("CanvasMenu").CurrentPosition);
        Assert.Equal(GameObject.Find("CursorPos1").transform.position.y, GameObject.Find("Icon").transform.position.y);
    }

    [Theory]
    [InlineData(0, "Stage01")]
    [InlineData(1, "Stage01_Endless")]
    public void ReturnFadesToTheChosenStage(int downs, string scene)
    {
        Program.Start("Stage00_Start");
        for (int i = 0; i < downs; i++)
        {
            Game.Do("axis Vertical -1", "wait 0.1", "axis Vertical 0", "wait 0.3");
        }
        // Half a second after Return the title is still on screen, and within a further second the
        // chosen stage has loaded.
        Assert.StartsWith("-- Stage00_Start", Game.Do("press Return", "wait 0.5"));
        Assert.StartsWith("-- " + scene + " ", Game.Do("wait 1"));
    }

    [Fact]
    public void ReturnOnQuitEndsTheProgram()
    {
        Program.Start("Stage00_Start");
        Game.Do("axis Vertical 1", "wait 0.1", "axis Vertical 0", "press Return");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void TitleTextBlinksEveryHalfSecond()
    {
        Program.Start("Stage00_Start");
        Text text = Game.Get<Text>("txtPressStart");
        float first = text.color.a;
        Game.Do("wait 0.5");
        Assert.Equal(1f - first, text.color.a);
        Game.Do("wait 0.5");
        Assert.Equal(first, text.color.a);

        text.color = new Color(1f, 1f, 1f, 0.5f);
        // The toggle runs on a worker task with a five-second limit so a hang fails the test
        // rather than stalling it; re-enabling must reset alpha to 0, which then blinks to 1.
        Assert.True(Task.Run(() => { text.gameObject.SetActive(false); text.gameObject.SetActive(true); }).Wait(5000));
        Assert.Equal(0f, text.color.a);
        Game.Do("wait 0.5");
        Assert.Equal(1f, text.color.a);
    }

    [Fact]
    public void EachLevelSetsItsBackgroundAndSong()
    {
        Program.Start("Stage01");
        Assert.Equal("background of level 1", Game.Get<SpriteRenderer>("Background").sprite.name);
        AudioSource song = Game.Get<AudioSource>("Song");
        Assert.Equal("song of level 1", song.clip.name);
        Assert.True(song.isPlaying);
    }

    [Fact]
    public void TheScreenShowsShownSpritesAndPlayingSounds()
    {
        Program.Start("Stage00_Start");
        Assert.Contains("Icon: at -2.0, 0.0\n", Program.Screen());
        Assert.Contains("Icon: at -2.0, -1.0\n", Game.Do("axis Vertical -1", "wait 0.1", "axis Vertical 0"));

        Program.Start("Stage01");
        string screen = Game.Do("wait 1", "press Space");
        Assert.Contains("Background: background of level 1 at 0.0, 0.0\n", screen);
        Assert.Contains("Song: song of level 1, volume 0.15\n", screen);
        Assert.Contains("Player: at 0.0, -3.5\n", screen);
        // Walking right and a tenth of a second on L must move the player off x 0.0 and lower the
        // song from 0.15 to 0.10.
        screen = Game.Do("axis Horizontal 1", "hold L", "wait 0.1", "release L", "axis Horizontal 0");
        Assert.Contains("Song: song of level 1, volume 0.10\n", screen);
        Assert.DoesNotContain("Player: at 0.0,", screen);

        Program.Start("Stage10_Intro");
        screen = Program.Screen();
        Assert.Contains("ZombieBot: at 4.0, -3.8\n", screen);
        Assert.DoesNotContain("Player:", screen);
    }
}
