/*
 * Moves a bullet horizontally at a fixed speed and destroys it after 0.7 seconds. The sign of the
 * speed comes from the sign of the player's x scale at spawn.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{

  public float speed;

  private PlayerController player;

  private Rigidbody2D rigBody2D;

  private AudioSource shot, shell;

  // Use this for initialization
  void Start()
  {
      rigBody2D = GetComponent<Rigidbody2D>();

      player = FindObjectOfType<PlayerController>();

      if (player.transform.localScale.x < 0)
      {
          speed = -speed;
      }

       if (player.transform.localScale.x > 0)
      {
          // A positive x scale means the player faces right, so the sprite is turned half a
          // circle.
          transform.Rotate(new Vector3(0, 0, -180));
      }

      Destroy(gameObject, .7f);
  }

  // Update is called once per frame
  void Update()
  {
      rigBody2D.velocity = new Vector2(speed, rigBody2D.velocity.y);
  }

  void OnTriggerEnter2D(Collider2D other)
  {
  }
}
