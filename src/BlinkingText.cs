/*
 * Makes the attached UI Text blink by flipping its alpha between 0 and 1 every half second. The
 * flipping runs in an endless coroutine that starts each time the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlinkingText : MonoBehaviour {
    private Text text = null;


    void OnEnable()
    {
        // The Text is fetched on every enable and before blinking starts, because Blink reads its
        // color on its first step.
        text = GetComponent<Text>();
        StartBlinking();
    }

    private IEnumerator Blink()
    {
        // The loop has no exit of its own; it runs until the coroutine is stopped or its
        // GameObject is deactivated.
        while (true)
        {
            // Alpha is matched as text: exactly 0 turns to 1, any other alpha to 0; each new alpha
            // holds for half a second.
            switch (text.color.a.ToString())
            {
                case "0":
                    text.color = new Color(text.color.r, text.color.g, text.color.b, 1f);
                    yield return new WaitForSeconds(.5f);
                    break;
                case "1":
                default:
                    text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
                    yield return new WaitForSeconds(.5f);
                    break;
            }
        }
    }

    void StartBlinking()
    {
        StopCoroutine(Blink());
        StartCoroutine(Blink());
    }

    void StopBlinking()
    {
        StopCoroutine(Blink());
    }
}
