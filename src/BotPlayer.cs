/*
 * Drives a scripted character that keeps moving right at a constant speed while the "Speech"
 * object shows each line of its SpeechDictionary list in turn. Start caches components and UI
 * objects, hides the speech, and schedules InvokeTalk one second later. Talk then shows one line
 * every three seconds. Once the line counter passes the end of the list, Update sets
 * playerIntoDone and schedules StopTalk, which stops the coroutine and hides both UI objects.
 * Other scripts poll playerIntoDone to learn that the sequence has ended.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BotPlayer : MonoBehaviour {
    public float maxSpeed = 2f;

    public float speed = 2f;

    private Rigidbody2D rb2d;

    private SpriteRenderer sprt;

    private Animator anim;

    private BoxCollider2D boxCol2d;

    private string[] speechFull;

    private int countSpeechs;

    private GameObject speech, labelAbout;

    private Coroutine talkingCoroutine;

    private WaitForSeconds talkingTime;

    public bool playerIntoDone;

    // Use this for initialization
    void Start () {
        rb2d = gameObject.GetComponent<Rigidbody2D> ();
        anim = gameObject.GetComponent<Animator> ();
        sprt = gameObject.GetComponent<SpriteRenderer> ();
        boxCol2d = gameObject.GetComponent<BoxCollider2D> ();
        speech = GameObject.Find ("Speech");
        labelAbout = GameObject.Find ("txtAbout");

        talkingTime = new WaitForSeconds(3f);

        speech.SetActive(false);

        speechFull = speech.GetComponent<SpeechDictionary>().speechsList.ToArray();
        countSpeechs = 0;

        Invoke("InvokeTalk", 1);

        playerIntoDone = false;
    }

    void Update () {
        anim.SetFloat ("Speed", Mathf.Abs (rb2d.velocity.x));

        rb2d.AddForce (Vector2.right * speed);

        // Rescales the velocity so its magnitude equals speed, which keeps AddForce from building
        // it up any further; a zero velocity stays zero after normalizing.
        rb2d.velocity = speed * rb2d.velocity.normalized;

        // With two lines, the counter reaches 2 right after line two appears at about 4 s, so
        // StopTalk runs at about 7 s.
        if (!playerIntoDone && countSpeechs >= speechFull.Length) {
          playerIntoDone = true;

          // 3 seconds to display the message
          Invoke("StopTalk", 3);
        }
    }

    void InvokeTalk() {
        ActiveSpeech ();
        talkingCoroutine = StartCoroutine(Talk());
    }

    IEnumerator Talk() {
        while (true) {
            // The guard keeps the index in range, while the counter itself keeps climbing past
            // Length until StopTalk halts the coroutine.
            if (countSpeechs < speechFull.Length) {
                labelAbout.GetComponent<Text>().text = speechFull[countSpeechs];
            }
            countSpeechs++;

            yield return talkingTime; // Waits for 3 seconds
        }
    }

    void StopTalk() {
        StopCoroutine(talkingCoroutine);
        DeactiveSpeech();
    }

    void ActiveSpeech() {
        speech.SetActive(true);
        labelAbout.SetActive(true);
    }

    void DeactiveSpeech() {
        speech.SetActive(false);
        labelAbout.SetActive(false);
    }
}
