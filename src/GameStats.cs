/*
 * Holds audio volumes in static fields. GameController sets the music and death-song volumes at
 * each scene start and changes the music volume with the L and P keys.
 */
using UnityEngine;

public static class GameStats
{

    static float volumeMusic;
    static float volumeShot;
    static float volumeDeadSong;

    public static float VolumeMusic
    {
        get { return volumeMusic; }
        set { volumeMusic = value; }
    }

    public static float VolumeShot
    {
        get { return volumeShot; }
        set { volumeShot = value; }
    }

    public static float VolumeDeadSong
    {
        get { return volumeDeadSong; }
        set { volumeDeadSong = value; }
    }

}
