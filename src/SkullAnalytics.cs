/*
 * Wraps GameAnalytics and Facebook logging for the game. Typed enums are turned into colon-joined
 * design event names, and business and resource events are forwarded with fixed defaults. Tutorial
 * start and end events are paired through the shared RunningTutorial state: StartLogTutorial
 * records a tutorial as running, and StopLogTutorial logs its end and clears it, so other code can
 * test RunningTutorial to see which tutorial is active. The class also holds static counters and
 * strings that game code fills or resets, such as the used arrow and potion lists and zero-padded
 * summaries of quiver stock.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Facebook.Unity;
using UnityEngine;

public static class SkullAnalytics
{
    public enum DesignType
    {
        Session,
        Gacha,
        Game,
        Facebook,
        Map,
        Event,
    }

    public enum DesignTypeValue
    {
        Achievement, Achievements, Ask_For_Lives, Coin, Consumable, Continue, Credits, Darkbook_Chapter, Darkbook_Open,
        Die, Finish_Arrows, Finish_Special, First, Free, Interrupt_Arrows, Interrupt_Special, Interrupt_Status, Keys,
        Login, Logoff, Lose, New, Options, Slot, Start, Start_Arrows, Start_Special, Start_Status, Stop, Tower,
        Tutorial, Win,
    }

    public enum ItemId
    {
        Shields,
        Hearts,
        Keys,
        CoinDrop,
        InApp,
        Gacha,
        Slot,
        Consumable,
        Bow,
        Bracer,
        Store,
    }

    public enum ItemType
    {
        Game,
        UnlockTimer,
        Chest,
        Purchase,
    }

    /// <summary>
    /// Shared lists of the consumables used; ClearUsedElements empties both together.
    /// </summary>
    public static List<Item.TYPE> arrowsUsed = new List<Item.TYPE>();
    public static List<Potion.TYPE> potionsUsed = new List<Potion.TYPE>();

    /// <summary>
    /// The single currency name sent with every resource event.
    /// </summary>
    private static string ResourceCurrency = "Coin";

    public enum CartType
    {
        MainMenuStore,
    }

    public static void ClearUsedElements()
    {
        arrowsUsed.Clear();
        potionsUsed.Clear();
    }

    public enum TutorialId
    {
        None,
        Map,
        MapLvl2,
        ArmoryFirstLevel,
        ArmoryPurchaseQuiverSlot,
        ArmoryEquipElectricArrow,
        ArmoryUpgradeItem,
        InGameFirstShot,
        InGameElectricArrowSelect,
        InGameElectricArrowShot,
        InGameStopWeapons,
        InGameBracer,
        InGameBuildTower,
        InGameBuildStrategic,
        GachaPickCard,
    }

    /// <summary>
    /// None when no tutorial is running; set by LogTutorial and cleared by StopLogTutorial or
    /// ResetTutorials.
    /// </summary>
    public static TutorialId RunningTutorial { get; private set; }

    public enum TutorialStatus
    {
        Start,
        End
    }

    public static void LogBusiness(string currency, int price, string purchaseId, string receipt = null,
        string signature = null, string type = "Coin",
        CartType cartType = CartType.MainMenuStore)
    {
        // GameAnalytics gets the integer price exactly as passed, together with the cart name
        // taken from the enum.
        GameAnalytics.NewBusinessEventGooglePlay(currency, price, type, purchaseId, cartType.ToString(), receipt,
            signature);

        if (FB.IsInitialized)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("skull_purchase", purchaseId);

            // Facebook receives the price divided by 100, so 199 is logged as 1.99; nothing is
            // sent to Facebook before its SDK is initialized.
            FB.LogPurchase(price / 100f, currency, parameters);
        }
    }

    /// <summary>
    /// Both numbers are sent as progression strings under a completed status.
    /// </summary>
    public static void LogProgression(
        int maxPlayableLevel, int totalStars, string status = "GAProgressionStatusComplete")
    {
        // The param "status" is not used !! it should be GAProgressionStatus.GAProgressionStatusComplete!!
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, maxPlayableLevel.ToString(), totalStars.ToString());
    }

    public static void LogResources(GAResourceFlowType flowType, int amount, ItemType type, ItemId itemId)
    {
        // The enum overload passes the item id's name, so ItemId.Keys becomes "Keys".
        LogResources(flowType, amount, type, itemId.ToString());
    }

    public static void LogResources(GAResourceFlowType flowType, int amount, ItemType type, string itemId)
    {
        GameAnalytics.NewResourceEvent(flowType, ResourceCurrency, amount, type.ToString(), itemId);
    }

    public static void LogDesign(DesignType split1, DesignTypeValue split2, string split3 = null, string split4 = null, string split5 = null, float? value = null)
    {
        // Builds the event name from the two enum names and appends each non-null extra split
        // after a colon; for example, Gacha, Consumable, "2", "Area", "5" gives
        // "Gacha:Consumable:2:Area:5". A null split is skipped, so any later splits move up a
        // place.
        string eventName = String.Format("{0}:{1}", split1.ToString(), split2.ToString());
        TryToConcat(ref eventName, split3);
        TryToConcat(ref eventName, split4);
        TryToConcat(ref eventName, split5);

        // The value is attached only when one was given.
        if (value.HasValue)
        {
            GameAnalytics.NewDesignEvent(eventName, value.Value);
        }
        else
        {
            GameAnalytics.NewDesignEvent(eventName);
        }
    }

    internal static void LogDesignGacha(StrategicObject.TYPE strategicType, float analyticsLevelNumber)
    {
        // Strategic objects always report a damage level of 0, followed by the enum's integer
        // value.
        int damageLevel = 0;
        int towerType = (int) strategicType;
        LogDesign(DesignType.Gacha, DesignTypeValue.Tower, damageLevel.ToString(), towerType.ToString(), null,
            analyticsLevelNumber);
    }

    internal static void LogDesignGacha(Towers.TYPE towerType, float analyticsLevelNumber)
    {
        // Tower types are read in groups of four: type 9 gives damage level 1 and tower level 2,
        // and the tower level is sent first.
        int damageLevel = (int) towerType%4;
        int towerLevel = Mathf.FloorToInt((int) towerType/4f);
        LogDesign(DesignType.Gacha, DesignTypeValue.Tower, towerLevel.ToString(), damageLevel.ToString(), null,
            analyticsLevelNumber);
    }

    public static void LogDesignGachaConsumable(Item.TYPE t, int amount, float analyticsLevelNumber)
    {
        string[] arrowPositions = new string[] { "Arrow", "Area", "Multiple"};
        // Arrow types repeat in threes: type 7 gives index 1, which is "Area", and power level 2.
        int arrowPosition = (int) t % 3;
        int powerLevel = Mathf.FloorToInt((int) t / 3f);

        LogDesign(DesignType.Gacha, DesignTypeValue.Consumable, powerLevel.ToString(),
            arrowPositions[arrowPosition], amount.ToString(), analyticsLevelNumber);
    }

    public static void LogDesignGachaConsumable(Potion.TYPE t, int amount, float analyticsLevelNumber)
    {
        // Potions use the enum value as the power level and a fixed "Bomb" category.
        int powerLevel = (int) t;
        LogDesign(DesignType.Gacha, DesignTypeValue.Consumable, powerLevel.ToString(),
            "Bomb", amount.ToString(), analyticsLevelNumber);
    }

    public static void LogDesignFacebook(DesignTypeValue type, string result = null)
    {
        LogDesign(DesignType.Facebook, type, result);
    }

    internal static void LogTutorial(TutorialId tutorialName, TutorialStatus status, int level)
    {
        // Recorded before logging, so this becomes the running tutorial even when the status is
        // End.
        RunningTutorial = tutorialName;
        LogDesign(DesignType.Event, DesignTypeValue.Tutorial, tutorialName.ToString(), status.ToString(), null, level);
    }

    public static void StartLogTutorial(TutorialId tutorial)
    {
        // The level is sent 1-based, so current level 0 is logged as 1.
        LogTutorial(tutorial, TutorialStatus.Start, (LevelController.GetInstance().GetCurrentLevel() + 1));
    }

    public static void StopLogTutorial()
    {
        if (RunningTutorial != TutorialId.None)
        {
            // Falls back to level 0 when no LevelController exists.
            int level = 0;
            if (LevelController.GetInstance() != null)
            {
                level = (LevelController.GetInstance().GetCurrentLevel() + 1);
            }
            
            LogTutorial(RunningTutorial, TutorialStatus.End, level);
            // Cleared after logging, so a second call does nothing.
            RunningTutorial = TutorialId.None;
        }
    }

    internal static void UpdateCustomDimension01(Item.TYPE selectedBow)
    {
        string value = TranslateCustomDimension(selectedBow);
        // The bow family goes to custom dimension 01 and the bracer family to 02.
        GameAnalytics.SetCustomDimension01(value);
    }

    internal static void UpdateCustomDimension02(Item.TYPE selectedBracer)
    {
        string value = TranslateCustomDimension(selectedBracer);
        GameAnalytics.SetCustomDimension02(value);
    }

    public static string GetConsumableCodename(ObjectGuiInfo info)
    {
        // For a numeric statsCode of 7 this gives "Consumable_07", padded to two digits, while the
        // bow and bracer names below add no padding, as in "Bow_7".
        return string.Format("Consumable_{0:00}", info.statsCode);
    }

    public static string GetBowCodename(ObjectGuiInfo info)
    {
        return string.Format("Bow_{0:0}", info.statsCode);
    }

    public static string GetBracerCodename(ObjectGuiInfo info)
    {
        return string.Format("Bracer_{0:0}", info.statsCode);
    }

    private static void TryToConcat(ref string eventName, string newString)
    {
        if (newString != null)
        {
            eventName = String.Format("{0}:{1}", eventName, newString);
        }
    }

    public static string ElementalArrowsStats = null;
    public static string MultipleArrowsStats = null;
    public static string AreaArrowsStats = null;
    public static string PotionsStats = null;
    public static string StaminaPotionsStats = null;
    public static void UpdateArrowsAndPotionsData()
    {
        // The strings are reset so each call rebuilds them; the stamina string is simply
        // overwritten below.
        ElementalArrowsStats = null;
        MultipleArrowsStats = null;
        AreaArrowsStats = null;
        PotionsStats = null;

        // Types 3 to 20 are read as 18 arrow types, six per family by remainder: 3 is elemental, 4
        // area, 5 multiple, 6 elemental again, and so on.
        for (int i = 3; i <= 20; ++i)
        {
            int amount = QuiverController.Instance.GetAmount((Item.TYPE) i);
            switch (i % 3)
            {
                case 0:
                    AddToString(ref ElementalArrowsStats, amount);
                    break;
                case 1:
                    AddToString(ref AreaArrowsStats, amount);
                    break;
                case 2:
                    AddToString(ref MultipleArrowsStats, amount);
                    break;
                default:
                    Debug.LogError("Maths error!!!");
                    break;
            }
        }

        // Potion types 1 to 6 feed one combined string.
        for(int i = 1; i <= 6; ++i)
        {
            int amount = QuiverController.Instance.GetAmount((Potion.TYPE)i);
            AddToString(ref PotionsStats, amount);
        }

        int staminaPotionsAmount = QuiverController.Instance.GetAmount(Potion.TYPE.STAMINA);
        // For example, 12 becomes "0012".
        StaminaPotionsStats = staminaPotionsAmount.ToString("0000");
    }

    private static void AddToString(ref string s, int amount)
    {
        // The first amount starts the string and later ones are joined with underscores, so 5 then
        // 12 gives "0005_0012"; values longer than four digits keep all their digits.
        if (s == null)
        {
            s = amount.ToString("0000");
        }
        else
        {
            s += "_" + amount.ToString("0000");
        }
    }

	/// <summary>
	/// Counter raised and reset by game code; nothing in this class resets it automatically.
	/// </summary>
	public static int DefaultArrowUses { get;  private set; }
	internal static void IncreaseBaseArrowUses()
	{
		DefaultArrowUses++;
	}
	internal static void ResetBaseArrowUses()
	{
		DefaultArrowUses = 0;
	}
	
	/// <summary>
	/// Same pattern as DefaultArrowUses, counting bracer uses.
	/// </summary>
	public static int BracerUses { get;  private set; }
	internal static void IncreaseBracerUses()
	{
		BracerUses++;
	}
	internal static void ResetBracerUses()
	{
		BracerUses = 0;
	}
	
	private static string TranslateCustomDimension(Item.TYPE selectedItem)
	{
		// Bows and bracers of the same family share a label, and any type not listed maps to
		// "INVALID".
		switch(selectedItem)
		{
			case Item.TYPE.BONE_BOW:
			case Item.TYPE.SOFT_LEATHER_BRACER:
			    return "initial";
			case Item.TYPE.ADAMANTIUM_BRACER:
			    return "adamantium";
			case Item.TYPE.BONE_CRUSHER_BOW:
			    return "bone";
			case Item.TYPE.DRAGON_BOW:
			case Item.TYPE.DRAGON_BRACER:
			    return "dragon";
			case Item.TYPE.DARK_ELVEN_BOW:
			case Item.TYPE.DARK_ELVEN_BRACER:
			    return "drow";
			case Item.TYPE.ELVEN_BOW:
			case Item.TYPE.ELVEN_BRACER:
			    return "elven";
			case Item.TYPE.GOBLIN_BRACER:
			case Item.TYPE.GOBLIN_BOW:
			    return "goblin";
			case Item.TYPE.GUARDIAN_BOW:
			    return "guardian";
			case Item.TYPE.HORUS_BOW:
			    return "horus";
			case Item.TYPE.HUNTER_BOW:
			    return "hunter";
			case Item.TYPE.DARK_IRON_BOW:
			    return "iron";
			case Item.TYPE.MITHRIL_BOW:
			case Item.TYPE.MITHRIL_BRACER:
			    return "mithril";
			case Item.TYPE.VOODOO_BRACER:
			    return "voodoo";
			default:
			    return "INVALID";
		}
	}

    /// <summary>
    /// Clears the running tutorial without logging its end, unlike StopLogTutorial.
    /// </summary>
    public static void ResetTutorials()
    {
        RunningTutorial = TutorialId.None;
    }
}
