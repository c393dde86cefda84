/*
 * Plays Endless mode through the host. One test starts from the title screen and follows the mode
 * from its HUD and counting clock to pause and game over. The others place mutants with the Mutant
 * helper and check how they walk, turn, attack and die. The mutants are spawned from the
 * GameManager's mutant prefab beside the hero, under the Zombies object. Each test loads its scene
 * afresh with Program.Start before changing PlayerStats or placing objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests
{
    /// <summary>
    /// GameObject.Find matches only active objects, so this property returns the hero's transform
    /// only while the Player is active.
    /// </summary>
    static Transform Hero => GameObject.Find("Player").transform;

    /// <summary>
    /// The mutant is placed dx to the right of the hero at y = -3.2. For dx &gt; 0 it faces left:
    /// for example, dx = 5 gives x scale -1.5 and Direction.Left. For dx = 0 or less it keeps the
    /// prefab's scale and gets Direction.Right.
    /// </summary>
    static MonsterController Mutant(float dx)
    {
        GameObject mutant = Object.Instantiate(Game.Get<GameController>("GameManager").mutantMaster,
            new Vector3(Hero.position.x + dx, -3.2f, 0f), Quaternion.identity);
        mutant.transform.SetParent(GameObject.Find("Zombies").transform);
        if (dx > 0f)
        {
            mutant.transform.localScale = new Vector3(-1.5f, 1.5f, 1f);
        }
        mutant.GetComponent<MonsterController>().direction = dx > 0f ? Direction.Left : Direction.Right;
        return mutant.GetComponent<MonsterController>();
    }

    [Fact]
    public void FromTheTitleEndlessStartsAtOnceAndTheClockCountsUp()
    {
        Program.Start("Stage00_Start");
        // These stats are set on the title screen, before Endless loads; the HUD line checked
        // below shows the values they lead to once the stage is running.
        PlayerStats.Lifes = 2;
        PlayerStats.Ammo = 3;
        PlayerStats.Kills = 5;
        PlayerStats.Money = 10;
        PlayerStats.Water = 80;
        // Moving the Vertical axis down for 0.1 s and then pressing Return loads Stage01_Endless,
        // as the StartsWith check below confirms.
        Game.Do("axis Vertical -1", "wait 0.1", "axis Vertical 0", "press Return", "wait 1.02");
        string screen = Game.Do("wait 0.5");
        Assert.StartsWith("-- Stage01_Endless ", screen);
        Assert.DoesNotContain("txtAbout", screen);
        Assert.Contains("LabelLifes: 2\nLabelBullets: 30 / 30\nLabelZombies: 5\nLabelMoney: 10\nLabelTimer: 00:00\nWaterBar: 78\nFoodBar: 98\n", screen);
        Assert.Contains("StagelLabel: E n d l e s s \nStagelGoal: J u s t   S u r v i v e ! \n", screen);
        // The clock counts up. At 00:01 there is no zombie under Zombies; by 00:02 both a zombie
        // and a mutant are there. Each lookup uses a "Parent/Child" path.
        Assert.Contains("LabelTimer: 00:01\n", Game.Do("wait 0.6"));
        Assert.Null(GameObject.Find("Zombies/Zombie(Clone)"));
        Assert.Contains("LabelTimer: 00:02\n", Game.Do("wait 1"));
        Assert.NotNull(GameObject.Find("Zombies/Zombie(Clone)"));
        Assert.NotNull(GameObject.Find("Zombies/Mutant(Clone)"));

        // Escape pauses the game: after a further second the clock still reads 00:02. The second
        // Escape resumes play.
        Game.Do("press Escape", "wait 1");
        Assert.Contains("LabelTimer: 00:02\n", Program.Screen());
        Game.Do("press Escape");
        // With one life left, a zombie placed at the hero's x ends the game within 1.1 s, and the
        // title scene returns within 6 s.
        PlayerStats.Lifes = 1;
        WaveTests.Zombie(Hero.position.x, Direction.Left);
        Assert.Contains("LabelDead: G a m e   O v e r", Game.Do("wait 1.1"));
        Assert.StartsWith("-- Stage00_Start ", Game.Do("wait 6"));
    }

    [Fact]
    public void SpawnedMutantsKeepTheirPrefabsSizeAndFaceTheirWay()
    {
        Program.Start("Stage01_Endless");
        PlayerStats.Lifes = 99;
        var mutants = new System.Collections.Generic.List<GameObject>();
        // Eight 5-second waits, 40 s in all. Except adds each newly seen Mutant(Clone) once, even
        // when it survives several rounds.
        for (int i = 0; i < 8; i++)
        {
            Game.Do("wait 5");
            mutants.AddRange(Engine.Objects.Where(go => go.name == "Mutant(Clone)").Except(mutants).ToList());
        }
        Assert.Contains(mutants, m => m.GetComponent<MonsterController>().direction == Direction.Left);
        // A destroyed object compares equal to null, so this filter drops the mutants that have
        // already died before their transform is read.
        Assert.All(mutants.Where(m => m != null), m => Assert.Equal(1.5f, System.Math.Abs(m.transform.localScale.x)));
        // A mutant faces left exactly when its x scale is negative.
        Assert.All(mutants.Where(m => m != null), m => Assert.Equal(m.GetComponent<MonsterController>().direction == Direction.Left, m.transform.localScale.x < 0f));
    }

    [Fact]
    public void MutantsWalkAtTheHeroAndTurnToFaceHim()
    {
        Program.Start("Stage01_Endless");
        // The mutant called wrong is placed to the hero's left but set to face away from him.
        // After 1 s the mutant called right has moved 1.5 toward the hero, checked to one decimal,
        // while wrong has turned to Direction.Right and its x scale reads -1.5.
        MonsterController right = Mutant(5f), wrong = Mutant(-5f);
        wrong.direction = Direction.Left;
        float x = right.transform.position.x;
        Game.Do("wait 1");
        Assert.Equal(x - 1.5f, right.transform.position.x, 1);
        Assert.Equal(Direction.Right, wrong.direction);
        Assert.Equal(-1.5f, wrong.transform.localScale.x);
    }

    [Fact]
    public void AMutantTouchCostsALifeUnlessTheHeroGetsAwayOrShootsIt()
    {
        Program.Start("Stage01_Endless");
        // A mutant placed on the hero is attacking at 1.7 s while the lives are still 3. 0.1 s
        // later a life is gone and the hero is respawning.
        MonsterController mutant = Mutant(0f);
        Game.Do("wait 1.7");
        Assert.True(mutant.attacking);
        Assert.Equal(3, PlayerStats.Lifes);
        Game.Do("wait 0.1");
        Assert.Equal(2, PlayerStats.Lifes);
        Assert.True(Game.Get<PlayerController>("Player").isRespawing);

        Game.Do("wait 4");
        mutant = Mutant(0f);
        Game.Do("wait 1");
        // Moving the hero 20 units away while the mutant closes in stops its attack, and the lives
        // stay at 2.
        Hero.position = Hero.position + new Vector3(20f, 0f, 0f);
        Game.Do("wait 1");
        Assert.False(mutant.attacking);
        Assert.Equal(2, PlayerStats.Lifes);

        mutant = Mutant(0f);
        // A Mouse0 press fires at the mutant on the hero, which kills it before it costs a life.
        Game.Do("wait 1", "press Mouse0", "wait 1");
        Assert.False(mutant.alive);
        Assert.Equal(2, PlayerStats.Lifes);
    }

    [Fact]
    public void ABulletKillsAMutantAndCountsItWithNoDrop()
    {
        Program.Start("Stage01_Endless");
        MonsterController mutant = Mutant(4f);
        // A shot at a mutant 4 units away kills it, and Kills rises to 1.
        Game.Do("wait 0.3", "press Mouse0", "wait 0.5");
        Assert.False(mutant.alive);
        Assert.Equal(1, PlayerStats.Kills);
        Game.Do("wait 2.5");
        // The dead mutant's object still exists 2.5 s later and is gone 0.6 s after that; the null
        // checks use the equality that treats destroyed objects as null.
        Assert.True(mutant != null);
        Game.Do("wait 0.6");
        Assert.True(mutant == null);
        // No object has been placed under Drops, so the kill left no drop behind.
        Assert.DoesNotContain(Engine.Objects, go => go.transform.parent == GameObject.Find("Drops").transform);
    }
}
