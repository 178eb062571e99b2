/*
 * Checks the player's profile as the user manager holds it: the default profile made and saved on
 * first start, gold and gems, stars and levels, energy with its countdown and notification, and
 * buying energy with gems. Tests change values through the manager, save where needed, restart on
 * the same data folder and read the labels again. Energy tests move the stored timestamps into the
 * past instead of waiting real minutes.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using DeltaDNA;
using UnityEngine;
using Xunit;

/// <summary>The player's profile, energy and the buy-more panel.</summary>
public class ProfileTests : GameTest
{
    UserManager User => UserManager.instance;

    [Fact]
    public void FirstStartCreatesAndSavesTheDefaultProfileAndASecondStartRestoresIt()
    {
        Start();
        Assert.Equal("0", TextOf("PlayerInfo/Gold"));
        Assert.Equal("20/20", TextOf("PlayerInfo/Energy"));
        Assert.Equal("1", TextOf("PlayerLevel/LevelText"));
        Assert.Equal(ELEMENT_TYPE.BOW_BONE, User.bows[User.GetSelectedBow()].type);
        // A new profile selects the basic arrow first and the electric arrow second.
        Assert.Equal(new[] { ELEMENT_TYPE.ARROW_BASIC, ELEMENT_TYPE.ARROW_ELECTRIC }, User.selectedArrows.Select(a => a.arrow.type));
        Assert.True(PlayerPrefs.HasKey("userInfo"));

        User.ModifyGold(35);
        User.SetSelectedBow(2);
        // The new gold and bow must be saved before Restart, which restores them from the saved
        // data.
        GameManager.instance.UpdateGameInfo();
        Restart();
        Assert.True(GameManager.instance.canLoadData);
        Assert.Equal("35", TextOf("PlayerInfo/Gold"));
        Assert.Equal(2, User.GetSelectedBow());
    }

    [Fact]
    public void GoldAndGemsShowAndAreSaved()
    {
        StartVeteran();
        User.ModifyGold(120);
        User.ModifyGems(30);
        User.ModifyGems(-12);
        Assert.Equal("120", TextOf("PlayerInfo/Gold"));
        Assert.Equal("18", TextOf("PlayerInfo/Gems"));
        Restart();
        Assert.Equal("120", TextOf("PlayerInfo/Gold"));
        Assert.Equal("18", TextOf("PlayerInfo/Gems"));
    }

    [Fact]
    public void StarsUpToTheLevelsNeedRaiseTheLevelRefillEnergyAndSendLevelUp()
    {
        StartVeteran();
        int baseDamage = User.arrows[0].arrow.damage.damage;
        User.ModifyEnergy(-8);
        // At level 1 three stars are needed: 2 stars show 2/3 and send no levelUp.
        User.AddStar(2);
        Assert.Equal("1", TextOf("PlayerLevel/LevelText"));
        Assert.Equal("2/3", TextOf("PlayerLevel/StarsText"));
        Assert.DoesNotContain(DDNA.Instance.RecordedEvents, e => e.Name == "levelUp");

        // Two more make 4: the label shows level 2 with 4 of 6 stars, the energy cap rises from 20
        // to 22 and refills even though 8 points were spent, and the basic arrow's damage goes up
        // by one.
        User.AddStar(2);
        Assert.Equal("2", TextOf("PlayerLevel/LevelText"));
        Assert.Equal("4/6", TextOf("PlayerLevel/StarsText"));
        Assert.Equal("22/22", TextOf("PlayerInfo/Energy"));
        Assert.Equal(baseDamage + 1, User.arrows[0].arrow.damage.damage);
        EventBase levelUp = DDNA.Instance.RecordedEvents.Single(e => e.Name == "levelUp");
        // userLevel carries 1 while levelUpName names level 2, so the number and the name differ
        // by one.
        Assert.Equal(1, levelUp.Parameters["userLevel"]);
        Assert.Equal("level_2", levelUp.Parameters["levelUpName"]);

        Restart();
        Assert.Equal("2", TextOf("PlayerLevel/LevelText"));
        Assert.Equal("4/6", TextOf("PlayerLevel/StarsText"));
    }

    [Fact]
    public void EnergyBelowTheCapCountsDownAddsAPointAndIsCreditedForTheTimeClosed()
    {
        StartVeteran();
        User.ModifyEnergy(-3);
        Run("wait 1");
        // With energy under the cap, a countdown in minutes and seconds appears and one
        // notification is scheduled for when energy is full: 3 missing points, 30 minutes.
        Assert.Matches(@"^0\d:\d\d$", TextOf("PlayerInfo/EnergyTimer/TimerText"));
        ScheduledNotification note = NotificationManager.Scheduled.Single();
        Assert.Equal(TimeSpan.FromMinutes(30), note.Delay);
        Assert.Equal("Your energy is full.\nTime to fight!", note.Message);

        // A nextEnergyPoint one second past makes the next update add a point, 17 to 18.
        User.nextEnergyPoint = DateTime.Now.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Equal("18/20", TextOf("PlayerInfo/Energy"));

        // From 18, +2 then -1 leaves 19, and the forced point fills it to 20.
        User.ModifyEnergy(2);
        User.ModifyEnergy(-1);
        User.nextEnergyPoint = DateTime.Now.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Equal("20/20", TextOf("PlayerInfo/Energy"));

        // A last check 25 minutes back is credited on restart; the single missing point is
        // refilled, so the timer and the notification are gone.
        GameManager.instance.lastEnergyCheck = DateTime.Now.AddMinutes(-25);
        GameManager.instance.UpdateEnergyInfo();
        Restart();
        Assert.Equal("20/20", TextOf("PlayerInfo/Energy"));
        Assert.Null(Find("PlayerInfo/EnergyTimer"));
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void TimeClosedLeavesTheRestOfTheCountdown()
    {
        StartVeteran();
        User.ModifyEnergy(-5);
        GameManager.instance.lastEnergyCheck = DateTime.Now.AddMinutes(-15);
        GameManager.instance.UpdateEnergyInfo();
        Restart();
        Assert.Equal("16/20", TextOf("PlayerInfo/Energy"));
        // 15 minutes closed with 5 points missing add one point, 15 to 16, and leave about 300
        // seconds until the next; the range allows for the restart's own time.
        Assert.InRange((User.nextEnergyPoint - DateTime.Now).TotalSeconds, 295, 301);
        // A second restart right away keeps 16, so the closed time is credited only once.
        Restart();
        Assert.Equal("16/20", TextOf("PlayerInfo/Energy"));
    }

    [Fact]
    public void BuyingEnergyTakesGemsForTheMissingPointsOrOpensTheShop()
    {
        StartVeteran();
        User.ModifyGems(8);
        User.ModifyEnergy(-5);
        Run("click BuyEnergyButton");
        // Here 5 missing points cost 5 gems, taking 8 down to 3.
        Assert.Equal("5", TextOf("BuyMorePanel/CostSmall"));
        Run("click BuyMoreSmallButton");
        Assert.Equal("3", TextOf("PlayerInfo/Gems"));
        Assert.Equal("20/20", TextOf("PlayerInfo/Energy"));
        Assert.Null(Find("BuyMorePanel"));
        Assert.Equal("ENERGY_ENERGY_20", DDNA.Instance.RecordedEvents.Single(e => e.Name == "buy").Parameters["transactionName"]);

        User.ModifyEnergy(-4);
        // 4 missing points cannot be paid with 3 gems: energy stays at 16 and the shop opens on
        // its gems page, not the starter pack.
        Run("click BuyEnergyButton", "click BuyMoreSmallButton");
        Assert.Equal("16/20", TextOf("PlayerInfo/Energy"));
        Assert.Equal("3", TextOf("PlayerInfo/Gems"));
        Assert.NotNull(Find("ShopPanel/Gems"));
        Assert.Null(Find("ShopPanel/StarterPack"));
    }

    [Fact]
    public void GemsForGoldRoundUpWithAMinimumOfOne()
    {
        StartVeteran();
        // 45 gold needs 3 gems where 40 needs 2, so a part step costs a whole gem; 0 gold still
        // costs 1.
        Assert.Equal(3, User.GetGemsPerGold(45));
        Assert.Equal(2, User.GetGemsPerGold(40));
        Assert.Equal(1, User.GetGemsPerGold(0));
    }
}
