/*
 * Builds and owns a singleton table of achievements, each with a closure that reads shared game
 * counters and, on success, queues a popup. Game code calls CheckAchievements(key) at event
 * points. Only locked achievements are evaluated, and a new unlock triggers Persist, which stores
 * slotGame and every achievement's attribute table as one record per save slot. Load restores
 * those tables for a slot, and NewAchievements replaces the singleton with fresh, locked
 * achievements. Several closures increment static counters each time they run, so each must be
 * evaluated once per matching game event.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class AchievementController : PersistenceManager.PersistantObject {

	public static string achievementPopupPath = "Prefabs/GUI/popups/AchievementPopupNew";

	/// <summary>
	/// Created on demand by GetInstance and replaced by NewAchievements. The instance methods read
	/// and write this object rather than `this`.
	/// </summary>
	private static AchievementController instance;

	/// <summary>
	/// Keys are the achievement names. Persist and Load also key the saved tables by GetName, so
	/// each key must equal the name passed to its Achievement.
	/// </summary>
	private Hashtable achievements = new Hashtable ();

	public string fileName = "game_achievements";

	/// <summary>
	/// Holds the records selected by the last Load. Only the first record is read.
	/// </summary>
	private List<PersistenceManager.PersistantObject> persistantList;

	public int slotGame;

	/// <summary>
	/// Static, so it is shared by every controller. If it is null when a popup is requested, it is
	/// created again.
	/// </summary>
	private static AchievementPopup achievementPopup = null;


	public AchievementController () {
		achievementPopup = SGUtils.CreateSGObject<AchievementPopup>("Achievement_Popup", achievementPopupPath);

		achievements.Add("ACHIEVEMENTS_NAME_EXPERTMARKSMAN", new Achievement("ACHIEVEMENTS_NAME_EXPERTMARKSMAN","ACHIEVEMENTS_DESC_EXPERTMARKSMAN", 3, ObtainAchievementNormalIcon("killboards") , () => {
			if (SkullShotCounter.MarksmanAchievementCompleted) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_EXPERTMARKSMAN");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_BULLSEYE", new Achievement("ACHIEVEMENTS_NAME_BULLSEYE","ACHIEVEMENTS_DESC_BULLSEYE", 3, ObtainAchievementNormalIcon("killboards") , () => {
			if (SkullShotCounter.BullsEyeAchievementCompleted) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_BULLSEYE");
				return true;
			}
			return false;
		}));

		// Seeds a "Skullshots" counter into the attribute table so the lifetime count is saved and
		// loaded along with the unlock flag.
		achievements.Add("ACHIEVEMENTS_NAME_ARCHERMASTER", new Achievement("ACHIEVEMENTS_NAME_ARCHERMASTER","ACHIEVEMENTS_DESC_ARCHERMASTER", 2, ObtainAchievementNormalIcon("killboards") , new Hashtable() { {"Skullshots", 0}
		}, () => {
			// Copies the saved count into the static counter, adds this shot, and writes it back,
			// so one evaluation counts exactly one skull shot. For example, a saved 499 becomes
			// 500, which meets the exact-500 test.
			Achievement arrowMasterAch = achievements["ACHIEVEMENTS_NAME_ARCHERMASTER"] as Achievement;
			SkullShotCounter.SkullShots = arrowMasterAch.GetInt("Skullshots");
			SkullShotCounter.AddSkullShot();
			arrowMasterAch.Atributes["Skullshots"] = SkullShotCounter.SkullShots;
			if (SkullShotCounter.ArcherMasterAchievementCompleted) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_ARCHERMASTER");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_UNDERTAKER", new Achievement("ACHIEVEMENTS_NAME_UNDERTAKER","ACHIEVEMENTS_DESC_UNDERTAKER", 3, ObtainAchievementNormalIcon("killboards") , () => {
			// Succeeds when the queued arrow kills all fall within the time window of the newest
			// one.
			var flag = CacheDeathCounter.CheckPreviousDeathArrow();
			if (flag) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_UNDERTAKER");
			}
			return flag;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_EASYTRIGGER", new Achievement("ACHIEVEMENTS_NAME_EASYTRIGGER","ACHIEVEMENTS_DESC_EASYTRIGGER", 1, ObtainAchievementNormalIcon("killboards") , () => {
			// Records the elapsed time since ShotTimer.Reset on every evaluation, so the result
			// depends on when the check runs.
			ShotTimer.RecordTime();
			if (ShotTimer.AchievementCompleted) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_EASYTRIGGER");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_STEADY_HANDED", new Achievement("ACHIEVEMENTS_NAME_STEADY_HANDED","ACHIEVEMENTS_DESC_STEADY_HANDED", 3, ObtainAchievementNormalIcon("killboards") , () => {
			// Accuracy is compared as a fraction: 0.85 means 85 percent.
			float percent = Arrow.GetAccuracyArcher();
			if (percent >= 0.85f) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_STEADY_HANDED");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_RAZER", new Achievement("ACHIEVEMENTS_NAME_RAZER","ACHIEVEMENTS_DESC_RAZER", 3, ObtainAchievementNormalIcon("killboards") , () => {
			var flag =  CacheDeathCounter.CheckPreviousDeath();
			if (flag) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_RAZER");
			}
			return flag;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_KINGS SLAYER", new Achievement("ACHIEVEMENTS_NAME_KINGS SLAYER","ACHIEVEMENTS_DESC_KINGS SLAYER", 3, ObtainAchievementNormalIcon("killboards") , () => {
			// Compares the stage's timeInScene against 600.
			if (LevelController.GetInstance ().Stage.timeInScene <= 600) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, "ACHIEVEMENTS_NAME_KINGS SLAYER");
				return true;
			}
			return false;
		}));

/* POTIONS */


		achievements.Add("ACHIEVEMENTS_NAME_GRENADIER", new Achievement("ACHIEVEMENTS_NAME_GRENADIER","ACHIEVEMENTS_DESC_GRENADIER", 1, ObtainAchievementNormalIcon("potions") , new Hashtable() { {"Potions", 0}
		}, () => {
			// Works the same way as the skull-shot counter: restore the saved potion count, add
			// one, store it back. The check passes from 10 onward.
			Achievement grenadierAch = achievements["ACHIEVEMENTS_NAME_GRENADIER"] as Achievement;
			PotionCounter.Potions = grenadierAch.GetInt("Potions");
			PotionCounter.AddPotion();
			grenadierAch.Atributes["Potions"] = PotionCounter.Potions;
			if (PotionCounter.GrenadierAchievementCompleted) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.POTIONS, "ACHIEVEMENTS_NAME_GRENADIER");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_WELLHYDRATED", new Achievement("ACHIEVEMENTS_NAME_WELLHYDRATED","ACHIEVEMENTS_DESC_WELLHYDRATED", 1, ObtainAchievementNormalIcon("potions") , () => {
			// Each evaluation counts one stamina potion. The check passes only when the battle
			// count is exactly 3.
			PotionCounter.AddStaminaPotion();
			if (PotionCounter.WellHydratedAchievementCompleted) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.POTIONS, "ACHIEVEMENTS_NAME_WELLHYDRATED");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_ALCHEMIST", new Achievement("ACHIEVEMENTS_NAME_ALCHEMIST","ACHIEVEMENTS_DESC_ALCHEMIST", 2, ObtainAchievementNormalIcon("potions") , () => {
			// Starts true and clears on any potion type missing from the inventory, so every value
			// of Potion.TYPE must be held.
			var flag = true;
			foreach (Potion.TYPE type in Enum.GetValues(typeof(Potion.TYPE))) {
				if (!InventoryController.Instance.HasPotion(type)) {
					flag = false;
				}
			}
			if (flag) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.POTIONS, "ACHIEVEMENTS_NAME_ALCHEMIST");
			}
			return flag;
		}));

