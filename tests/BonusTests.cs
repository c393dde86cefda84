using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the bonus stage through the host with scripted input. Each test starts the scene with
/// Program.Start, then feeds presses, held keys and waits through Game.Do. It then checks the
/// returned screen text or reads components straight from the scene. Steps alternates the two
/// triggers, which is how the hero is run forward, and the tests check the speed this builds, the
/// zombies that chase from behind, and what the stage shows and loads next when the bonus fails or
/// succeeds.
/// </summary>
public class BonusTests
{
    /// <summary>
    /// Looked up by name on every access, so each read gets the Player body that is in the scene at
    /// that moment.
    /// </summary>
    static Rigidbody2D Hero => Game.Get<Rigidbody2D>("Player");

    /// <summary>
    /// Each pair presses LeftTrigger, waits 0.1, presses RightTrigger and waits 0.1, so n pairs add
    /// 0.2·n seconds of waits; for example, 20 pairs add 4 seconds. It returns the screen as it
    /// stands after the last pair.
    /// </summary>
    static string Steps(int pairs)
    {
        for (int i = 0; i < pairs; i++)
        {
            Game.Do("press LeftTrigger", "wait 0.1", "press RightTrigger", "wait 0.1");
        }
        return Program.Screen();
    }

    [Fact]
    public void AfterTheIntroEachStepPushesTheHeroOn()
    {
        Program.Start("Stage02_Bonus");
        // One second in, Return is pressed, and the stage's labels and a countdown starting at
        // 00:20 appear on the screen.
        string screen = Game.Do("wait 1", "press Return", "wait 0.1");
        Assert.Contains("StagelLabel: B o n u s \nStagelGoal: J u s t   R u n .   G o ! \nLabelBonusDrops: B o n u s   D r o p s\n", screen);
        Assert.Contains("LabelTimer: 00:20", screen);

        // A single trigger press gives a push: within 0.02 s the horizontal speed is above 0.5,
        // and that value becomes the yardstick for the checks below.
        Game.Do("press LeftTrigger", "wait 0.02");
        float pushed = Hero.velocity.x;
        Assert.True(pushed > 0.5f);
        // Pressing the same trigger again does not add a push: 0.5 s later the speed is still
        // positive but at least 0.1 below the first push.
        Game.Do("press LeftTrigger", "wait 0.5");
        Assert.InRange(Hero.velocity.x, 0.01f, pushed - 0.1f);
        // Holding A and D together for 0.02 s also counts as a step and lifts the speed above the
        // first push.
        Game.Do("hold A", "hold D", "wait 0.02", "release A", "release D", "wait 0.02");
        Assert.True(Hero.velocity.x > pushed);
        // Twenty alternating pairs, 4 seconds of waits, settle the speed between 3.1 and 5.
        Steps(20);
        Assert.InRange(Hero.velocity.x, 3.1f, 5f);
    }

    [Fact]
    public void ZombiesRiseBehindEveryFourTenthsAndChaseAtThreeASecond()
    {
        Program.Start("Stage02_Bonus");
        Game.Do("wait 1", "press Space", "wait 0.5");
        // Instantiate names each copy "Zombie(Clone)", so matching that name picks up exactly the
        // zombies spawned so far; two exist 0.5 s after Space.
        ZombieController[] zombies = Engine.Objects.Where(go => go.name == "Zombie(Clone)").Select(go => go.GetComponent<ZombieController>()).ToArray();
        Assert.Equal(2, zombies.Length);
        Assert.All(zombies, z => Assert.InRange(z.transform.position.x, -17f, -11f));
        Game.Do("wait 1");
        float x = zombies[0].transform.position.x;
        Game.Do("wait 1");
        // Between two one-second waits the first zombie's x grows by 3, checked to two decimal
        // places.
        Assert.Equal(x + 3f, zombies[0].transform.position.x, 2);
    }

    [Fact]
    public void StandingStillAZombieTouchFailsTheBonus()
    {
        Program.Start("Stage02_Bonus");
        // With no steps taken, the zombies reach the hero within 8 s.
        string screen = Game.Do("wait 1", "press Space", "wait 8");
        Assert.Contains("LabelCompleted: B o n u s   F a i l e d ! ", screen);
        Assert.True(Game.Get<PlayerController>("Player").isDead);
        // The bonus scene is still on screen 3 s after the failure, and Stage07_Final has loaded 4
        // s after that.
        Assert.StartsWith("-- Stage02_Bonus ", Game.Do("wait 3"));
        Assert.StartsWith("-- Stage07_Final ", Game.Do("wait 4"));
    }

    [Fact]
    public void EightStepsASecondOutrunThemUntilTheCountdownEnds()
    {
        Program.Start("Stage02_Bonus");
        Game.Do("wait 1", "press Space");
        // 85 pairs give 17 s of waits, which together with the second before Space runs the
        // countdown down to 00:00.
        string screen = Steps(85);
        Assert.Contains("LabelTimer: 00:00", screen);
        Assert.Contains("LabelCompleted: B o n u s   S u c c e s s ! ", screen);
        Assert.StartsWith("-- Stage07_Final ", Game.Do("wait 6.5"));
    }

    [Fact]
    public void AZombieReachingTheEndWallDies()
    {
        Program.Start("Stage02_Bonus");
        Game.Do("wait 1", "press Space");
        // The zombie starts 2 units left of EndWall and walks right. It is still alive after 1.2 s
        // and dead by 1.7 s. A second zombie started at the same spot is dead after one 1.7 s wait
        // as well.
        float x = GameObject.Find("EndWall").transform.position.x - 2f;
        ZombieController zombie = WaveTests.Zombie(x, Direction.Right);
        Game.Do("wait 1.2");
        Assert.True(zombie.alive);
        Game.Do("wait 0.5");
        Assert.False(zombie.alive);
        zombie = WaveTests.Zombie(x, Direction.Right);
        Game.Do("wait 1.7");
        Assert.False(zombie.alive);
    }
}
