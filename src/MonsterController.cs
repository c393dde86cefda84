/*
 * Drives one enemy that walks toward the player and hurts them after sustained contact. Each frame
 * in Normal or Endless mode while unpaused, it plays the walk animation, moves sideways unless
 * attacking, and turns to face the player. Trigger callbacks link it to the player and to bullets:
 * staying in contact with the player starts one delayed attack, leaving contact cancels it, and a
 * bullet kills the monster and counts the kill. The attacking flag and the stored coroutine handle
 * are shared by these callbacks, so only one attack is pending at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterController : MonoBehaviour
{
    public float speed = 5f;
    public Direction direction;
    public bool followPlayer;
    public bool alive;
    public bool attacking;
    private Rigidbody2D rb2d;
    public Animator anim;
    private GameController gameController;
    private PlayerController playerController;
    /// <summary>
    /// Handle of the most recent AttackPlayer run, kept so OnTriggerExit2D and KillZombie can
    /// cancel it before damage lands.
    /// </summary>
    private Coroutine AttackCoroutine;

    private bool CollisionWithPlayer;

    // Start is called before the first frame update
    public void Start()
    {
        alive = true;
        attacking = false;

        anim = GetComponent<Animator>();
        // An object named "GameManager" with a GameController must exist when Start runs, or this
        // line throws a NullReferenceException.
        gameController = GameObject.Find("GameManager").GetComponent<GameController>();
        playerController = FindObjectOfType<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        switch(gameController.gameMode) {
            case GameController.GameMode.Normal:
            case GameController.GameMode.Endless:
                if (!gameController.isPaused)
                {
                    anim.SetBool("Walking", true);
                    
                    if (alive && !gameController.stageClear) 
                    {

                        // While attacking, the monster stands still. Speed is in units per second:
                        // at speed 5 and a 0.02 s frame it moves 0.1 units.
                        if (!attacking)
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


                        // Only one of the two checks can pass. The x scale is negated only when
                        // the direction changes, so the sprite flips once per turn, not every
                        // frame. At equal x the monster faces right.
                        if (playerController.transform.position.x < transform.position.x)
                        {
                            if (direction == Direction.Right)
                            {
                                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                            }

                            direction = Direction.Left;
                        }

                        if (playerController.transform.position.x >= transform.position.x)
                        {
                            if (direction == Direction.Left)
                            {
                                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                            }

                            direction = Direction.Right;
                        }
                    }
                }
            
            break;
        }
    }


    IEnumerator AttackPlayer()
    {
        // Damage lands 1.75 seconds after contact. If the player leaves the trigger first, or the
        // monster is killed, OnTriggerExit2D or KillZombie stops this coroutine and no life is lost.
        yield return new WaitForSeconds(1.75f);


        playerController.hitted = true;

        gameController.DecreaseLife();

        // When no lives remain the player dies; otherwise the hurt sound plays and the player
        // respawns.
        if (PlayerStats.Lifes <= 0)
        {
            playerController.Die();
        } else
        {
            playerController.hitHurt.Play();

            playerController.Respaw();
        }
    }

    /// <summary>
    /// Clearing attacking lets the next OnTriggerStay2D start a fresh attack.
    /// </summary>
    public void StopAttacking()
    {
        anim.SetBool("Attacking", false);
        attacking = false;
    }

    public void DestroyMonster()
    {
        // The object is removed two seconds after this call, not at once.
        Destroy(this.gameObject, 2f);
    }

    public void KillZombie()
    {
        // With alive false, Update stops moving the monster and both trigger handlers ignore it.
        alive = false;
        anim.SetTrigger("Dying");
        if (AttackCoroutine != null)
        {
            StopCoroutine(AttackCoroutine);
        }

    }

    private void OnTriggerExit2D(Collider2D other)
    {

        // Contact ends are ignored while the player is respawning or dead, or once the monster is
        // dead, so the attack state is left unchanged in those cases.
        if (other.tag == "Player" && (!playerController.isRespawing) && alive && !playerController.isDead) {
            switch(gameController.gameMode) {
                case GameController.GameMode.Normal:
                case GameController.GameMode.Endless:
                    if (!gameController.stageClear)
                    {
                        StopAttacking();
                        if (AttackCoroutine != null)
                        {
                            StopCoroutine(AttackCoroutine);
                        }
                    }
                break;
            }
            Debug.Log("Saiu");
        }
    }


    private void OnTriggerStay2D(Collider2D other)
    {
        // Because of the alive check, a bullet kills and is counted only once; bullets touching a
        // dead monster are left alone.
        if (other.tag == "Bullet" && alive)
        {
            Destroy(other.gameObject);
            KillZombie();
            gameController.IncreaseZombiesKilled();
        }

        if (other.tag == "Player" && (!playerController.isRespawing) && alive && (!playerController.isDead)) {
            switch (gameController.gameMode)
            {
                case GameController.GameMode.Normal:
                case GameController.GameMode.Endless:
                    if (!gameController.stageClear)
                    {
                        // OnTriggerStay2D runs on every physics step during contact, and this flag
                        // makes only the first of them start an attack.
                        if (!attacking) {
                            anim.SetBool("Attacking", true);
                            attacking = true;
                            AttackCoroutine = StartCoroutine(AttackPlayer());
                        }
                        
                    }
                    break;
            }
            Debug.Log("Entrou");
        }
    }
}
