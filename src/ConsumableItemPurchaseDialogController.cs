/*
 * Runs the purchase dialog for arrows, potions or extra quiver slots. Show sets the title and
 * icon, subscribes to coin updates, resets the count to 1 and opens the panel. The amount buttons
 * change the count; the buy button charges coins, reports the count and price to the caller and
 * adds the purchase to the inventory. Prices are recomputed on every UI refresh, and the total
 * turns red when the player cannot afford it. CancelDialog and a successful purchase both close
 * through Hide, which removes the coin subscription that Show added.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumableItemPurchaseDialogController : MonoBehaviour
{

    #region Public members

    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static ConsumableItemPurchaseDialogController Instance { get; private set; }

    public Button buyButton;
    public Text titleText;
    public Text itemPriceLabel;
    public Text totalPriceLabel;
    public Text itemAmountLabel;
    public RawImage itemImage;
    public GameObject unitsToBuyPanel;
    public GameObject pricePanel;

    #endregion

    #region Private members

    private HideablePanel hideablePanel;

    private int toPurchase;
    /// <summary>
    /// Recomputed on every read; for quiver slots the result depends on toPurchase.
    /// </summary>
    private int pricePerItem
    {
        get 
        {
            return GetPricePerItem();
        }
    }

    private System.Action<int, int> OnPurchaseOKAction;
    private System.Action OnCancelAction;
    private string titleTemplate = "You've run out of {0}!\nDo you want to buy more?";

    private ObjectGuiInfo itemToPurchase;

    private int maxAllowedToPurchase = 99;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        hideablePanel = GetComponent<HideablePanel>();

        Instance = this;
    }

    #endregion

    #region Public methods

    internal void Show(ObjectGuiInfo whatToPurchase, System.Action<int, int> onPurchaseOK, System.Action onItemsPurchasedCancel, int maxAmount = 99)
    {
        GameInfoController.OnCoinsUpdated += UpdateUI;
        maxAllowedToPurchase = maxAmount;
        itemToPurchase = whatToPurchase;

        // Quiver slots hide the price and count panels, leaving only the total.
        if (whatToPurchase.prizeType == PrizeType.Quiver)
        {
            titleText.text = LocalizationManager.Instance.GetLocalizedText("ARMORY_EXTRASLOT");
            pricePanel.SetActive(false);
            unitsToBuyPanel.SetActive(false);
        }
        else
        {
            if (whatToPurchase.prizeType == PrizeType.Arrow)
            {
                titleText.text = LocalizationManager.Instance.GetLocalizedText("ARMORY_GET_ARROWS");
            }
            else
            {
                titleText.text = LocalizationManager.Instance.GetLocalizedText("ARMORY_GET_POTIONS");
            }
            pricePanel.SetActive(true);
            unitsToBuyPanel.SetActive(true);
        }

		itemImage.texture = itemToPurchase.shopIcon;

        OnPurchaseOKAction = onPurchaseOK;
        OnCancelAction = onItemsPurchasedCancel;

        DoReset();
        
        hideablePanel.Show();
    }

    private void DoReset()
    {
        toPurchase = 1;

        UpdateUI();
    }

    #endregion

    #region Private methods

    private void UpdateUI(int coins)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        int totalPrice = GetTotalPrice();

        itemPriceLabel.text = pricePerItem.ToString();
        // Two-digit format, so 5 shows as "05".
        itemAmountLabel.text = toPurchase.ToString("00");
        if (totalPrice == 0)
        {
            totalPriceLabel.text = LocalizationManager.Instance.GetLocalizedText("ARMORY_EXTRASLOT_FREE");
        }
        else
        {
            totalPriceLabel.text = totalPrice.ToString();
        }

        // A count of zero disables buying.
        buyButton.interactable = toPurchase> 0;

        if(CanPurchase())
        {
            totalPriceLabel.color = Color.white;
        }
        else
        {
            totalPriceLabel.color = Color.red;
        }
    }

    private int GetTotalPrice()
    {
        if (itemToPurchase.prizeType == PrizeType.Quiver)
        {
            return ArmoryInfoController.Instance.PriceForQuiverSlots(toPurchase);
        }
        // For example, 3 items at 15 coins give 45; with 40 coins, CanPurchase fails and the total
        // turns red.
        return toPurchase * pricePerItem;
    }

    private bool CanPurchase()
    {
        int total = GetTotalPrice();
        return total <= GameInfoController.Instance.Coins;
    }

    #endregion

    #region Public methods

    public void Hide()
    {
        GameInfoController.OnCoinsUpdated -= UpdateUI;
        
        hideablePanel.Hide();
    }

    public void CancelDialog()
    {
        OnCancelAction.SafeInvoke();
        Hide();
    }

    public void OnPurchaseButtonClicked()
    {
        if (CanPurchase())
        {
            int totalPrice = GetTotalPrice();
            // Coins are deducted before the caller's callback runs and before the inventory
            // update.
            GameInfoController.Instance.Coins -= totalPrice;

            if (OnPurchaseOKAction != null)
            {
                OnPurchaseOKAction(toPurchase, totalPrice);
            }

            InventoryController.Instance.AddPurchase(itemToPurchase, toPurchase);

            Hide();
        }
        else
        {
			// Without enough coins, the bank opens and the UI refreshes when it reports back; the
			// dialog stays open.
			FakeBankManager.Instance.Show(c => { UpdateUI(); });
        }
    }

    public void OnAmountChangeButtonClicked(int amount)
    {
        // Keeps the count between 0 and the maximum passed to Show.
        toPurchase = Mathf.Clamp(toPurchase + amount, 0, maxAllowedToPurchase);

        UpdateUI();
    }

    #endregion

    #region ProfileHelpers
    private int GetPricePerItem()
    {
        if (itemToPurchase.prizeType == PrizeType.Quiver)
        {
            return ArmoryInfoController.Instance.PriceForNextSlot(toPurchase);
        }
        return itemToPurchase.GetPrice();
    }
    #endregion
}
