/*
 * Records enemy death values in two queues, one for all deaths and one for arrow deaths only. When
 * a queue holds at least 10 entries, it asks the controller to check the matching achievement. The
 * two check methods succeed when every queued value lies within 3 of the newest one. On failure
 * they drop the stale entry and everything older, so later checks start from the recent run.
 */
using System.Collections;
using System.Collections.Generic;

public static class CacheDeathCounter {

    private static int totalDeathArrow = 10;
    private static float timeDeathCounterArrow = 3.0f;
    private static Queue queueEnemiesArrow = new Queue();

    private static int totalDeath = 10;
    private static float timeDeathCounter = 3.0f;
    private static Queue queueEnemies = new Queue();

    /// <summary>
    /// The value f is compared against the time windows below, so callers must pass increasing
    /// values on one clock.
    /// </summary>
    public static void AddEnemyDeath(float f, Damage.ORIGIN_DAMAGE orig) {
        queueEnemies.Enqueue(f);
        if (queueEnemies.Count >= totalDeath) {
            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_RAZER");
        }

        if (orig == Damage.ORIGIN_DAMAGE.ARROW) {
            queueEnemiesArrow.Enqueue(f);
            if (queueEnemiesArrow.Count >= totalDeathArrow) {
                AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_UNDERTAKER");
            }
        }
    }

    public static bool CheckPreviousDeathArrow() {
        var objects = queueEnemiesArrow.ToArray();
        bool match = true;
        // Walks back from the second-newest entry. An empty or single-entry queue leaves the loop
        // unentered and returns true.
        int i = objects.Length - 2;
        for (; i >= 0 && match; --i) {
            float actualf = (float)objects[i];
            float latestf = (float)objects[objects.Length - 1];
            if (actualf < latestf - timeDeathCounterArrow) {
                match = false;
            }
        }
        if (!match) {
            // When the loop stops on a mismatch, i has already moved one below it, so this removes
            // the stale entry and all older ones. For example, [1,2,6,7] with a window of 3
            // removes 1 and 2, leaving [6,7].
            for (int k = 0; k <= i + 1; ++k) {
                queueEnemiesArrow.Dequeue();
            }
        }
        return match;
    }

    public static bool CheckPreviousDeath() {
        var objects = queueEnemies.ToArray();
        bool match = true;
        int i = objects.Length - 2;
        for (; i >= 0 && match; --i) {
            float actualf = (float)objects[i];
            float latestf = (float)objects[objects.Length - 1];
            if (actualf < latestf - timeDeathCounter) {
                match = false;
            }
        }
        if (!match) {
            // Trims the all-deaths queue the same way. A successful match leaves the queue
            // untrimmed.
            for (int k = 0; k <= i + 1; ++k) {
                queueEnemies.Dequeue();
            }
        }
        return match;
    }
}
