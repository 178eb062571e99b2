/// <summary>
/// Tracks skull shots at three scopes: the current battle, the current streak, and the lifetime
/// total in SkullShots. Reset clears only the battle count and ResetContinous only the streak,
/// while AddSkullShotInBattle advances both. Every completion test uses exact equality (30, 7 and
/// 500), so a count that passes its target without being checked no longer matches.
/// </summary>
public static class SkullShotCounter {

	private static int skullShotsInBattle;
	private static int skullShotsInBattleInARow;
	private static readonly int MAX_SKULLSHOTS_IN_BATTLE = 30;
	private static readonly int MAX_SKULLSHOTS = 500;
	private static readonly int MAX_CONTINUOUS_BULLSEYE = 7;

	public static int SkullShots { get; set; }

	public static bool MarksmanAchievementCompleted { get { return skullShotsInBattle == MAX_SKULLSHOTS_IN_BATTLE; } }
	public static bool ArcherMasterAchievementCompleted { get { return SkullShots == MAX_SKULLSHOTS; } }
	public static bool BullsEyeAchievementCompleted { get { return skullShotsInBattleInARow == MAX_CONTINUOUS_BULLSEYE; } }

	public static void Reset() {
		skullShotsInBattle = 0;
	}
	public static void ResetContinous() {
		skullShotsInBattleInARow = 0;
	}

	public static void AddSkullShotInBattle() {
		++skullShotsInBattle;
		++skullShotsInBattleInARow;
	}
	public static void AddSkullShot() {
		++SkullShots;
	}
	public static float GetTotalSkullShot() {
		return skullShotsInBattle;
	}	
}
