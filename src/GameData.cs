/*
 * Plain data records that GameManager turns into JSON with Unity's JsonUtility and stores as
 * strings in PlayerPrefs. UserInfo holds one ItemGacha per owned item in five lists, plus the
 * currencies and the two selections. QuestsInfo holds one QuestInfo per active quest, plus the
 * chest reward and its claimed flag. The classes are marked Serializable so JsonUtility can read
 * and write their public fields.
 */
using System.Collections.Generic;

/// <summary>The records the game saves: the player's items and currencies, and the quests.</summary>
public class GameData
{
    [System.Serializable]
    public class ItemGacha
    {
        public ELEMENT_TYPE type;
        public GachaManager.LEVELS level;
        public GachaManager.CardAmountInfo amountInfo;

        public ItemGacha() { }

        /// <summary>
        /// GameManager.Item builds each entry from the owning object's element type and from its
        /// GachaItem's level and amountInfo.
        /// </summary>
        public ItemGacha(ELEMENT_TYPE type, GachaManager.LEVELS level, GachaManager.CardAmountInfo amountInfo)
        {
            this.type = type;
            this.level = level;
            this.amountInfo = amountInfo;
        }
    }

    [System.Serializable]
    public class UserInfo
    {
        /// <summary>
        /// Each list is filled in the same order as the matching UserManager collection.
        /// </summary>
        public List<ItemGacha> towers = new List<ItemGacha>();
        public List<ItemGacha> strategics = new List<ItemGacha>();
        public List<ItemGacha> bows = new List<ItemGacha>();
        public List<ItemGacha> bracers = new List<ItemGacha>();
        public List<ItemGacha> arrows = new List<ItemGacha>();
        public int gold;
        public int gems;
        public int selectedBow;
        public int selectedBracer;
    }

    [System.Serializable]
    public class QuestInfo
    {
        /// <summary>
        /// Each record flattens one QuestManager.QuestState: completed and claimed come from the
        /// state, and the other fields come from its quest.
        /// </summary>
        public bool completed;
        public bool claimed;
        public QuestManager.QUEST_TYPES questType;
        public QuestManager.REWARD_TYPES rewardType;
        public ELEMENT_TYPE itemType;
        public int target;
        public int progress;
        public int rewardAmount;
    }

    [System.Serializable]
    public class QuestsInfo
    {
        public List<QuestInfo> activeQuests = new List<QuestInfo>();
        public GachaManager.CHEST_TYPES chestReward;
        public bool claimed;
    }
}
