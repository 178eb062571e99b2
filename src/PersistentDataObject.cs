using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Key/value context that analytics events read: the game writes what is happening (screen,
/// mission, quiver, purchase, FTUE step) and AnalyticsManager sends it. Kept in memory for the run.
/// </summary>
public class PersistentDataObject : MonoBehaviour
{
    public static PersistentDataObject instance;

    private readonly Dictionary<INT_PARAMS, int> ints = new Dictionary<INT_PARAMS, int>();
    private readonly Dictionary<STRING_PARAMS, string> strings = new Dictionary<STRING_PARAMS, string>();
    private readonly Dictionary<BOOL_PARAMS, bool> bools = new Dictionary<BOOL_PARAMS, bool>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            SetString(STRING_PARAMS.clientVersion, Application.version);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetInt(INT_PARAMS key, int value) { ints[key] = value; }
    public int GetInt(INT_PARAMS key) { return ints.TryGetValue(key, out int v) ? v : 0; }

    public void SetString(STRING_PARAMS key, string value) { strings[key] = value; }
    public string GetString(STRING_PARAMS key) { return strings.TryGetValue(key, out string v) ? v : string.Empty; }

    public void SetBool(BOOL_PARAMS key, bool value) { bools[key] = value; }
    public bool GetBool(BOOL_PARAMS key) { return bools.TryGetValue(key, out bool v) && v; }

    /// <summary>Stores the step under its number and its name, which the FTUE event sends.</summary>
    public void SetFtueStep(FTUE_STEP_NAME step)
    {
        SetInt(INT_PARAMS.ftueStepNumber, (int)step);
        SetString(STRING_PARAMS.ftueStepName, step.ToString());
    }

    public FTUE_STEP_NAME GetFtueStep()
    {
        return (FTUE_STEP_NAME)GetInt(INT_PARAMS.ftueStepNumber);
    }
}
