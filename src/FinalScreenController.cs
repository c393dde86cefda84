/*
 * Runs the ending sequence. When the BotPlayer on the Player object reports playerIntoDone, a
 * coroutine cycles through credit cards, setting a title and a main line for each one. After the
 * first full pass, endingDone turns true. From then on, a click, Escape or Return waits five
 * seconds and then hands the move to the start scene to the main camera's CameraController. The
 * playerDone and returning flags let each coroutine start only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalScreenController : MonoBehaviour {

    public Camera mainCamera;

    public GameObject canvasGroup;

    public GameObject txtComponent1, txtComponent2;

    private Text txtCredits, txtTitles;

    private bool endingDone;

    private GameObject player;

    private bool playerDone;

    private bool returning;

	// Use this for initialization
	void Start () {
      player = GameObject.Find("Player");

      txtCredits = txtComponent1.GetComponent<Text>();
      txtTitles = txtComponent2.GetComponent<Text>();

      endingDone = false;
      playerDone = false;
	}

  /// <summary>
  /// One pass takes 1 + 9 × 12 = 109 seconds, and the cards then repeat with endingDone still true.
  /// </summary>
  IEnumerator ShowCredits() {
      float fadeTime = 12f;

      while (true) {
          yield return new WaitForSeconds(1f);
          canvasGroup.SetActive(true);
          // The first card is blank, showing the group with empty texts.
          txtCredits.text = string.Empty;
          txtTitles.text = string.Empty;
          yield return new WaitForSeconds(fadeTime);
          // Each card turns the group off and back on, so the group's components rerun their
          // enable logic for every card.
          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "C r e d i t s";
          txtTitles.text = string.Empty;
          yield return new WaitForSeconds(fadeTime);

          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "S Y N T H - 4 2";
          txtTitles.text = "S o u n d t r a c k   b y";
          yield return new WaitForSeconds(fadeTime);

          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "R O B I N";
          txtTitles.text = "C h a r a c t e r   b y";
          yield return new WaitForSeconds(fadeTime);

          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "K A R L   B.";
          txtTitles.text = "Z o m b i e s   b y";
          yield return new WaitForSeconds(fadeTime);

          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "L U C A S   F E R R O";
          txtTitles.text = "S c e n a r i o s   b y";
          yield return new WaitForSeconds(fadeTime);

          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "A N N A,   M A X   a n d   L I L Y";
          txtTitles.text = "D e d i c a t e d   t o";
          yield return new WaitForSeconds(fadeTime);

          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "P A U L O   N E V E S";
          txtTitles.text = "P r o d u c e d   b y";
          yield return new WaitForSeconds(fadeTime);

          canvasGroup.SetActive(false);

          canvasGroup.SetActive(true);
          txtCredits.text = "T H A N K S   F O R   P L A Y I N G !";
          txtTitles.text = string.Empty;
          yield return new WaitForSeconds(fadeTime);

          endingDone = true;
      }
  }

    // Update is called once per frame
    void Update () {
      // Credits start on the frame after the bot's counter passes its last line, not when the
      // bot's speech hides three seconds later.
      if (player.GetComponent<BotPlayer>().playerIntoDone && !playerDone) {
        playerDone = true;
        StartCoroutine(ShowCredits());
      }

      if (endingDone && !returning) {
        // GetMouseButton reports a held button, while the keys count only when pressed, so a mouse
        // button already held when endingDone turns true triggers at once.
        if (Input.GetMouseButton(0) || Input.GetKeyDown(KeyCode.Escape) ||
            Input.GetKeyDown(KeyCode.Return)) {
          returning = true;
          StartCoroutine(ChangeToScene("Stage00_Start"));
        }
      }
    }

    IEnumerator ChangeToScene(string scene) {
      // The credits keep cycling during this five-second pause.
      yield return new WaitForSeconds(5f);
      mainCamera.GetComponent<CameraController>().ChangeScreen(scene);
    }
}
