/*
 * A single instance survives scene loads, and later copies destroy themselves in Awake. The
 * upgrade lookups clamp the level to the last entry of each table. The card tables give the cost
 * of leaving each level. RollChest fills currentRewards, extraReward, goldReward, gemsReward and
 * extraGoldReward, which stay set until the next roll. upgradeableCards keeps one counter per
 * ITEM_TYPES value and never goes below zero.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scenes. Holds the upgrade tables and the cards each level needs (plain data set in
/// the scene), rolls what a chest gives, and counts the items that can be upgraded.
/// </summary>
public class GachaManager : MonoBehaviour
{
    public enum LEVELS { LVL1, LVL2, LVL3, LVL4, LVL5 }
    public enum RARITY { COMMON, RARE, EPIC, LEGENDARY }
    public enum CHEST_TYPES { NO_CHEST, FREE_CHEST, WOODEN_CHEST, EPIC_CHEST, EVIL_CHEST, MAGIC_CHEST, SKULLS_CHEST }
    public enum ITEM_TYPES { ARROWS, BOWS, BRACERS, TOWERS }

    [System.Serializable]
    public class CardAmountInfo
    {
        public int amount;
        public int amountNeeded;
    }

    [System.Serializable]
    public class ArrowUpgradeInfo
    {
        public int amount;
        public int damage;
    }

    [System.Serializable]
    public class ItemReward
    {
        public GameObject element;
        public int amount;
    }

    /// <summary>Stock and damage of one arrow kind at each level.</summary>
    [System.Serializable]
    public class ArrowUpgrades
    {
        public Arrow.ARROW_TYPES arrowType;
        public List<ArrowUpgradeInfo> levels;
    }

    /// <summary>An item's value at each level: bracer power, tower damage, barricade resistance.</summary>
    [System.Serializable]
    public class ItemUpgrades
    {
        public ELEMENT_TYPE type;
        public List<int> levels;
    }

    [System.Serializable]
    public class ChestContent
    {
        public CHEST_TYPES type;
        public int items;
        public int cardsPerItem;
        public int minGold;
        public int maxGold;
        public int gems;
    }

    [Header("Upgrades")]
    public List<ArrowUpgrades> arrowUpgrades;
    public List<int> bowUpgrades;
    public List<ItemUpgrades> bracerUpgrades;
    public List<ItemUpgrades> towerUpgrades;

    [Header("Cards needed to leave each level")]
    public List<int> arrowCards;
    public List<int> bowCards;
    public List<int> bracerCards;
    public List<int> towerCards;

    [Header("Chests")]
    public List<ChestContent> chests;

    [HideInInspector]
    public List<ItemReward> currentRewards = new List<ItemReward>();
    [HideInInspector]
    public ItemReward extraReward;
    [HideInInspector]
    public int goldReward;
    [HideInInspector]
    public int gemsReward;
    [HideInInspector]
    public int extraGoldReward;

    /// <summary>
    /// Indexed by ITEM_TYPES; its length of 4 matches that enum's four values.
    /// </summary>
    private int[] upgradeableCards = new int[4];

    public static GachaManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A level past the end of a table reads the table's last entry: with 3 values, LVL5 (index 4)
    /// gives index 2. An empty table gives index -1 and throws.
    /// </summary>
    static T AtLevel<T>(List<T> levels, LEVELS lvl)
    {
        return levels[Mathf.Min((int)lvl, levels.Count - 1)];
    }

    public ArrowUpgradeInfo GetArrowUpgrade(LEVELS lvl, Arrow.ARROW_TYPES arrowType)
    {
        // Each arrow type looked up needs an entry here. With none, Find answers null and reading
        // levels throws. The bracer and tower lookups below follow the same rule, keyed by
        // previewElementType.
        return AtLevel(arrowUpgrades.Find(a => a.arrowType == arrowType).levels, lvl);
    }

    public int GetBowUpgrade(LEVELS lvl)
    {
        return AtLevel(bowUpgrades, lvl);
    }

    public int GetBracerUpgrade(LEVELS lvl, ItemInfo itemInfo)
    {
        return AtLevel(bracerUpgrades.Find(b => b.type == itemInfo.previewElementType).levels, lvl);
    }

    public int GetTowerUpgrade(LEVELS lvl, ItemInfo itemInfo)
    {
        return AtLevel(towerUpgrades.Find(t => t.type == itemInfo.previewElementType).levels, lvl);
    }

    /// <summary>Cards the item needs to leave its level; none can be gathered past the last level.</summary>
    public int GetCardAmountNeeded(GachaItem item)
    {
        // The table is chosen by the item's class; anything that is not an arrow, bow or bracer
        // upgrade reads towerCards.
        List<int> table = item is ArrowUpgrade ? arrowCards : item is BowUpgrade ? bowCards : item is BracerUpgrade ? bracerCards : towerCards;
        // With a table of 4 entries, LVL1 to LVL4 read it, and LVL5 answers int.MaxValue, a card
        // count that is never reached.
        return (int)item.level < table.Count ? table[(int)item.level] : int.MaxValue;
    }

    public bool IsMaxLevel(GachaItem item)
    {
        // The last level comes from the enum's size: five LEVELS make LVL5 (index 4) the maximum.
        return (int)item.level >= System.Enum.GetValues(typeof(LEVELS)).Length - 1;
    }

    public void AddUpgradeableCard(ITEM_TYPES type)
    {
        upgradeableCards[(int)type]++;
    }

    public void RemoveUpgradeableCard(ITEM_TYPES type)
    {
        // Removing from a count of 0 leaves it at 0.
        upgradeableCards[(int)type] = Mathf.Max(0, upgradeableCards[(int)type] - 1);
    }

    public int GetUpgradeableCards(ITEM_TYPES type)
    {
        return upgradeableCards[(int)type];
    }

    /// <summary>
    /// Picks the chest's rewards: distinct items from everything the player can win (the default
    /// bow, bracer and arrow aside), its gold and gems, and what the two videos would add.
    /// </summary>
    public void RollChest(CHEST_TYPES type)
    {
        // A chest type with no entry rolls as an empty ChestContent: no items, and 0 gold and 0
        // gems, since Random.Range(0, 1) gives 0.
        ChestContent content = chests.Find(c => c.type == type) ?? new ChestContent();
        List<GameObject> candidates = new List<GameObject>();
        UserManager user = UserManager.instance;
        // Index 0 of arrows, bows and bracers is left out; every tower and strategic object goes
        // in.
        for (int i = 1; i < user.arrows.Count; i++) candidates.Add(user.arrows[i].arrow.gameObject);
        for (int i = 1; i < user.bows.Count; i++) candidates.Add(user.bows[i].gameObject);
        for (int i = 1; i < user.bracers.Count; i++) candidates.Add(user.bracers[i].gameObject);
        foreach (Towers tower in user.towers) candidates.Add(tower.gameObject);
        foreach (StrategicObject strategic in user.strategics) candidates.Add(strategic.gameObject);

        currentRewards.Clear();
        // Each pick removes its item from candidates, so no item repeats. A chest asking for more
        // items than there are candidates stops when they run out.
        for (int i = 0; i < content.items && candidates.Count > 0; i++)
        {
            currentRewards.Add(new ItemReward { element = Take(candidates), amount = content.cardsPerItem });
        }
        // Drawn from what remains, so it never repeats a rolled item; null when nothing is left.
        extraReward = candidates.Count > 0 ? new ItemReward { element = Take(candidates), amount = content.cardsPerItem } : null;
        // The integer Random.Range excludes its upper bound, hence the +1: minGold 10 and maxGold
        // 20 give 10 to 20 inclusive.
        goldReward = Random.Range(content.minGold, content.maxGold + 1);
        gemsReward = content.gems;
        extraGoldReward = goldReward;
    }

    static GameObject Take(List<GameObject> candidates)
    {
        // Each remaining candidate is equally likely. RemoveAt shifts the later entries down, so
        // the next draw sees a list with no gaps.
        int index = Random.Range(0, candidates.Count);
        GameObject element = candidates[index];
        candidates.RemoveAt(index);
        return element;
    }
}
