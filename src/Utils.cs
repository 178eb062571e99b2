using UnityEngine;
using DG.Tweening;

public static class Utils
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    /// <summary>Shakes the battle camera; it comes back to its place when the shake ends.</summary>
    public static void ShakeCamera(float duration, int vibrato, int randomness, int strength)
    {
        LevelSettings.instance.gameCamera.DOShakePosition(duration, strength, vibrato, randomness);
    }
}
