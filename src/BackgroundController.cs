/*
 * Shows the background sprite at index level on the attached SpriteRenderer.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    public Sprite[] backgrounds;

    public void SetBackground(int level)
    {
        GetComponent<SpriteRenderer>().sprite = backgrounds[level];
    }
}
