// Stand-in for PlayerPrefsX (the PlayerPrefs extension script): the int calls the game makes,
// kept in PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
}
