/*
 * Moves a zombie horizontally, kills it on bullet or wall contact, and hurts the player on
 * contact. Start leaves it inactive, and it does not move or react until ReadyToWalk sets alive.
 * Update reads the GameController's mode, pause and clear flags each frame, and OnTriggerStay2D
 * reports kills, drops and life loss back to it. Setting attacking stops movement until
 * StopAttacking is called, and KillZombie clears alive, which stops both movement and every
 * trigger branch.
 */
using UnityEngine;




public class ZombieController : MonoBehaviour
{
    public Direction direction;
    public float speed = 5f;

    public bool followPlayer;
    public bool alive;
    public bool attacking;
    private Rigidbody2D rb2d;
    public Animator anim;

    private GameController gameController;

    private PlayerController playerController;


    // Start is called before the first frame update
    public void Start()
    {
        alive = false;
        attacking = false;
        anim = GetComponent<Animator>();
        // A GameManager object with a GameController must exist when Start runs, because this
        // lookup is done only once here.
        gameController = GameObject.Find("GameManager").GetComponent<GameController>();
        playerController = FindObjectOfType<PlayerController>();
    }

    // Update is called once per frame
    public void Update()
    {

        switch (gameController.gameMode)
        {
            case GameController.GameMode.Normal:
            case GameController.GameMode.Endless:
                // Movement scales with frame time: at speed 5 and deltaTime 0.02, the zombie moves
                // 0.1 units per frame, toward negative x when facing Left.
                if (!gameController.isPaused && alive && !attacking && !gameController.stageClear)
                {
                    if (direction == Direction.Left)
                    {
                        transform.Translate(Vector3.right * -speed * Time.deltaTime);
                    }
                    else if (direction == Direction.Right)
                    {
                        transform.Translate(Vector3.right * speed * Time.deltaTime);
                    }   
                }
                break;
            case GameController.GameMode.Runner:
                if (alive && !attacking && direction == Direction.Right)
                {
                    // Runner mode ignores speed, pause and stage clear, and moves only
                    // right-facing zombies at 3 units per second, so left-facing ones stand still.
                    transform.Translate(Vector3.right * 3 * Time.deltaTime);
                }
                    break;

        }
        

    }

    public void StopAttacking()
    {
        anim.SetBool("Attacking", false);
        attacking = false;
    }

    public void ReadyToWalk()
    {
        alive = true;
    }

    public void DestroyZombie()
    {
        // The object is removed 2 seconds after this call, not immediately.
        Destroy(gameObject, 2);
    }
    public void KillZombie()
    {
        alive = false;
        anim.SetTrigger("Dying");
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        
        
    }

    /// <summary>
    /// This runs on every physics step while colliders overlap, so the alive checks let each
    /// contact count once, and after KillZombie the wall branch is skipped.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        //If the zombie was shoot
        if (other.tag == "Bullet" && alive)
        {
            Destroy(other.gameObject);
            KillZombie();
            gameController.IncreaseZombiesKilled();
            gameController.GenerateDrop(gameObject);

        }


        //If the zombie collider with the end of the level
        if (other.gameObject.tag == "WallCollider" && alive)
        {
            KillZombie();
        }


        if (other.tag == "Player" && !playerController.isRespawing && alive && !playerController.isDead)
        {
            switch (gameController.gameMode)
            {
                case GameController.GameMode.Normal:
                case GameController.GameMode.Endless:
                    if (!gameController.stageClear)
                    {
                        playerController.hitted = true;
                        attacking = true;
                        anim.SetBool("Attacking", true);
                        gameController.DecreaseLife();

                        // Lifes is read after DecreaseLife, so a hit taken with 1 life left brings
                        // it to 0 and calls Die instead of Respaw.
                        if (PlayerStats.Lifes <= 0)
                        {
                            playerController.Die();
                        }
                        else
                        {
                            playerController.hitHurt.Play();
                            playerController.Respaw();
                        }

                    }
                    break;
                case GameController.GameMode.Runner:
                    if (!gameController.bonusClear)
                    {
                        playerController.hitted = true;
                        attacking = true;
                        anim.SetBool("Attacking", true);

                        playerController.hitHurt.Play();
                        // Runner hits do not decrease life here.
                        playerController.HitPlayer();

                    }
                    break;
            }
  

            

        }
    }



}
