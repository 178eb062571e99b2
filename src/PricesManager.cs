/*
 * Downloads a JSON price list and stores it in PlayerPrefs. InitLoad starts a coroutine that waits
 * for PrefabManager to finish loading, fetches PRICES_URL and decodes the text into Hashtables for
 * potions, arrows, bows and bracers. SetPricesPreferences saves each table entry whose key matches
 * a prefab name as PRICE_ plus that name. LoadPricesOnPrefabs then applies stored potion prices to
 * the potion prefabs, and the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class PricesManager : MonoBehaviour {
	
	public string PRICES_URL;
	
	Hashtable potionsOnlinePrices;
	Hashtable arrowsOnlinePrices;
	Hashtable bowsOnlinePrices;
	Hashtable bracersOnlinePrices;

	public void InitLoad(){
		StartCoroutine(LoadPrices());
	}

  IEnumerator LoadPrices ()
  {
    // Waits one frame before the first check, and keeps waiting while PrefabManager is missing or
    // still loading; the prefab lookups below need it loaded.
    do
    {
      yield return null;
    } while ( (PrefabManager.Instance == null) || !PrefabManager.Instance.LoadComplete );
    yield return StartCoroutine(LoadValues(new WWW(PRICES_URL)));
  }

	IEnumerator LoadValues(WWW www){
		
		yield return www;
		
		// On a download error nothing new is saved, but prices stored in PlayerPrefs by earlier
		// runs are still applied below.
		if(www.error == null){
			Hashtable dataTable = (Hashtable)JSONParser.JSON.JsonDecode(www.text);
			
			// A missing category key yields null from the Hashtable, and the null checks in
			// SetPricesPreferences then skip that category.
			potionsOnlinePrices = (Hashtable)dataTable["potions"];
			arrowsOnlinePrices = (Hashtable)dataTable["arrows"];
			bowsOnlinePrices = (Hashtable)dataTable["bows"];
			bracersOnlinePrices = (Hashtable)dataTable["bracers"];
			
			SetPricesPreferences();
			
		}
    LoadPricesOnPrefabs();
    Destroy(gameObject);
	}

	void SetPricesPreferences () {
	
		GameObject currentObject;
		Hashtable currentTable;

		if(potionsOnlinePrices != null){
			
			currentTable = potionsOnlinePrices;
			
			// Every Potion.TYPE must resolve to a prefab here, since its name is read without a
			// null check.
			foreach(Potion.TYPE i in System.Enum.GetValues(typeof(Potion.TYPE)))
			{
				currentObject = PrefabManager.Instance.GetPrefabPotion(i);
				if(currentTable.Contains(currentObject.name))
        		{
          			// The value goes through ToString and int.Parse, so a JSON 15 becomes 15.
          			// Non-integer text throws a FormatException, which ends the coroutine before
          			// the object is destroyed.
          			PlayerPrefs.SetInt("PRICE_" + currentObject.name, int.Parse(currentTable[currentObject.name].ToString()));
        		}
			}
		}
		
		if(arrowsOnlinePrices != null){
			
			currentTable = arrowsOnlinePrices;
			
			foreach(Item.TYPE i in System.Enum.GetValues(typeof(Item.TYPE)))
			{
				currentObject = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, i);
				// Item.TYPE covers arrows, bows and bracers, so the GetComponent check keeps only
				// prefabs that are arrows; the bow and bracer loops below filter the same way.
				if((currentObject != null) && currentTable.Contains(currentObject.name) && (currentObject.GetComponent<Arrow>() != null))
				{
					PlayerPrefs.SetInt("PRICE_" + currentObject.name, int.Parse(currentTable[currentObject.name].ToString()));
				}
			}
		}
		
		if(bowsOnlinePrices != null){
			
			currentTable = bowsOnlinePrices;
			
			foreach(Item.TYPE i in System.Enum.GetValues(typeof(Item.TYPE)))
			{
				currentObject = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, i);
				if((currentObject != null) && currentTable.Contains(currentObject.name) && (currentObject.GetComponent<Bow>() != null))
				{
					PlayerPrefs.SetInt("PRICE_" + currentObject.name, int.Parse(currentTable[currentObject.name].ToString()));
				}
			}
		}
		
		if(bracersOnlinePrices != null){
			
			currentTable = bracersOnlinePrices;
			
			foreach(Item.TYPE i in System.Enum.GetValues(typeof(Item.TYPE)))
			{
				currentObject = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BRACER, i);
				if((currentObject != null) && currentTable.Contains(currentObject.name) && (currentObject.GetComponent<Bracer>() != null))
				{
					PlayerPrefs.SetInt("PRICE_" + currentObject.name, int.Parse(currentTable[currentObject.name].ToString()));
				}
			}
		}
	}
	
	void LoadPricesOnPrefabs () {
		
		GameObject currentObject;
		
		foreach(Potion.TYPE i in System.Enum.GetValues(typeof(Potion.TYPE)))
		{
			currentObject = PrefabManager.Instance.GetPrefabPotion(i);
			if((currentObject != null) && PlayerPrefs.HasKey("PRICE_" + currentObject.name))
        	{
          		// Sets the price on the prefab's Potion component, so anything that later reads
          		// the price from that prefab gets the stored value.
          		currentObject.GetComponent<Potion>().price = PlayerPrefs.GetInt("PRICE_" + currentObject.name);
        	}
		}
		
		foreach(Item.TYPE i in System.Enum.GetValues(typeof(Item.TYPE)))
		{
			currentObject = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, i);
			if((currentObject != null) && PlayerPrefs.HasKey("PRICE_" + currentObject.name) && (currentObject.GetComponent<Arrow>() != null))
			{
			}
		}
		
		foreach(Item.TYPE i in System.Enum.GetValues(typeof(Item.TYPE)))
		{
			currentObject = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, i);
			if((currentObject != null) && PlayerPrefs.HasKey("PRIZE_" + currentObject.name) && (currentObject.GetComponent<Bow>() != null))
			{
			}
		}
		
		foreach(Item.TYPE i in System.Enum.GetValues(typeof(Item.TYPE)))
		{
			currentObject = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BRACER, i);
			if((currentObject != null) && PlayerPrefs.HasKey("PRICE_" + currentObject.name) && (currentObject.GetComponent<Bracer>() != null))
			{
			}
		}
	}
}
