/*
 * PlayerPrefs keys for the saved game and the sound and music toggles.
 */
using UnityEngine;

public static class Constants
{
    public static string PPF_PLAYERDATA_GAMESAVE_KEY = "gamesave";
    public static string PPF_SFX_ISON_KEY = "SfxIsOn";
    public static string PPF_MUSIC_ISON_KEY = "MusicIsOn";
}
