/*
 * Puts the song at index level into the attached AudioSource and starts playing it.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public AudioClip[] songs;

    public void SetBackgroundSong(int level)
    {
        GetComponent<AudioSource>().clip = songs[level];
        GetComponent<AudioSource>().Play();
    }
}
