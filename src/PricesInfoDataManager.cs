/*
 * On Start in the 1_MainMenu scene, copies arrow and potion prices from
 * PricesInfoController.Instance into ValuesManager, pairing each table with a prefab lookup. It
 * then destroys its own GameObject, so it runs only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PricesInfoDataManager : MonoBehaviour
{

	void Start () {
		if (SceneManager.GetActiveScene().name == "1_MainMenu") {
			LoadDataFromServer();
		}
	}

	public void LoadDataFromServer()
	{
		PricesInfoController.Instance.SetArrowData();
		ValuesManager.instance.SavePrices<Item.TYPE>(PricesInfoController.Instance.GetArrowsData(), ValuesManager.instance.GetPrefabArrow);

		PricesInfoController.Instance.SetPotionData();
		ValuesManager.instance.SavePrices<Potion.TYPE>(PricesInfoController.Instance.GetPotionData(), ValuesManager.instance.GetPrefabPotion);
		DestroyImmediate(gameObject, true);
	}
}
