/*
 * Fades a UI CanvasGroup in each time the object starts or is enabled, then starts fading it out
 * disableTime seconds later. FadeIn and FadeOut set the start and end alpha, reset the shared
 * timer and launch FadeCoroutine, which reads those fields as it steps the alpha each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LabelController : MonoBehaviour
{
    public float changeTimeSeconds = 5.0f;
    public float disableTime;
    public float startAlpha;
    public float endAlpha = 1f;
    private float changeRate;
    private float timeSoFar;
    private bool fading;
    private CanvasGroup canvasGroup;

    void Start ()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // OnEnable has already started this fade and disable; restarting them leaves one of each.
        StopAllCoroutines();
        FadeIn();
        StartCoroutine(Disable());
    }

    void OnEnable()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        FadeIn();
        StartCoroutine(Disable());
    }

    IEnumerator Disable() {
        yield return new WaitForSeconds(disableTime);
        FadeOut();
    }

    public void FadeIn()
    {
        startAlpha = 0f;
        endAlpha = 1f;

        timeSoFar = 0;
        fading = true;
        StartCoroutine(FadeCoroutine());
    }

    public void FadeOut()
    {
        startAlpha = 1f;
        endAlpha = 0f;

        timeSoFar = 0;
        fading = true;
        StartCoroutine(FadeCoroutine());
    }

    IEnumerator FadeCoroutine()
    {
        // Alpha change per second, signed: a fade from 0 to 1 over 5 seconds gives 0.2, and a fade
        // out gives -0.2.
        changeRate = (endAlpha - startAlpha) / changeTimeSeconds;

        SetAlpha(startAlpha);

        while (fading)
        {
            timeSoFar += Time.deltaTime;
            // Once elapsed time passes changeTimeSeconds, the fade snaps to endAlpha and absorbs
            // any rounding left by the frame steps.
            if (timeSoFar > changeTimeSeconds)
            {
                fading = false;
                SetAlpha(endAlpha);
                yield break;
            }
            else
            {
                // Steps from the current alpha rather than from startAlpha, so at 60 fps a
                // 5-second fade-in adds about 0.0033 per frame.
                SetAlpha(canvasGroup.alpha + (changeRate * Time.deltaTime));
            }
            yield return null;
        }
    }

    public void SetAlpha(float alpha)
    {
        canvasGroup.alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);
    }
}
