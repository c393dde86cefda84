/*
 * Makes the camera follow the player's x position smoothly and, on the title level, moves the menu
 * arrow and acts on menu choices. Awake finds the player, falls back to a ZombieBot object, and
 * gets StageConfiguration from the GameManager. Confirming an entry starts the fade animation,
 * waits until the fade image is opaque, then loads the scene. FinalScreenController also calls
 * ChangeScreen to reuse this fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{

    // Player
    private GameObject player;

    // Speed of smooth following
    public float smoothTimeY;

    public float smoothTimeX;

    private GameObject menuArrow;

    // smoothing technique always keep track of the time and difference between target and current position at last frame
    private Vector2 velocity;

    // Arrow position contained in the menu
    private int arrowPosition;

    // Flag
    private bool menuActive;

    // Fade
    public Image fadeImage;

    public Animator fadeAnim;

    public MenuController MenuController;

    private StageConfiguration stageConfig;

    void Awake()
    {
        menuArrow = GameObject.Find("Icon");

        stageConfig = GameObject.Find("GameManager").GetComponent<GameController>().GetComponent<StageConfiguration>();

        player = GameObject.Find("Player");

        // Sometimes the camera tries to follow the player when is in the scenario
        if (player == null)
        {
            player = GameObject.Find("ZombieBot");
        }
    }

    // Use this for initialization
    void Start()
    {
        menuActive = false;

        arrowPosition = 0;
    }

    void FixedUpdate()
    {
        // Only x is smoothed. The velocity field carries SmoothDamp's rate of change from one call
        // to the next, so it has to persist between frames.
        var x = Mathf.SmoothDamp(transform.position.x, player.transform.position.x,
                                 ref velocity.x, smoothTimeX);

        transform.position = new Vector3(x, transform.position.y, transform.position.z);

        // Level 0 acts as the title menu, so there the arrow tracks the cursor regardless of
        // menuActive.
        if (menuActive || (stageConfig.currentLevel == 0))
        {
            arrowPosition = MenuController.CurrentPosition;

            // Positions 0, 1 and 2 map to CursorPos1 through CursorPos3; any other value leaves
            // the arrow where it is.
            if (arrowPosition == 0)
            {
                menuArrow.transform.position = new Vector3(
                    GameObject.Find("CursorPos1").transform.position.x,
                    GameObject.Find("CursorPos1").transform.position.y,
                    menuArrow.transform.position.z);
            }
            else if (arrowPosition == 1)
            {
                menuArrow.transform.position = new Vector3(
                    GameObject.Find("CursorPos2").transform.position.x,
                    GameObject.Find("CursorPos2").transform.position.y,
                    menuArrow.transform.position.z);
            }
            else if (arrowPosition == 2)
            {
                menuArrow.transform.position = new Vector3(
                    GameObject.Find("CursorPos3").transform.position.x,
                    GameObject.Find("CursorPos3").transform.position.y,
                    menuArrow.transform.position.z);
            }
        }
    }

    void Update()
    {
        // Input is also read on level 7, but only the quit branch can act there, because both
        // scene changes require level 0.
        if (menuActive || (stageConfig.currentLevel == 0) || (stageConfig.currentLevel == 7))
        {
            if (Input.GetKeyDown(KeyCode.Return) || (Input.GetButtonDown("StartButton")))
            {
                if (MenuController != null)
                {
                    if (MenuController.CurrentPosition == 0)
                    {
                        if (stageConfig.currentLevel == 0)
                        {
                            menuArrow.SetActive(false);
                            ChangeScreen("Stage01");
                        }
                    }
                    else if (MenuController.CurrentPosition == 1)
                    {
                        if (stageConfig.currentLevel == 0)
                        {
                            menuArrow.SetActive(false);
                            ChangeScreen("Stage01_Endless");
                        }
                    }
                    else
                    {
                        // Any position other than 0 or 1 quits the application.
                        Application.Quit();
                    }
                }
            }
        }
    }

    private System.Collections.IEnumerator Fading(string scene)
    {
        fadeAnim.SetBool("Fade", true);

        // The load is held back until the fade image's alpha is exactly 1, so the switch happens
        // behind a fully opaque screen.
        yield return new WaitUntil(() => fadeImage.color.a == 1);

        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }

    public void ChangeScreen(string scene)
    {
        StartCoroutine(Fading(scene));
    }
}
