/*
 * Shows the shop with one zone section visible at a time and grants the contents of a paid pack.
 * Each purchase handler first writes the item type, name, amount and rounded real-money cost into
 * PersistentDataObject and sets commonJustPaid. It then sends the analytics event, adds the
 * currency through UserManager and plays the buy sound. The starter pack also clears
 * GachaManager's current rewards first, and its productAmount carries only the gems, though gold
 * is granted too.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: gem packs and the starter pack, paid through PurchasesManager. A pack's gems (and the
/// starter pack's gold) are granted when the store reports it paid.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public enum ZONE { GEMS, STARTER_PACK }

    [System.Serializable]
    public class PackReward
    {
        public int gemsReward;
        public int goldReward;
    }

    public PackReward starterPackReward;
    /// <summary>Gems in the first to fourth packs.</summary>
    public List<int> gemsPacks;
    /// <summary>One section per zone.</summary>
    public List<GameObject> zones;
    public AudioClip buySound;

    public void Open(ZONE zone)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < zones.Count; i++)
        {
            // Only the section whose list index equals the zone's enum value is shown, so zones
            // must follow ZONE order: GEMS at 0, STARTER_PACK at 1.
            zones[i].SetActive(i == (int)zone);
        }
    }

    public void Close()
    {
        SoundManager.instance.PlayClip(GUIManagerMenu.instance.closeSound, false);
        gameObject.SetActive(false);
        // TutorialFlow.Next does nothing unless the tutorial is currently at STEP19.
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP19);
    }

    public void OnStarterPackBought()
    {
        GachaManager.instance.currentRewards.Clear();
        GachaManager.instance.goldReward = 0;
        GachaManager.instance.gemsReward = 0;
        PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "PACKAGE");
        PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, "STARTER_PACK");
        PersistentDataObject.instance.SetInt(INT_PARAMS.productAmount, starterPackReward.gemsReward);
        // The cost is rounded to a whole number for the analytics field, so 4.99 is logged as 5.
        PersistentDataObject.instance.SetInt(INT_PARAMS.realCurrencyAmount, Mathf.RoundToInt(PurchasesManager.instance.starterPackCost));
        PersistentDataObject.instance.SetBool(BOOL_PARAMS.commonJustPaid, true);
        AnalyticsManager.instance.BuyStarterPack();
        UserManager.instance.ModifyGems(starterPackReward.gemsReward);
        UserManager.instance.ModifyGold(starterPackReward.goldReward);
        SoundManager.instance.PlayClip(buySound, false);
    }

    public void OnFirstGemsBought() { GemsBought(0, PurchasesManager.instance.gems1Cost); }
    public void OnSecondGemsBought() { GemsBought(1, PurchasesManager.instance.gems2Cost); }
    public void OnThirdGemsBought() { GemsBought(2, PurchasesManager.instance.gems3Cost); }
    public void OnFourthGemsBought() { GemsBought(3, PurchasesManager.instance.gems4Cost); }

    void GemsBought(int pack, float cost)
    {
        PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, "GEMS");
        // Pack indices are zero-based but logged one-based: pack 0 is PACK1.
        PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, "PACK" + (pack + 1));
        PersistentDataObject.instance.SetInt(INT_PARAMS.productAmount, gemsPacks[pack]);
        PersistentDataObject.instance.SetInt(INT_PARAMS.realCurrencyAmount, Mathf.RoundToInt(cost));
        PersistentDataObject.instance.SetBool(BOOL_PARAMS.commonJustPaid, true);
        AnalyticsManager.instance.BuyGems();
        UserManager.instance.ModifyGems(gemsPacks[pack]);
        SoundManager.instance.PlayClip(buySound, false);
    }
}
