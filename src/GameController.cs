/*
 * Runs one scene of a zombie survival game. Start reads the level number and game mode from
 * StageConfiguration, finds the HUD and menus, hides them and resets the state for that mode.
 * StartStage then uses Invoke to schedule coroutines that spawn enemies, drain water and food, and
 * count the timer up or down. Update redraws the HUD from PlayerStats each frame, handles pausing,
 * and decides when a wave or bonus ends or a restart is due. Each coroutine handle is kept so
 * StopCoroutines can end them all on death or stage end, and ChangeToScene then waits five seconds
 * before the camera switches scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Set per scene and read by Start, StartStage, Update and the spawners. Boss has no branch in
    /// any of them, so a Boss scene gets no HUD setup, no spawning and no timer from this class.
    /// </summary>
    public enum GameMode {Normal, Runner, Endless, Boss};

    public GameMode gameMode;

    private BackgroundController backgroundController;
    private AudioController audioController;
    private StageConfiguration stageConfig;

    private GameObject steam;
    private SteamScript steamScript;
    private GameObject player;

    public GameObject zombieMaster;
    public GameObject mutantMaster;

    public Camera mainCamera;

    public bool isPaused;

    private PlayerController playerCtrl;

    /// <summary>
    /// Every spawned zombie and mutant is added here and nothing in this class removes entries, so
    /// destroyed objects stay in the list. FinishStage skips them, and on the menu scene the count
    /// serves as a spawn cap.
    /// </summary>
    private List<GameObject> zombies;
    /// <summary>
    /// One cached yield instruction is reused on every spawn loop pass instead of allocating a new
    /// wait each time. Zombie and mutant spawners share it, so both spawn at the same interval.
    /// </summary>
    private WaitForSeconds zombieRespaw;
    /// <summary>
    /// One-second tick for the countdown in Normal and Runner; timerIncrease is the matching tick
    /// for the Endless count-up.
    /// </summary>
    private WaitForSeconds timerDecrease;
    private WaitForSeconds timerIncrease;

    /// <summary>
    /// Handles returned by StartCoroutine. Each stays null until its Invoke wrapper runs, which is
    /// why StopCoroutines tests them before stopping.
    /// </summary>
    private Coroutine zombieCoroutine;
    private Coroutine mutantCoroutine;

    private Coroutine waterCoroutine;
    private Coroutine foodCoroutine;
    private Coroutine timerCoroutine;
    private Coroutine timerIncCoroutine;

    private AudioSource music;
    public GameObject deadMusic;

    private GameObject labelTitle;
    private GameObject labelAmmo;
    private GameObject labelMoney;
    private GameObject labelZombies;
    private GameObject labelLifes;

    private GameObject labelTimer;
    private GameObject labelGoal;
    private GameObject imgTime;

    private GameObject barFood;
    private GameObject barWater;
    /// <summary>
    /// Seconds left in Normal and Runner, starting at stageConfig.timer, where reaching 0 ends the
    /// stage. In Endless it holds seconds survived, starting at 0.
    /// </summary>
    private float timer;

    /// <summary>
    /// Horizontal spawn window, recomputed each frame as the camera x truncated to int, minus and
    /// plus 8. With the camera at x = 12.7 the window is 4 to 20.
    /// </summary>
    private int MAIN_MIN_X;
    private int MAIN_MAX_X;

    public GameObject prefAmmo;
    public GameObject prefWater;
    public GameObject prefLife;
    public GameObject prefFood;
    public GameObject prefMoney;

    private GameObject menu;
    private GameObject menuArrow;
    private GameObject menuDead;
    private GameObject labelStageCompleted;
    private GameObject menuStageCompleted;

    private GameObject canvasTitle;
    private GameObject canvasInventory;

    private GameObject canvasBonusDrop;

    public MenuController MenuController;

    /// <summary>
    /// Set by Dead. The next Normal or Endless Update queues the return to the start scene and
    /// clears the flag, so only one scene change is queued.
    /// </summary>
    private bool restartGame;
    public bool stageClear;
    public bool bonusClear;
    /// <summary>
    /// Keeps FinishStage and FinishBonus to a single run each, because Update sees the finished
    /// condition again on every later frame.
    /// </summary>
    private bool readyToChangeScene;
    public bool introDone;

    /// <summary>
    /// Pause-menu selection copied from MenuController: 0 resumes the game and any other value
    /// quits.
    /// </summary>
    private int arrowPosition;

    void Awake()
    {
        // With vSync off, targetFrameRate takes effect. The per-frame volume steps in
        // ControlVolume depend on this rate.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        stageConfig = GetComponent<StageConfiguration>();

        steam = GameObject.Find("Steam");
        // Scenes without an object named Player use ZombieBot instead. Its position and
        // PlayerController are read later by the spawners and by Update.
        player = GameObject.Find("Player");
        if (player == null)
        {
            player = GameObject.Find("ZombieBot");
        }
    }

    void OnApplicationQuit()
    {
        UpdateAllLeaderBoards();
    }
     
    /// <summary>
    /// Appends a space after every character, so "Bonus" becomes "B o n u s " with a trailing
    /// space. All title and result labels go through this.
    /// </summary>
    string AddSpaceString(string value)
    {
        string result = string.Empty;

        foreach (char c in value)
        {
            result += c + " ";
        }

        return result;
    }

    // Use this for initialization
    void Start()
    {
        Cursor.visible = false;
        // These volumes are reset at every scene start, so changes made with L and P last only
        // until the next scene loads.
        GameStats.VolumeMusic = .15f;
        GameStats.VolumeDeadSong = .2f;
        isPaused = false;
        music = (AudioSource)GameObject.Find("Song").GetComponent("AudioSource");
        arrowPosition = 0;
        menuArrow = GameObject.Find("Icon");
        menuArrow.SetActive(false);
        backgroundController = GameObject.Find("Background").GetComponent<BackgroundController>();
        backgroundController.SetBackground(stageConfig.currentLevel);
        audioController = GameObject.Find("Song").GetComponent<AudioController>();
        audioController.SetBackgroundSong(stageConfig.currentLevel);

        // Level 0 is the title menu, and levels 7 and 10 get no setup. Every other level is
        // gameplay, configured further by gameMode.
        switch (stageConfig.currentLevel)
        {
            // Menu Inicial
            case 0:
                menuArrow.SetActive(true);
                // Starting from the menu resets lives, ammo, water, food, kills and money for a
                // new run.
                PlayerStats.Lifes = 3;
                PlayerStats.Ammo = stageConfig.maxAmmo;
                PlayerStats.Water = 100;
                PlayerStats.Food = 100;
                PlayerStats.Kills = 0;
                PlayerStats.Money = 0;

                zombies = new List<GameObject>();
                zombieRespaw = new WaitForSeconds(stageConfig.zombieRespawWaitForSeconds);
                // Menu zombies start spawning after one second. Update stops the spawner once the
                // list holds more than 20 entries.
                Invoke("InvokeZombieRespaw", 1f);
                break;

            // Intro or Final
            case 7:
            break;

            //Cutscene Intro
            case 10:
                player.GetComponent<Renderer>().enabled = false;
                break;
            // Gameplay
            default:

                // Without a Steam object steamScript stays null, and UnlockAchievement and
                // UpdateRank return early on their own steam == null check.
                if (steam != null)
                {
                    steamScript = steam.GetComponent<SteamScript>();
                }

                // Every HUD and menu object is looked up before any of them is deactivated,
                // because GameObject.Find returns only active objects.
                canvasInventory = GameObject.Find("CanvasInventory");

                labelAmmo = GameObject.Find("LabelBullets");
                labelZombies = GameObject.Find("LabelZombies");
                labelLifes = GameObject.Find("LabelLifes");
                labelTimer = GameObject.Find("LabelTimer");

                barFood = GameObject.Find("FoodBar");
                barWater = GameObject.Find("WaterBar");

                labelMoney = GameObject.Find("LabelMoney");

                imgTime = GameObject.Find("ImageTimer");

                labelStageCompleted = GameObject.Find("LabelCompleted");
                labelGoal = GameObject.Find("StagelGoal");
                labelTitle = GameObject.Find("StagelLabel");

                menu = GameObject.Find("CanvasPaused");
                menuDead = GameObject.Find("CanvasDead");

                menuStageCompleted = GameObject.Find("CanvasStageCompleted");

                menu.SetActive(false);
                menuDead.SetActive(false);
                menuStageCompleted.SetActive(false);

                // The inventory HUD stays hidden until StartStage runs ShowStartBoards.
                canvasInventory.SetActive(false);

                playerCtrl = (PlayerController)player.GetComponent("PlayerController");

                // Endless counts up from zero, so timer starts at 0 and uses the increase tick.
                // Ammo is refilled to the maximum.
                if (gameMode.Equals(GameMode.Endless))
                {
                    canvasTitle = GameObject.Find("CanvasTitle");
                    canvasTitle.SetActive(false);

                    zombies = new List<GameObject>();

                    zombieRespaw = new WaitForSeconds(stageConfig.zombieRespawWaitForSeconds);
                    // The drain intervals are stored on PlayerController, and DecreaseWater and
                    // DecreaseFood in this class yield on them.
                    playerCtrl.waterDecrease = new WaitForSeconds(stageConfig.decreaseWaterWaitForSeconds);
                    playerCtrl.foodDecrease = new WaitForSeconds(stageConfig.decreaseFoodWaitForSeconds);

                    restartGame = false;
                    stageClear = false;

                    readyToChangeScene = false;

                    timer = 0;
                    timerIncrease = new WaitForSeconds(1f);
                    labelTimer.GetComponent<Text>().text = ConvertToTime(timer);


                    PlayerStats.Ammo = stageConfig.maxAmmo;
                }

                if (gameMode.Equals(GameMode.Normal))
                {
                    canvasTitle = GameObject.Find("CanvasTitle");
                    canvasTitle.SetActive(false);
                    labelStageCompleted.GetComponent<Text>().text = AddSpaceString("Wave Clear!");

                    timer = stageConfig.timer;

                    timerDecrease = new WaitForSeconds(1f);
                    labelTimer.GetComponent<Text>().text = ConvertToTime(timer);
                    zombies = new List<GameObject>();

                    zombieRespaw = new WaitForSeconds(stageConfig.zombieRespawWaitForSeconds);
                    playerCtrl.waterDecrease = new WaitForSeconds(stageConfig.decreaseWaterWaitForSeconds);
                    playerCtrl.foodDecrease = new WaitForSeconds(stageConfig.decreaseFoodWaitForSeconds);

                    restartGame = false;
                    stageClear = false;

                    readyToChangeScene = false;
                }

                if (gameMode.Equals(GameMode.Runner))
                {


                    // Runner uses its own title canvas and a bonus-drop canvas. It spawns every
                    // 0.4 s whatever the config says, and sets up no water or food drain, which
                    // matches StartStage starting none for Runner.
                    canvasTitle = GameObject.Find("CanvasTitleBonus");
                    canvasTitle.SetActive(false);
                    canvasBonusDrop = GameObject.Find("CanvasBonusDrops");
                    canvasBonusDrop.SetActive(false);
                    labelStageCompleted.GetComponent<Text>().text = AddSpaceString("Bonus Clear!");

                    timer = stageConfig.timer;
                    labelTimer.GetComponent<Text>().text = ConvertToTime(timer);

                    timerDecrease = new WaitForSeconds(1f);
                    zombies = new List<GameObject>();

                    zombieRespaw = new WaitForSeconds(.4f);

                    bonusClear = false;

                    readyToChangeScene = false;

                }
                break;
        }

    }

    /// <summary>
    /// Public entry point for gameplay: no spawning, drain or timer runs until something calls
    /// this. Normal and Endless hold enemies back 2 s and Runner spawns at once. Only Endless
    /// starts mutants, and its count-up starts after 1 s because IncreaseTimer adds before it
    /// waits.
    /// </summary>
    public void StartStage()
    {
        switch (gameMode)
        {
            case GameMode.Normal:
                Invoke("SetPlayerToWalk", 0f);
                Invoke("ShowStartBoards", 0f);
                Invoke("InvokeZombieRespaw", 2f);
                Invoke("InvokeWaterDecrease", 0);
                Invoke("InvokeFoodDecrease", 0);
                Invoke("InvokeTimerDecrease", 0);
                break;
            case GameMode.Runner:
                Invoke("SetPlayerToWalk", 0f);
                Invoke("ShowStartBoards", 0f);
                Invoke("InvokeZombieRespaw", 0f);
                Invoke("InvokeTimerDecrease", 0);
                break;
            case GameMode.Endless:
                Invoke("SetPlayerToWalk", 0f);
                Invoke("ShowStartBoards", 0f);
                Invoke("InvokeZombieRespaw", 2f);
                Invoke("InvokeMutantRespaw", 2f);
                Invoke("InvokeWaterDecrease", 0);
                Invoke("InvokeFoodDecrease", 0);
                Invoke("InvokeTimerIncrease", 1f);
                break;
        }
    }

    void SetPlayerToWalk()
    {
        playerCtrl.SetToWalk();
    }

    /// <summary>
    /// Fills the title and goal labels for the current mode and shows them with the inventory HUD.
    /// In Runner it also reveals the bonus-drop canvas that Start hid.
    /// </summary>
    void ShowStartBoards()
    {
        if (gameMode.Equals(GameMode.Normal))
        {
            // The wave number shown is the level number itself, so level 3 shows "W a v e   3 ".
            labelTitle.GetComponent<Text>().text = AddSpaceString("Wave " + stageConfig.currentLevel);
            labelGoal.GetComponent<Text>().text = AddSpaceString("Survive " + stageConfig.timer.ToString() + " seconds!");
        }
        else if (gameMode.Equals(GameMode.Runner))
        {
            labelTitle.GetComponent<Text>().text = AddSpaceString("Bonus");
            labelGoal.GetComponent<Text>().text = AddSpaceString("Just Run. Go!");
            canvasBonusDrop.SetActive(true);
        }
        else if (gameMode.Equals(GameMode.Endless))
        {
            labelTitle.GetComponent<Text>().text = AddSpaceString("Endless");
            labelGoal.GetComponent<Text>().text = AddSpaceString("Just Survive!");
        }

        canvasTitle.SetActive(true);

        labelTitle.SetActive(true);
        labelGoal.SetActive(true);
        canvasInventory.SetActive(true);
    }

    // Update is called once per frame
    void Update () {

        // The spawn window follows the camera every frame, so new enemies appear around the
        // current view.
        ControlVolume();
        MAIN_MIN_X = (int)mainCamera.transform.position.x - 8;
        MAIN_MAX_X = (int)mainCamera.transform.position.x + 8;
        // The music volume is written from GameStats on every frame, which is what makes L and P
        // changes take effect.
        music.volume = GameStats.VolumeMusic;

        switch (stageConfig.currentLevel)
        {
            case 0:
                // The menu list never shrinks, so the spawner halts after its 21st spawn.
                if(zombies.Count > 20)
                {
                    StopCoroutine(zombieCoroutine);
                }
                break;

            // Final
            case 7:
            break;

            //Cutscene Intro
            case 10:
            break;

            default:

                labelLifes.GetComponent<Text>().text = PlayerStats.Lifes.ToString();
                labelAmmo.GetComponent<Text>().text = PlayerStats.Ammo + " / " + stageConfig.maxAmmo;

                // Bar width equals the stat value and the height is fixed at 10. Full water (100)
                // draws a 100-wide bar and 0 draws a bar with no width.
                barWater.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(PlayerStats.Water, 10);
                barFood.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(PlayerStats.Food, 10);
                labelMoney.GetComponent<Text>().text = PlayerStats.Money.ToString();

                labelZombies.GetComponent<Text>().text = PlayerStats.Kills.ToString();

                if (gameMode.Equals(GameMode.Endless))
                {

                    // Here the restart is checked on every frame. In Normal it is checked only
                    // while the wave is not yet clear.
                    if (restartGame)
                    {
                        StartCoroutine(ChangeToScene("Stage00_Start"));
                        restartGame = false;
                    }

                    // Because of the if/else, the frame that pauses does not also run
                    // ShowPausedMenu, so the Escape press that paused cannot resume at once.
                    if (!isPaused)
                    {
                        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("StartButton"))
                        {
                            if (!playerCtrl.isDead && playerCtrl.canWalk)
                            {
                                PauseGame();
                            }
                        }
                    }
                    else
                    {
                        ShowPausedMenu();
                    }
                }

                if (gameMode.Equals(GameMode.Normal))
                {
                    if (!stageClear)
                    {
                        // Reaching zero sets stageClear. On the next frame the else branch runs
                        // FinishStage.
                        if (timer <= 0)
                        {
                            stageClear = true;
                        }

                        if (restartGame)
                        {
                            StartCoroutine(ChangeToScene("Stage00_Start"));
                            restartGame = false;
                        }

                        if (!isPaused)
                        {
                            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("StartButton"))
                            {
                                if (!playerCtrl.isDead && playerCtrl.canWalk)
                                {
                                    PauseGame();
                                }
                            }
                        }
                        else
                        {
                            ShowPausedMenu();
                        }
                    }
                    else
                    {
                        if (!readyToChangeScene)
                        {
                            FinishStage();
                        }
                    }
                }

                if (gameMode.Equals(GameMode.Runner))
                {
                    if (!bonusClear)
                    {
                        if (timer <= 0)
                        {
                            bonusClear = true;
                        }

                        // A hit fails the bonus, but it still goes through FinishBonus to
                        // nextStage, just like success. The label is rewritten every frame until
                        // the scene changes.
                        if (playerCtrl.hitted)
                        {
                            menuStageCompleted.SetActive(true);
                            labelStageCompleted.GetComponent<Text>().text = AddSpaceString("Bonus Failed!");

                            if (!readyToChangeScene)
                            {
                                FinishBonus();
                            }
                        }

                        if (!isPaused)
                        {
                            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("StartButton"))
                            {
                                if (!playerCtrl.isDead && playerCtrl.canWalk)
                                {
                                    PauseGame();
                                }
                            }
                        }
                        else
                        {
                            ShowPausedMenu();
                        }
                    }
                    else
                    {
                        menuStageCompleted.SetActive(true);
                        labelStageCompleted.GetComponent<Text>().text = AddSpaceString("Bonus Success!");

                        if (!readyToChangeScene)
                        {
                            FinishBonus();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Holding L or P moves the music volume by 0.01 per frame. At 60 fps that is about 0.6 per
    /// second.
    /// </summary>
    void ControlVolume()
    {
        if(Input.GetKey(KeyCode.L))
        {
            GameStats.VolumeMusic -= .01f;
        }

        if (Input.GetKey(KeyCode.P))
        {
            GameStats.VolumeMusic += .01f;
        }
    }

    /// <summary>
    /// Runs every frame while paused. It moves the arrow to the marker object for the selection
    /// MenuController reports. Return, Escape or Start then confirms: position 0 resumes the game
    /// and any other position quits the application.
    /// </summary>
    void ShowPausedMenu()
    {
        arrowPosition = MenuController.CurrentPosition;

        if (arrowPosition == 0)
        {
            menuArrow.transform.position = new Vector3(GameObject.Find("CursorPosPause1").transform.position.x, GameObject.Find("CursorPosPause1").transform.position.y, menuArrow.transform.position.z);
        }
        else if (arrowPosition == 1)
        {
            menuArrow.transform.position = new Vector3(GameObject.Find("CursorPosPause2").transform.position.x, GameObject.Find("CursorPosPause2").transform.position.y, menuArrow.transform.position.z);
        }

        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("StartButton"))
        {
            if (MenuController.CurrentPosition == 0)
            {
                ContinueGame();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// A timeScale of 0 freezes every WaitForSeconds used by the spawn, drain and timer coroutines,
    /// because they wait on scaled time. Update keeps running, so it can still poll the pause menu.
    /// </summary>
    void PauseGame()
    {
        Time.timeScale = 0f;
        isPaused = true;
        menu.SetActive(true);
        menuArrow.SetActive(true);
        arrowPosition = 0;
        music.Pause();
    }

    void ContinueGame()
    {
        Time.timeScale = 1f;
        isPaused = false;
        menu.SetActive(false);
        menuArrow.SetActive(false);
        music.Play();
    }

    /// <summary>
    /// Stops every game-loop coroutine that was started. Handles that were never started are null
    /// and are skipped, and handles are not cleared afterwards.
    /// </summary>
    void StopCoroutines()
    {
        if (!Equals(waterCoroutine, null))
        {
            StopCoroutine(waterCoroutine);
        }
        if (!Equals(foodCoroutine, null))
        {
            StopCoroutine(foodCoroutine);
        }
        if (!Equals(timerCoroutine, null))
        {
            StopCoroutine(timerCoroutine);
        }
        if (!Equals(mutantCoroutine, null))
        {
            StopCoroutine(mutantCoroutine);
        }
        if (!Equals(zombieCoroutine, null))
        {
            StopCoroutine(zombieCoroutine);
        }
        if (!Equals(timerIncCoroutine, null))
        {
            StopCoroutine(timerIncCoroutine);
        }

    }

    /// <summary>
    /// Public and called from outside this class when the player dies. It stops spawning, drains
    /// and timers, swaps the stage song for the death song, shows the dead menu, and flags
    /// restartGame so Update queues the return to the start scene. The kill count goes to the
    /// leaderboard here as well.
    /// </summary>
    public void Dead()

    {
        StopCoroutines();
        music.Stop();
        GameObject.Find("Song").SetActive(false);
        // The death song's volume comes from GameStats.VolumeDeadSong, which Start sets to 0.2.
        deadMusic.GetComponent<AudioSource>().volume = GameStats.VolumeDeadSong;
        deadMusic.SetActive(true);
        menuDead.SetActive(true);
        restartGame = true;
        UpdateAllLeaderBoards();
    }

    public void UpdateAllLeaderBoards()
    {
        UpdateRank("Terminator", PlayerStats.Kills);
    }

    /// <summary>
    /// Ends a Runner bonus whether it succeeded or failed. Both outcomes move on to
    /// stageConfig.nextStage after the five-second wait.
    /// </summary>
    void FinishBonus()
    {
        StopCoroutines();

        menuStageCompleted.SetActive(true);
        readyToChangeScene = true;

        StartCoroutine(ChangeToScene(stageConfig.nextStage));

    }

    /// <summary>
    /// Unlocks the achievement whose id equals the level number and kills every tracked enemy still
    /// alive. It then stops the coroutines, shows the completed canvas and schedules nextStage.
    /// </summary>
    void FinishStage()
    {
        UnlockAchievement(stageConfig.currentLevel);

        foreach(GameObject ctrl in zombies)
        {
            // Destroyed entries compare equal to null through Unity's overloaded operator, so they
            // are skipped.
            if(ctrl != null)
            {
                ctrl.GetComponent<ZombieController>().KillZombie();
            }
        }

        StopCoroutines();

        menuStageCompleted.SetActive(true);
        readyToChangeScene = true;

        StartCoroutine(ChangeToScene(stageConfig.nextStage));
    }

    /// <summary>
    /// Minutes are the floored quotient and seconds the remainder, each padded to two digits. For
    /// example, 125 becomes 2 and 5 and shows as 02:05.
    /// </summary>
    string ConvertToTime(float time)
    {
        var m = Mathf.Floor(time / 60);
        var s = time % 60;

        return m.ToString("00") + ":" + s.ToString("00");
    }

    /// <summary>
    /// Waits five seconds of scaled time, so a pause stretches the delay. CameraController then
    /// performs the scene change.
    /// </summary>
    IEnumerator ChangeToScene(string scene)
    {
        yield return new WaitForSeconds(5);
        mainCamera.GetComponent<CameraController>().ChangeScreen(scene);
    }

    void InvokeMutantRespaw()
    {
        // Invoke calls these wrappers by name. Each stores its coroutine handle so StopCoroutines
        // can end it.
        mutantCoroutine = StartCoroutine(InstatiateMutant());
    }

    void InvokeZombieRespaw()
    {
        zombieCoroutine = StartCoroutine(InstatiateZombie());
    }

    void InvokeWaterDecrease()
    {
        waterCoroutine = StartCoroutine(DecreaseWater());
    }

    void InvokeTimerIncrease()
    {
        timerIncCoroutine = StartCoroutine(IncreaseTimer());
    }

    void InvokeTimerDecrease()
    {
        timerCoroutine = StartCoroutine(DecreaseTimer());
    }

    void InvokeFoodDecrease()
    {
        foodCoroutine = StartCoroutine(DecreaseFood());
    }

    /// <summary>
    /// Loops until stopped, spawning at most one mutant per zombieRespaw interval. Endless places
    /// it at a random integer x inside the window. The Normal branch places it 10 units past a
    /// randomly chosen edge. Runner and the other modes spawn nothing but still wait.
    /// </summary>
    IEnumerator InstatiateMutant()
    {
        while(true)
        {
            float mutantPosition;
            GameObject instance;

            switch (gameMode)
            {
                case GameMode.Normal:

                    // Integer Random.Range excludes its maximum, so this returns 0 or 1: an even
                    // pick between the left and right edge.
                    int randomPos = UnityEngine.Random.Range(0, 2);
                    if (randomPos == 0)
                    {
                        mutantPosition = MAIN_MIN_X - 10;
                    }
                    else
                    {
                        mutantPosition = MAIN_MAX_X + 10;
                    }

                    instance = Instantiate(mutantMaster, new Vector3(mutantPosition, -3.2f, 0), Quaternion.identity);

                    zombies.Add(instance);
                    instance.transform.SetParent(GameObject.Find("Zombies").GetComponent<Transform>());

                    // Enemies spawned right of the player walk left, and their x scale is negated
                    // from the prefab's to flip them. Those on the left walk right with the
                    // prefab's scale. One spawned exactly at the player's x gets neither
                    // assignment.
                    if (mutantPosition > player.transform.position.x)
                    {
                        instance.GetComponent<MonsterController>().direction = Direction.Left;
                        instance.transform.localScale = new Vector3(-mutantMaster.transform.localScale.x, mutantMaster.transform.localScale.y, mutantMaster.transform.localScale.z);


                    }
                    else if (mutantPosition < player.transform.position.x)
                    {
                        instance.GetComponent<MonsterController>().direction = Direction.Right;
                    }

                    break;
                case GameMode.Runner:
                    break;
                case GameMode.Endless:
                    mutantPosition = UnityEngine.Random.Range(MAIN_MIN_X, MAIN_MAX_X);
                    instance = Instantiate(mutantMaster, new Vector3(mutantPosition, -3.2f, 0), Quaternion.identity);

                    zombies.Add(instance);
                    instance.transform.SetParent(GameObject.Find("Zombies").GetComponent<Transform>());

                    if (mutantPosition > player.transform.position.x)
                    {
                        instance.GetComponent<MonsterController>().direction = Direction.Left;
                        instance.transform.localScale = new Vector3(-mutantMaster.transform.localScale.x, mutantMaster.transform.localScale.y, mutantMaster.transform.localScale.z);
                    }
                    else if (mutantPosition < player.transform.position.x)
                    {
                        instance.GetComponent<MonsterController>().direction = Direction.Right;
                    }

                    break;
                default:
                    break;
            }


            yield return zombieRespaw;
        }
    }

    /// <summary>
    /// Loops until stopped, spawning one zombie per zombieRespaw interval for Normal, Runner and
    /// Endless. Each zombie is added to the zombies list, parented under the Zombies object and
    /// turned toward the player.
    /// </summary>
    IEnumerator InstatiateZombie()
    {
        while (true)
        {
            float zombiePosition;
            GameObject instance;

            switch (gameMode)
            {
                case GameMode.Normal:
                    // Integer Random.Range excludes the maximum, so a window of 4 to 20 yields x
                    // from 4 to 19.
                    zombiePosition = UnityEngine.Random.Range(MAIN_MIN_X, MAIN_MAX_X);
                    instance = Instantiate(zombieMaster, new Vector3(zombiePosition, -3.75f, 0), Quaternion.identity);
                    zombies.Add(instance);
                    instance.transform.SetParent(GameObject.Find("Zombies").GetComponent<Transform>());

                    if (zombiePosition > player.transform.position.x)
                    {
                        instance.GetComponent<ZombieController>().direction = Direction.Left;
                        instance.transform.localScale = new Vector3(-zombieMaster.transform.localScale.x, zombieMaster.transform.localScale.y, zombieMaster.transform.localScale.z);


                    }
                    else if (zombiePosition < player.transform.position.x)
                    {
                        instance.GetComponent<ZombieController>().direction = Direction.Right;
                    }

                    break;

                case GameMode.Runner:
                    // Runner zombies always appear at world x from -17 to -11, whatever the camera
                    // position.
                    zombiePosition = UnityEngine.Random.Range(-17, -10);
                    instance = Instantiate(zombieMaster, new Vector3(zombiePosition, -3.75f, 0), Quaternion.identity);
                    zombies.Add(instance);
                    instance.transform.SetParent(GameObject.Find("Zombies").GetComponent<Transform>());

                    if (zombiePosition > player.transform.position.x)
                    {
                        instance.GetComponent<ZombieController>().direction = Direction.Left;
                        instance.transform.localScale = new Vector3(-zombieMaster.transform.localScale.x, zombieMaster.transform.localScale.y, zombieMaster.transform.localScale.z);


                    }
                    else if (zombiePosition < player.transform.position.x)
                    {
                        instance.GetComponent<ZombieController>().direction = Direction.Right;
                    }
                    break;

                case GameMode.Endless:
                    zombiePosition = UnityEngine.Random.Range(MAIN_MIN_X, MAIN_MAX_X);
                    // Endless spawns zombies at y -3.5 instead of -3.75, and GenerateDrop likewise
                    // raises Endless drops by 0.3.
                    instance = Instantiate(zombieMaster, new Vector3(zombiePosition, -3.5f, 0), Quaternion.identity);
                    zombies.Add(instance);
                    instance.transform.SetParent(GameObject.Find("Zombies").GetComponent<Transform>());

                    if (zombiePosition > player.transform.position.x)
                    {
                        instance.GetComponent<ZombieController>().direction = Direction.Left;
                        instance.transform.localScale = new Vector3(-zombieMaster.transform.localScale.x, zombieMaster.transform.localScale.y, zombieMaster.transform.localScale.z);
                    }
                    else if (zombiePosition < player.transform.position.x)
                    {
                        instance.GetComponent<ZombieController>().direction = Direction.Right;
                    }

                    break;
                default:
                    break;
            }


            yield return zombieRespaw;
        }
    }

    /// <summary>
    /// Counts every kill. Outside Endless the else-if chain unlocks only the highest threshold
    /// reached, so at 1200 kills each kill requests id 8 again and never id 7.
    /// </summary>
    public void IncreaseZombiesKilled()
    {
        PlayerStats.Kills++;

        if (!gameMode.Equals(GameMode.Endless))
        {
            if (PlayerStats.Kills >= 1500)
            {
                UnlockAchievement(9);
            }
            else if (PlayerStats.Kills >= 1000)
            {
                UnlockAchievement(8);
            }
            else if (PlayerStats.Kills >= 500)
            {
                UnlockAchievement(7);
            }
        }
    }

    /// <summary>
    /// Adds a second and then waits, so the label changes as soon as the coroutine starts.
    /// StartStage therefore starts it after a one-second delay.
    /// </summary>
    IEnumerator IncreaseTimer()
    {
        while (true)
        {
            timer++;
            labelTimer.GetComponent<Text>().text = ConvertToTime(timer);
            yield return timerIncrease;
        }
    }

    /// <summary>
    /// Waits first and then subtracts, so the first second is taken one tick after the start.
    /// Update ends the stage when timer reaches 0, and FinishStage stops this coroutine.
    /// </summary>
    IEnumerator DecreaseTimer()
    {
        while (true)
        {
            yield return timerDecrease;
            timer--;
            labelTimer.GetComponent<Text>().text = ConvertToTime(timer);
        }
    }

    /// <summary>
    /// Picks one of six outcomes, 0 to 5, uniformly. Outcome 5 drops nothing, and outcomes 0 to 4
    /// each test the single roll against the item's chance. Ammo, for instance, drops on 1/6 × 0.75
    /// = 12.5% of calls. Drops land at the source object's x and a fixed y, raised by about 0.3 in
    /// Endless.
    /// </summary>
    public void GenerateDrop(GameObject gameObject)
    {
        float posy = 0;

        int numberDrop = UnityEngine.Random.Range(0, 6);

        float roll = UnityEngine.Random.Range(0f, 1f);

        switch (numberDrop)
        {
            // Life
            case 0:

                posy = -4.6f;

                // Life drops get rarer with more lives: 0.18 below 3, 0.10 from 3 to 8 and 0.07
                // above 8. Below 3 lives that is 1/6 × 0.18 = 3% per call.
                if (PlayerStats.Lifes < 3)
                {
                    if (roll < .18f)
                    {
                        if (gameMode.Equals(GameMode.Endless))
                        {
                            posy = -4.3f;
                        }

                        InstatiateDrop(prefLife, gameObject.transform.position.x, posy);
                    }
                }
                else if (PlayerStats.Lifes >= 3 && PlayerStats.Lifes <= 8)
                {
                    if (roll < .1f)
                    {
                        if (gameMode.Equals(GameMode.Endless))
                        {
                            posy = -4.3f;
                        }

                        InstatiateDrop(prefLife, gameObject.transform.position.x, posy);
                    }
                }
                else
                {
                    if (roll < .07f)
                    {
                        if (gameMode.Equals(GameMode.Endless))
                        {
                            posy = -4.3f;
                        }

                        InstatiateDrop(prefLife, gameObject.transform.position.x, posy);
                    }
                }
                break;

            // Ammo
            case 1:
                if (roll < .75f)
                {
                    posy = -4.7f;

                    if (gameMode.Equals(GameMode.Endless))
                    {
                        posy = -4.4f;
                    }

                    InstatiateDrop(prefAmmo, gameObject.transform.position.x, posy);
                }

                break;
            // Water
            case 2:
                if (roll < .55f)
                {
                    posy = -4.65f;

                    if (gameMode.Equals(GameMode.Endless))
                    {
                        posy = -4.35f;
                    }

                    InstatiateDrop(prefWater, gameObject.transform.position.x, posy);
                }
                break;
            // Food
            case 3:
                if (roll < .35f)
                {
                    posy = -4.65f;

                    if (gameMode.Equals(GameMode.Endless))
                    {
                        posy = -4.35f;
                    }

                    InstatiateDrop(prefFood, gameObject.transform.position.x, posy);
                }
                break;


            //Money
            case 4:
                if (roll < .75f)
                {
                    posy = -4.7f;

                    if (gameMode.Equals(GameMode.Endless))
                    {
                        posy = -4.4f;
                    }

                    InstatiateDrop(prefMoney, gameObject.transform.position.x, posy);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Adds the stage's configured money amount, with no cap.
    /// </summary>
    public void IncreaseMoney()
    {
        PlayerStats.Money += stageConfig.increaseMoney;
    }

    public void IncreaseLife()
    {
        PlayerStats.Lifes++;
    }

    public void DecreaseLife()
    {
        PlayerStats.Lifes--;
    }

    /// <summary>
    /// The ammo top-up is capped at maxAmmo. With 25 rounds, an increase of 10 and a maximum of 30,
    /// the 35 is cut to 30.
    /// </summary>
    public void IncreaseAmmo()
    {
        PlayerStats.Ammo += stageConfig.increaseAmmo;

        if (PlayerStats.Ammo > stageConfig.maxAmmo)
        {
            PlayerStats.Ammo = stageConfig.maxAmmo;
        }
    }

    /// <summary>
    /// Water is capped at 100, matching the full bar width. At 95 with an increase of 20, the 115
    /// becomes 100.
    /// </summary>
    public void IncreaseWater()
    {
        PlayerStats.Water += stageConfig.increaseWater;
        if (PlayerStats.Water > 100)
        {
            PlayerStats.Water = 100;
        }
    }

    /// <summary>
    /// Food is capped at 100, just as water is.
    /// </summary>
    public void IncreaseFood()
    {
        PlayerStats.Food += stageConfig.increaseFood;
        if (PlayerStats.Food > 100)
        {
            PlayerStats.Food = 100;
        }
    }

    /// <summary>
    /// Subtracts one point before each wait, so the first point goes at once. No lower bound is
    /// applied here.
    /// </summary>
    IEnumerator DecreaseWater()
    {
        while (true)
        {
            PlayerStats.Water--;
            yield return playerCtrl.waterDecrease;

        }
    }

    /// <summary>
    /// Food drains the same way as water, on PlayerController's foodDecrease interval.
    /// </summary>
    IEnumerator DecreaseFood()
    {
        while (true)
        {
            PlayerStats.Food--;
            yield return playerCtrl.foodDecrease;

        }
    }

    /// <summary>
    /// Spawned drops are parented under the scene's Drops object.
    /// </summary>
    void InstatiateDrop(GameObject prefab, float pos_x, float pos_y)
    {
        GameObject go = Instantiate(prefab, new Vector3(pos_x, pos_y, 0), Quaternion.identity);
        go.transform.SetParent(GameObject.Find("Drops").GetComponent<Transform>());
    }

    /// <summary>
    /// Does nothing when no Steam object exists or the Steam manager has not initialized. Otherwise
    /// steamScript was found in Start.
    /// </summary>
    void UnlockAchievement(int id)
    {
        if (steam == null || !SteamManager.Initialized)
        {
            return;
        }
        steamScript.UnlockAch(id);
    }

    /// <summary>
    /// The same Steam guard as UnlockAchievement. Any exception from the score upload is caught and
    /// logged as a warning, so play continues.
    /// </summary>
    void UpdateRank(string name, int value)
    {
        if (steam == null || !SteamManager.Initialized)
        {
            return;
        }

        try
        {
            steamScript.UpdateRankScore(name, value);
        }
        catch
        {
            Debug.LogWarning("Error to update rank");
        }
    }

}
