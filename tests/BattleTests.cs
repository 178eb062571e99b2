/*
 * Drives the game through scripted steps to check the road from the level map into a battle and
 * the fight itself: the energy a level costs, the loading screen and its tip, the tutorial a new
 * profile starts in, the ready-aim-go prompts, aiming and shooting by touch, and special arrows.
 * Each test starts a profile and feeds Run commands such as click, touch, drag, release, wait and
 * frames. It then reads the scene by object path, the hero's state, user and level data and the
 * analytics events recorded by DDNA. The asserted numbers follow the game's data, so changing
 * level costs, arrow damage or enemy health moves them.
 */
using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>From the map into a level, ready-aim-go, aiming, shooting and hitting.</summary>
public class BattleTests : GameTest
{
    [Fact]
    public void PlayingALevelSpendsItsEnergyAndLoadsItThroughTheLoadingScreen()
    {
        StartVeteran();
        Run("click Level1");
        Assert.Equal("5", TextOf("LevelSelectedPanel/EnergyText"));
        Run("click PlayButton");
        // Level1 costs 5, so 20 energy drops to 15 as soon as Play is pressed, while the loading
        // screen is still up.
        Assert.Equal("15/20", TextOf("PlayerInfo/Energy"));
        // The tip is picked by a localization key that must begin with TIP, and its text must have
        // been filled in rather than left empty.
        Assert.StartsWith("TIP", Find("LoadingScreen(Clone)/Tip").GetComponent<LocalizedAsset>().localizedKey);
        Assert.NotEqual("", TextOf("LoadingScreen(Clone)/Tip"));
        // Two seconds later the level has loaded: its settings exist with this stage's two waves,
        // and the loading screen has been destroyed.
        Run("wait 2");
        Assert.NotNull(LevelSettings.instance);
        Assert.False(LevelSettings.instance.isTutorial);
        Assert.Equal(2, LevelSettings.instance.stageInfo.waves.Count);
        Assert.Null(Find("LoadingScreen(Clone)"));
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "missionStarted" && (bool)e.Parameters["isTutorial"] == false);
    }

    [Fact]
    public void WithTooLittleEnergyTheLevelDoesNotStart()
    {
        StartVeteran();
        // Leaves 4 energy, one short of Level1's cost of 5, so Play must open the buy-more panel,
        // keep the energy at 4 and load no level.
        UserManager.instance.ModifyEnergy(-16);
        Run("click Level1", "click PlayButton", "wait 2");
        Assert.True(LevelSettings.instance == null);
        Assert.Equal("4/20", TextOf("PlayerInfo/Energy"));
        Assert.NotNull(Find("BuyMorePanel"));
    }

    [Fact]
    public void ANewProfileGoesStraightIntoTheTutorialBattleWithItsPresetQuiver()
    {
        Start();
        Run("wait 2");
        Assert.True(LevelSettings.instance.isTutorial);
        Assert.Equal("5", TextOf("QuiverSlot1/Amount"));
        Assert.Equal(new[] { ELEMENT_TYPE.ARROW_BASIC, ELEMENT_TYPE.ARROW_ELECTRIC }, UserManager.instance.selectedArrows.Select(a => a.arrow.type));
        Assert.Equal("TerminaCarga_1", DDNA.Instance.RecordedEvents.Single(e => e.Name == "ftueLandmark").Parameters["ftueStepName"]);
        Assert.Equal(true, DDNA.Instance.RecordedEvents.Single(e => e.Name == "missionStarted").Parameters["isTutorial"]);
    }

    [Fact]
    public void TheActionPhaseShowsReadyAimAndGoInTurnThenTheHeroIsReady()
    {
        StartBattle();
        Assert.Equal(CHARACTER_STATE.WAIT, Hero.currentState);
        Run("click StartButton");
        var shown = new List<string>();
        Image prompt = Find("Messages/GeneralMessage").GetComponent<Image>();
        // Steps one frame at a time, for at most 100 frames or until the hero is READY. A sprite
        // name is recorded only when it differs from the last one recorded, so the list gives the
        // order of the prompts without repeats.
        for (int i = 0; i < 100 && Hero.currentState != CHARACTER_STATE.READY; i++)
        {
            if (prompt.enabled && (shown.Count == 0 || shown[shown.Count - 1] != prompt.sprite.name)) shown.Add(prompt.sprite.name);
            Run("frames 1");
        }
        Assert.Equal(new[] { "ready", "aim", "go" }, shown);
        Assert.Equal(CHARACTER_STATE.READY, Hero.currentState);
    }

    [Fact]
    public void ATouchDrawsTheBowMovesTheReticleAndReleasingShootsAnArrowThatHurtsTheEnemy()
    {
        StartBattle();
        Run("click StartButton", "wait 3");
        Run("touch 960 540", "wait 0.5");
        Assert.Equal(CHARACTER_STATE.TENSING, Hero.currentState);
        Assert.True(Find("Reticle/ReticleImage").GetComponent<RawImage>().enabled);
        // Dragging 100 pixels right must move the aim pointer right. Dragging back and holding for
        // a second before release gives an arrow whose speed must be 20 to one decimal place.
        Vector2 aim = Hero.offsetPointer;
        Run("drag 960 540 1060 540");
        Assert.True(Hero.offsetPointer.x > aim.x);
        Run("drag 1060 540 960 540", "wait 1", "release");
        Arrow arrow = Object.FindObjectsOfType<Arrow>().Single(a => a.IsFlying());
        Assert.Equal(20f, arrow.GetComponent<Rigidbody>().velocity.magnitude, 1);

        // The enemy at x = 0 is the one checked: a hit shown as 10 must leave it 20 health, and
        // the reticle hides once the arrow has been loosed.
        EnemyController enemy = Enemies().Single(e => e.transform.position.x == 0);
        Run("wait 1.5");
        Assert.Equal(20, enemy.GetHealth());
        Assert.Contains(Object.FindObjectsOfType<MessageText>(), m => m.GetComponent<Text>().text == "10");
        Assert.False(Find("Reticle/ReticleImage").GetComponent<RawImage>().enabled);
    }

    [Fact]
    public void ATouchTheSystemCancelsLetsTheBowGoAndTheWholeWidthOfAWiderScreenAims()
    {
        // Widens the screen to 2560 pixels before the battle is built, so a touch near the right
        // edge at x = 2300 must still start aiming.
        System.Environment.SetEnvironmentVariable("SCREEN_WIDTH", "2560");
        StartBattle();
        Run("click StartButton", "wait 3", "touch 2300 540", "wait 0.5");
        Assert.Equal(CHARACTER_STATE.TENSING, Hero.currentState);
        // A touch cancelled by the system, with no release, must leave the hero in IDLE_TENSE
        // within two frames rather than stuck drawing. A new touch in the middle must then draw
        // again.
        Input.TouchCancel();
        Run("frames 2");
        Assert.Equal(CHARACTER_STATE.IDLE_TENSE, Hero.currentState);
        Run("touch 1280 540", "wait 0.5");
        Assert.Equal(CHARACTER_STATE.TENSING, Hero.currentState);
    }

    [Fact]
    public void ChangingTheQuiverSlotChangesTheArrowSpendsItsStockAndAKillCountsForTheArrowQuests()
    {
        StartBattleWithElectricArrows();
        // The active arrow quest asks for electric arrows, which sit in quiver slot 1 of this
        // start, so clicking that slot makes arrow index 1 the one shot.
        QuestManager.QuestState arrows = QuestManager.instance.activeQuests.Single(q => q.quest.questType == QuestManager.QUEST_TYPES.QUEST_ARROWS);
        Assert.Equal(ELEMENT_TYPE.ARROW_ELECTRIC, arrows.quest.itemType);
        Run("click StartButton", "click QuiverSlot1", "wait 3");
        Assert.Equal(1, Hero.arrowIndex);
        Shoot();
        // Each shot takes one arrow from the slot: 5 become 4 after the first shot and 3 after the
        // second. The kill from the second shot moves the quest's progress to 1.
        Assert.Equal("4", TextOf("QuiverSlot1/Amount"));
        Run("wait 1.5");
        Shoot();
        Run("wait 2.5");
        Assert.Equal(1, arrows.quest.progress);
        Assert.Equal(3, UserManager.instance.selectedArrows[1].amount);
    }

    [Fact]
    public void TheRadiusArrowHurtsEveryEnemyAroundAndTheMultipleArrowReleasesItsSecondaries()
    {
        StartVeteran();
        foreach (ELEMENT_TYPE type in new[] { ELEMENT_TYPE.ARROW_RADIUS, ELEMENT_TYPE.ARROW_MULTIPLE })
            UserManager.instance.arrows.Single(a => a.arrow.type == type).arrow.GetComponent<GachaItem>().AddCards(1);
        Run("click EquipmentButton", "click Arrow_ARROW_RADIUS", "click Arrow_ARROW_MULTIPLE", "click BackButton");
        Run("click Level1", "click PlayButton", "wait 2", "click StartButton", "wait 2.5");
        EnemyController[] enemies = Enemies();
        // Puts the second enemy 1.5 units beside the first so one radius arrow can reach both;
        // each must then be below 30 health.
        enemies[1].transform.position = enemies[0].transform.position + new Vector3(1.5f, 0, 0);
        Run("click QuiverSlot1");
        Shoot();
        Run("wait 1.5");
        Assert.All(enemies, e => Assert.True(e.GetHealth() < 30));

        Run("click QuiverSlot2");
        Shoot(1.2f);
        // The multiple arrow is caught while still flying so that the secondaries it releases
        // within the next second can be matched to it; four must name it as their parent.
        ArrowMultiple multiple = Object.FindObjectsOfType<ArrowMultiple>().Single(a => a.IsFlying());
        Run("wait 1");
        Assert.Equal(4, Object.FindObjectsOfType<ArrowMultipleSecondary>().Count(a => a.arrowParent == multiple));
    }
}
