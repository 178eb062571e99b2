/*
 * Keeps the card progress of a bow. The first cards unlock it and give it to the user, and
 * crossing the threshold flags it upgradeable. Upgrading logs analytics, applies the level's
 * damageImprove, spends cards and recomputes the threshold. SetValues reloads saved progress and
 * applies the same bonus.
 */
using UnityEngine;

[RequireComponent(typeof(Bow))]
public class BowUpgrade : GachaItem
{
    private Bow bowScript;

    void Awake()
    {
        if (bowScript == null)
        {
            bowScript = GetComponent<Bow>();
        }
    }

    public override void AddCards(int amount)
    {
        if (bowScript == null)
        {
            bowScript = GetComponent<Bow>();
        }

        // With no cards yet the bow is not owned, so this first batch unlocks it.
        if (amountInfo.amount == 0)
        {

            ElementsStore.instance.UnlockElement(bowScript.type);
            UserManager.instance.AddBow(bowScript);
        }

        // This is true only on the crossing: 4 of 6 needed plus 3 registers, but 6 plus 1 does
        // not.
        if (amountInfo.amount < amountInfo.amountNeeded && amountInfo.amount + amount >= amountInfo.amountNeeded)
        {
            GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.BOWS);
        }

        base.AddCards(amount);
    }

    public override void UpgradeItem(GachaManager.LEVELS lvl)
    {
        if (bowScript == null)
        {
            bowScript = GetComponent<Bow>();
        }

        PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "ARCO");
        // level has not been updated yet, so the name records the level being left.
        PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, level + "-" + bowScript.type);

        base.UpgradeItem(lvl);
        // Only damageImprove changes on the bow.
        bowScript.damageImprove = GachaManager.instance.GetBowUpgrade(lvl);

        level = lvl;
        // The old threshold is subtracted before amountNeeded is refreshed.
        RemoveCards();

        amountInfo.amountNeeded = GachaManager.instance.GetCardAmountNeeded(this);
        if (amountInfo.amount < amountInfo.amountNeeded)
        {
            GachaManager.instance.RemoveUpgradeableCard(GachaManager.ITEM_TYPES.BOWS);
        }
    }

    public override void SetValues(GameData.ItemGacha itemGacha)
    {
        base.SetValues(itemGacha);

        // Saved data may already hold enough cards, so the flag is restored here.
        if (amountInfo.amount >= amountInfo.amountNeeded)
        {
            GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.BOWS);
        }

        if (bowScript == null)
        {
            bowScript = GetComponent<Bow>();
        }

        bowScript.damageImprove = GachaManager.instance.GetBowUpgrade(itemGacha.level);
    }
}
