/*
 * Keeps the card progress of an arrow. The first cards unlock it, and it is flagged upgradeable
 * with GachaManager when the count reaches the threshold. Upgrading logs analytics, applies that
 * level's ammo amount and damage, spends cards and recomputes the threshold. SetValues restores
 * saved progress and applies the same stats.
 */
using UnityEngine;

[RequireComponent(typeof(Arrow))]
public class ArrowUpgrade : GachaItem
{
	private Arrow arrowScript;

	void Awake()
	{
		// Every entry point repeats this lookup, so the reference is set whichever one runs first.
		if (arrowScript == null)
		{
			arrowScript = GetComponent<Arrow>();
		}
	}

	public override void AddCards(int amount)
	{
		if (arrowScript == null)
		{
			arrowScript = GetComponent<Arrow>();
		}

		// Zero cards means the arrow is not owned yet, so the first cards unlock it and add it to
		// the user.
		if (amountInfo.amount == 0)
		{
			ElementsStore.instance.UnlockElement(arrowScript.type);
			UserManager.instance.AddArrow(arrowScript);
		}

		// Registration happens only when the count crosses the threshold, so 3 of 5 plus 2
		// registers once, while a count already at 5 does not register again.
		if (amountInfo.amount < amountInfo.amountNeeded && amountInfo.amount + amount >= amountInfo.amountNeeded)
		{
			GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.ARROWS);
		}

		base.AddCards(amount);
	}

	public override void UpgradeItem(GachaManager.LEVELS lvl)
	{
		if (arrowScript == null)
		{
			arrowScript = GetComponent<Arrow>();
		}

        PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "MUNICION");
        // The name still carries the old level, because level is assigned only after the base
        // call.
        PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, level + "-"+ arrowScript.arrowType + "-" + arrowScript.damage.damageType);

        base.UpgradeItem(lvl);

        GachaManager.ArrowUpgradeInfo arrowUpgrade = GachaManager.instance.GetArrowUpgrade(lvl, arrowScript.arrowType);
		UserManager.instance.UpgradeArrowAmount(arrowScript, arrowUpgrade.amount);
		arrowScript.damage.damage = arrowUpgrade.damage;

		level = lvl;
		// Cards are spent against the old threshold before it is recomputed, and any leftover
		// carries over.
		RemoveCards();

		amountInfo.amountNeeded = GachaManager.instance.GetCardAmountNeeded(this);
		// The upgradeable flag is dropped when the leftover falls short of the new level's
		// threshold.
		if (amountInfo.amount < amountInfo.amountNeeded)
		{
			GachaManager.instance.RemoveUpgradeableCard(GachaManager.ITEM_TYPES.ARROWS);
		}
	}

	public override void SetValues(GameData.ItemGacha itemGacha)
	{
		base.SetValues(itemGacha);

		if (amountInfo.amount >= amountInfo.amountNeeded)
		{
			GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.ARROWS);
		}

		if (arrowScript == null)
		{
			arrowScript = GetComponent<Arrow>();
		}


		GachaManager.ArrowUpgradeInfo arrowUpgrade = GachaManager.instance.GetArrowUpgrade(itemGacha.level, arrowScript.arrowType);
		UserManager.instance.UpgradeArrowAmount(arrowScript, arrowUpgrade.amount);
		arrowScript.damage.damage = arrowUpgrade.damage;
	}
}
