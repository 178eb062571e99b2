/*
 * Loads a price tuning document named Prices through the base ReadOnlyTuningDocument and exposes
 * its sections through a static Instance. Init must finish before any getter is used, because
 * every accessor reads Data. The Set*Data methods copy chosen arrow, potion and bracer prices into
 * name-keyed dictionaries, which the matching Get*Data methods return to callers such as
 * PricesInfoDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PricesInfoController : ReadOnlyTuningDocument<PricesItemStat>, ITuningDocumentInitializer
{
	/// <summary>
	/// Each construction replaces Instance, so other code reaches the most recently created
	/// controller.
	/// </summary>
	public PricesInfoController(MonoBehaviour theOwner) : base(theOwner) {
		PricesInfoController.Instance = this;
	}

	public static PricesInfoController Instance {
		get;
		private set;
	}

	/// <summary>
	/// Runs Read as a coroutine on the owner MonoBehaviour so this method can be yielded on. The
	/// URL comes from TweakableInfo for the same file name.
	/// </summary>
	public IEnumerator Init() {
		yield return owner.StartCoroutine(Read(pricesInfoFilename, TweakableInfo.GetURL(pricesInfoFilename), true));
	}

	public PricesItemStat GetStat() {
		return Data;
	}

	public CoinsItemStat GetCoinsPriceStats() {
		return Data.coins;
	}

	public Potions GetPotionsPriceStats () {
		return Data.potions;
	}

	public Arrows GetArrowsPriceStats () {
		return Data.arrows;
	}

	public Bracers GetBracersPriceStats () {
		return Data.bracers;
	}

	public EnemyHealth GetEnemyHealthPriceStats () {
		return Data.enemy_health;
	}

	public RechargeStamina GetRechargeStaminaPriceStats () {
		return Data.recharge_stamina;
	}

    public RechargeStaminaMedium GetRechargeStaminaMediumPriceStats()
    {
        return Data.recharge_stamina_medium;
    }
    
    public RechargeStaminaHard GetRechargeStaminaHardPriceStats()
    {
        return Data.recharge_stamina_hard;
    }

	public DropPercentaje GetDropPercentagePriceStats () {
		return Data.drop_percentage;
	}

	public void SetPotionData () {
		// Fills only while empty: Dictionary.Add throws on a duplicate key, so a second call does
		// nothing instead of throwing. The ints are copied at that moment, so a later change to
		// Data does not reach them.
		if(_potionsData.Count <= 0)
		{

			_potionsData.Add("PotionElectric", Data.potions.potionElectric);
			_potionsData.Add("PotionExplosive", Data.potions.PotionExplosive);
			_potionsData.Add("PotionFire", Data.potions.PotionFire);
			_potionsData.Add("PotionIce", Data.potions.PotionIce);
			_potionsData.Add("PotionPoison", Data.potions.PotionPoison);
			_potionsData.Add("PotionStamina", Data.potions.PotionStamina);
			_potionsData.Add("PotionStun", Data.potions.PotionStun);
		}
	}

	/// <summary>
	/// Returns the live dictionary, which is empty until SetPotionData runs; a change made by one
	/// caller is seen by every other caller.
	/// </summary>
	public Dictionary<string, int> GetPotionData () {
		return _potionsData;
	}

	public void SetArrowData () {

		if(_arrowsData.Count <= 0)
		{
			_arrowsData.Add("ExplosiveArrow", Data.arrows.explosiveArrow);
			_arrowsData.Add("ExplosiveMultipleArrow", Data.arrows.explosiveMultipleArrow);
			_arrowsData.Add("ExplosiveRadiousArrow", Data.arrows.explosiveRadiousArrow);
			_arrowsData.Add("FireArrow", Data.arrows.fireArrow);
			_arrowsData.Add("FireMultipleArrow", Data.arrows.fireMultipleArrow);
			_arrowsData.Add("FireRadiousArrow", Data.arrows.fireRadiousArrow);
			_arrowsData.Add("IceArrow", Data.arrows.iceArrow);
			_arrowsData.Add("IceMultipleArrow", Data.arrows.iceMultipleArrow);
			_arrowsData.Add("IceRadiousArrow", Data.arrows.iceRadiousArrow);
			_arrowsData.Add("LightningArrow", Data.arrows.lightningArrow);
			_arrowsData.Add("LightningMultipleArrow", Data.arrows.lightningMultipleArrow);
			_arrowsData.Add("LightningRadiousArrow", Data.arrows.lightningRadiousArrow);
			_arrowsData.Add("PoisonArrow", Data.arrows.poisonArrow);
			_arrowsData.Add("PoisonMultipleArrow", Data.arrows.poisonMultipleArrow);
			_arrowsData.Add("PoisonRadiousArrow", Data.arrows.poisonRadiousArrow);
			_arrowsData.Add("StunArrow", Data.arrows.stunArrow);
			_arrowsData.Add("StunMultipleArrow", Data.arrows.stunMultipleArrow);
			_arrowsData.Add("StunRadiousArrow", Data.arrows.stunRadiousArrow);
		}
	}

	public Dictionary<string, int> GetArrowsData () {
		return _arrowsData;
	}

	/// <summary>
	/// Follows the same fill-once rule as SetPotionData; BracerAllItems is the only entry not named
	/// after a single bracer.
	/// </summary>
	public void SetBrazersData () {
		
		if(_bracersData.Count <= 0)
		{
			_bracersData.Add("AdamantiumBracer", Data.bracers.adamantiumBracer);
			_bracersData.Add("DarkElvenBracer", Data.bracers.darkElvenBracer);
			_bracersData.Add("DragonBracer", Data.bracers.dragonBracer);
			_bracersData.Add("ElvenBracer", Data.bracers.elvenBracer);
			_bracersData.Add("GoblinBracer", Data.bracers.goblinBracer);
			_bracersData.Add("GuardianBracer", Data.bracers.guardianBracer);
			_bracersData.Add("MithrilBracer", Data.bracers.mithrilBracer);
			_bracersData.Add("VoodooBracer", Data.bracers.voodooBracer);
			_bracersData.Add("BracerAllItems", Data.bracers.bracerAllItems);
		}
	}

	public Dictionary<string, int> GetBrazersData () {
		return _bracersData;
	}

	/// <summary>
	/// Writes two sample values to the Unity console and throws a NullReferenceException if Data or
	/// those sections are null.
	/// </summary>
	public void DebugData () {
		UnityEngine.Debug.Log("Potions: " + Data.potions.potionElectric);
		UnityEngine.Debug.Log("Health: " + Data.enemy_health.value1);
	}
	
	/// <summary>
	/// Serves as the tuning document name and as the input TweakableInfo uses to build the download
	/// URL in Init.
	/// </summary>
	string pricesInfoFilename = "Prices";
	Dictionary<string, int> _arrowsData = new Dictionary<string, int>();
	Dictionary<string, int> _potionsData = new Dictionary<string, int>();
	Dictionary<string, int> _bracersData = new Dictionary<string, int>();
}
