/*
 * Keeps one persistent manager for three active quests plus an all-quests chest. Quest prefabs are
 * instantiated as children, and questMask holds one slot per prefab, -1 when free and 1 when in
 * use, so that generation avoids duplicates. The Cast methods route gameplay events to matching
 * uncompleted quests, which call back CompleteQuest; rewards are paid through ClaimReward.
 * Changing a quest takes two steps: RefreshQuest stores changeIndex and opens the video dialog,
 * and ChangeQuest regenerates that slot after the video. Panel indices are one-based, and 0 stands
 * for the all-quests chest.
 */
using Assets.SimpleAndroidNotifications;
using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour {

	public enum QUEST_TYPES{
		QUEST_ARROWS,
		QUEST_BOWS,
		QUEST_TOWERS,
		QUEST_BRACERS
	}

	public enum REWARD_TYPES{
		GOLD,
		GEMS
	}

	[System.Serializable]
	public class QuestState{
		public Quest quest;
		public bool completed;
		public bool claimed;
	}

	public AllQuestsQuest allQuests;
	public List<Quest> quests;
	public List<QuestState> activeQuests;

	public static QuestManager instance;

	private GameData.QuestsInfo questsInfo;
	private List<int> questMask;
	private int changeIndex;

	public AudioClip claimQuestSound;

	public DateTime lastReload;
	public DateTime nextTimeToReload;

	void Awake(){
		// Only the first instance survives, and later copies destroy themselves. questMask is
		// sized here because LoadQuests and ResetQuests index into it.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
			activeQuests = new List<QuestState>();
			questMask = new List<int> ();
			for (int i = 0; i < quests.Count; i++) {
				questMask.Add (-1);
			}
			// Quests are created only once the tutorial is done; before that, TutorialDone creates
			// them later.
			if(GameManager.instance.tutorialDone){
				if(GameManager.instance.canLoadData)
					LoadQuests ();
				else
					ResetQuests ();
			}
		} else {
			Destroy (gameObject);
		}
	}

	//QUEST GENERATION

	private void ResetQuestMask(){
		for (int i = 0; i < quests.Count; i++) {
			questMask [i] = -1;
		}
	}

	public void LoadQuests(){
		questsInfo = GameManager.instance.GetQuestsInfo ();
		// An empty saved list means nothing was stored, so fresh quests are generated instead.
		if (questsInfo.activeQuests.Count > 0) {
			ResetQuestMask ();
			activeQuests.Clear ();
			allQuests.quests.Clear ();
			// Exactly three saved entries are read, so a non-empty save must hold at least three.
			for (int i = 0; i < 3; i++) {
				QuestState qState = new QuestState ();
				qState.completed = questsInfo.activeQuests[i].completed;
				qState.claimed = questsInfo.activeQuests [i].claimed;

				int qIndex = 0;
				// The prefab is chosen by matching questType. If several prefabs match, the last
				// one wins, and if none matches, index 0 is used.
				for (int j = 0; j < quests.Count; j++) {
					if (quests [j].questType == questsInfo.activeQuests [i].questType)
						qIndex = j;
				}

				// Saved values overwrite the prefab defaults, and StartQuest is not called, so no
				// new reward is rolled.
				qState.quest = Instantiate (quests [qIndex], transform);
				questMask [qIndex] = 1;
				qState.quest.questType = questsInfo.activeQuests[i].questType;
				qState.quest.rewardType = questsInfo.activeQuests [i].rewardType;
				qState.quest.itemType = questsInfo.activeQuests [i].itemType;
				qState.quest.target = questsInfo.activeQuests[i].target;
				qState.quest.progress = questsInfo.activeQuests[i].progress;
				qState.quest.rewardAmount = questsInfo.activeQuests[i].rewardAmount;

				activeQuests.Add (qState);
				allQuests.quests.Add (activeQuests [i]);
			}
			allQuests.chestReward = questsInfo.chestReward;
			allQuests.claimed = questsInfo.claimed;
			GUIManagerMenu.instance.questPanelScript.UpdateInfo ();
		}else{
			ResetQuests ();
		}
	}

	public void ResetQuests(){
		Utils.Log ("RESET QUESTS");
		ResetQuestMask();
		// The quest objects are destroyed before the list is cleared, otherwise they would stay as
		// children with nothing referencing them.
		for (int i = 0; i < activeQuests.Count; i++) {
			activeQuests [i].quest.DestroyQuest ();
		}
		activeQuests.Clear ();
		allQuests.quests.Clear ();
		for (int i = 0; i < 3; i++) {
			GenerateNewQuest (i);
			allQuests.quests.Add (activeQuests [i]);
		}
		allQuests.StartQuest ();
		UpdateQuestsInfo ();

		GameManager.instance.questsState = 1;
		GameManager.instance.UpdateQuestsState ();
	}

	public void GenerateNewQuest(int index){
		
		int r = 0;
		int counter = 0;
		//Search for an available quest at random
		do{
			counter++;
			r = UnityEngine.Random.Range (0, quests.Count);
		} while (questMask [r] != -1 && counter < 500);
		Utils.Log ("SELECTED QUEST: " + r + " COUNTER: " + counter);
		// An index past the end appends a new state, which is how the first three are built;
		// otherwise the existing state is reused and only its quest is replaced.
		if (index >= activeQuests.Count) {
			QuestState qState = new QuestState ();
			qState.quest = Instantiate (quests [r], transform);
			questMask [r] = 1;
			qState.completed = false;
			qState.claimed = false;
			qState.quest.StartQuest ();
			activeQuests.Add (qState);
		} else {
			RemoveQuest (index);
			activeQuests [index].quest = Instantiate (quests [r], transform);
			questMask [r] = 1;
			activeQuests [index].completed = false;
			activeQuests [index].claimed = false;
			activeQuests [index].quest.StartQuest ();
		}
	}

	public void RemoveQuest(int index){
		// Every prefab slot whose prefab has the same quest type is freed, because the mask is
		// keyed by prefab, not by instance.
		for(int i = 0; i < quests.Count; i++) {
			if (activeQuests [index].quest.questType.Equals (quests [i].questType))
				questMask [i] = -1;
		}
		activeQuests [index].quest.DestroyQuest ();
	}

	//ON CHANGE QUEST PRESSED
	public void RefreshQuest(int index){
		// Row 0 is the chest and cannot be changed; rows 1 to 3 map to activeQuests 0 to 2.
		if(index > 0){
			changeIndex = index - 1;
			SoundManager.instance.PlayClip (GUIManagerMenu.instance.openPanelSound, false);
			AdsManager.instance.PrepareRewardRequest (AD_TYPES.CHANGE_QUEST);
			GUIManagerMenu.instance.buyMorePanelScript.OpenBuyItem ("REFRESH_QUEST_LABEL", "REFRESH_QUEST_QUESTION", 0);
			GUIManagerMenu.instance.buyMorePanelScript.AddVideoAction (() => {
				AdsManager.instance.RequestReward (AD_TYPES.CHANGE_QUEST);
				GUIManagerMenu.instance.CloseBuyMore ();
			});
			PersistentDataObject.instance.SetString (STRING_PARAMS.questKey, activeQuests[changeIndex].quest.questType.ToString());
			AnalyticsManager.instance.QuestChange ();
		}
	}

	//ON VIDEO DONE
	public void ChangeQuest(){
		// Uses the changeIndex stored by the most recent RefreshQuest call.
		GenerateNewQuest (changeIndex);
		GUIManagerMenu.instance.questPanelScript.UpdateInfo ();
		GameManager.instance.UpdateGameInfo ();
	}

	//COMPLETE QUEST AND CLAIM REWARDS

	public void CompleteQuest(Quest quest){
		for (int i = 0; i < activeQuests.Count; i++) {
			// The match is by object reference, so only the instance that reached its target is
			// flagged.
			if (quest == activeQuests [i].quest) {
				activeQuests [i].completed = true;
				UpdateQuestsInfo ();
				GUIManagerMenu.instance.questPanelScript.CompleteQuest (i);
				PersistentDataObject.instance.SetString (STRING_PARAMS.questKey, activeQuests[i].quest.questType.ToString ());
				AnalyticsManager.instance.QuestCompleted ();
			}
		}
	}

	public void ClaimReward(int index){
		GiveReward (index);
		GameManager.instance.UpdateGameInfo ();
	}

	public void GiveReward(int index){
		SoundManager.instance.PlayClip (claimQuestSound, false);
		// An index above 0 claims that one-based quest row; 0 claims the all-quests chest and
		// starts the reload timer.
		if (index > 0) {
			activeQuests [index - 1].claimed = true;
			PersistentDataObject.instance.SetString (STRING_PARAMS.questKey, activeQuests [index - 1].quest.questType.ToString ());
			PersistentDataObject.instance.SetInt (INT_PARAMS.productAmount, activeQuests [index - 1].quest.rewardAmount);
			switch (activeQuests [index - 1].quest.rewardType) {
			case REWARD_TYPES.GOLD:
				UserManager.instance.ModifyGold (activeQuests [index - 1].quest.rewardAmount);
				AnalyticsManager.instance.QuestClaimed (false);
				break;
			case REWARD_TYPES.GEMS:
				UserManager.instance.ModifyGems (activeQuests [index - 1].quest.rewardAmount);
				AnalyticsManager.instance.QuestClaimed (true);
				break;
			}
		} else {
			allQuests.ClaimQuest ();

			lastReload = System.DateTime.Now;
			GameManager.instance.lastQuestsReload = lastReload;
			GameManager.instance.questsState = 2;
			// The next reload comes six hours after the claim: a claim at 10:00 gives 16:00. The
			// notification below uses the same six-hour delay.
			nextTimeToReload = lastReload.AddHours (6);
			Utils.Log ("ReloadQuests: " + lastReload.ToString ());
			Utils.Log ("NextReload: " + nextTimeToReload.ToString ());

			//RELOAD NOTIFICATION
			//Localize texts for notification
			string value = LanguageManager.Instance.GetTextValue ("NOTIFICATION_QUESTS");
			// The localized text holds a literal backslash-n sequence, which is turned here into a
			// real line break.
			value = value.Replace ("\\n", "\n");

			TimeSpan notificationTime = new TimeSpan (6, 0, 0);
			NotificationManager.SendWithAppIcon (notificationTime, "Skull Towers", value, Color.white,
				Assets.SimpleAndroidNotifications.Enums.NotificationIcon.IconBlack, true);
			
			GameManager.instance.UpdateQuestsInfo ();
			GameManager.instance.UpdateQuestsState ();
			GUIManagerMenu.instance.questPanelScript.CheckIfReloadQuests ();
		}
		GUIManagerMenu.instance.questPanelScript.UpdateInfo ();
	}

	public void UpdateQuestsInfo(){
		GUIManagerMenu.instance.questPanelScript.UpdateInfo ();
		GameManager.instance.UpdateGameInfo ();
	}

	//CAST ARROW, BOW, TOWER OR BRACERS (CHANGE SKINS QUEST)
	public void CastDeadArrow(ELEMENT_TYPE arrow){
		// Progress counts only after the tutorial. Every uncompleted active quest of the matching
		// type gets one point, and the element filter is left to that quest's AddProgression
		// override.
		if (GameManager.instance.tutorialDone) {
			for (int i = 0; i < activeQuests.Count; i++) {
				if (!activeQuests [i].completed && activeQuests [i].quest.questType.Equals (QUEST_TYPES.QUEST_ARROWS)) {
					Utils.Log ("QUEST_DEAD_ARROW");
					activeQuests [i].quest.AddProgression (1, arrow);
				}
			}
		}
	}

	public void CastDeadBow(ELEMENT_TYPE bow){
		if (GameManager.instance.tutorialDone) {
			for (int i = 0; i < activeQuests.Count; i++) {
				if (!activeQuests [i].completed && activeQuests [i].quest.questType.Equals (QUEST_TYPES.QUEST_BOWS)) {
					Utils.Log ("QUEST_DEAD_BOW");
					activeQuests [i].quest.AddProgression (1, bow);
				}
			}
		}
	}

	public void CastDeadTower(ELEMENT_TYPE tower){
		if (GameManager.instance.tutorialDone) {
			for (int i = 0; i < activeQuests.Count; i++) {
				if (!activeQuests [i].completed && activeQuests [i].quest.questType.Equals (QUEST_TYPES.QUEST_TOWERS)) {
					Utils.Log ("QUEST_DEAD_TOWER");
					activeQuests [i].quest.AddProgression (1, tower);
				}
			}
		}
	}

	public void CastUseBracer(ELEMENT_TYPE bracer){
		if (GameManager.instance.tutorialDone) {
			for (int i = 0; i < activeQuests.Count; i++) {
				if (!activeQuests [i].completed && activeQuests [i].quest.questType.Equals (QUEST_TYPES.QUEST_BRACERS)) {
					Utils.Log ("QUEST_USE_BRACER");
					activeQuests [i].quest.AddProgression (1, bracer);
				}
			}
		}
	}

	//TUTORIAL DONE GENERATE QUESTS
	public void TutorialDone(){
		ResetQuests ();
	}

	public void OnVideoFailed(){
		Utils.Log ("On Quest Video Failed");
	}
}
