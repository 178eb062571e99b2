/*
 * Keeps the card progress of a bracer. The first cards unlock it, and reaching the needed count
 * flags it upgradeable. Upgrading logs analytics, passes the level's power from GachaManager to
 * the bracer together with its ItemInfo, spends cards and recomputes the threshold. SetValues
 * restores saved progress and reapplies that power.
 */
using UnityEngine;

[RequireComponent(typeof(Bracer))]
public class BracerUpgrade : GachaItem
{
    private Bracer bracerScript;
    /// <summary>
    /// This optional sibling component is passed to GachaManager when the level's power is looked
    /// up, and it is not declared as required.
    /// </summary>
    private ItemInfo itemInfo;

    void Awake()
    {
        if (bracerScript == null)
        {
            bracerScript = GetComponent<Bracer>();
        }

        if (itemInfo == null)
        {
            itemInfo = GetComponent<ItemInfo>();
        }
    }

    public override void AddCards(int amount)
    {
        if (bracerScript == null)
        {
            bracerScript = GetComponent<Bracer>();
        }

        if (amountInfo.amount == 0)
        {

            ElementsStore.instance.UnlockElement(bracerScript.type);
            UserManager.instance.AddBracer(bracerScript);
        }

        // Registers only when the count goes from below the threshold to at or above it, so 2 of 4
        // plus 2 registers, but 4 plus 2 does not.
        if (amountInfo.amount < amountInfo.amountNeeded && amountInfo.amount + amount >= amountInfo.amountNeeded)
        {
            GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.BRACERS);
        }

        base.AddCards(amount);
    }

    public override void UpgradeItem(GachaManager.LEVELS lvl)
    {
        if (bracerScript == null)
        {
            bracerScript = GetComponent<Bracer>();
        }

        if (itemInfo == null)
        {
            itemInfo = GetComponent<ItemInfo>();
        }

        PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "BRAZAL");
        // The name uses the level held before this upgrade, because the assignment comes later.
        PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, level + "-" + bracerScript.type);

        base.UpgradeItem(lvl);

        // The bracer's power is replaced through UpdatePower with the value looked up for the new
        // level.
        bracerScript.UpdatePower(GachaManager.instance.GetBracerUpgrade(lvl, itemInfo));

        level = lvl;
        // The cost is the pre-upgrade amountNeeded: 9 cards with 4 needed leave 5.
        RemoveCards();

        amountInfo.amountNeeded = GachaManager.instance.GetCardAmountNeeded(this);
        if (amountInfo.amount < amountInfo.amountNeeded)
        {
            GachaManager.instance.RemoveUpgradeableCard(GachaManager.ITEM_TYPES.BRACERS);
        }
    }

    public override void SetValues(GameData.ItemGacha itemGacha)
    {
        base.SetValues(itemGacha);

        // A restored count at or above the threshold marks the bracer upgradeable again.
        if (amountInfo.amount >= amountInfo.amountNeeded)
        {
            GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.BRACERS);
        }

        if (bracerScript == null)
        {
            bracerScript = GetComponent<Bracer>();
        }

        if (itemInfo == null)
        {
            itemInfo = GetComponent<ItemInfo>();
        }

        // The saved level's power is applied the same way an upgrade applies it.
        bracerScript.UpdatePower(GachaManager.instance.GetBracerUpgrade(itemGacha.level, itemInfo));
    }
}
