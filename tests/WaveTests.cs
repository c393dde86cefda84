/*
 * Checks the first stage's wave flow: the intro dialogue and its skip, walking, turning and
 * shooting, the fire rate and ammo use, zombies rising beside the hero, each pickup's effect, and
 * the countdown that clears the wave and loads the bonus stage. Zombie is public so the survival
 * and Steam tests use it too.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests
{
    static GameObject Hero => GameObject.Find("Player");

    static GameController Manager => Game.Get<GameController>("GameManager");

    /// <summary>A zombie of the stage's prefab, placed as the spawner places one.</summary>
    public static ZombieController Zombie(float x, Direction direction)
    {
        GameObject zombie = Object.Instantiate(Manager.zombieMaster, new Vector3(x, -3.75f, 0f), Quaternion.identity);
        zombie.transform.SetParent(GameObject.Find("Zombies").transform);
        zombie.GetComponent<ZombieController>().direction = direction;
        return zombie.GetComponent<ZombieController>();
    }

    [Fact]
    public void IntroTalksOneLineEveryFourSecondsAndASkipStartsTheStage()
    {
        Program.Start("Stage01");
        // Space at time zero must not skip: no dialogue shows at 0.5 seconds, the first line does
        // by 1.1, and the next follows four seconds later while the hero cannot walk.
        Assert.DoesNotContain("txtAbout", Game.Do("press Space", "wait 0.5"));
        string screen = Game.Do("wait 0.6");
        Assert.Contains("txtAbout: Where is everybody?", screen);
        Assert.Contains("txtEscape: Press Space to skip", screen);
        Assert.Contains("txtAbout: Those are not people anymore...", Game.Do("wait 4"));
        Assert.False(Hero.GetComponent<PlayerController>().canWalk);

        // Cancel skips the rest: the dialogue goes, the wave 1 HUD appears with 3 lives, 30 rounds
        // and a 30 second timer, and walking is allowed.
        screen = Game.Do("press Cancel", "wait 0.1");
        Assert.DoesNotContain("txtAbout", screen);
        Assert.DoesNotContain("txtEscape", screen);
        Assert.Contains("StagelLabel: W a v e   1 \n", screen);
        Assert.Contains("StagelGoal: S u r v i v e   3 0   s e c o n d s ! \n", screen);
        Assert.Contains("LabelLifes: 3\nLabelBullets: 30 / 30\nLabelZombies: 0\nLabelMoney: 0\nLabelTimer: 00:30\n", screen);
        Assert.Contains("WaterBar: 99\nFoodBar: 99\n", screen);
        Assert.True(Hero.GetComponent<PlayerController>().canWalk);
    }

    [Fact]
    public void IntroEndsByItselfFourSecondsAfterTheLastLine()
    {
        Program.Start("Stage01");
        // The last line must already be up at 12.9 seconds, and the stage label must follow it
        // between 12.9 and 13.1.
        Assert.Contains("txtAbout: I have to hold on until help comes.", Game.Do("wait 12.9"));
        Assert.DoesNotContain("StagelLabel", Program.Screen());
        Assert.Contains("StagelLabel: W a v e   1 ", Game.Do("wait 0.2"));
    }

    [Fact]
    public void HeroWalksTurnsAndShootsAZombieDead()
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space", "axis Horizontal -1", "wait 1.5");
        // Holding left for 1.5 seconds flips the sprite to a negative x scale at a speed near 5
        // units per second; a 0.02 second tap right turns it back.
        Assert.Equal(-1.12f, Hero.transform.localScale.x);
        Assert.InRange(Hero.GetComponent<Rigidbody2D>().velocity.x, -5.1f, -4.9f);

        Game.Do("axis Horizontal 1", "wait 0.02", "axis Horizontal 0", "wait 1.5");
        Assert.Equal(1.12f, Hero.transform.localScale.x);
        ZombieController zombie = Zombie(Hero.transform.position.x + 5f, Direction.Left);
        Game.Do("wait 1.1");
        Assert.True(zombie.alive);

        Game.Do("hold Mouse0", "wait 0.06");
        GameObject bullet = GameObject.Find("Bullets/Bullet(Clone)");
        Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x > 0f);
        Game.Do("wait 0.94", "release Mouse0");
        // Holding fire for one second spends four rounds, 30 down to 26, which matches shots at 0,
        // 0.3, 0.6 and 0.9 seconds.
        Assert.Equal(26, PlayerStats.Ammo);
        Assert.False(zombie.alive);
        GameObject last = Engine.Objects.Last(go => go.name == "Bullet(Clone)");
        Assert.Contains("LabelZombies: 1\n", Game.Do("wait 0.6"));
        // The last bullet still exists 0.6 seconds after release and is gone 0.1 seconds later;
        // the dead zombie is removed within a further 1.8.
        Assert.True(last != null);
        Game.Do("wait 0.1");
        Assert.True(last == null);
        Game.Do("wait 1.8");
        Assert.True(zombie == null);
    }

    [Fact]
    public void ShotsNeedAmmoAndThreeTenthsOfASecond()
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space", "wait 0.1");
        PlayerStats.Ammo = 2;
        // With two rounds, 0.3 seconds of holding gives only one shot, and the second comes within
        // the next second, leaving the count at zero.
        Game.Do("hold XButton", "wait 0.3");
        Assert.Equal(1, PlayerStats.Ammo);
        Game.Do("wait 1");
        Assert.Equal(0, PlayerStats.Ammo);
        Assert.Contains("LabelBullets: 0 / 30", Program.Screen());
    }

    [Fact]
    public void ZombiesRiseAtTheHerosSidesAfterTwoSecondsAndWalkAtHim()
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space", "wait 1.9");
        Assert.Null(GameObject.Find("Zombies/Zombie(Clone)"));
        Game.Do("wait 0.2");
        ZombieController zombie = Game.Get<ZombieController>("Zombies/Zombie(Clone)");
        float x = zombie.transform.position.x;
        Assert.InRange(x, -8f, 8f);
        Assert.Equal(x > Hero.transform.position.x ? Direction.Left : Direction.Right, zombie.direction);
        // A new zombie holds still for 0.8 seconds, then walks toward the hero.
        Game.Do("wait 0.8");
        Assert.Equal(x, zombie.transform.position.x);
        Game.Do("wait 0.7");
        Assert.True(System.Math.Abs(zombie.transform.position.x - Hero.transform.position.x) < System.Math.Abs(x - Hero.transform.position.x));
    }

    [Theory]
    [InlineData("Ammo", "Audio/ClipIn", 25, 30)]
    [InlineData("Water", "Audio/Drink", 90, 100)]
    [InlineData("Food", "Audio/Eat", 50, 75)]
    [InlineData("Life", "Audio/Life", 3, 4)]
    [InlineData("Money", "Audio/Coin", 0, 5)]
    public void PickupsAddTheStageAmountUpToTheCap(string drop, string sound, int before, int after)
    {
        Program.Start("Stage01");
        Game.Do("wait 1", "press Space", "wait 0.05");
        // Life maps to the Lifes property; the other drop names match their property names.
        var stat = typeof(PlayerStats).GetProperty(drop == "Ammo" ? "Ammo" : drop == "Life" ? "Lifes" : drop);
        stat.SetValue(null, before);
        GameController manager = Manager;
        GameObject prefab = drop == "Ammo" ? manager.prefAmmo : drop == "Water" ? manager.prefWater
            : drop == "Food" ? manager.prefFood : drop == "Life" ? manager.prefLife : manager.prefMoney;
        // The pickup is dropped at the hero's x so that within 0.04 seconds it is destroyed, the
        // stat has changed and its sound is playing.
        GameObject pickup = Object.Instantiate(prefab, new Vector3(Hero.transform.position.x, -4.6f, 0f), Quaternion.identity);
        Game.Do("wait 0.04");
        Assert.True(pickup == null);
        Assert.Equal(after, stat.GetValue(null));
        Assert.True(Game.Get<AudioSource>(sound).isPlaying);
    }

    [Fact]
    public void CountdownEndClearsTheWaveAndLoadsTheNextStage()
    {
        Program.Start("Stage01");
        // Ninety-nine lives keep zombie touches from ending the run during the 30 second
        // countdown.
        PlayerStats.Lifes = 99;
        Game.Do("wait 1", "press Space", "wait 25");
        // Zombies present 25 seconds in are captured so the test can check that each one is dead
        // or destroyed once the wave clears.
        ZombieController[] zombies = Engine.Objects.Select(go => go.GetComponent<ZombieController>()).Where(z => z != null).ToArray();
        string log = Game.Log("wait 5.2");
        string screen = Program.Screen();
        Assert.Contains("LabelTimer: 00:00", screen);
        Assert.Contains("LabelCompleted: W a v e   C l e a r ! ", screen);
        Assert.Contains("Steam: achievement 1 unlocked", log);
        Assert.All(zombies, z => Assert.False(z != null && z.alive));
        // Water must not change during the 4.5 seconds the cleared stage stays on screen before
        // the bonus stage loads.
        int water = PlayerStats.Water;
        Assert.StartsWith("-- Stage01 ", Game.Do("wait 4.5"));
        Assert.Equal(water, PlayerStats.Water);
        Assert.StartsWith("-- Stage02_Bonus ", Game.Do("wait 2"));
    }
}
