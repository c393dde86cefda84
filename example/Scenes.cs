/*
 * Builds each scene in code. Program.Start hands Build to Engine.SceneBuilder, and Engine.Load
 * calls it. The helpers create named GameObjects, add components and fill the fields the scripts
 * read. Common gives every scene the same manager, camera, fade, song, background and icon, and
 * Title, Stage and Final add the rest. Enemy, Bullet and Drop make prefabs through Engine.Prefab,
 * which stay out of the scene. Clips and FadeClip stand in for animation: each Update they read
 * Animator parameters that scripts set, advance by Time.deltaTime, then send an event or raise the
 * fade's alpha.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, as a designer sets them up in Unity: the objects that the scripts look up, by the
/// names they use, with their inspector values. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Engine.Load calls this with its building flag set and wakes behaviours only after it
    /// returns, so nothing built here gets Awake until the whole scene exists.
    /// </summary>
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "Stage00_Start":
                Title();
                break;
            case "Stage01":
                // The last argument becomes StageConfiguration.nextStage: Stage01 names the bonus
                // stage, the bonus names the final scene, and Endless names the title.
                Stage(1, GameController.GameMode.Normal, "Stage02_Bonus");
                break;
            case "Stage02_Bonus":
                Stage(2, GameController.GameMode.Runner, "Stage07_Final");
                break;
            case "Stage01_Endless":
                Stage(1, GameController.GameMode.Endless, "Stage00_Start");
                break;
            case "Stage07_Final":
                Final();
                break;
            // The intro gets only the common objects and two bare sprites; its Player has no tag,
            // body, collider or script.
            case "Stage10_Intro":
                Common(10, GameController.GameMode.Normal);
                Obj("Player", null, -4f, -3.5f).AddComponent<SpriteRenderer>();
                Obj("ZombieBot", null, 4f, -3.75f).AddComponent<SpriteRenderer>();
                break;
            // An unknown name only logs; Engine.Load has already emptied the world, so the scene
            // stays empty while SceneName keeps the unknown name.
            default:
                Debug.Log("Scene '" + scene + "' couldn't be loaded: it is not one of the scenes");
                break;
        }
    }

    /// <summary>
    /// The parent is set while the new object still sits at the origin, and localPosition is
    /// written only after that, so x and y are offsets from the parent; CursorPos1 under
    /// CanvasMenu, for example, ends up at -2, 0.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static T[] Placeholders<T>(string kind) where T : Object, new()
    {
        // Eleven placeholders indexed 0 to 10 and named by that index, such as "song of level 7";
        // the range covers every level set here (0, 1, 2, 7 and 10).
        return Enumerable.Range(0, 11).Select(level => new T { name = kind + " of level " + level }).ToArray();
    }

    /// <summary>GameManager, Main Camera with its fade, Song, Background and Icon.</summary>
    static GameController Common(int level, GameController.GameMode mode)
    {
        // GameController and StageConfiguration share this object, which is why Title and Stage
        // reach the configuration through game.GetComponent.
        var manager = Obj("GameManager");
        var game = manager.AddComponent<GameController>();
        game.gameMode = mode;
        manager.AddComponent<StageConfiguration>().currentLevel = level;

        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 0f, -10f);
        game.mainCamera = cam.AddComponent<Camera>();
        var follow = cam.AddComponent<CameraController>();
        follow.smoothTimeX = 0.2f;
        follow.smoothTimeY = 0.2f;
        // Fade is a child of the camera, so its position follows the camera's. Its Image starts
        // fully transparent, and FadeClip raises the alpha only once the Animator's Fade parameter
        // is on.
        var fade = Obj("Fade", cam);
        follow.fadeImage = fade.AddComponent<Image>();
        follow.fadeImage.color = new Color(0f, 0f, 0f, 0f);
        follow.fadeAnim = fade.AddComponent<Animator>();
        // FadeClip fetches the Image and Animator with GetComponent, so it must sit on the same
        // object as both.
        fade.AddComponent<FadeClip>();

        var song = Obj("Song");
        song.AddComponent<AudioSource>();
        song.AddComponent<AudioController>().songs = Placeholders<AudioClip>("song");
        var background = Obj("Background");
        background.AddComponent<SpriteRenderer>();
        background.AddComponent<BackgroundController>().backgrounds = Placeholders<Sprite>("background");
        Obj("Icon").AddComponent<SpriteRenderer>();
        return game;
    }

    static void Title()
    {
        // The title uses level 0 and Normal mode. It sets only maxAmmo and the one-second respawn
        // wait, leaving the rest of StageConfiguration at zero, and it has no player.
        GameController game = Common(0, GameController.GameMode.Normal);
        var config = game.GetComponent<StageConfiguration>();
        config.maxAmmo = 30;
        config.zombieRespawWaitForSeconds = 1f;
        game.zombieMaster = Zombie();

        var canvas = Obj("CanvasMenu");
        var menu = canvas.AddComponent<MenuController>();
        // CursorPos i is placed at y = 1 - i, giving 0, -1 and -2 for the three items in this
        // order.
        menu.MenuItens = new[] { Label("Start", canvas, "Start"), Label("Endless", canvas, "Endless"), Label("Quit", canvas, "Quit") };
        for (int i = 1; i <= 3; i++)
        {
            Obj("CursorPos" + i, canvas, -2f, 1f - i);
        }
        game.mainCamera.GetComponent<CameraController>().MenuController = menu;
        Label("txtPressStart", canvas, "P r e s s   E n t e r").gameObject.AddComponent<BlinkingText>();
        Obj("ZombieBot", null, 0f, -3.75f).AddComponent<SpriteRenderer>();
        Obj("Zombies");
    }

    /// <summary>A wave (Normal), bonus (Runner) or Endless stage.</summary>
    static void Stage(int level, GameController.GameMode mode, string nextStage)
    {
        bool runner = mode == GameController.GameMode.Runner;
        GameController game = Common(level, mode);
        var config = game.GetComponent<StageConfiguration>();
        // The bonus stage gets a timer of 20, the others 30; every other value below is the same
        // for all stages.
        config.timer = runner ? 20 : 30;
        config.maxAmmo = 30;
        config.zombieRespawWaitForSeconds = 5f;
        config.decreaseWaterWaitForSeconds = 0.35f;
        config.decreaseFoodWaitForSeconds = 0.45f;
        config.increaseAmmo = 10;
        config.increaseWater = 25;
        config.increaseFood = 25;
        config.increaseMoney = 5;
        config.nextStage = nextStage;

        game.zombieMaster = Zombie();
        game.mutantMaster = Mutant();
        game.prefAmmo = Drop("Ammo");
        game.prefWater = Drop("Water");
        game.prefFood = Drop("Food");
        game.prefLife = Drop("Life");
        game.prefMoney = Drop("Money");

        var player = Obj("Player", null, 0f, -3.5f);
        player.tag = "Player";
        player.transform.localScale = new Vector3(1.12f, 1.12f, 1f);
        player.AddComponent<SpriteRenderer>();
        var body = player.AddComponent<Rigidbody2D>();
        // A force added for one step adds force / 0.5 * 0.02 to the velocity, and drag then
        // divides it by 1.03 in the same step. A force of 10 gives 0.4, then about 0.388, and the
        // velocity keeps shrinking by that factor afterwards.
        body.mass = 0.5f;
        body.drag = 1.5f;
        // Overlaps scales this box by the player's 1.12, giving about 0.896 by 2.24.
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 2f);
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        var hero = player.AddComponent<PlayerController>();
        hero.statusLimit = 30;
        // FirePoint is offset by 0.6, 0.1 scaled by the player's 1.12, so it starts at world
        // 0.672, -3.388 and moves with the player.
        hero.firePoint = Obj("FirePoint", player, 0.6f, 0.1f).transform;
        hero.bullet = Bullet();

        var audio = Obj("Audio");
        foreach (string sound in new[] { "Shoot", "Shell", "ClipIn", "Drink", "Eat", "Life", "Coin" })
        {
            Obj(sound, audio).AddComponent<AudioSource>();
        }
        var deadSong = Obj("DeadSong");
        deadSong.AddComponent<AudioSource>();
        // DeadSong starts inactive, so Engine.Load does not wake its behaviours and Program.Screen
        // skips it until something activates it.
        deadSong.SetActive(false);
        game.deadMusic = deadSong;

        Speech(runner
            ? new[] { "They smell me from far away...", "No time to fight here.", "Run!" }
            : new[] { "Where is everybody?", "Those are not people anymore...", "I have to hold on until help comes." });
        Obj("SpeechStatus");
        Label("txtAboutStatus", null);
        Label("txtEscape", null, "Press Space to skip");

        var hud = Obj("CanvasInventory");
        foreach (string label in new[] { "LabelLifes", "LabelBullets", "LabelZombies", "LabelMoney", "LabelTimer" })
        {
            Label(label, hud);
        }
        Obj("ImageTimer", hud).AddComponent<Image>();
        Obj("WaterBar", hud).AddComponent<Image>();
        Obj("FoodBar", hud).AddComponent<Image>();

        var title = Obj(runner ? "CanvasTitleBonus" : "CanvasTitle");
        Label("StagelLabel", title);
        Label("StagelGoal", title);
        if (runner)
        {
            Label("LabelBonusDrops", Obj("CanvasBonusDrops"), "B o n u s   D r o p s");
            // EndWall is the only WallCollider, placed at the player's height. With the player's
            // scaled width of 0.896, the two boxes overlap once their centres are less than 0.948
            // apart in x.
            var wall = Obj("EndWall", null, 100f, -3.5f);
            wall.tag = "WallCollider";
            wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 10f);
        }

        var paused = Obj("CanvasPaused");
        var menu = paused.AddComponent<MenuController>();
        // The pause menu's two items get cursor slots at y 0.5 and -0.5; this menu goes to
        // GameController, while the title's menu goes to the camera.
        menu.MenuItens = new[] { Label("Continue", paused, "Continue"), Label("Quit", paused, "Quit") };
        Obj("CursorPosPause1", paused, -2f, 0.5f);
        Obj("CursorPosPause2", paused, -2f, -0.5f);
        game.MenuController = menu;

        Label("LabelDead", Obj("CanvasDead"), "G a m e   O v e r");
        Label("LabelCompleted", Obj("CanvasStageCompleted"));

        var steam = Obj("Steam");
        steam.AddComponent<SteamManager>();
        steam.AddComponent<SteamScript>();

        Obj("Zombies");
        Obj("Drops");
        Obj("Bullets");
    }

    static void Final()
    {
        GameController game = Common(7, GameController.GameMode.Normal);

        // The final scene's Player is driven by BotPlayer rather than PlayerController. Its
        // collider is an unscaled 1 by 1 and its body has mass 1 and no drag.
        var bot = Obj("Player", null, -6f, -3.5f);
        bot.tag = "Player";
        bot.AddComponent<SpriteRenderer>();
        bot.AddComponent<Rigidbody2D>();
        bot.AddComponent<BoxCollider2D>();
        bot.AddComponent<Animator>();
        bot.AddComponent<BotPlayer>();
        Speech(new[] { "It is over. The city is quiet.", "Every wave, every step...", "Thank you for staying with me." });

        var credits = Obj("Credits");
        credits.AddComponent<CanvasGroup>();
        credits.AddComponent<LabelController>().disableTime = 7f;
        var screen = Obj("FinalScreen").AddComponent<FinalScreenController>();
        screen.mainCamera = game.mainCamera;
        screen.canvasGroup = credits;
        screen.txtComponent1 = Label("txtCredits", credits).gameObject;
        screen.txtComponent2 = Label("txtTitles", credits).gameObject;
        // Credits is deactivated after its labels are added, so at load neither it nor txtCredits
        // and txtTitles are woken or printed.
        credits.SetActive(false);
    }

    static void Speech(string[] lines)
    {
        Obj("Speech").AddComponent<SpeechDictionary>().speechsList = new List<string>(lines);
        Label("txtAbout", null);
    }

    static GameObject Zombie()
    {
        GameObject zombie = Enemy("Zombie", 1f);
        zombie.AddComponent<ZombieController>().speed = 1f;
        // The zombie's unnamed clip plays from Start and sends ReadyToWalk after 1 s; Attacking
        // and Dying each send their event after 0.5 s.
        Clips(zombie, new[] { "", "Attacking", "Dying" }, new[] { 1f, 0.5f, 0.5f }, new[] { "ReadyToWalk", "StopAttacking", "DestroyZombie" });
        return zombie;
    }

    static GameObject Mutant()
    {
        GameObject mutant = Enemy("Mutant", 1.5f);
        mutant.AddComponent<MonsterController>().speed = 1.5f;
        // With no unnamed clip, the mutant plays nothing until Attacking or Dying is set; their
        // events follow after 2 s and 1 s.
        Clips(mutant, new[] { "Attacking", "Dying" }, new[] { 2f, 1f }, new[] { "StopAttacking", "DestroyMonster" });
        return mutant;
    }

    static GameObject Enemy(string name, float scale)
    {
        // Zombie and mutant prefabs share the Zombie tag.
        GameObject enemy = Engine.Prefab(name);
        enemy.tag = "Zombie";
        enemy.transform.localScale = new Vector3(scale, scale, 1f);
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        // Overlaps scales this box with the object: 1 by 2 for the zombie, 1.5 by 3 for the
        // mutant.
        enemy.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        return enemy;
    }

    static void Clips(GameObject owner, string[] parameters, float[] lengths, string[] events)
    {
        var clips = owner.AddComponent<Clips>();
        clips.parameters = parameters;
        clips.lengths = lengths;
        clips.events = events;
    }

    static GameObject Bullet()
    {
        GameObject bullet = Engine.Prefab("Bullet");
        bullet.tag = "Bullet";
        bullet.AddComponent<SpriteRenderer>();
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.2f);
        bullet.AddComponent<BulletController>().speed = 15f;
        return bullet;
    }

    static GameObject Drop(string tag)
    {
        GameObject drop = Engine.Prefab(tag);
        // Each drop's tag equals its name: Ammo, Water, Food, Life or Money.
        drop.tag = tag;
        drop.AddComponent<SpriteRenderer>();
        drop.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        return drop;
    }
}

/// <summary>
/// Stands in for an object's animation clips. The clip with no parameter plays from the start; one
/// whose Animator parameter turns on takes over (the parameter is consumed, as a trigger is). When
/// the playing clip's length has passed, its event is sent, as the clip's animation event does.
/// </summary>
public class Clips : MonoBehaviour
{
    /// <summary>
    /// The three arrays are read by the same index: parameters[i] starts clip i, lengths[i] is its
    /// length in seconds, and events[i] is the message sent when it ends.
    /// </summary>
    public string[] parameters;
    public float[] lengths;
    public string[] events;

    /// <summary>
    /// -1 means no clip is playing; played counts the seconds of the current clip.
    /// </summary>
    int current = -1;
    float played;

    void Start()
    {
        // IndexOf gives -1 when no parameter is empty, and then nothing plays until a parameter
        // turns on.
        current = System.Array.IndexOf(parameters, "");
    }

    void Update()
    {
        var anim = GetComponent<Animator>();
        // Each set parameter is reset as it is read; if several are on in one frame, the highest
        // index wins, since each one restarts current and played.
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != "" && anim.GetBool(parameters[i]))
            {
                anim.ResetTrigger(parameters[i]);
                current = i;
                played = 0f;
            }
        }
        if (current < 0)
        {
            return;
        }
        played += Time.deltaTime;
        // Time.deltaTime is the scaled frame time, so a 0.5 s clip ends after about 25 frames at
        // timeScale 1 and never ends while timeScale is 0.
        if (played >= lengths[current])
        {
            string clipEvent = events[current];
            // current is cleared before the message is sent, so the event fires once; a handler
            // that turns on a parameter starts the next clip in the following Update.
            current = -1;
            gameObject.SendMessage(clipEvent);
        }
    }
}

/// <summary>Stands in for the camera's Fade clip: once "Fade" is on, the image's alpha rises to exactly 1 in a second.</summary>
public class FadeClip : MonoBehaviour
{
    void Update()
    {
        var image = GetComponent<Image>();
        // At timeScale 1 the alpha rises by 0.02 a frame, taking 50 frames from 0; at timeScale 0,
        // deltaTime is 0 and the fade stalls.
        if (GetComponent<Animator>().GetBool("Fade") && image.color.a < 1f)
        {
            image.color = new Color(0f, 0f, 0f, Mathf.Clamp(image.color.a + Time.deltaTime, 0f, 1f));
        }
    }
}
