/*
 * Applies gacha card and level data to a strategic object. Depending on the object's element type,
 * the tower upgrade value for the level goes into a barricade's resistance or into an explosive
 * barrel's or mushroom's damage. Card changes keep the manager's upgradeable-card count for towers
 * in step: one is added when the amount reaches amountNeeded, and one is removed when an upgrade
 * leaves it short. Component references are looked up in Awake and again lazily in each entry
 * point, so those calls work even if they come before Awake.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(StrategicObject))]
public class StrategicUpgrade : GachaItem {
	/// <summary>
	/// Only the logic component matching strategicScript.type is read; the others can be absent and
	/// stay null.
	/// </summary>
	private StrategicObject strategicScript;
	private ItemInfo itemInfo;
	private BarricadeLogic barricadeSettings;
	private ExplosiveBarrelLogic explosiveSettings;
	private MushroomLogic mushroomSettings;

	void Awake(){
		if(strategicScript == null){
			strategicScript = GetComponent<StrategicObject>();
		}
		if(itemInfo == null){
			itemInfo = GetComponent<ItemInfo>();
		}
		if(barricadeSettings == null){
			barricadeSettings = GetComponent<BarricadeLogic>();
		}
		if(explosiveSettings == null){
			explosiveSettings = GetComponent<ExplosiveBarrelLogic>();
		}
		if(mushroomSettings == null){
			mushroomSettings = GetComponent<MushroomLogic>();
		}
	}

	public override void AddCards(int amount){
		if(strategicScript == null){
			strategicScript = GetComponent<StrategicObject>();
		}
		// A zero card count means this is the first card, so the element is unlocked in the store.
		if(amountInfo.amount == 0){
			ElementsStore.instance.UnlockElement(strategicScript.type);
		}
		// Only a crossing of the threshold counts. With amount 8 and amountNeeded 10, adding 3
		// reaches 11 and adds one upgradeable card, but a later addition does not, because 11 is
		// already at the threshold.
		if(amountInfo.amount < amountInfo.amountNeeded && (amountInfo.amount + amount) >= amountInfo.amountNeeded){
			GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.TOWERS);
		}
		base.AddCards(amount);
	}

	public override void UpgradeItem(GachaManager.LEVELS lvl){
		if(strategicScript == null){
			strategicScript = GetComponent<StrategicObject>();
		}
		if(itemInfo == null){
			itemInfo = GetComponent<ItemInfo>();
		}
		if(barricadeSettings == null){
			barricadeSettings = GetComponent<BarricadeLogic>();
		}
		if(explosiveSettings == null){
			explosiveSettings = GetComponent<ExplosiveBarrelLogic>();
		}
		if(mushroomSettings == null){
			mushroomSettings = GetComponent<MushroomLogic>();
		}
		// level is read here before base.UpgradeItem and the assignment below run.
		PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "TORRE");
		PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, level.ToString() + "-" + strategicScript.type.ToString());
		base.UpgradeItem(lvl);
		switch(strategicScript.type){
			case ELEMENT_TYPE.STRATEGIC_BARRICADE:
				barricadeSettings.resistance = GachaManager.instance.GetTowerUpgrade(lvl, itemInfo);
			break;
			case ELEMENT_TYPE.STRATEGIC_EXPLOSIVE:
				explosiveSettings.damage.damage = GachaManager.instance.GetTowerUpgrade(lvl, itemInfo);
			break;
			case ELEMENT_TYPE.STRATEGIC_MUSHROOM:
				mushroomSettings.damage.damage = GachaManager.instance.GetTowerUpgrade(lvl, itemInfo);
			break;
		}
		level = lvl;
		RemoveCards();
		// The needed amount is recomputed after the level change, so it reflects the new level. If
		// the remaining cards fall short, the card this item counted as upgradeable is removed.
		amountInfo.amountNeeded = GachaManager.instance.GetCardAmountNeeded(this);
		if(amountInfo.amount < amountInfo.amountNeeded){
			GachaManager.instance.RemoveUpgradeableCard(GachaManager.ITEM_TYPES.TOWERS);
		}
	}

	public override void SetValues(GameData.ItemGacha itemGacha){
		base.SetValues(itemGacha);
		// Loaded data at or over the threshold counts as upgradeable at once, before the component
		// lookups below.
		if((amountInfo.amount >= amountInfo.amountNeeded)){
			GachaManager.instance.AddUpgradeableCard(GachaManager.ITEM_TYPES.TOWERS);
		}
		if(strategicScript == null){
			strategicScript = GetComponent<StrategicObject>();
		}
		if(itemInfo == null){
			itemInfo = GetComponent<ItemInfo>();
		}
		if(barricadeSettings == null){
			barricadeSettings = GetComponent<BarricadeLogic>();
		}
		if(explosiveSettings == null){
			explosiveSettings = GetComponent<ExplosiveBarrelLogic>();
		}
		if(mushroomSettings == null){
			mushroomSettings = GetComponent<MushroomLogic>();
		}
		// The value comes from the loaded itemGacha.level rather than the level field.
		switch(strategicScript.type){
			case ELEMENT_TYPE.STRATEGIC_BARRICADE:
				barricadeSettings.resistance = GachaManager.instance.GetTowerUpgrade(itemGacha.level, itemInfo);
			break;
			case ELEMENT_TYPE.STRATEGIC_EXPLOSIVE:
				explosiveSettings.damage.damage = GachaManager.instance.GetTowerUpgrade(itemGacha.level, itemInfo);
			break;
			case ELEMENT_TYPE.STRATEGIC_MUSHROOM:
				mushroomSettings.damage.damage = GachaManager.instance.GetTowerUpgrade(itemGacha.level, itemInfo);
			break;
		}
	}
}
