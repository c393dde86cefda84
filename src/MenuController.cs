/*
 * Tracks which entry of a vertical text menu is selected, from raw vertical-axis input. Update
 * starts ChangePosition on a full up or down press and sets axisYInUse, which the coroutine clears
 * 0.3 real seconds later, so a held input repeats at that pace instead of every frame. The
 * selection resets to the top whenever the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public bool MenuActive;
    
    public Text[] MenuItens;

    public int CurrentPosition;

    bool moveUp;
    bool moveDown;
    bool axisYInUse;

    // Use this for initialization
    void Start ()
    {
        CurrentPosition = 0;
        axisYInUse = false;
    }

    public void OnEnable()
    {
        CurrentPosition = 0;
        axisYInUse = false;
    }

    IEnumerator ChangePosition (bool moveUp, bool moveDown) {
        // With more than two items, up and down wrap: with 4 items, up from 0 gives 3 and down
        // from 3 gives 0.
        if (MenuItens.Length > 2) {
            if (moveUp) {
                if (CurrentPosition == 0) {
                    CurrentPosition = MenuItens.Length - 1;
                } else {
                    CurrentPosition--;
                }
            }

            if (moveDown) {
                if (CurrentPosition == MenuItens.Length - 1) {
                    CurrentPosition = 0;
                } else {
                    CurrentPosition++;
                }
            }
        } else {
            // With two or fewer items, either direction just toggles between 0 and 1.
            if (CurrentPosition == 0) {
                CurrentPosition = 1;
            } else if (CurrentPosition == 1) {
                CurrentPosition = 0;
            }
        }

        // Real time, so the repeat delay still runs while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.3f);
        axisYInUse = false;
    }

    // Update is called once per frame
    void Update ()
    {
        // Only a raw value of exactly 1 or -1 counts.
        if (Input.GetAxisRaw("Vertical") == 1){
            if (!axisYInUse) {
                axisYInUse = true;
                StartCoroutine(ChangePosition(true, false));
            }
        }
        else if (Input.GetAxisRaw("Vertical") == -1) {
            if (!axisYInUse) {
                axisYInUse = true;
                StartCoroutine(ChangePosition(false, true));
            }
        }
    }
}
