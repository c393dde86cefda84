/*
 * Holds one scene's stage settings as public fields; Scenes sets them on the GameManager object,
 * and Title and Final leave most of them at zero.
 */
using UnityEngine;

public class StageConfiguration : MonoBehaviour
{
    public int currentLevel;

    public int timer;

    public int maxAmmo;

    public float zombieRespawWaitForSeconds;

    public float decreaseWaterWaitForSeconds;

    public float decreaseFoodWaitForSeconds;

    public int increaseAmmo;

    public int increaseWater;

    public int increaseFood;

    public int increaseMoney;

    public string nextStage;
}