/* POTIONS */

		achievements.Add("ACHIEVEMENTS_NAME_UNCLESCROGE", new Achievement("ACHIEVEMENTS_NAME_UNCLESCROGE","ACHIEVEMENTS_DESC_UNCLESCROGE", 3, ObtainAchievementNormalIcon("shop") , () => {
			if (GameInfoController.Instance.Coins >= 15000) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, "ACHIEVEMENTS_NAME_UNCLESCROGE");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_LASTESTTECH", new Achievement("ACHIEVEMENTS_NAME_LASTESTTECH","ACHIEVEMENTS_DESC_LASTESTTECH", 3, ObtainAchievementNormalIcon("shop") , () => {
			bool isUnlocked = false;
			isUnlocked = GameInfoController.Instance.HasItem(Item.TYPE.HORUS_BOW);
			// The result is decided by this line: the bow's key must exist in armoryItemsStatus
			// with status Available.
			isUnlocked = GameInfoController.Instance.Data.armoryItemsStatus.ContainsKey(Item.TYPE.HORUS_BOW) 
					&& GameInfoController.Instance.Data.armoryItemsStatus[Item.TYPE.HORUS_BOW] == ItemLevelStatus.Available;
			if (isUnlocked) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, "ACHIEVEMENTS_NAME_LASTESTTECH");
			}
			return isUnlocked;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_ARSENALOWNER", new Achievement("ACHIEVEMENTS_NAME_ARSENALOWNER","ACHIEVEMENTS_DESC_ARSENALOWNER", 3, ObtainAchievementNormalIcon("shop") , () => {
			// Requires exactly 10 bows from GetDarkBookBows. A count above 10 does not match.
			if (GameController.GetInstance().GetDarkBookBows().Count == 10) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, "ACHIEVEMENTS_NAME_ARSENALOWNER");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR", new Achievement("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR", "ACHIEVEMENTS_DESC_BRAZERCOLLECTOR", 3, ObtainAchievementNormalIcon("shop") , () => {
			// Requires exactly 7 bracers from GetDarkBookBracer.
			if (GameController.GetInstance().GetDarkBookBracer().Count == 7) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, "ACHIEVEMENTS_NAME_BRAZERCOLLECTOR");
				return true;
			}
			return false;
		}));

