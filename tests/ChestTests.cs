/*
 * Checks chests, item cards and upgrades, the equipment screen and the rewarded videos in the
 * chest panel. It drives a veteran profile through menu clicks and reads the user's items,
 * GachaManager's rewards, on-screen texts, scheduled notifications and recorded analytics events.
 * Restart follows the changes to prove that opened chests, upgrade levels and the chosen bow and
 * bracer survive a reload. Card totals are compared before and after, so the tests do not depend
 * on the profile's starting stock. The ADS_FILL environment variable switches whether videos
 * succeed.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using DeltaDNA;
using UnityEngine;
using Xunit;

/// <summary>Chests, cards, upgrades, equipment and chest videos.</summary>
public class ChestTests : GameTest
{
    static UserManager User => UserManager.instance;

    /// <summary>
    /// Total cards the user holds across all five item lists. Arrows, bows and bracers with no
    /// amount info count as zero, while every tower and strategic item must have amount info for
    /// the sum to be taken.
    /// </summary>
    static int Cards() =>
        User.arrows.Sum(a => a.arrow.GetComponent<GachaItem>().amountInfo?.amount ?? 0) + User.bows.Sum(b => b.GetComponent<GachaItem>().amountInfo?.amount ?? 0)
        + User.bracers.Sum(b => b.GetComponent<GachaItem>().amountInfo?.amount ?? 0) + User.towers.Sum(t => t.GetComponent<GachaItem>().amountInfo.amount)
        + User.strategics.Sum(s => s.GetComponent<GachaItem>().amountInfo.amount);

    [Fact]
    public void AWonLevelsMapChestGrantsItsRewardsOnceAndStaysOpened()
    {
        StartVeteran();
        // A GameObject used as a condition is true only while it exists, so the chest has no glow
        // until its level is recorded as won and Restart rebuilds the map.
        Assert.False(Find("Chest1/Glow"));
        GameManager.instance.UpdateLevelsCompleted(0);
        Restart();
        Assert.NotNull(Find("Chest1/Glow"));
        int cards = Cards();
        Run("click Chest1");
        GachaManager gacha = GachaManager.instance;
        Assert.NotNull(Find("ChestPanel"));
        // The map chest gives three rewards worth nine cards in all, plus 50 to 100 gold that the
        // gold label must show exactly.
        Assert.Equal(3, gacha.currentRewards.Count);
        Assert.Equal(cards + 9, Cards());
        Assert.Equal(gacha.goldReward.ToString(), TextOf("PlayerInfo/Gold"));
        Assert.InRange(gacha.goldReward, 50, 100);
        // A map chest offers no extra item by video, unlike the wooden chest opened in the video
        // test.
        Assert.Null(Find("ChestPanel/ExtraItemButton"));
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "cofre_mapa");

        // After a reload the chest is gone and the count is still cards + 9, so its rewards are
        // granted only once.
        Restart();
        Assert.Null(Find("Chest1"));
        Assert.Equal(cards + 9, Cards());
    }

    [Fact]
    public void TheSkullChestFillsOpensAtFiftyAndRelocksUntilThreeInTheAfternoon()
    {
        StartVeteran();
        // Skull progress is set directly and stored through UpdateSkullsGainedInfo before Restart,
        // so the label is read back from saved data as 30 of the 50 needed.
        GameManager.instance.skullsGained = 30;
        GameManager.instance.UpdateSkullsGainedInfo();
        Restart();
        Assert.Equal("30/50", TextOf("SkullInfo"));
        GameObject skullChest = Find("SkullChest");
        // Turning the chest off and on again must keep the label at 30/50. A click below 50 opens
        // no panel.
        skullChest.SetActive(false);
        skullChest.SetActive(true);
        Assert.Equal("30/50", TextOf("SkullInfo"));
        int gold = User.GetGold();
        Run("click SkullChestButton");
        Assert.Null(Find("ChestPanel"));

        // At 50 of 50 the click opens the chest and adds gold. It also sets the next unlock to
        // 15:00 within the next 24 hours and schedules a local notification for it.
        GameManager.instance.skullsGained = 50;
        GameManager.instance.UpdateSkullsGainedInfo();
        Restart();
        Assert.Equal("50/50", TextOf("SkullInfo"));
        Run("click SkullChestButton");
        Assert.NotNull(Find("ChestPanel"));
        Assert.True(User.GetGold() > gold);
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "cofre_skull");
        DateTime next = GameManager.instance.nextSkullChestUnlock;
        Assert.Equal(15, next.Hour);
        Assert.InRange((next - DateTime.Now).TotalHours, 0, 24);
        Assert.Contains(NotificationManager.Scheduled, n => n.Message == "The skull chest\ncan be opened again!");
        Assert.NotNull(Find("SkullChest/UnlockLabel"));

        // After a reload the locked chest shows its unlock label instead of the progress bar.
        Restart();
        Assert.NotNull(Find("SkullChest/UnlockLabel"));
        Assert.Null(Find("SkullChest/ProgressBar"));
    }

    [Fact]
    public void AFirstCardUnlocksAndEnoughCardsUpgradeTheItemsStats()
    {
        StartVeteran();
        Arrow fire = User.arrows.Single(a => a.arrow.type == ELEMENT_TYPE.ARROW_FIRE).arrow;
        GachaItem fireCards = fire.GetComponent<GachaItem>();
        Assert.Equal(ELEMENT_STATE.LOCKED, ElementsStore.instance.GetArrow(ELEMENT_TYPE.ARROW_FIRE).state);
        // With no cards, Upgrade on the locked fire arrow and on the bone bow leaves both at level
        // 1, and the panel reads 0 of the 10 cards that level 2 needs.
        Run("click EquipmentButton", "click Show_ARROW_FIRE", "click UpgradeButton");
        Assert.Equal(GachaManager.LEVELS.LVL1, fireCards.level);
        Assert.Equal("0/10", TextOf("EquipmentPanel/CardsText"));
        Run("click Show_BOW_BONE", "click UpgradeButton");
        Assert.Equal(GachaManager.LEVELS.LVL1, User.bows[0].GetComponent<GachaItem>().level);

        // 12 cards unlock the fire arrow and make it the one upgradeable arrow. Upgrading spends
        // 10, which leaves 2 of the 20 for the next level, and raises its damage to 20.
        fireCards.AddCards(12);
        Assert.Equal(ELEMENT_STATE.UNLOCKED, ElementsStore.instance.GetArrow(ELEMENT_TYPE.ARROW_FIRE).state);
        Assert.Equal(1, GachaManager.instance.GetUpgradeableCards(GachaManager.ITEM_TYPES.ARROWS));
        Run("click Show_ARROW_FIRE", "click UpgradeButton");
        Assert.Equal(GachaManager.LEVELS.LVL2, fireCards.level);
        Assert.Equal(20, fire.damage.damage);
        Assert.Equal(7, User.GetArrowAmount(ELEMENT_TYPE.ARROW_FIRE));
        Assert.Equal("2/20", TextOf("EquipmentPanel/CardsText"));
        Assert.Equal(0, GachaManager.instance.GetUpgradeableCards(GachaManager.ITEM_TYPES.ARROWS));

        // Five cards raise the first tower's damage to 14 and its level-up object's to 21; five
        // more raise the barricade's resistance to 140.
        Towers tower = User.towers[0];
        tower.GetComponent<GachaItem>().AddCards(5);
        Run("click Show_TOWER_FIRE1", "click UpgradeButton");
        Assert.Equal(14, tower.GetComponent<TowerAttack>().damage.damage);
        Assert.Equal(21, tower.levelUpObject.GetComponent<TowerAttack>().damage.damage);

        StrategicObject barricade = User.strategics[0];
        barricade.GetComponent<GachaItem>().AddCards(5);
        Run("click Show_STRATEGIC_BARRICADE", "click UpgradeButton");
        Assert.Equal(140, barricade.GetComponent<BarricadeLogic>().resistance);

        // One card is enough to upgrade the hunter bow and the elven bracer. The bracer's upgrade
        // is reported with the transaction name BRAZAL_LVL1-BRACER_ELVEN.
        Bow hunter = User.bows[1];
        hunter.GetComponent<GachaItem>().AddCards(1);
        Run("click Show_BOW_HUNTER", "click UpgradeButton");
        Assert.Equal(3, hunter.damageImprove);

        Bracer elven = User.bracers[1];
        elven.GetComponent<GachaItem>().AddCards(1);
        Run("click Show_BRACER_ELVEN", "click UpgradeButton");
        Assert.Equal(2, elven.performanceArmor);
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "upgrade" && (string)e.Parameters["transactionName"] == "BRAZAL_LVL1-BRACER_ELVEN");

        // The reload checks that the fire arrow's level and damage and the bow's improvement come
        // back from saved data.
        Restart();
        Assert.Equal(GachaManager.LEVELS.LVL2, User.arrows.Single(a => a.arrow.type == ELEMENT_TYPE.ARROW_FIRE).arrow.GetComponent<GachaItem>().level);
        Assert.Equal(20, User.arrows.Single(a => a.arrow.type == ELEMENT_TYPE.ARROW_FIRE).arrow.damage.damage);
        Assert.Equal(3, User.bows[1].damageImprove);
    }

    [Fact]
    public void ChosenBowAndBracerAreSavedTheQuiverGivesSlotsBackAndThePreviewShowsTheItem()
    {
        StartVeteran();
        // The last click, on the elven bow, changes neither the preview, which still shows the
        // elven bracer, nor the saved bow, which is still the hunter's after the reload.
        Run("click EquipmentButton", "click Bow_BOW_HUNTER", "click Bracer_BRACER_ELVEN", "click Bow_BOW_ELVEN");
        Assert.Equal("Elven Bracer", TextOf("Preview/ObjectName"));
        Assert.Equal("Its skill sharpens your arrows for a while.", TextOf("Preview/Description"));
        Assert.NotNull(Find("Preview/Elements/BRACER_ELVEN"));
        Assert.Null(Find("Preview/Elements/BOW_HUNTER"));

        // Of these two clicks only electric is added. Fire joins as the third arrow once it has a
        // card.
        Run("click Arrow_ARROW_RADIUS", "click Arrow_ARROW_ELECTRIC");
        User.arrows.Single(a => a.arrow.type == ELEMENT_TYPE.ARROW_FIRE).arrow.GetComponent<GachaItem>().AddCards(1);
        Run("click BackButton", "click EquipmentButton", "click Arrow_ARROW_FIRE");
        Assert.Equal(new[] { ELEMENT_TYPE.ARROW_BASIC, ELEMENT_TYPE.ARROW_ELECTRIC, ELEMENT_TYPE.ARROW_FIRE }, User.selectedArrows.Select(a => a.arrow.type));
        // An arrow already in the quiver has its button disabled. Clicking its slot removes it and
        // enables the button again, while clicking slot 0 leaves the basic arrow in place, so the
        // count stays 2.
        Assert.False(Find("Arrow_ARROW_ELECTRIC").GetComponent<UnityEngine.UI.Button>().interactable);
        Run("click QuiverSlot1");
        Assert.Equal(new[] { ELEMENT_TYPE.ARROW_BASIC, ELEMENT_TYPE.ARROW_FIRE }, User.selectedArrows.Select(a => a.arrow.type));
        Assert.True(Find("Arrow_ARROW_ELECTRIC").GetComponent<UnityEngine.UI.Button>().interactable);
        Run("click QuiverSlot0");
        Assert.Equal(2, User.selectedArrows.Count);

        Restart();
        Assert.Equal(ELEMENT_TYPE.BOW_HUNTER, User.bows[User.GetSelectedBow()].type);
        Assert.Equal(ELEMENT_TYPE.BRACER_ELVEN, User.bracers[User.GetSelectedBracer()].type);
    }

    [Fact]
    public void QuestChestVideosAddTheExtraItemAndTheGoldAgainAndAFailedVideoNothing()
    {
        StartVeteran();
        // The wooden chest panel is opened directly, and each video button is followed by 1.5
        // seconds for the video to finish. Each video that succeeds grants its reward and is
        // counted in totalVideos, which gives 2.
        GUIManagerMenu.instance.OpenChestPanel(GachaManager.CHEST_TYPES.WOODEN_CHEST);
        GachaManager gacha = GachaManager.instance;
        GachaItem extra = gacha.extraReward.element.GetComponent<GachaItem>();
        int extraCards = extra.amountInfo.amount, gold = User.GetGold();
        Run("click ExtraItemButton", "wait 1.5");
        Assert.Equal(extraCards + gacha.extraReward.amount, extra.amountInfo.amount);
        Assert.Null(Find("ChestPanel/ExtraItemButton"));
        Run("click MultiplyGoldButton", "wait 1.5");
        Assert.Equal(gold + gacha.extraGoldReward, User.GetGold());
        Assert.Equal(2, GameManager.instance.totalVideos);

        // With videos set to abort, the same two clicks must leave the gold and the extra item's
        // cards as they were.
        Environment.SetEnvironmentVariable("ADS_FILL", "abort");
        GUIManagerMenu.instance.OpenChestPanel(GachaManager.CHEST_TYPES.WOODEN_CHEST);
        gold = User.GetGold();
        // A new chest draws a new extra reward, so its item and card count are read again.
        extra = gacha.extraReward.element.GetComponent<GachaItem>();
        extraCards = extra.amountInfo.amount;
        Run("click ExtraItemButton", "wait 1.5", "click MultiplyGoldButton", "wait 1.5");
        Assert.Equal(gold, User.GetGold());
        Assert.Equal(extraCards, extra.amountInfo.amount);
    }
}
