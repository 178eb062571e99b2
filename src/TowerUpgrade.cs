/*
 * A tower's gacha card. On each level-up or load it recomputes the TowerAttack damage from
 * GachaManager's table and scales each linked attack by its damageImprove factor. AddCards unlocks
 * the preview element on the first cards and registers an upgradeable card when the count first
 * reaches amountNeeded. UpgradeItem spends the cards, asks for the next amountNeeded and
 * unregisters the card if the rest fall short. Each entry point fetches its components if still
 * null, so none depends on Awake having run first.
 */
using UnityEngine;

[RequireComponent(typeof(TowerAttack))]
public class TowerUpgrade : GachaItem {
	private TowerAttack towerAttack;
	private ItemInfo itemInfo;

	public TowerAttack[] towerAttacksImprove;
	public float[] damageImprove;

	void Awake(){
		if(towerAttack == null){
			towerAttack = GetComponent<TowerAttack>();
		}
		if(itemInfo == null){
			itemInfo = GetComponent<ItemInfo>();
		}
	}

	public override void AddCards(int amount){
		if(itemInfo == null){
			itemInfo = GetComponent<ItemInfo>();
		}
		if(amountInfo.amount == 0){
			ElementsStore.instance.UnlockElement(itemInfo.previewElementType);
		}
		// Registers only on the crossing: with 3 held, 5 needed and 2 added, 3 < 5 and 5 >= 5, so
		// it registers, and later additions do not register again.
		if(amountInfo.amount < amountInfo.amountNeeded && (amountInfo.amount + amount) >= amountInfo.amountNeeded){
			GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.TOWERS);
		}
		base.AddCards(amount);
	}

	public override void UpgradeItem(GachaManager.LEVELS lvl){
		if(towerAttack == null){
			towerAttack = GetComponent<TowerAttack>();
		}
		if(itemInfo == null){
			itemInfo = GetComponent<ItemInfo>();
		}
		PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "TORRE");
		PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, level.ToString() + "-" + towerAttack.damage.damageType);
		base.UpgradeItem(lvl);
		towerAttack.damage.damage = GachaManager.instance.GetTowerUpgrade(lvl, itemInfo);
		for (int i = 0; i < damageImprove.Length; i++)
		{
			// With damage 40 and factor 1.5 the linked attack gets 60; the loop runs over
			// damageImprove's length, so towerAttacksImprove needs at least as many entries.
			towerAttacksImprove[i].damage.damage = Mathf.RoundToInt(towerAttack.damage.damage * damageImprove[i]);
		}
		level = lvl;
		RemoveCards();
		amountInfo.amountNeeded = GachaManager.instance.GetCardAmountNeeded(this);
		if(amountInfo.amount < amountInfo.amountNeeded){
			GachaManager.instance.RemoveUpgradeableCard(GachaManager.ITEM_TYPES.TOWERS);
		}
	}

	public override void SetValues(GameData.ItemGacha itemGacha){
		base.SetValues(itemGacha);
		if((amountInfo.amount >= amountInfo.amountNeeded)){
			GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.TOWERS);
		}
		if(towerAttack == null){
			towerAttack = GetComponent<TowerAttack>();
		}
		if(itemInfo == null){
			itemInfo = GetComponent<ItemInfo>();
		}
		towerAttack.damage.damage = GachaManager.instance.GetTowerUpgrade(itemGacha.level, itemInfo);
		for (int i = 0; i < damageImprove.Length; i++)
		{
			towerAttacksImprove[i].damage.damage = Mathf.RoundToInt(towerAttack.damage.damage * damageImprove[i]);
		}
	}
}
