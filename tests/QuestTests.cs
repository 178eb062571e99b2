/*
 * Checks the quest manager: three distinct quests dealt once the tutorial is done, their panel
 * texts, saving, claiming rewards, the all-quests chest and the wait after it, and replacing a
 * quest by a rewarded video. ADS_FILL sets how the video ends: unset it is watched, nofill gives
 * no video and abort interrupts it. questsState reads 1 while quests are open and 2 during the
 * wait after the chest, and totalVideos counts videos watched to the end. On the panel Quest1 to
 * Quest3 show activeQuests in order, and Quest0 is the all-quests entry.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using DeltaDNA;
using UnityEngine;
using Xunit;

/// <summary>Quests and rewarded videos.</summary>
public class QuestTests : GameTest
{
    static QuestManager Quests => QuestManager.instance;

    /// <summary>
    /// Flattens one quest state into a string so lists can be compared by value across a restart.
    /// </summary>
    static string Describe(QuestManager.QuestState s) =>
        $"{s.quest.questType} {s.quest.itemType} {s.quest.target} {s.quest.rewardType} {s.quest.rewardAmount} {s.completed} {s.claimed}";

    [Fact]
    public void ThreeDifferentQuestsAppearAreShownAndSavedOnceTheTutorialIsDone()
    {
        Start();
        // A profile still in the tutorial has no quests.
        Assert.Empty(Quests.activeQuests);
        StartVeteran();
        Assert.Equal(3, Quests.activeQuests.Select(q => q.quest.questType).Distinct().Count());
        Assert.All(Quests.activeQuests, q => Assert.Equal(5, q.quest.target));
        Assert.Equal(1, GameManager.instance.questsState);

        Run("click QuestsButton");
        QuestManager.QuestState first = Quests.activeQuests[0];
        string item = ElementsStore.instance.GetElement(first.quest.itemType).GetComponent<ItemInfo>().objectName;
        string expectedName = SmartLocalization.LanguageManager.Instance.GetTextValue(first.quest.questType.ToString()) + " " + SmartLocalization.LanguageManager.Instance.GetTextValue(item);
        Assert.Equal(expectedName, TextOf("QuestsPanel/Quest1/Name"));
        Assert.Equal("0/5", TextOf("QuestsPanel/Quest1/FillText"));
        // The all-quests entry counts the three quests.
        Assert.Equal("0/3", TextOf("QuestsPanel/Quest0/FillText"));

        string[] before = Quests.activeQuests.Select(Describe).ToArray();
        Restart();
        Assert.Equal(before, Quests.activeQuests.Select(Describe).ToArray());
    }

    [Fact]
    public void ClaimingCreditsOnceAndTheAllQuestsChestStartsTheSixHourWait()
    {
        StartVeteran();
        // All quests are marked complete directly, and UpdateQuestsInfo applies that to the
        // manager's state.
        foreach (QuestManager.QuestState state in Quests.activeQuests) state.completed = true;
        Quests.UpdateQuestsInfo();
        Run("click QuestsButton");
        QuestManager.QuestState quest = Quests.activeQuests[0];
        int gold = UserManager.instance.GetGold(), gems = UserManager.instance.GetGems();
        // Two clicks credit the reward once, in gold or gems by its type, and the button gives way
        // to the complete label.
        Run("click QuestsPanel/Quest1/ClaimButton", "click QuestsPanel/Quest1/ClaimButton");
        bool inGold = quest.quest.rewardType == QuestManager.REWARD_TYPES.GOLD;
        Assert.Equal(gold + (inGold ? quest.quest.rewardAmount : 0), UserManager.instance.GetGold());
        Assert.Equal(gems + (inGold ? 0 : quest.quest.rewardAmount), UserManager.instance.GetGems());
        Assert.Null(Find("QuestsPanel/Quest1/ClaimButton"));
        Assert.NotNull(Find("QuestsPanel/Quest1/CompleteText"));
        // The all-quests claim stays disabled until the other three are claimed.
        Assert.False(Find("QuestsPanel/Quest0/ClaimButton").GetComponent<UnityEngine.UI.Button>().interactable);

        Run("click QuestsPanel/Quest2/ClaimButton", "click QuestsPanel/Quest3/ClaimButton", "click QuestsPanel/Quest0/ClaimButton");
        Assert.NotNull(Find("ChestPanel"));
        Assert.Equal(2, GameManager.instance.questsState);
        // Claiming the all-quests entry opens a chest, moves to state 2 and starts a countdown
        // just under six hours, with a notification six hours ahead.
        Assert.Matches(@"^0[56]:\d\d:\d\d$", TextOf("QuestsPanel/Timer/TimerText"));
        Assert.Contains(NotificationManager.Scheduled, n => n.Delay == TimeSpan.FromHours(6) && n.Message == "New quests are waiting\nfor you!");

        Restart();
        Assert.Equal(2, GameManager.instance.questsState);
        // A last reload six hours and a second back makes opening the panel deal fresh, unclaimed
        // quests and return to state 1.
        GameManager.instance.lastQuestsReload = DateTime.Now.AddHours(-6).AddSeconds(-1);
        Run("click QuestsButton");
        Assert.Equal(1, GameManager.instance.questsState);
        Assert.All(Quests.activeQuests, q => Assert.False(q.claimed));
        Assert.False(Quests.allQuests.claimed);
        Assert.Null(Find("QuestsPanel/Timer"));
    }

    [Fact]
    public void RefreshingByVideoReplacesTheQuestAndNoFillKeepsIt()
    {
        StartVeteran();
        Run("click QuestsButton");
        QuestManager.QUEST_TYPES[] before = Quests.activeQuests.Select(q => q.quest.questType).ToArray();
        Run("click QuestsPanel/Quest2/RefreshButton", "click BuyMorePanel/VideoButton", "wait 1.5");
        QuestManager.QUEST_TYPES[] after = Quests.activeQuests.Select(q => q.quest.questType).ToArray();
        // Quest2 shows activeQuests[1], so that quest is the one replaced, and the three types
        // stay distinct.
        Assert.NotEqual(before[1], after[1]);
        Assert.Equal(3, after.Distinct().Count());
        Assert.Equal(1, GameManager.instance.totalVideos);
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "customADSuccess" && (string)e.Parameters["customADName"] == "refreshMission"
            && (string)e.Parameters["customADScreen"] == "misiones" && (string)e.Parameters["commonScreen"] == "mapa");

        // With no fill the quests stay the same, no video is counted, customADFail is sent and the
        // ad blocker is removed.
        Environment.SetEnvironmentVariable("ADS_FILL", "nofill");
        Run("click QuestsPanel/Quest2/RefreshButton", "click BuyMorePanel/VideoButton", "wait 1.5");
        Assert.Equal(after, Quests.activeQuests.Select(q => q.quest.questType).ToArray());
        Assert.Equal(1, GameManager.instance.totalVideos);
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "customADFail");
        Assert.Null(Find("AdBlocker"));
    }

    [Fact]
    public void AQuestMadeBeforeALevelUpCompletesAtItsOwnTargetInTheNextBattle()
    {
        StartVeteran();
        UserManager.instance.AddStar(4);
        // The level field counts from 0: the four stars shown as level 2 store 1.
        Assert.Equal(1, UserManager.instance.level);
        Run("click Level1", "click PlayButton", "wait 2");
        Quest quest = Quests.activeQuests[0].quest;
        // The quest was dealt before the level-up with target 5; adding 5 in battle completes it
        // at that target.
        quest.AddProgression(5);
        Assert.Equal(5, quest.progress);
        Assert.True(Quests.activeQuests[0].completed);
    }

    [Fact]
    public void AnAbortedVideoChangesNothing()
    {
        Environment.SetEnvironmentVariable("ADS_FILL", "abort");
        StartVeteran();
        Run("click QuestsButton");
        QuestManager.QUEST_TYPES[] before = Quests.activeQuests.Select(q => q.quest.questType).ToArray();
        // The aborted video keeps the quests, sends customADInterrupt and counts no video.
        Run("click QuestsPanel/Quest1/RefreshButton", "click BuyMorePanel/VideoButton", "wait 1.5");
        Assert.Equal(before, Quests.activeQuests.Select(q => q.quest.questType).ToArray());
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "customADInterrupt");
        Assert.Equal(0, GameManager.instance.totalVideos);
    }

    [Fact]
    public void TheEnergyVideoRefillsEnergyAndCountsASavedVideo()
    {
        StartVeteran();
        UserManager.instance.ModifyEnergy(-7);
        // The right-hand video on the buy-more panel refills 13 to 20 and counts one video, which
        // a restart keeps.
        Run("click BuyEnergyButton", "click BuyMorePanel/VideoRightButton", "wait 1.5");
        Assert.Equal("20/20", TextOf("PlayerInfo/Energy"));
        Assert.Equal(1, GameManager.instance.totalVideos);
        Restart();
        Assert.Equal(1, GameManager.instance.totalVideos);
    }
}
