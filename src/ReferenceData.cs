/*
 * Loads three progress counters from PlayerPrefs. Keys that were never saved read as 0.
 */
using UnityEngine;

public class ReferenceData : MonoBehaviour
{

    public DataKeys dataKeys;
    public int lastLevelUnlocked;
    public int totalStars;
    public int numLevelTries;

    public string[] datKeyString = new string[] { "lastlevelunlocked", "totalstars", "numleveltries" };

    public void GetDataFromPlayerPrefs()
    {
        lastLevelUnlocked = PlayerPrefs.GetInt("lastlevelunlocked");
        totalStars = PlayerPrefs.GetInt("totalstars");
        numLevelTries = PlayerPrefs.GetInt("numleveltries");
    }

    public void SetDataToPlayerPrefs(DataKeys data, int _value)
    {
        // The DataKeys member name is the key. For a round trip it must match, case included, the
        // strings read in GetDataFromPlayerPrefs.
        PlayerPrefs.SetInt(data.ToString(), _value);
    }
}