/* EXPERIENCE */
		achievements.Add("ACHIEVEMENTS_NAME_WALKOFFAME", new Achievement("ACHIEVEMENTS_NAME_WALKOFFAME","ACHIEVEMENTS_DESC_WALKOFFAME", 3, ObtainAchievementNormalIcon("experience") , () => {
			// Passes once the total from GetStars reaches 90.
			if (GameInfoController.Instance.GetStars ()  >= 90) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.EXPERIENCE, "ACHIEVEMENTS_NAME_WALKOFFAME");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_IMNOTANOOB", new Achievement("ACHIEVEMENTS_NAME_IMNOTANOOB","ACHIEVEMENTS_DESC_IMNOTANOOB", 3, ObtainAchievementNormalIcon("experience") , () => {
			// Passes once the experience level reaches 12.
			if (GameController.GetInstance().GetExpLevel() >= 12) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.EXPERIENCE, "ACHIEVEMENTS_NAME_IMNOTANOOB");
				return true;
			}
			return false;
		}));
		/* EXPERIENCE */

/* BUILDING */
		achievements.Add("ACHIEVEMENTS_NAME_CONSTRUCTOR", new Achievement("ACHIEVEMENTS_NAME_CONSTRUCTOR","ACHIEVEMENTS_DESC_CONSTRUCTOR", 1, ObtainAchievementNormalIcon("build") , () => {
			// Reads static counts kept by BaseElement, so the result reflects whatever those
			// counters hold when checked.
			if (BaseElement.towersCount >= 4) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, "ACHIEVEMENTS_NAME_CONSTRUCTOR");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_TRAFFICWARDEN", new Achievement("ACHIEVEMENTS_NAME_TRAFFICWARDEN","ACHIEVEMENTS_DESC_TRAFFICWARDEN", 1, ObtainAchievementNormalIcon("build") , () => {
			if (BaseElement.strategicsCount >= 4) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, "ACHIEVEMENTS_NAME_TRAFFICWARDEN");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_EXPERTINGENEER", new Achievement("ACHIEVEMENTS_NAME_EXPERTINGENEER","ACHIEVEMENTS_DESC_EXPERTINGENEER", 2, ObtainAchievementNormalIcon("build") , () => {
			// Requires maxLevelTower to equal exactly 4.
			if (BaseElement.maxLevelTower == 4) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, "ACHIEVEMENTS_NAME_EXPERTINGENEER");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_ARCHITECT", new Achievement("ACHIEVEMENTS_NAME_ARCHITECT","ACHIEVEMENTS_DESC_ARCHITECT", 3, ObtainAchievementNormalIcon("build") , () => {
			// Requires exactly six distinct keys in towerTypes.
			if (BaseElement.towerTypes.Keys.Count == 6) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, "ACHIEVEMENTS_NAME_ARCHITECT");
				return true;
			}
			return false;
		}));

