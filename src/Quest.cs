/*
 * Base quest component. StartQuest rolls the reward type and reads the target and reward amount
 * from the progression row for the player's level. AddProgression then adds to progress until the
 * target is reached and reports completion to QuestManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class Quest : MonoBehaviour {

	[System.Serializable]
	public class QuestProgression{
		public int target;
		public int gold;
		public int gems;
	}

	public QuestManager.QUEST_TYPES questType;
	public ELEMENT_TYPE itemType;
	public List<QuestProgression> questProgression;

	[HideInInspector]
	public int target;
	[HideInInspector]
	public QuestManager.REWARD_TYPES rewardType;
	[HideInInspector]
	public int rewardAmount;
	[HideInInspector]
	public int progress;
	[HideInInspector]
	public bool completed;

	private float gemsPerc = 0.2f;

	public virtual void StartQuest(){
		//Define gold or gems reward for this specific quest
		float test = Random.Range (0, 1f);
		if(test <= gemsPerc){
			rewardType = QuestManager.REWARD_TYPES.GEMS;
			// The user level is used directly as the index, so questProgression needs an entry for
			// every level the user can reach.
			rewardAmount = questProgression[UserManager.instance.level].gems;
		}else{
			rewardType = QuestManager.REWARD_TYPES.GOLD;
			rewardAmount = questProgression[UserManager.instance.level].gold;
		}
		target = questProgression [UserManager.instance.level].target;
		Utils.Log ("ITEM TYPE: " + itemType);
	}

	public void AddProgression(int amount){
		Utils.Log ("ADD_PROGRESSION");
		progress += amount;
		// Overshoot is clamped: with target 5 and progress 4, adding 3 gives 7, which is stored as
		// 5 and marked completed.
		if(progress < target){

		}else{
			progress = target;
			completed = true;
			QuestManager.instance.CompleteQuest (this);
		}
		QuestManager.instance.UpdateQuestsInfo ();
	}

	public virtual void AddProgression(int amount, ELEMENT_TYPE type, bool tower = false){
		AddProgression (amount);
	}

	public void DestroyQuest(){
		Destroy (gameObject);
	}
}
