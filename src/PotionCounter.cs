/// <summary>
/// Counts potion uses. The per-battle stamina and general counts are cleared by Reset. Potions is a
/// cumulative count that the controller seeds from saved attributes before each increment, and
/// Reset leaves it unchanged. The stamina check needs exactly 3 in the current battle; the
/// cumulative check passes from 10.
/// </summary>
public static class PotionCounter
{
	private static int staminaPotionCounter;
	private static int generalPotionCounter;

	private static readonly int MAX_STAMINA_IN_BATTLE = 3;
	private static readonly int MAX_POTIONS = 10;

	public static int Potions { get; set; }

	public static bool WellHydratedAchievementCompleted { get { return staminaPotionCounter == MAX_STAMINA_IN_BATTLE; } }
	public static bool GrenadierAchievementCompleted { get { return Potions >= MAX_POTIONS; } }

	public static void Reset() {
		staminaPotionCounter = 0;
		generalPotionCounter = 0;
	}
	public static void AddStaminaPotion() {
		++staminaPotionCounter;
		++generalPotionCounter;
	}
	public static void AddPotion() {
		++Potions;
		++generalPotionCounter;
	}

	public static int GetGeneralPotionsCounter() {
		return generalPotionCounter;
	}

}
