/*
 * Logs a session Stop design event when the app pauses and a Start event when it resumes.
 */
using UnityEngine;

public class SkullAnalyticsPauseEvent : MonoBehaviour
{
    public void OnApplicationPause(bool pause)
    {
        SkullAnalytics.LogDesign(SkullAnalytics.DesignType.Session, pause ? SkullAnalytics.DesignTypeValue.Stop : SkullAnalytics.DesignTypeValue.Start);
    }
}
