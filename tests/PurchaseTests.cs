/*
 * Checks in-app purchases made through the shop panels, and the analytics events other parts of
 * the game send. The store client answers a purchase unpaid unless AnswerPaid is set on it, and
 * its Consumed list records which products were consumed. A purchase's answer comes after the
 * click, so each buy is followed by a couple of frames before the checks.
 */
using System;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;

/// <summary>Purchases through the billing stand-in, and analytics events.</summary>
public class PurchaseTests : GameTest
{
    [Fact]
    public void TheStoreAnswersUnpaidAndNothingIsGranted()
    {
        StartVeteran();
        // The failures show only on standard output, which Logged captures.
        string log = Logged(() => Run("click ShopButton", "click BuyGems1", "frames 2", "click StarterPackTab", "click BuyStarterPack", "frames 2"));
        Assert.Equal("0", TextOf("PlayerInfo/Gems"));
        Assert.Equal("0", TextOf("PlayerInfo/Gold"));
        Assert.Contains("Product com.cg.gems1 purchase Failed", log);
        Assert.Contains("Product com.cg.starterpack purchase Failed", log);
        // An unpaid answer consumes nothing and sends no transaction event.
        Assert.Empty(UM_InAppPurchaseManager.Client.Consumed);
        Assert.DoesNotContain(DDNA.Instance.RecordedEvents, e => e.Name == "transaction");
    }

    [Fact]
    public void APaidPackIsGrantedOnceConsumedAndItsTransactionStored()
    {
        StartVeteran();
        UM_InAppPurchaseManager.Client.AnswerPaid = true;
        Run("click ShopButton", "click BuyGems2", "frames 2");
        Assert.Equal("300", TextOf("PlayerInfo/Gems"));
        Assert.Equal(new[] { "com.cg.gems2" }, UM_InAppPurchaseManager.Client.Consumed);
        PersistentDataObject data = PersistentDataObject.instance;
        Assert.Equal("com.cg.gems2", data.GetString(STRING_PARAMS.productID));
        Assert.StartsWith("GPA.", data.GetString(STRING_PARAMS.transactionID));
        // The stored receipt contains the stored transaction ID, so both come from the same paid
        // answer.
        Assert.Contains(data.GetString(STRING_PARAMS.transactionID), data.GetString(STRING_PARAMS.transactionReceipt));
        Assert.NotEmpty(data.GetString(STRING_PARAMS.transactionReceiptSignature));
        EventBase transaction = DDNA.Instance.RecordedEvents.Single(e => e.Name == "transaction");
        // The transaction name carries the pack's gem count, 300, and productsSpent prints as a
        // real-currency entry.
        Assert.Equal("GEMS_PACK2_300", transaction.Parameters["transactionName"]);
        Assert.Equal("[real USD 500]", transaction.Parameters["productsSpent"].ToString());

        Run("click StarterPackTab", "click BuyStarterPack", "frames 2");
        // The starter pack adds 200 gems to the 300, making 500, and 2000 gold.
        Assert.Equal("500", TextOf("PlayerInfo/Gems"));
        Assert.Equal("2000", TextOf("PlayerInfo/Gold"));
        Restart();
        Assert.Equal("500", TextOf("PlayerInfo/Gems"));
    }

    [Fact]
    public void EventsFromTheJobsReachTheAnalyticsSdkWithTheirParameters()
    {
        StartVeteran();
        // At level 1 three stars bring one level-up, the single levelUp event.
        UserManager.instance.AddStar(3);
        UserManager.instance.arrows[1].arrow.GetComponent<GachaItem>().AddCards(10);
        // Ten cards let the electric arrow upgrade to level 2, sending one upgrade event.
        UserManager.instance.arrows[1].arrow.GetComponent<GachaItem>().UpgradeItem(GachaManager.LEVELS.LVL2);
        GUIManagerMenu.instance.OpenChestPanel(GachaManager.CHEST_TYPES.FREE_CHEST);
        // The extra-item button on the free chest plays a rewarded video; the wait covers its
        // answer.
        Run("click ExtraItemButton", "wait 1.5");

        var events = DDNA.Instance.RecordedEvents;
        Assert.Equal(1, events.Single(e => e.Name == "levelUp").Parameters["userLevel"]);
        Assert.Equal("MUNICION_LVL1-ELEMENTAL-ELECTRIC", events.Single(e => e.Name == "upgrade").Parameters["transactionName"]);
        EventBase chest = events.Single(e => e.Name == "cofre_gratis");
        Assert.Equal("REWARD", chest.Parameters["transactionType"]);
        Assert.Contains("item", chest.Parameters["productsReceived"].ToString());
        Assert.Equal("extraCard", events.Single(e => e.Name == "customADSuccess").Parameters["customADName"]);
        // The ad events arrive in this order: two option offers, then request, served and success.
        Assert.Equal(new[] { "optionAD", "optionAD", "customADRequest", "customADServed", "customADSuccess" },
            events.Select(e => e.Name).Where(n => n.StartsWith("optionAD") || n.StartsWith("customAD")));
        // Every event except ftueLandmark carries the client version 1.0.
        Assert.All(events.Where(e => e.Name != "ftueLandmark"), e => Assert.Equal("1.0", e.Parameters["clientVersion"]));
    }
}