/* BUILDING */

/* SPECIAL */
		achievements.Add("ACHIEVEMENTS_NAME_APPRENTICE", new Achievement("ACHIEVEMENTS_NAME_APPRENTICE","ACHIEVEMENTS_DESC_APPRENTICE", 1, ObtainAchievementNormalIcon("miscellany") , () => {

			// Returns false when no object named "Level_0" exists in the scene. Otherwise every
			// level reachable from it must be complete on MEDIUM.
			GameObject level = GameObject.Find("Level_0");
			if (level != null) {
				var flag = CheckPassedLevelsInDifficult(level.GetComponent<LevelDetail>(), GameController.DIFFICULT.MEDIUM);
				if(flag) {
					AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, "ACHIEVEMENTS_NAME_APPRENTICE");
				}
				return flag;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_HERO", new Achievement("ACHIEVEMENTS_NAME_HERO","ACHIEVEMENTS_DESC_HERO", 2, ObtainAchievementNormalIcon("miscellany") , () => {

			GameObject level = GameObject.Find("Level_0");
			if (level != null) {
				// Uses the same condition as the apprentice achievement: the MEDIUM difficulty
				// from Level_0.
				var flag = CheckPassedLevelsInDifficult(level.GetComponent<LevelDetail>(), GameController.DIFFICULT.MEDIUM);
				if(flag) {
					AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, "ACHIEVEMENTS_NAME_HERO");
				}
				return flag;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_ALIVINGLEGEND", new Achievement("ACHIEVEMENTS_NAME_ALIVINGLEGEND","ACHIEVEMENTS_DESC_ALIVINGLEGEND", 3, ObtainAchievementNormalIcon("miscellany") , () => {

			GameObject level = GameObject.Find("Level_0");
			if (level != null) {
				// Again uses MEDIUM from Level_0, so this result matches the previous two whenever
				// they are evaluated together.
				var flag = CheckPassedLevelsInDifficult(level.GetComponent<LevelDetail>(), GameController.DIFFICULT.MEDIUM);
				if(flag) {
					AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, "ACHIEVEMENTS_NAME_ALIVINGLEGEND");
				}
				return flag;
			}
			return false;
		}));
			
		achievements.Add("ACHIEVEMENTS_NAME_GODSFURY", new Achievement("ACHIEVEMENTS_NAME_GODSFURY","ACHIEVEMENTS_DESC_GODSFURY", 2, ObtainAchievementNormalIcon("miscellany") , () => {
			// Passes once BracerSkillButton.usedNumber reaches 5.
			if (BracerSkillButton.usedNumber >= 5) {
				AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, "ACHIEVEMENTS_NAME_GODSFURY");
				return true;
			}
			return false;
		}));

		achievements.Add("ACHIEVEMENTS_NAME_BADPULSE", new Achievement("ACHIEVEMENTS_NAME_BADPULSE","ACHIEVEMENTS_DESC_BADPULSE", 1, ObtainAchievementNormalIcon("miscellany") , () => {
			// Has no condition, so it unlocks on its first check.
			AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, "ACHIEVEMENTS_NAME_BADPULSE");
			return true;
		}));

