/*
 * Tracks a set of quest states and one chest reward. StartQuest rolls the reward and clears
 * claimed, GetCompletedQuests counts entries whose claimed flag is set, and ClaimQuest opens the
 * chest panel, reports an analytics event and marks this quest claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AllQuestsQuest : MonoBehaviour {
	public List<QuestManager.QuestState> quests;
	public GachaManager.CHEST_TYPES chestReward;
	public bool claimed;

	void Awake(){
		quests = new List<QuestManager.QuestState>();
	}

	public void StartQuest(){
		// The thresholds are cumulative: 0.1 or below gives EPIC (about 10%), up to 0.3 gives
		// WOODEN (about 20%), and the rest gives FREE. For example, 0.25 fails the first test and
		// lands on WOODEN.
		float rnd = UnityEngine.Random.Range(0f, 1f);
		claimed = false;
		if(rnd <= 0.1f){
			chestReward = GachaManager.CHEST_TYPES.EPIC_CHEST;
		}
		else if(rnd <= 0.3f){
			chestReward = GachaManager.CHEST_TYPES.WOODEN_CHEST;
		}
		else{
			chestReward = GachaManager.CHEST_TYPES.FREE_CHEST;
		}
	}

	public void DestroyQuest(){
		Destroy(gameObject);
	}

	public int GetCompletedQuests(){
		int quantity = 0;
		for (int i = 0; i < quests.Count; i++)
		{
			if(quests[i].claimed){
				quantity += 1;
			}
		}
		return quantity;
	}

	public void ClaimQuest(){
		GUIManagerMenu.instance.OpenChestPanel(chestReward);
		AnalyticsManager.instance.QuestChest();
		claimed = true;
	}
}
