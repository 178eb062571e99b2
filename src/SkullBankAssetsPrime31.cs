/*
 * Holds the identifiers for coin-pack purchases. Pack sizes are ConsumiblePackType values 0 to 5,
 * product ids are a settable string array, and CurrencyID returns a fixed currency id.
 */
using UnityEngine;
using System;

public class SkullBankAssetsPrime31
{
	private const string BUNDLE_ID = "com.lorremex.skulllegends";
	
	public enum ConsumiblePackType
	{
		HANDFUL_OF_COINS = 0,
		PILE_OF_COINS = 1,
		BAG_OF_COINS = 2,
		SACK_OF_COINS = 3,
		CHEST_OF_COINS = 4,
		GOLD_MOUNTAIN = 5
	};

	private const string PACK_NAME = "coinspack";
	
    /// <summary>
    /// These default to empty delegates, so they can be invoked with no handler attached.
    /// </summary>
    public static Action OnProductRequestSuccess = () =>{};
    public static Action OnProductRequestFail = () => {};
	
    public string[] ConsumibleProductIds { get; set; }
    public readonly int NumConsumibleProducts;
	
	private const string CURRENCY_ID = "skull_coins";
    public string CurrencyID { get { return CURRENCY_ID; } }

	public SkullBankAssetsPrime31()
	{
    }

    public void Init(){
    }

    public void Destroy(){
    }
    
	public void RetrieveIAPProducts()
	{
	}

	public void SetCoinsForPacks (int[] coinsForPacks)
	{
	}
}
