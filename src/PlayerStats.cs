/*
 * Holds the player's lives, kills, deaths, ammo, water, food and money as static counters that any
 * script can read and write. Each property is a plain get and set with no range checks, and the
 * values last as long as the loaded static class.
 */
using UnityEngine;

public static class PlayerStats {
    private static int lifes;
    private static int kills;
    private static int deaths;
    private static int ammo = 0;
    private static int water = 0;
    private static int food = 0;
    private static int money = 0;

    public static int Lifes {
        get { return lifes; }
        set { lifes = value; }
    }

    public static int Kills {
        get { return kills; }
        set { kills = value; }
    }

    public static int Deaths {
        get { return deaths; }
        set { deaths = value; }
    }

    public static int Ammo {
        get { return ammo; }
        set { ammo = value; }
    }

    public static int Water {
        get { return water; }
        set { water = value; }
    }

    public static int Food {
        get { return food; }
        set { food = value; }
    }

    public static int Money {
        get { return money; }
        set { money = value; }
    }
}
