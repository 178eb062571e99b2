/*
 * Holds the shared card state of a gacha item. Cards build up in amountInfo, CanUpgrade compares
 * them with amountNeeded, and subclasses call RemoveCards while upgrading.
 */
using UnityEngine;

[System.Serializable]
public class GachaItem : MonoBehaviour
{
    public GachaManager.RARITY rarity;
    public GachaManager.LEVELS level;
    public GachaManager.CardAmountInfo amountInfo;

    public virtual void UpgradeItem(GachaManager.LEVELS lvl)
    {
        AnalyticsManager.instance.ItemUpgraded();
    }

    public virtual void SetValues(GameData.ItemGacha itemGacha)
    {
        level = itemGacha.level;
        // The saved card state replaces the current state rather than adding to it.
        amountInfo = itemGacha.amountInfo;
    }

    public virtual void AddCards(int amount)
    {
        amountInfo.amount += amount;
    }

    protected void RemoveCards()
    {
        // The whole threshold is subtracted, so 7 cards with 5 needed leave 2.
        amountInfo.amount -= amountInfo.amountNeeded;
    }

    public bool CanUpgrade()
    {
        return amountInfo.amount >= amountInfo.amountNeeded;
    }
}
