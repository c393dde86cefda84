/*
 * Runs the player character across three game modes. StartGame gathers sounds, UI labels and the
 * GameController, then either plays the intro speech (Normal, Runner) or starts the stage at once
 * (Endless). playerIntoDone is set when the speech ends or is skipped, and it gates stat checks,
 * firing and facing in Update. Normal and Endless steer with the horizontal axis and fire with the
 * mouse or XButton. Runner moves only on alternating step presses, which Update caches and
 * FixedUpdate consumes. Pickups, death and the respawn blink run through collision callbacks and
 * coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public bool isDead;
    bool isShooting;
    /// <summary>
    /// True while RespawPlayer's blink runs: Respaw sets it and the coroutine clears it at the end.
    /// </summary>
    public bool isRespawing;
    public bool hitted;
    /// <summary>
    /// False from StartGame until SetToWalk is called; until then no walking force, firing, facing
    /// flip or runner step applies.
    /// </summary>
    public bool canWalk;
    /// <summary>
    /// Set once the intro speech has run out or been skipped, and at once outside Normal and
    /// Runner.
    /// </summary>
    public bool playerIntoDone;

    GameController gameController;

    public WaitForSeconds waterDecrease;
    public WaitForSeconds foodDecrease;

    bool isGrounded = true;

    public float maxSpeed = 5f;
    public float speed = 5f;
    /// <summary>
    /// Minimum seconds between shots; StartGame overwrites this with 0.3.
    /// </summary>
    private float fireRate = 0.5f;

    public Transform firePoint;
    public GameObject bullet;
    float lastShot;

    Rigidbody2D rb2d;
    SpriteRenderer sprt;
    Animator anim;
    BoxCollider2D boxCol2d;

    public AudioSource hitHurt;
    AudioSource shoot;
    AudioSource shell;
    AudioSource clipIn;
    AudioSource drink;
    AudioSource eat;
    AudioSource lifeSfx;
    AudioSource coin;

    /// <summary>
    /// Intro lines copied from the Speech object's SpeechDictionary; countSpeechs is the index of
    /// the next line and keeps growing past the end.
    /// </summary>
    string[] speechFull;
    int countSpeechs;

    GameObject speech;
    GameObject speechStatus;
    GameObject labelAbout;
    GameObject labelAboutStatus;
    GameObject labelEscape;
    Coroutine talkingCoroutine;
    WaitForSeconds talkingTime;

    /// <summary>
    /// Water or food at or below this shows the warning bubble, and zero or below kills.
    /// </summary>
    public int statusLimit;

    /// <summary>
    /// Last accepted runner step: "L", "R", "B" or empty. A trigger step is ignored when it repeats
    /// the previous one.
    /// </summary>
    string lastStepPressed;
    float timePressed;

    /// <summary>
    /// Step presses that Update saw, kept until FixedUpdate takes them: a press lasts one frame, and
    /// a frame may have no physics step or several.
    /// </summary>
    bool leftTriggerDown, rightTriggerDown, bothKeysDown;

    // Use this for initialization
    void Start ()
    {
        StartGame();
    }

    void StartGame() {
        // Shot volume restarts at 0.05 each game; Update copies it to the shoot source every
        // frame.
        GameStats.VolumeShot = 0.05f;
        GetComponentInParent<SpriteRenderer>().enabled = true;

        isDead = false;
        isShooting = false;
        isGrounded = true;
        hitted = false;
        canWalk = false;
        playerIntoDone = false;

        fireRate = 0.3f;
        lastShot = 0.0f;

        // hitHurt is this object's own AudioSource; the others sit under the scene's Audio object
        // and are found by path.
        hitHurt = (AudioSource) gameObject.GetComponent("AudioSource");
        shoot = (AudioSource)GameObject.Find("Audio/Shoot").GetComponent("AudioSource");
        shell = (AudioSource)GameObject.Find("Audio/Shell").GetComponent("AudioSource");
        clipIn = (AudioSource)GameObject.Find("Audio/ClipIn").GetComponent("AudioSource");
        drink = (AudioSource)GameObject.Find("Audio/Drink").GetComponent("AudioSource");
        eat = (AudioSource)GameObject.Find("Audio/Eat").GetComponent("AudioSource");
        lifeSfx = (AudioSource)GameObject.Find("Audio/Life").GetComponent("AudioSource");
        coin = (AudioSource)GameObject.Find("Audio/Coin").GetComponent("AudioSource");

        // These UI objects are looked up before the SetActive(false) calls below, because
        // GameObject.Find only returns active objects.
        speech = GameObject.Find("Speech");
        speechStatus = GameObject.Find("SpeechStatus");
        labelAbout = GameObject.Find("txtAbout");
        labelAboutStatus = GameObject.Find("txtAboutStatus");
        labelEscape = GameObject.Find("txtEscape");
        gameController = GameObject.Find("GameManager").GetComponent<GameController>();

        rb2d = gameObject.GetComponent<Rigidbody2D>();
        anim = gameObject.GetComponent<Animator>();
        sprt = gameObject.GetComponent<SpriteRenderer>();
        boxCol2d = gameObject.GetComponent<BoxCollider2D>();

        lastStepPressed = string.Empty;

        talkingTime = new WaitForSeconds(4f);

        speech.SetActive(false);
        speechStatus.SetActive(false);
        labelAbout.SetActive(false);
        labelAboutStatus.SetActive(false);
        labelEscape.SetActive(false);

        speechFull = speech.GetComponent<SpeechDictionary>().speechsList.ToArray();
        countSpeechs = 0;

        // Normal and Runner show the intro speech after one second, and StopTalk starts the stage.
        // Endless skips the speech and starts the stage now.
        switch (gameController.gameMode) {
            case GameController.GameMode.Normal:
                Invoke("InvokeTalk", 1);
                break;
            case GameController.GameMode.Runner:
                Invoke("InvokeTalk", 1);
                break;
            case GameController.GameMode.Endless:
                gameController.StartStage();
                break;
        }
    }

    void CheckPlayerStats () {
        if (PlayerStats.Water <= 0 || PlayerStats.Food <= 0) {
            Die();
        } else if (PlayerStats.Water <= statusLimit || PlayerStats.Food <= statusLimit){
            ActiveSpeechStatus();
            if (PlayerStats.Water <= statusLimit && PlayerStats.Food <= statusLimit){
                if (PlayerStats.Water <= PlayerStats.Food) {
                    labelAboutStatus.GetComponent<Text>().text = "I'm thirst!";
                } else {
                    labelAboutStatus.GetComponent<Text>().text = "I'm hunger!";
                }
            } else if (PlayerStats.Water <= statusLimit) {
                labelAboutStatus.GetComponent<Text>().text = "I'm thirst!";
            } else if (PlayerStats.Food <= statusLimit)  {
                labelAboutStatus.GetComponent<Text>().text = "I'm hunger!";
            }
        } else {
            DeactiveSpeechStatus();
        }
    }

    // Update is called once per frame
    void Update ()
    {
        ControlVolume();

        // Applied every frame so that K and O changes take effect at once.
        shoot.volume = GameStats.VolumeShot;

        if (gameController.gameMode.Equals(GameController.GameMode.Normal) || gameController.gameMode.Equals(GameController.GameMode.Runner)) {
            if (!playerIntoDone) {
                // Talk raises countSpeechs right after showing a line, so this fires as the last
                // line appears; StopTalk four seconds later keeps that line up as long as the
                // others.
                if (countSpeechs >= speechFull.Length) {
                    playerIntoDone = true;
                    Invoke("StopTalk", 4);
                } else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Cancel")) {
                    //Cancel
                    StopTalk();
                }
            }
        } else {
            // Endless has no intro speech, so control starts at once.
            playerIntoDone = true;
        }

        if (gameController.gameMode.Equals(GameController.GameMode.Normal) || gameController.gameMode.Equals(GameController.GameMode.Endless)) {
            // Stats, firing and facing are frozen while paused, after death and during the intro.
            if (!gameController.isPaused && !isDead && playerIntoDone) {
                CheckPlayerStats();

                // Fire runs every frame the button is held and rate-limits itself; isShooting also
                // stops FixedUpdate from applying walking force.
                if ((Input.GetMouseButton(0) || Input.GetButton("XButton")) && canWalk) {
                    Fire();
                    anim.SetBool("Shooting", true);
                    isShooting = true;
                } else {
                    isShooting = false;
                    anim.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));
                }

                if (Input.GetMouseButtonUp(0) || Input.GetButtonUp("XButton")) {
                    if (canWalk) {
                        isShooting = false;
                        anim.SetBool("Shooting", false);
                    }
                }

                // Facing flips by mirroring the x scale; the 0.1 dead zone keeps a resting stick
                // from flipping it.
                if (Input.GetAxis("Horizontal") < -0.1f && canWalk) {
                    transform.localScale = new Vector3(-1.12f, 1.12f, 1f);
                }

                if (Input.GetAxis("Horizontal") > 0.1f && canWalk) {
                    transform.localScale = new Vector3(1.12f, 1.12f, 1f);
                }
            }
        }
        
        if (gameController.gameMode.Equals(GameController.GameMode.Runner)) {
            // In Runner the walk animation always follows speed, even while paused or during the
            // intro.
            anim.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));

            if (!gameController.isPaused) {
                // The |= keeps a press until FixedUpdate clears the flags. Both triggers going
                // down in the same frame count as neither, and A and D count as a both-keys step
                // only when they go down in the same frame.
                leftTriggerDown |= Input.GetButtonDown("LeftTrigger") && !Input.GetButtonDown("RightTrigger");
                rightTriggerDown |= Input.GetButtonDown("RightTrigger") && !Input.GetButtonDown("LeftTrigger");
                bothKeysDown |= Input.GetKeyDown(KeyCode.A) && Input.GetKeyDown(KeyCode.D);
            }
        }
    }

    void ActiveSpeech () {
        speech.SetActive(true);
        labelAbout.SetActive(true);
    }

    void DeactiveSpeech () {
        speech.SetActive(false);
        labelAbout.SetActive(false);
    }

    void ActiveSpeechStatus () {
        speechStatus.SetActive(true);
        labelAboutStatus.SetActive(true);
    }

    void DeactiveSpeechStatus () {
        speechStatus.SetActive(false);
        labelAboutStatus.SetActive(false);
    }

    public void SetToWalk () {
        canWalk = true;
    }

    /// <summary>
    /// Run by name through Invoke from StartGame; it keeps the coroutine handle so StopTalk can
    /// stop it.
    /// </summary>
    void InvokeTalk () {
        ActiveSpeech();
        labelEscape.SetActive(true);
        talkingCoroutine = StartCoroutine(Talk());
    }

    /// <summary>
    /// Shows one line every four seconds and loops until StopTalk stops it; past the last line it
    /// only keeps counting.
    /// </summary>
    IEnumerator Talk() {
        while(true) {
            if (countSpeechs < speechFull.Length) {
                labelAbout.GetComponent<Text>().text = speechFull[countSpeechs];
            }

            countSpeechs++;

            yield return talkingTime;
        }
    }

    void StopTalk () {
        // The handle is null if the speech never started, as in Endless or when a skip key is
        // pressed within the first second, and then nothing happens here.
        if (talkingCoroutine != null) {
            playerIntoDone = true;
            StopCoroutine(talkingCoroutine);
            DeactiveSpeech();
            labelEscape.SetActive(false);
            // Ending the speech, by timeout or by skip, is what starts the stage in Normal and
            // Runner.
            gameController.StartStage();
        } 
    }

    void FixedUpdate ()
    {
        // Normal and Endless push with a force of speed times the horizontal axis, then cap x
        // velocity at plus or minus maxSpeed while leaving y alone. For example, speed 5 at full
        // tilt gives a force of 5 per physics step.
        if (gameController.gameMode.Equals(GameController.GameMode.Normal) || gameController.gameMode.Equals(GameController.GameMode.Endless)) {
            if (!gameController.isPaused && !isDead && !isShooting) {
                float h = Input.GetAxis("Horizontal");

                // Caps speed at maxSpeed before it is used as force.
                if (speed > maxSpeed) {
                    speed = maxSpeed;
                }                

                if (canWalk) {
                    rb2d.AddForce(Vector2.right * speed * h);
                }

                
                if (rb2d.velocity.x > maxSpeed) {
                    rb2d.velocity = new Vector2(maxSpeed, rb2d.velocity.y);
                }

                if (rb2d.velocity.x < -maxSpeed) {
                    rb2d.velocity = new Vector2(-maxSpeed, rb2d.velocity.y);
                }
            }
        }


        if (gameController.gameMode.Equals(GameController.GameMode.Runner)) {
            if (speed > maxSpeed) {
                speed = maxSpeed;
            }

            if (leftTriggerDown && canWalk && !isDead) {
                timePressed += Time.deltaTime;

                // A left step only counts after a right or both-keys step, or at the start, so
                // repeated left presses add no force. Each accepted step pushes right by speed
                // times 3.3, e.g. 16.5 at speed 5.
                if (lastStepPressed == "R" || lastStepPressed == "B" || lastStepPressed == string.Empty) {
                    lastStepPressed = "L";
                    SetMove();
                    rb2d.AddForce(Vector2.right * speed * 3.3f);
                }
            }
            
            if (rightTriggerDown && canWalk && !isDead) {
                timePressed += Time.deltaTime;

                if (lastStepPressed == "L" || lastStepPressed == "B" || lastStepPressed == string.Empty) {
                    lastStepPressed = "R";
                    SetMove();
                    rb2d.AddForce(Vector2.right * speed * 3.3f);
                }
            }

            // A and D pressed together act as a step of their own, accepted after either trigger
            // step or from empty.
            if (bothKeysDown && canWalk && !isDead) {
                timePressed += Time.deltaTime;

                if (lastStepPressed == "L" || lastStepPressed == "R" || lastStepPressed == string.Empty) {
                    lastStepPressed = "B";
                    SetMove();
                    rb2d.AddForce(Vector2.right * speed * 3.3f);
                }
            }

            // Clears a both-keys step on any physics step without a fresh A and D press, so A and D
            // together can step again; the triggers still have to alternate.
            if (lastStepPressed == "B" && !bothKeysDown && canWalk && !isDead) {
                lastStepPressed = string.Empty;
            }
            // The flags are cleared after use so that each press moves the player at most once.
            leftTriggerDown = rightTriggerDown = bothKeysDown = false;
                   
            if (rb2d.velocity.x > maxSpeed) {
                rb2d.velocity = new Vector2(maxSpeed, rb2d.velocity.y);
            }

            if (rb2d.velocity.x < -maxSpeed) {
                rb2d.velocity = new Vector2(-maxSpeed, rb2d.velocity.y);
            }
        }
    }

    /// <summary>
    /// Holding K or O changes the shot volume by 0.02 every frame, so the rate depends on frame
    /// rate: 1.2 per second at 60 fps. No bounds are applied here.
    /// </summary>
    void ControlVolume () {
        if (Input.GetKey(KeyCode.K)) {
            GameStats.VolumeShot -= 0.02f;
        }

        if (Input.GetKey(KeyCode.O)) {
            GameStats.VolumeShot += 0.02f;
        }
    }

    void SetMove () {
        timePressed = 0;
    }

    public void Respaw () {
        isRespawing = true;
        StartCoroutine(RespawPlayer());
    }

    /// <summary>
    /// Sets spr's material and tints the material of the sprt field; every caller passes sprt, so
    /// both are the same renderer.
    /// </summary>
    SpriteRenderer SetSpriteToBlink (SpriteRenderer spr, Material m, Color c) {
        spr.material = m;
        sprt.material.color = c;

        return spr;
    }

    IEnumerator RespawPlayer () {
        // Keeps the original material and tint so that each blink can restore them.
        Material m = sprt.material;
        Color32 c = sprt.material.color;

        // Alternates between the plain white look and the original over 33 waits of 0.1, 0.1, 0.3,
        // 0.3 and then 0.1 seconds each. That makes about 3.7 seconds of scaled time, ending on
        // the original.
        sprt = SetSpriteToBlink(sprt, null, Color.white);
        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.3f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.3f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);
        yield return new WaitForSeconds(0.1f);
        sprt = SetSpriteToBlink(sprt, null, Color.white);

        yield return new WaitForSeconds(0.1f);

        sprt = SetSpriteToBlink(sprt, m, c);

        isRespawing = false;
    }

    /// <summary>
    /// Plays the dying animation and marks the player dead without touching lives or telling
    /// GameController, unlike Die.
    /// </summary>
    public void HitPlayer () {
        anim.SetTrigger("Dying");
        isDead = true;
    }

    void Fire () {
        // A shot needs more than fireRate seconds since the last one: lastShot 2.0 and fireRate
        // 0.3 allow the next shot after 2.3. With no ammo nothing happens and lastShot stays the
        // same.
        if (Time.time > fireRate + lastShot) {
            if (PlayerStats.Ammo > 0) {
                shoot.Play();
                shell.Play();

                GameObject newBullet = Instantiate(bullet, firePoint.position, firePoint.rotation);
                // New bullets are parented under the scene's Bullets object, which is looked up on
                // every shot.
                newBullet.transform.SetParent(GameObject.Find("Bullets").GetComponent<Transform>());

                lastShot = Time.time;
                // Only decremented when above 0, so firing never takes ammo below zero.
                PlayerStats.Ammo--;
            }
        }


    }

    /// <summary>
    /// Sets Lifes to 0 whatever its value. isDead then keeps Update from calling CheckPlayerStats,
    /// so the stat check triggers Die only once.
    /// </summary>
    public void Die () {
        DeactiveSpeech();
        DeactiveSpeechStatus();

        PlayerStats.Lifes = 0;
        anim.SetTrigger("Dying");
        isDead = true;

        gameController.Dead();
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        // Only a MainCamera-tagged collision sets isGrounded; Wall and every other tag change
        // nothing.
        if (coll.gameObject.tag == "MainCamera" || coll.gameObject.tag == "Wall") {
            if (coll.gameObject.tag == "MainCamera") {
                isGrounded = true;
            }
        } else {
            return;
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        // Each pickup is destroyed, its counter is raised through GameController and its sound is
        // played; colliders with other tags are ignored.
        switch (other.gameObject.tag) {
            case "Ammo":
                Destroy(other.gameObject);
                gameController.IncreaseAmmo();
                clipIn.Play();
                break;
            
            case "Food":
                Destroy(other.gameObject);
                gameController.IncreaseFood();
                eat.Play();
                break;
            
            case "Water":
                Destroy(other.gameObject);
                gameController.IncreaseWater();
                drink.Play();
                break;
            
            case "Life":
                Destroy(other.gameObject);
                gameController.IncreaseLife();
                lifeSfx.Play();
                break;
            
            case "Money":
                Destroy(other.gameObject);
                gameController.IncreaseMoney();
                coin.Play();
                break;
        }
    }
}
