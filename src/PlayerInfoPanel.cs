using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar showing gold, gems and energy, plus the energy refill dialog paid with gems or a
/// rewarded video.
/// </summary>
public class PlayerInfoPanel : MonoBehaviour
{
    // Texto de la cantidad de oro
    public Text goldAmount;
    // Texto de la cantidad de gemas
    public Text gemsAmount;
    // Texto de la cantidad de energía
    public Text energyAmount;
    // Boton para comprar mas energía
    public Button buyEnergyButton;
    // Objeto que marca la cuenta regresiva para el reinicio de la energía
    public GameObject timerObject;
    // Texto de la cuenta regresiva para el reinicio de la energía
    public Text timerText;
    // Sonido cuando se compra energía
    public AudioClip buyEnergySound;

    private void Awake()
    {
        // Cleared before adding so the button calls OpenBuyMoreEnergy only once.
        buyEnergyButton.onClick.RemoveAllListeners();
        buyEnergyButton.onClick.AddListener(OpenBuyMoreEnergy);
    }

    /// <summary>
    /// Actualizar la cantidad de Oro
    /// </summary>
    public void UpdateGoldAmount(int gold)
    {
        goldAmount.text = gold.ToString();
    }

    /// <summary>
    /// Actualizar la cantidad de Gemas
    /// </summary>
    public void UpdateGemsAmount(int gems)
    {
        gemsAmount.text = gems.ToString();
    }

    /// <summary>
    /// Metodo que se llama cuando se quiere actualzar la cantidad de energía
    /// </summary>
    public void UpdateEnergyAmount(int energy, int maxEnergy)
    {
        // Shown as current/max, e.g. 3 of 20 energy displays "3/20".
        energyAmount.text = energy.ToString() + "/" + maxEnergy.ToString();
    }  

    /// <summary>
    /// Mostrar el dialogo para comprar mas energía
    /// </summary>
    public void OpenBuyMoreEnergy()
    {
        //Analytics
        PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor, "muestra_refillEnergia");
        AnalyticsManager.instance.UseGUI();
        
        // Cost covers only the missing energy: with max 20, current 15 and 2 gems per energy, cost
        // is (20-15)*2 = 10.
        int cost = (UserManager.instance.playerLevels[UserManager.instance.level].energy - UserManager.instance.GetEnergy()) * UserManager.instance.gemsPerEnergy;
        GUIManagerMenu.instance.buyMorePanelScript.OpenBuyItem("REFILL_ENERGY_LABEL", "REFILL_ENERGY_QUESTION", cost);
        GUIManagerMenu.instance.buyMorePanelScript.AddAction(delegate {GUIManagerMenu.instance.CloseBuyMore();
                                                                       // Cost is captured when the dialog opens, so the
                                                                       // charge matches the price shown even if gems change
                                                                       // meanwhile.
                                                                       if(UserManager.instance.GetGems() >= cost){
                                                                            PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "ENERGY");
                                                                            PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, "ENERGY");
                                                                            // Reports the full level maximum as the product
                                                                            // amount, not only the missing part.
                                                                            PersistentDataObject.instance.SetInt(INT_PARAMS.productAmount, UserManager.instance.playerLevels[UserManager.instance.level].energy);
                                                                            PersistentDataObject.instance.SetInt(INT_PARAMS.productCost, cost);
                                                                            AnalyticsManager.instance.BuyEnergy();
                                                                            UserManager.instance.ModifyGems(-cost);
                                                                            RechargeEnergy();
                                                                       }else{
                                                                           // The level panel is closed first so the gem shop is
                                                                           // not opened underneath it.
                                                                           if(GUIManagerMenu.instance.levelSelectedPanel.activeSelf){
                                                                               GUIManagerMenu.instance.CloseLevelSelectedPanel();
                                                                           }
                                                                            GUIManagerMenu.instance.OpenShopPanel(ShopPanel.ZONE.GEMS);
                                                                       }  
                                                                }, true);
        // The reward ad is prepared when the dialog opens, before the player can pick the video
        // option.
        AdsManager.instance.PrepareRewardRequest(AD_TYPES.REFILL_ENERGY);
        GUIManagerMenu.instance.buyMorePanelScript.AddVideoAction(delegate {AdsManager.instance.RequestReward(AD_TYPES.REFILL_ENERGY);
                                                                            GUIManagerMenu.instance.CloseBuyMore();
                                                                }, true);
    }
    
    /// <summary>
    /// Restablecer la energía
    /// </summary>
    public void RechargeEnergy()
    {
        SoundManager.instance.PlayClip(buyEnergySound, false);
        // Sets energy straight to the level maximum instead of adding the bought amount.
        UserManager.instance.SetEnergy(UserManager.instance.playerLevels[UserManager.instance.level].energy, false, false);
        
        // The level panel is refreshed only while visible, since it shows energy too.
        if(GUIManagerMenu.instance.levelSelectedPanel.activeSelf)
        {
            GUIManagerMenu.instance.levelSelectedPanelScript.UpdateInfo();
        }
    }

    /// <summary>
    /// Activar el tiempo para el siguiente reinicio de la energía
    /// </summary>
    public void ActivateEnergyTimer()
    {
        buyEnergyButton.gameObject.SetActive(true);
        timerObject.SetActive(true);
    }

    /// <summary>
    /// Par de la función anterior
    /// </summary>
    public void DeactivateEnergyTimer()
    {
        buyEnergyButton.gameObject.SetActive(false);
        timerObject.SetActive(false);   
    }
}
