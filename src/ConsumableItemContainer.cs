/*
 * Lists the player's arrows or potions, chosen by itemsType, as ConsumableItemButtons under root,
 * and handles their clicks as an IClickable. Refresh rebuilds the list from InventoryController
 * and keeps a map from each button's GameObject to its enum value. The other members use that map
 * to add amounts to buttons, read counts, disable buttons or locate them. Clicking a usable item
 * offers its whole stack to the armory quiver. Clicking an empty one opens the purchase dialog,
 * whose OK callback logs the spend and adds the bought amount to the button.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ConsumableItemContainer : MonoBehaviour, IClickable
{
    public PrizeType itemsType = PrizeType.Arrow;
    public RectTransform root;
    public GameObject itemPrefab;
    public ScrollBarContentPosition scroller;

    /// <summary>
    /// Non-generic map from each button GameObject to a boxed Item.TYPE or Potion.TYPE; readers
    /// cast the values to the enum that matches itemsType.
    /// </summary>
    private IDictionary items;
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Refresh()
    {
        ClearAll();
        SetInteractable(true);
        
        SetupConsumables();
    }

    private void ClearAll()
    {
        // Destroy is deferred to the end of the frame, so the loop reaches every child; the map
        // itself is replaced later by FillItems.
        for (int i = 0; i < root.childCount; ++i)
        {
            Destroy(root.GetChild(i).gameObject);
        }
    }

    private void SetupConsumables()
    {
        switch (itemsType)
        {
            case PrizeType.Arrow:
                FillItems<Item.TYPE>();
                break;
            case PrizeType.Potion:
                FillItems<Potion.TYPE>();
                break;
            default:
                Debug.Log("Invalid item type for consumable: " + itemsType);
                break;
        }
    }

	internal bool Return(ObjectGuiInfo info, int amount)
	{
        bool returned = false;
        if (info.prizeType == itemsType)
        {
            // Matches by ObjectGuiInfo reference and returns false when the prize type differs or
            // no button has that info.
            foreach (GameObject obj in items.Keys)
            {
                if (obj.GetComponent<ConsumableItemButton>().Info == info)
                {
                    obj.GetComponent<ConsumableItemButton>().AddAmount(amount);
                    returned = true;
                    break;
                }
            }
        }
        return returned;
	}

	public void ItemClicked(ConsumableItemButton item)
    {
        SoundPool.PlaySound("GUI_GenericTap", SoundPool.SoundType.GUI);
        if (item.CanUse)
        {
			// The whole stack is consumed only if the quiver accepted the item.
			if (ArmoryController.Instance.AddToQuiver(item))
			{
				item.ConsumeFull();
			}
        }
        else
        {
            SoundPool.PlaySound("GUI_GenericTap", SoundPool.SoundType.GUI);
			ArmoryController.Instance.SetEnabled(false);
            // The dialog allows up to 99 units, and both callbacks re-enable the armory that was
            // disabled above.
            ConsumableItemPurchaseDialogController.Instance.Show(item.Info, (amount, price) =>
            {
                LogPurchase(item, price);
                ArmoryController.Instance.SetEnabled(true);
                item.AddAmount(amount);
            }, () => 
            {
                ArmoryController.Instance.SetEnabled(true);
			}, 99);           
        }
    }

    private void LogPurchase(ConsumableItemButton item, int price)
    {
        string itemTypeForGA = GAManager.Instance.GetQuiverElementNameFormat(item.Info.gameObject);
        SkullAnalytics.LogResources(GameAnalyticsSDK.GAResourceFlowType.Sink, price, SkullAnalytics.ItemType.Purchase, itemTypeForGA);
    }

    private void FillItems<T>()
    {
        items = new Dictionary<GameObject, T>();
        PrefabManager.GameElement element = PrefabManager.GameElement.ARROW;
        if (typeof(T) == typeof(Item.TYPE))
        {
            element = PrefabManager.GameElement.ARROW;
        }
        else if (typeof(T) == typeof(Potion.TYPE))
        {
            element = PrefabManager.GameElement.POTION;
        }
        else
        {
            Debug.LogError("Invalid type: " + typeof(T));
            return;
        }
        var recuit = 0;
        // Every enum value is a candidate. Values with no prefab or a negative inventory amount
        // are skipped, while a zero amount still gets a button.
        var tValues = (T[])Enum.GetValues(typeof(T));
        for (int i = 0; i < tValues.Length; ++i)
        {
            int amount = InventoryController.Instance.Get<T>(tValues[i]);
            GameObject prefab = null;
            if (element == PrefabManager.GameElement.ARROW)
            {
                // T cannot be cast directly to a concrete enum, so the value is boxed to object
                // first and then unboxed.
                prefab = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.ARROW, (Item.TYPE)(object)tValues[i]);
            }
            else
            {
                prefab = GameController.GetInstance().GetPrefab((Potion.TYPE)(object)tValues[i]);
            }
            if (prefab == null || amount < 0)
            {
                continue;
            }
            var button = SetupButton(prefab.GetComponent<ObjectGuiInfo>(), amount - recuit);
            items.Add(button, tValues[i]);
        }
	}

    internal void DisableAllBut(Item.TYPE type)
    {
        if (itemsType == PrizeType.Arrow)
        {
            foreach (GameObject obj in items.Keys)
            {
                // Only disables the other buttons; the matching button keeps its state, and
                // EnableAll turns every button back on.
                if ((Item.TYPE)items[obj] != type)
                {
                    obj.GetComponent<Button>().interactable = false;
                }
            }
        }
    }

    public void EnableAll()
    {
        foreach (GameObject obj in items.Keys)
        {
            obj.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Returns null when the container holds potions or when no button has that arrow type.
    /// </summary>
    internal RectTransform GetRectTransformForItemOfType(Item.TYPE type)
    {
        if (itemsType == PrizeType.Arrow)
        {
            foreach (GameObject obj in items.Keys)
            {
                if ((Item.TYPE)items[obj] == type)
                {
                    return obj.GetComponent<RectTransform>();
                }
            }
        }
        return null;
    }

	private GameObject SetupButton(ObjectGuiInfo info, int amount)
    {
        var item = Instantiate(itemPrefab);
        item.transform.SetParent(root);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        item.GetComponent<ConsumableItemButton>().Setup(this, info, amount);

        return item;
    }

    public int GetItemAmount(Item.TYPE t)
    {
        // Gives 0 for potion containers and for arrow types that have no button.
        if (itemsType == PrizeType.Arrow)
        {
            foreach (GameObject obj in items.Keys)
            {
                if ((Item.TYPE)items[obj] == t)
                {
                    return obj.GetComponent<ConsumableItemButton>().Amount;
                }
            }
        }
        return 0;
    }

    public bool HasItems()
    {
        return items.Count > 0;
    }

    public void SetInteractable(bool interactable)
    {
        canvasGroup.interactable = interactable;
    }

    internal void UpdateOrAdd(Item.TYPE arrowType, int amount)
    {
        // An existing button gets the amount added; otherwise a new button is built from the arrow
        // prefab. The unboxing cast needs the stored values to be Item.TYPE, which holds when
        // itemsType is Arrow.
        foreach (GameObject obj in items.Keys)
        {
            if ((Item.TYPE)items[obj] == arrowType)
            {
                obj.GetComponent<ConsumableItemButton>().AddAmount(amount);
                return;
            }
        }
        GameObject prefab = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.ARROW, arrowType);
        var button = SetupButton(prefab.GetComponent<ObjectGuiInfo>(), amount);
        items.Add(button, arrowType);
    }

    internal void UpdateOrAdd(Potion.TYPE potionType, int amount)
    {
        foreach (GameObject obj in items.Keys)
        {
            if ((Potion.TYPE)items[obj] == potionType)
            {
                obj.GetComponent<ConsumableItemButton>().AddAmount(amount);
                return;
            }
        }
        GameObject prefab = GameController.GetInstance().GetPrefab(potionType);
        var button = SetupButton(prefab.GetComponent<ObjectGuiInfo>(), amount);
        items.Add(button, potionType);
    }
}