/* SPECIAL */
	}

	public static AchievementController GetInstance() {
		if (instance == null) {
			instance = new AchievementController();
		}
		return instance;
	}

	/// <summary>
	/// An unknown key casts to null and is ignored. Already-unlocked achievements are skipped, so
	/// their closures, with their counter side effects, no longer run. Counter changes written into
	/// Atributes reach storage only when some Persist happens, such as on an unlock, a Load, or
	/// NewAchievements.
	/// </summary>
	public void CheckAchievements(string key){ 
		var achi = (Achievement)instance.achievements[key];
		if (achi != null && !achi.IsUnlocked()) {  
			achi.CheckAchievement();
			if (achi.IsUnlocked ()) {
				instance.Persist ();
			}
		}
	}

	/// <summary>
	/// Recreates the shared popup if it has been cleared, then queues the message key with its icon
	/// type.
	/// </summary>
	public void AddShowAchievementPopup(AchievementPopup.ICON_TYPE iconType, string keyMessage) {
		if(achievementPopup == null){
			achievementPopup = SGUtils.CreateSGObject<AchievementPopup>("Achievement_Popup", achievementPopupPath);
		}
		achievementPopup.AddShowAchievementPopup(iconType, keyMessage);
	}

	public void ShowAchievementUI() {
	}

	public void ShowLeaderUI() {
	}
		

	/// <summary>
	/// Returns the live table, not a copy. Changes made through it affect checking and persistence.
	/// </summary>
	public Hashtable GetAchievements () {
		return instance.achievements;
	}

	/// <summary>
	/// Building a new controller resets every achievement to locked with zeroed counters. Persist
	/// then writes that state for the slot.
	/// </summary>
	public void NewAchievements(int gameSlot) {
		instance = new AchievementController();
		instance.slotGame = gameSlot;
		instance.Persist();
	}

	public void Load(int gameSlot) {
		instance.slotGame = gameSlot;
		// Matches records by comparing the stored slotGame string with the slot number as a
		// string. For example, slot 2 compares against "2".
		instance.persistantList = PersistenceManager.GetInstance().Select(fileName, objInfo => Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), slotGame + string.Empty));
		foreach (Achievement a in instance.achievements.Values) {
			if (persistantList.Count > 0) {
				var persistedData = persistantList [0].Get (a.GetName());
				// Entries that are not Hashtables leave the freshly built defaults in place.
				if (persistedData is Hashtable ) {
					a.Atributes = (Hashtable)persistedData;
				}
			} else {
				// With no saved record for the slot, every achievement is relocked.
				a.Forcelock ();
			}
		}
		// Writing back immediately creates a record for a slot that had none.
		instance.Persist ();
	}

	public void Delete (int gameSlot) {
		// Removes every record for the slot, then writes the document so the deletion is stored.
		PersistenceManager.GetInstance().Delete(fileName, objInfo => Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), gameSlot + string.Empty));
		PersistenceManager.GetInstance().PersistDocument(fileName);
	}

	public override void Persist() {
		// slotGame is stored as a string, which is the form that the matchers in Load, Delete and
		// Insert compare against.
		instance.Add("slotGame", Utils.SafeToString(slotGame));
		foreach (Achievement a in achievements.Values) {
			instance.Add(a.GetName(), a.Atributes);
			if (a.IsUnlocked()) {
				
			}
		}
		// Passes the object together with a matcher on its stored slotGame, then writes the
		// document.
		PersistenceManager.GetInstance().Insert(fileName, instance, objInfo => Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), Utils.SafeToString(Get("slotGame"))));
		PersistenceManager.GetInstance().PersistDocument(fileName);
	}

	private Texture2D ObtainAchievementNormalIcon(string iconName) {
		// Falls back to the killboards icon when the named texture is not found. The result can
		// still be null if that texture is missing too.
		Texture2D normalIcon = Resources.Load("Textures/GUI/AchievementsScene/Icons/" + iconName) as Texture2D;
		if(normalIcon == null) {
			normalIcon = Resources.Load("Textures/GUI/AchievementsScene/Icons/killboards") as Texture2D;
		}
		return normalIcon;
	}
		
	/// <summary>
	/// Recursive: a level passes only if it, and every level reachable through nextLevels, is
	/// complete on the given difficulty. Because of `&amp;&amp;`, the branches after the first
	/// failure are not visited. For example, with Level_0 complete, next levels [L1, L2], and L1
	/// incomplete, the result is false and L2 is never checked.
	/// </summary>
	private bool CheckPassedLevelsInDifficult(LevelDetail level, GameController.DIFFICULT difficult) {
		var isPassed = GameController.GetInstance().IsLevelCompleteInDifficult(level.levelDetailInfo.logicName, difficult);
		if (isPassed) {
			for (int i = 0; i < level.levelDetailInfo.nextLevels.Length; i++) {
				isPassed = isPassed && CheckPassedLevelsInDifficult(level.levelDetailInfo.nextLevels[i].GetComponent<LevelDetail>(), difficult);
			}
		}
		return isPassed;
	}

}
