/*
 * Keeps one save slot's game progress in a lazily created singleton and saves it through
 * PersistenceManager as a record keyed by slotGame. Stage results are nested Hashtables: stage
 * name, then difficulty name, then a score table with best_score, stars, oldStars, gold and
 * complete. SetStageFinished writes these tables, GetScoreOf reads them into a ScoreInfo, LoadGame
 * rebuilds them from a saved record, and Persist writes them out with the slot number and
 * achievements. Along the way it grants experience, stars and coins through GameInfoController and
 * turns experience into a level using a fixed threshold table. It also snapshots placed towers so
 * a restart can resume from the current wave, and builds prefab-to-unlock maps for menus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;

public class GameController : PersistenceManager.PersistantObject
{

	/// <summary>
	/// Typed copy of one difficulty's score table, filled field by field by GetScoreOf.
	/// </summary>
	public struct ScoreInfo
	{
		public int bestScore;
		public int oldStars;
		public int stars;
		public int gold;
		public bool complete;

		/// <summary>
		/// Sets every field to zero or false, the same values a default-constructed struct already
		/// holds.
		/// </summary>
		public void Init ()
		{
			this.bestScore = 0;
			this.oldStars = 0;
			this.stars = 0;
			this.gold = 0;
			this.complete = false;
		}
	}

	/// <summary>
	/// Ascending cumulative experience thresholds filled by the constructor; GetLevel and
	/// GetLevelPercentage walk this array.
	/// </summary>
	private int[] levelsExp;
	/// <summary>
	/// Copied from the "Levels" scene object by NewGame and LoadGame; it stays null if that object
	/// is missing.
	/// </summary>
	private LevelDetail.Prize[] levelPrizes;
	private static GameController instance;
	public string fileName = "game_info";
	/// <summary>
	/// Stays -1 until NewGame or LoadGame assigns a slot; Persist saves it as a string, and the
	/// match predicates compare it as a string.
	/// </summary>
	private int slotGame = -1;
	public enum DIFFICULT
	{
		MEDIUM
	}

	public int playerLifes = 5;

	/// <summary>
	/// Snapshot used to restart a level from a wave; ResetLastBaseElements replaces it with a fresh
	/// object.
	/// </summary>
	private LastGameStatus lastGameStatus = new LastGameStatus ();
	/// <summary>
	/// Maps stage logic name to a Hashtable of difficulty name to score table; Persist saves it
	/// under "stageFinished".
	/// </summary>
	private Hashtable stageFinished = new Hashtable();
	private Hashtable achievements = new Hashtable();

	public static readonly string TOWERS_TAG = "TowersRoot";

	/// <summary>
	/// Reads and writes the wave stored in the snapshot, so its value is lost whenever the snapshot
	/// is replaced.
	/// </summary>
	public int FirstWave {
		get{ return lastGameStatus.FirstWave; }
		set{ lastGameStatus.FirstWave = value; }
	}

	public bool IsContinue { get; private set; }

	public LevelDetail[] LevelDetailArray { get; set; }

	/// <summary>
	/// With fromCurrentWave true, it saves towers, wave and music position so the level can resume;
	/// otherwise it discards any earlier snapshot. In both cases the stage GUI is told afterwards.
	/// </summary>
	internal void ResetGame (bool fromCurrentWave = false)
	{
		IsContinue = fromCurrentWave;

		if (fromCurrentWave) {
			SaveCurrentGameStatus ();
		} else {
			ResetLastBaseElements ();
		}
		LevelController.GetInstance ().Stage.getGameGUI ().NotifyResetGame ();
	}

	/// <summary>
	/// Tower slots are recorded by child index under the TowersRoot object, so a restore that uses
	/// these arrays depends on the children staying in the same order.
	/// </summary>
	private void SaveCurrentGameStatus ()
	{
		this.FirstWave = LevelController.GetInstance ().Stage.currentWave;
		lastGameStatus.musicTime = GetMusicTime ();

		var towersRoot = GameObject.FindGameObjectWithTag (TOWERS_TAG);

		// With no tower root there is nothing to rebuild, so the snapshot is marked as not to be
		// restored.
		if (towersRoot == null) {
			lastGameStatus.lastTowers = null;
			lastGameStatus.lastStrategic = null;
			lastGameStatus.shouldRestore = false;
			return;
		}

		int towersCount = towersRoot.transform.childCount;
		
		lastGameStatus.lastTowers = new Towers.TYPE?[towersCount];
		lastGameStatus.lastStrategic = new StrategicObject.TYPE?[towersCount];
		for (int i = 0; i < towersCount; i++) {
			var towerSlot = towersRoot.transform.GetChild (i).GetComponent<BaseElement> ();
			// Children without a BaseElement keep a null entry in both arrays.
			if (towerSlot != null) {
				// A tower slot stores its max tower type with BARRICADE as filler; any other slot
				// stores BASIC as filler and its max strategic type. Each index therefore has a
				// value in both arrays.
				if (towerSlot.type == BaseElement.TYPE.CREATE_TOWER) {
					lastGameStatus.lastTowers [i] = towerSlot.maxTowerType;
					lastGameStatus.lastStrategic [i] = StrategicObject.TYPE.BARRICADE;
				} else {
					lastGameStatus.lastTowers [i] = Towers.TYPE.BASIC;
					lastGameStatus.lastStrategic [i] = towerSlot.maxStrategicType;
				}
			}
		}
		lastGameStatus.shouldRestore = true;
	}

	private float GetMusicTime ()
	{
		var level = LevelController.GetInstance ();
		var position = level.MusicPosition;
		return position;
	}

	internal void ResetLastBaseElements ()
	{
		lastGameStatus = new LastGameStatus ();
	}

	private PrefabManager prefabManager {
		get {
			return PrefabManager.Instance;
		}
	}

	/// <summary>
	/// Adds 50 of each of the 18 elemental arrow variants (six elements, each with a base, multiple
	/// and radius form) and then saves the slot.
	/// </summary>
	internal void UnlockAllArrows ()
	{
		this.addToInventory (Item.TYPE.ELECTRIC, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.ELECTRIC_MULTIPLE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.ELECTRIC_RADIOUS, Item.GLOBAL_TYPE.ARROW);
		
		this.addToInventory (Item.TYPE.EXPLOSIVE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.EXPLOSIVE_MULTIPLE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.EXPLOSIVE_RADIOUS, Item.GLOBAL_TYPE.ARROW);
		
		this.addToInventory (Item.TYPE.FIRE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.FIRE_MULTIPLE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.FIRE_RADIOUS, Item.GLOBAL_TYPE.ARROW);
		
		this.addToInventory (Item.TYPE.POISON, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.POISON_MULTIPLE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.POISON_RADIOUS, Item.GLOBAL_TYPE.ARROW);
		
		this.addToInventory (Item.TYPE.STUN, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.STUN_MULTIPLE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.STUN_RADIOUS, Item.GLOBAL_TYPE.ARROW);
		
		this.addToInventory (Item.TYPE.ICE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.ICE_MULTIPLE, Item.GLOBAL_TYPE.ARROW);
		this.addToInventory (Item.TYPE.ICE_RADIOUS, Item.GLOBAL_TYPE.ARROW);
		instance.Persist ();
	}

	/// <summary>
	/// Every arrow grant goes through here with a fixed count of 50; the global type argument is
	/// not read.
	/// </summary>
	private void addToInventory (Item.TYPE item, Item.GLOBAL_TYPE unused)
	{

		InventoryController.Instance.Add (item, 50);
	}

	/// <summary>
	/// Grants one of every strategic object type. This does not call Persist, so the grant is saved
	/// only when something else saves.
	/// </summary>
	internal void UnlockAllStrategic ()
	{
		foreach (StrategicObject.TYPE type in Enum.GetValues(typeof(StrategicObject.TYPE))) {
			InventoryController.Instance.Add (type, 1);
		}
	}

	/// <summary>
	/// Grants one of every tower type and, like the strategic unlock, does not save.
	/// </summary>
	internal void UnlockAllTowers ()
	{
		foreach (Towers.TYPE type in Enum.GetValues(typeof(Towers.TYPE))) {
			InventoryController.Instance.Add (type, 1);
		}
	}

	/// <summary>
	/// Grants 50 of every potion type without saving.
	/// </summary>
	internal void UnlockAllPotions ()
	{
		foreach (Potion.TYPE type in Enum.GetValues(typeof(Potion.TYPE))) {
			InventoryController.Instance.Add (type, 50);
		}
	}

	/// <summary>
	/// Writes straight into the MEDIUM entry of the stage table, so the stage must already have a
	/// MEDIUM score or the lookup fails. Saves afterwards.
	/// </summary>
	internal void UpdateOldStars (string levelName, int  starsWon)
	{
		((Hashtable)((Hashtable)instance.stageFinished [levelName]) ["MEDIUM"]) ["oldStars"] = starsWon;
		instance.Persist ();
	}

	/// <summary>
	/// Covers indices 0 to 23, so LevelDetailArray needs at least 24 entries. Each stage gets 100
	/// points, 2 stars and 100 gold; every stage except index 23 is marked complete. All of it is
	/// saved once at the end.
	/// </summary>
	public void SetAllStagesFinished (GameController.DIFFICULT difficult)
	{

		for (int i = 0; i <= 23; i++) {
			instance.SetStageFinished (LevelDetailArray [i].levelDetailInfo.logicName, 100, 2, 100, i < 23, difficult);
		}
		instance.Persist ();
	}

	/// <summary>
	/// Creates an empty snapshot when the field is null, so callers always get an object back.
	/// </summary>
	internal LastGameStatus GetLastGameStatus ()
	{
		if (lastGameStatus == null) {
			lastGameStatus = new LastGameStatus ();
		}
		return lastGameStatus;
	}

	/// <summary>
	/// Replaces the in-memory stage results with those of the saved record whose slotGame matches
	/// n, after resetting the persistence manager.
	/// </summary>
	public void LoadGame (int n)
	{
		instance.stageFinished.Clear ();
		var levelsGO = GameObject.Find ("Levels");
		if (levelsGO != null) {
			instance.levelPrizes = levelsGO.GetComponent<CharacterLevelsPrizes> ().ClonePrizes ();
		}

		PersistenceManager.ResetPersistenceManager ();
		PersistenceManager.PersistantObject search = this.GetBySlot (n.SafeToString ());
		// The slot is taken from the saved record rather than from n.
		instance.slotGame = int.Parse (search.Get ("slotGame").ToString ());

		if (search.Get ("stageFinished") != null) {

			Hashtable stages = (Hashtable)search.Get ("stageFinished");
			foreach (string levelName in stages.Keys) {
				Hashtable levelStats = (Hashtable)stages [levelName];
				
				var difficultyStats = new Hashtable ();

				// Each field is parsed, so malformed saved data throws here; the table that is
				// stored is the original saved score table.
				foreach (string difficulty in levelStats.Keys) {
					Hashtable scoreInfo = (Hashtable)levelStats [difficulty];
					var score = new ScoreInfo ();
					score.bestScore = int.Parse (scoreInfo ["best_score"].ToString ());
					score.stars = int.Parse (scoreInfo ["stars"].ToString ());
					score.oldStars = scoreInfo ["oldStars"] == null ? 0 : int.Parse (scoreInfo ["oldStars"].ToString ());
					score.gold = int.Parse (scoreInfo ["gold"].ToString ());
					score.complete = bool.Parse (scoreInfo ["complete"].ToString ());
					difficultyStats.Add (difficulty, scoreInfo);
				}
				instance.stageFinished.Add (levelName, difficultyStats);

				if (IsLevelComplete (levelName)) {
				}
			}
		}
	}

	/// <summary>
	/// Returns a new empty table on every call.
	/// </summary>
	public Hashtable GetChapters ()
	{
		return new Hashtable ();
	}

	/// <summary>
	/// Returns the live table, so changes made by the caller change this slot's progress.
	/// </summary>
	public Hashtable GetStages ()
	{
		return instance.stageFinished;
	}

	/// <summary>
	/// True as soon as any difficulty of the stage is complete; DIFFICULT currently has only
	/// MEDIUM.
	/// </summary>
	public bool IsLevelComplete (string logicName)
	{
		bool isComplete = false;
		var difficultyValues = Utils.GetValues<GameController.DIFFICULT> ();
		foreach (var difficulty in difficultyValues) {
			var scoreInfo = GetScoreOf (logicName, difficulty);
			if (scoreInfo.complete) {
				return true;
			}
		}
		return isComplete;
	}

	public bool IsLevelCompleteInDifficult (string logicName, GameController.DIFFICULT difficult)
	{
		return GetScoreOf (logicName, difficult).complete;
	}

	/// <summary>
	/// A null name, an unknown stage or a missing difficulty gives an all-zero, incomplete result.
	/// Values are parsed from their string form, so ints and numeric strings both work.
	/// </summary>
	public GameController.ScoreInfo GetScoreOf (string s, GameController.DIFFICULT d = DIFFICULT.MEDIUM)
	{

		var info = new GameController.ScoreInfo ();
		if (s != null && instance.stageFinished.ContainsKey (s)) {

			Hashtable levelStats = (Hashtable)instance.stageFinished [s];

			if (levelStats.ContainsKey (d.ToString ())) {
				Hashtable difficultyStats = (Hashtable)levelStats [d.ToString ()];
				info.bestScore = int.Parse (difficultyStats ["best_score"].SafeToString ());
				info.stars = int.Parse (difficultyStats ["stars"].SafeToString ());
				info.oldStars = difficultyStats ["oldStars"] == null ? 0 : int.Parse (difficultyStats ["oldStars"].ToString ());
				info.gold = int.Parse (difficultyStats ["gold"].SafeToString ());
				info.complete = bool.Parse (difficultyStats ["complete"].SafeToString ());
			}
		}
		return info;
	}

	/// <summary>
	/// Merges one result into the stage table without saving; callers such as SetAllStagesFinished
	/// call Persist themselves.
	/// </summary>
	public void SetStageFinished (string stageName, int points, int stars, int gold, bool stageCompleted, DIFFICULT dif)
	{
		string difficulty = dif.ToString ();
		if (instance.stageFinished.ContainsKey (stageName)) {

			Hashtable difficulties = instance.stageFinished [stageName] as Hashtable;

			// Counts the difficulties already complete before this result is applied; the
			// lastWinGame pref is only written while this is zero.
			int countComplete = 0;
			foreach (System.Collections.DictionaryEntry entry in difficulties) {
				var scoreInfo = entry.Value as Hashtable;
				// The cast needs "complete" to be stored as a boxed bool.
				var isComplete = (bool)scoreInfo ["complete"];
				if (isComplete) {
					countComplete++;
				}
			}

			if (difficulties.ContainsKey (difficulty)) {

				Hashtable scoreInfo = difficulties [difficulty] as Hashtable;

				// A better completed score adds only the difference as experience; for example, a
				// best of 300 and new points of 500 adds 200 and stores 500.
				if (int.Parse (scoreInfo ["best_score"].SafeToString ()) < points && stageCompleted) {
					GameInfoController.Instance.AddExperience (points - int.Parse (scoreInfo ["best_score"].SafeToString ()));
					scoreInfo ["best_score"] = points;
				}
				// A higher star count, on a completed run only, grants the extra stars and keeps
				// the previous count in oldStars.
				if (int.Parse (scoreInfo ["stars"].SafeToString ()) < stars && stageCompleted) {
					GameInfoController.Instance.AddStars (stars - int.Parse (scoreInfo ["stars"].SafeToString ()));
					scoreInfo ["oldStars"] = scoreInfo ["stars"];
					scoreInfo ["stars"] = stars;
				}
				// Gold is raised even when the stage was not completed.
				if (int.Parse (scoreInfo ["gold"].SafeToString ()) < gold) {
					scoreInfo ["gold"] = gold;

				}
				var scoreComplete = (bool)scoreInfo ["complete"];
				if (stageCompleted && !scoreComplete && countComplete == 0) {
					this.SetStageFinishedInPlayerPrefs (stageName);
				}
				// Once a difficulty is complete it stays complete, because a later failed run
				// cannot clear the flag.
				scoreInfo ["complete"] = scoreComplete || stageCompleted;

				// Coins change by gold minus the level's money; for example, 150 gold with 100
				// level money adds 50, and less gold than the level money takes coins away.
				int achievementMoney = gold - LevelController.GetInstance ().GetLevelMoney ();

				GameInfoController.Instance.Coins += achievementMoney;
			} else {
				// A new difficulty on a known stage grants its rewards through CreateStageScore
				// but does not update lastWinGame.
				var newDifficultyStats = CreateStageScore (stageName, stageCompleted, points, stars, gold, difficulty);
				difficulties.Add (difficulty, newDifficultyStats);
				instance.stageFinished [stageName] = difficulties;
			}
		} else {
			if (stageCompleted) {
				this.SetStageFinishedInPlayerPrefs (stageName);
			}
			var newLevelStats = CreateStageScore (stageName, stageCompleted, points, stars, gold, difficulty);
			var newDifficultyList = new Hashtable ();
			newDifficultyList.Add (difficulty, newLevelStats);
			instance.stageFinished.Add (stageName, newDifficultyList);
		}
	}

	/// <summary>
	/// The key is the slot number followed by "lastWinGame", for example "2lastWinGame";
	/// DeleteBySlot removes the same key.
	/// </summary>
	private void SetStageFinishedInPlayerPrefs (string stageName)
	{
		string key = GameController.GetInstance ().GetSlotGame () + "lastWinGame";
		PlayerPrefs.SetString (key, stageName);
	}

	/// <summary>
	/// Builds a new score table and grants its rewards. A completed run adds all of its points as
	/// experience and all of its stars; a failed run stores zeros but still keeps the gold.
	/// </summary>
	private Hashtable CreateStageScore (string stageName, bool stageCompleted, int points, int stars, int gold, string difficulty)
	{
		Hashtable scoreInfo = new Hashtable ();

		if (stageCompleted) {

			scoreInfo ["best_score"] = points;
			// The table was just created, so "stars" is unset here and oldStars starts at 0.
			scoreInfo ["oldStars"] = scoreInfo ["stars"] ?? 0;
			scoreInfo ["stars"] = stars;
			GameInfoController.Instance.AddExperience (points);
			GameInfoController.Instance.AddStars (stars);
		} else {
			scoreInfo ["best_score"] = 0;
			scoreInfo ["stars"] = 0;
			scoreInfo ["oldStars"] = 0;
		}
		scoreInfo ["gold"] = gold;
		int achievementMoney = gold - LevelController.GetInstance ().GetLevelMoney ();
		GameInfoController.Instance.Coins += achievementMoney;
		scoreInfo ["complete"] = stageCompleted;
		return scoreInfo;
	}

	/// <summary>
	/// Maps an integer to the GLOBAL_TYPE with that value, or ARROW when none matches.
	/// </summary>
	private Item.GLOBAL_TYPE getGlobalItemTypeOf (int n)
	{

		Item.GLOBAL_TYPE t = Item.GLOBAL_TYPE.ARROW;
		foreach (Item.GLOBAL_TYPE type in Enum.GetValues(typeof(Item.GLOBAL_TYPE))) {
			if ((int)type == n) {
				t = type;
			}
		}
		return t;
	}

	/// <summary>
	/// Name-to-enum lookups like this one and the four below compare against each value's ToString
	/// and fall back to a fixed default when the name is unknown.
	/// </summary>
	private Item.TYPE getItemTypeOf (string s)
	{

		foreach (Item.TYPE type in Enum.GetValues(typeof(Item.TYPE))) {
			if (type.ToString() == s) {
				return type;
			}
		}
		return Item.TYPE.NORMAL_0;
	}

	private Potion.TYPE getPotionTypeOf (string s)
	{
		Potion.TYPE t = Potion.TYPE.EXPLOSIVE;

		foreach (Potion.TYPE type in Enum.GetValues(typeof(Potion.TYPE))) {
			if (type.ToString() == s) {
				t = type;
			}
		}
		return t;
	}

	private Towers.TYPE getTowerTypeOf (string s)
	{

		Towers.TYPE t = Towers.TYPE.FIRE_0;

		foreach (Towers.TYPE type in Enum.GetValues(typeof(Towers.TYPE))) {
			if (type.ToString() == s) {
				t = type;
			}
		}
		return t;
	}

	private StrategicObject.TYPE getStrategicTypeOf (string s)
	{

		StrategicObject.TYPE t = StrategicObject.TYPE.BARRICADE;

		foreach (StrategicObject.TYPE type in Enum.GetValues(typeof(StrategicObject.TYPE))) {
			if (type.ToString() == s) {
				t = type;
			}
		}
		return t;
	}

	private EnemyIAController.ENEMY_TYPE getEnemyTypeOf (string s)
	{

		EnemyIAController.ENEMY_TYPE t = EnemyIAController.ENEMY_TYPE.SMALL_MEDIEVAL;
		foreach (EnemyIAController.ENEMY_TYPE type in Enum.GetValues(typeof(EnemyIAController.ENEMY_TYPE))) {
			if (type.ToString() == s) {
				t = type;
			}
		}
		return t;
	}

	/// <summary>
	/// These overloads only forward to the PrefabManager singleton through the prefabManager
	/// property.
	/// </summary>
	public GameObject GetPrefab (PrefabManager.GameElement gameElementType, Item.TYPE itemType)
	{
		return prefabManager.GetPrefabItem (gameElementType, itemType);
	}

	public GameObject GetPrefab (Towers.TYPE type)
	{
		return prefabManager.GetPrefabTower (type);
	}

	public GameObject GetPrefab (StrategicObject.TYPE type)
	{
		return prefabManager.GetPrefabStrategic (type);
	}

	public GameObject GetPrefab (Potion.TYPE type)
	{
		return prefabManager.GetPrefabPotion (type);
	}

	public GameObject GetPrefab (EnemyIAController.ENEMY_TYPE type)
	{
		return prefabManager.GetPrefabEnemy (type);
	}
	// arrow <prefab, bool unlocked>
	public SortedDictionary<GameObject, object> GetDarkBookArrows ()
	{
		// Table keys are item type values and table values are arrow prefabs. The map is ordered
		// by ArrowComparer, and SortedDictionary.Add throws if the comparer finds two prefabs
		// equal.
		Hashtable prefabs = prefabManager.GetPrefabsTable (PrefabManager.GameElement.ARROW);
		SortedDictionary <GameObject, object> sortedPrefabs = new SortedDictionary<GameObject, object> (new ArrowComparer ());
		foreach (DictionaryEntry entry in prefabs) {
			Item.TYPE arrowType = (Item.TYPE)(int)entry.Key;
			GameObject arrowPrefab = entry.Value as GameObject;
			// NORMAL_0 always counts as unlocked; other arrows are unlocked only when the
			// inventory has them.
			if (arrowType != Item.TYPE.NORMAL_0) {
				sortedPrefabs.Add (arrowPrefab, InventoryController.Instance.HasArrow (arrowType));
			} else {
				sortedPrefabs.Add (arrowPrefab, true);
			}
		}
		return sortedPrefabs;
	}

	public SortedDictionary<GameObject, object> GetDarkBookBows ()
	{
		Hashtable prefabs = prefabManager.GetPrefabsTable (PrefabManager.GameElement.BOW);
		SortedDictionary <GameObject, object> sortedPrefabs = new SortedDictionary<GameObject, object> (new ItemPriceComparer ());
		foreach (DictionaryEntry entry in prefabs) {
			Item.TYPE bowType = (Item.TYPE)(int)entry.Key;
			GameObject bowPrefab = entry.Value as GameObject;
			// BONE_BOW is always unlocked; other bows are checked against GameInfoController.
			if (bowType == Item.TYPE.BONE_BOW) {
				sortedPrefabs.Add (bowPrefab, true);
			} else {
				sortedPrefabs.Add (bowPrefab, GameInfoController.Instance.HasItem (bowType));
			}
		}
		return sortedPrefabs;
	}

	public SortedDictionary<GameObject, object> GetDarkBookBracer ()
	{
		Hashtable prefabs = prefabManager.GetPrefabsTable (PrefabManager.GameElement.BRACER);
		SortedDictionary <GameObject, object> sortedPrefabs = new SortedDictionary<GameObject, object> (new ItemPriceComparer ());
		foreach (DictionaryEntry entry in prefabs) {
			Item.TYPE item = (Item.TYPE)(int)entry.Key;
			GameObject prefab = entry.Value as GameObject;
			// SOFT_LEATHER_BRACER is always unlocked; other bracers are checked against
			// GameInfoController.
			if (item == Item.TYPE.SOFT_LEATHER_BRACER) {
				sortedPrefabs.Add (prefab, true);
			} else {

				sortedPrefabs.Add (prefab, GameInfoController.Instance.HasItem (item));
			}
		}
		return sortedPrefabs;
	}
	// baseElements <prefab, bool unlocked>
	public SortedDictionary<GameObject, object> GetDarkBookBaseElements ()
	{
		// Towers and strategic objects share one map ordered by StrategicComparer. Types with no
		// prefab are skipped.
		SortedDictionary <GameObject, object> sortedPrefabs = new SortedDictionary<GameObject, object> (new StrategicComparer ());
		foreach (Towers.TYPE tower in Enum.GetValues(typeof(Towers.TYPE))) {
			var prefab = GetPrefab (tower);
			if (prefab != null) {
				sortedPrefabs.Add (prefab, InventoryController.Instance.HasTower (tower));
			}
		}

		foreach (StrategicObject.TYPE obj in Enum.GetValues(typeof(StrategicObject.TYPE))) {
			var prefab = GetPrefab (obj);
			if (prefab != null) {
				sortedPrefabs.Add (prefab, InventoryController.Instance.HasStrategic (obj));
			}
		}

		return sortedPrefabs;
	}
	// Towers <prefab, bool unlocked>
	public SortedDictionary<GameObject, bool> GetTowers ()
	{
		SortedDictionary <GameObject, bool> sortedPrefabs = new SortedDictionary<GameObject, bool> (new GameObjectComparer ());
		foreach (Towers.TYPE tower in Enum.GetValues(typeof(Towers.TYPE))) {
			var prefab = GetPrefab (tower);
			if (prefab != null) {
				// A tower counts as unlocked when its inventory count is above zero.
				sortedPrefabs.Add (prefab, InventoryController.Instance.Get<Towers.TYPE> (tower) > 0);
			}
		}
		return sortedPrefabs;
	}
	// Strategic <prefab, bool unlocked>
	public SortedDictionary<GameObject, bool> GetStrategic ()
	{
		SortedDictionary <GameObject, bool> sortedPrefabs = new SortedDictionary<GameObject, bool> (new GameObjectComparer ());
		foreach (StrategicObject.TYPE strategic in Enum.GetValues(typeof(StrategicObject.TYPE))) {
			var prefab = GetPrefab (strategic);
			if (prefab != null) {
				sortedPrefabs.Add (prefab, InventoryController.Instance.HasStrategic (strategic));
			}
		}
		return sortedPrefabs;
	}
	// DarkBookEnemies <prefab, bool unlocked>
	public SortedDictionary<GameObject, object> GetDarkBookEnemies ()
	{
		SortedDictionary <GameObject, object> sortedPrefabs = new SortedDictionary<GameObject, object> (new EnemyComparer ());
		foreach (EnemyIAController.ENEMY_TYPE enemy in Enum.GetValues(typeof(EnemyIAController.ENEMY_TYPE))) {
			var prefab = GetPrefab (enemy);
			if (prefab != null) {
				bool enemyUnlocked = GameInfoController.Instance.IsEnemyUnlocked (enemy);
				sortedPrefabs.Add (prefab, enemyUnlocked);
			}
		}
		return sortedPrefabs;
	}
	// Potions <prefab, amount>
	public SortedDictionary<GameObject, object> GetPotions ()
	{
		// Unlike the other maps, each value is the potion count in the inventory, not a bool.
		SortedDictionary <GameObject, object> sortedPrefabs = new SortedDictionary<GameObject, object> (new PotionComparer ());
		foreach (Potion.TYPE potion in Enum.GetValues(typeof(Potion.TYPE))) {
			var prefab = GetPrefab (potion);
			if (prefab != null) {
				sortedPrefabs.Add (prefab, InventoryController.Instance.Get<Potion.TYPE> (potion));
			}
		}
		return sortedPrefabs;
	}

	public void BackToMenu (bool goPreview)
	{
		// Achievements are saved before the scene change, and the static GUI state is set first so
		// the main menu opens on the chosen screen.
		AchievementController.GetInstance ().Persist ();
		if (goPreview) {
			ScreenControllerGUI.state = ScreenControllerGUI.State.ARMORSELECTION;
		} else {
			ScreenControllerGUI.state = ScreenControllerGUI.State.MAINMENU;
		}
		Application.LoadLevel ("1_MainMenu");
	}

	// soluciona el bug de la particula activado persistiendo al cambiar de escena
	public void ReleaseInstantiatedElementsInScene ()
	{
		// Does nothing when no StageInfo object is in the scene.
		var si = GameObject.Find ("StageInfo");
		if (si != null) {
			si.GetComponent<StageInfo> ().UnloadElementsInScene ();
		}
	}

	/// <summary>
	/// Experience level 2 maps to prize index 0. A level past the end of the prize array returns
	/// null.
	/// </summary>
	public LevelDetail.Prize GetLevelPrize (int level)
	{
		var prizeIndex = level - 2;
		if (GameController.instance.levelPrizes.Length <= prizeIndex) {
			return null;
		}
		return GameController.instance.levelPrizes [prizeIndex];

	}

	/// <summary>
	/// Recomputes the level from current experience and stores it before returning the stored
	/// value.
	/// </summary>
	public int GetExpLevel ()
	{
		GameInfoController.Instance.SetExpLevel (GetLevel (GameInfoController.Instance.GetExperience ()));
		return GameInfoController.Instance.GetExpLevel ();
	}

	/// <summary>
	/// With 11 thresholds the top level is 12, so this is true for any n of 12 or more.
	/// </summary>
	public bool IsMaxLevel (int n)
	{
		return GameController.instance.levelsExp.Length + 1 <= n;
	}

	public bool MaxExpLevel ()
	{
		return GameController.instance.levelsExp.Length + 1 == GetExpLevel ();
	}

	/// <summary>
	/// Counts the thresholds already reached and adds one, giving levels 1 to 12. For example, 50
	/// experience gives 1, 500 passes 100 and 380 to give 3, and 40000 or more gives 12.
	/// </summary>
	public int GetLevel (int experiencePoints)
	{
		int level = 0;

		if (experiencePoints >= levelsExp [levelsExp.Length - 1]) {
			level = levelsExp.Length + 1;
		} else {
			while (level < levelsExp.Length && experiencePoints >= levelsExp [level]) {
				level++;
			}
			level++;
		}

		return level;
	}

	public float GetLevelPercentage ()
	{
		if (MaxExpLevel ()) {
			return 0.99f;
		}
		return GetLevelPercentage (GameInfoController.Instance.GetExperience ());
	}

	/// <summary>
	/// Gives the fraction of the current level's span already earned. For example, 500 experience
	/// sits between 380 and 770, so it returns (500 - 380) / (770 - 380), about 0.31; at or above
	/// the last threshold it returns 0.99.
	/// </summary>
	public float GetLevelPercentage (int experiencePoints)
	{

		if (experiencePoints >= levelsExp [levelsExp.Length - 1]) {
			return 0.99f;
		}

		int level = 0;

		while (experiencePoints >= levelsExp [level]) {
			level++;
		}
		//El minimo ya fue alcanzado, queremos expresar el rango mínimo en esta variable.
		int levelMinus = level - 1;
		//minimum
		int minimumExpToCurrentLevel = 0;
		// Below the first threshold the lower bound is 0, so 50 experience gives 50 / 100 = 0.5.
		if (0 <= levelMinus) {
			minimumExpToCurrentLevel = levelsExp [level - 1];
		}
		//maximum
		int maximumExpToCurrentLevel = levelsExp [level];

		//percentage
		float percent = -((float)(minimumExpToCurrentLevel - experiencePoints) / (float)(maximumExpToCurrentLevel - minimumExpToCurrentLevel));
		return percent;
	}

	/// <summary>
	/// Returns the first saved record whose slotGame string equals slot, or null when there is
	/// none.
	/// </summary>
	public PersistenceManager.PersistantObject GetBySlot (string slot)
	{
		List<PersistenceManager.PersistantObject> slotResult = PersistenceManager.GetInstance ().Select (this.fileName, (objInfo) => objInfo ["slotGame"].SafeToString ().SafeCompare (slot));
		if (slotResult.Count == 0) {			
			return null;
		}
		return slotResult [0];
	}

	/// <summary>
	/// Private so that instances come only from GetInstance and NewGame. The thresholds must stay
	/// ascending for GetLevel and GetLevelPercentage to work.
	/// </summary>
	private GameController ()
	{
		this.levelsExp = new int[11];
		this.levelsExp [0] = 100;
		this.levelsExp [1] = 380;
		this.levelsExp [2] = 770;
		this.levelsExp [3] = 2000;
		this.levelsExp [4] = 4300;
		this.levelsExp [5] = 7500;
		this.levelsExp [6] = 11500;
		this.levelsExp [7] = 19800;
		this.levelsExp [8] = 28000;
		this.levelsExp [9] = 34700;
		this.levelsExp [10] = 40000;
	}

	public int GetSlotGame ()
	{
		return GameController.instance.slotGame;
	}

	/// <summary>
	/// Creates the singleton on first use; there is no lock around the check.
	/// </summary>
	public static GameController GetInstance ()
	{
		if (GameController.instance == null) {
			GameController.instance = new GameController ();
		}
		return GameController.instance;
	}

	/// <summary>
	/// Replaces the singleton with a fresh instance, so earlier stage results, achievements and
	/// tower snapshot are dropped before the new slot is saved.
	/// </summary>
	public void NewGame (string gameName, int slot)
	{
		GameController.instance = new GameController ();
		GameController.instance.slotGame = slot;
		var levelsGO = GameObject.Find ("Levels");
		if (levelsGO != null) {
			instance.levelPrizes = levelsGO.GetComponent<CharacterLevelsPrizes> ().ClonePrizes ();
		}
		GameController.instance.Persist ();
	}

	/// <summary>
	/// Removes the slot's saved record, writes the file, and clears the slot-prefixed PlayerPrefs
	/// keys, including the lastWinGame key written in SetStageFinishedInPlayerPrefs.
	/// </summary>
	public void DeleteBySlot (string slot)
	{
		PersistenceManager.GetInstance ().Delete (this.fileName, (objInfo) => objInfo ["slotGame"].SafeToString ().SafeCompare (slot));
		PersistenceManager.GetInstance ().PersistDocument (this.fileName);
		PlayerPrefs.DeleteKey (slot + "lastWinGame");
		PlayerPrefs.DeleteKey (slot + "_firstPrize");
	}

	public override List<PersistenceManager.PersistantObject> GetList ()
	{
		List<PersistenceManager.PersistantObject> list = PersistenceManager.GetInstance ().Select (this.fileName, null);
		return list;
	}


	/// <summary>
	/// Deletes the saved record whose slotGame matches the value this object last stored with Add.
	/// </summary>
	public override void Delete ()
	{
		PersistenceManager.GetInstance ().Delete (this.fileName, objInfo => objInfo ["slotGame"].SafeToString ().SafeCompare (Get ("slotGame").SafeToString ()));
		PersistenceManager.GetInstance ().PersistDocument (this.fileName);
	}

	/// <summary>
	/// Runs Persist on a new background thread and returns without waiting for the write.
	/// </summary>
	public void CallPersist ()
	{
		var thread = new Thread (instance.Persist);
		thread.Start ();
	}

	/// <summary>
	/// Copies the slot number, achievements and stage results into the singleton's stored fields,
	/// inserts it into the document using a predicate that matches the same slot, and writes the
	/// document to disk.
	/// </summary>
	public override void Persist ()
	{
		instance.Add ("slotGame", this.slotGame.SafeToString ());
		instance.Add ("achievements", this.achievements);
		instance.Add ("stageFinished", this.stageFinished);
		PersistenceManager.GetInstance ().Insert (this.fileName, instance, (objInfo) => objInfo ["slotGame"].SafeToString ().SafeCompare (Get ("slotGame").SafeToString ()));
        PersistenceManager.GetInstance().PersistDocument(fileName);
    }

    /// <summary>
    /// Negative health is clamped to 0 before it is stored under the current level's logic name.
    /// </summary>
    internal void UpdateLifesForCurrentLevel (int health)
	{
		int levelId = LevelController.GetInstance ().GetLevelInfoDetail ().GetLevelId ();
		health = health < 0 ? 0 : health;
		PlayerLevelInfoController.Instance.SetLevelLifes (LevelController.GetInstance ().GetLevelInfoDetail ().logicName, health);
	}

	public void SetLevelTry ()
	{
	}
}
