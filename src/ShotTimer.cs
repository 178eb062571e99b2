/*
 * Measures real time since Reset. The shot achievement holds when the last RecordTime found less
 * than 5.1 seconds elapsed and achievementCompleted is false.
 */
using UnityEngine;

public static class ShotTimer
{
	private static float timeMark;
	private static float timeDiff;
	private static bool achievementCompleted;

	private static readonly float MAX_TIME = 5.1f;

	public static void Reset() {
		timeMark = Time.realtimeSinceStartup;
	}

	public static void RecordTime() {
		timeDiff = Time.realtimeSinceStartup - timeMark;
	}

	public static bool AchievementCompleted { get { return timeDiff < MAX_TIME && !achievementCompleted; } }

}
