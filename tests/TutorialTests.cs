/*
 * Plays the tutorial through and checks its steps, its saved end, its FTUE landmark events, and
 * the barricade and bracer tutorials met in a veteran's battle. currentStep is read after each
 * action to pin down which input moves the tutorial on, and the objects under
 * Tutorial/BlockersPHONE show which controls are still locked. PlayTheTutorial is shared by two
 * tests and ends with the click that finishes the tutorial.
 */
using System.Linq;
using DeltaDNA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using STEP = TutorialManager.TUTORIAL_STEPS;

/// <summary>The tutorial, its FTUE landmarks, and the barricade and bracer tutorials.</summary>
public class TutorialTests : GameTest
{
    static STEP Step => TutorialManager.instance.currentStep;
    /// <summary>
    /// A blocker exists in the scene while the control under it is locked.
    /// </summary>
    static bool Shown(string blocker) => Find("Tutorial/BlockersPHONE/" + blocker) != null;

    /// <summary>The first battle and the menu part, done as the steps ask.</summary>
    void PlayTheTutorial()
    {
        Start();
        Run("wait 3");
        Assert.Equal(STEP.STEP1, Step);
        Assert.NotNull(Find("Tutorial/Hand"));
        Assert.True(Shown("quiverBlocker") && Shown("startGameBlocker"));
        Run("click StartButton");
        // The first StartButton click opens the stage's construction phase while step 1 still
        // holds.
        Assert.True(LevelSettings.instance.stageInfo.IsConstruction());

        // A touch on the map opens the tower panel (step 2), and picking the first tower reaches
        // step 3 and unlocks the start button.
        Run("touch 600 470", "release");
        Assert.Equal(STEP.STEP2, Step);
        Run("click TowerPanel/Element0");
        Assert.Equal(STEP.STEP3, Step);
        Assert.False(Shown("startGameBlocker"));
        Run("click StartButton", "wait 3");
        Assert.Equal(STEP.STEP5, Step);
        Shoot();
        // These steps follow the battle itself, so the test advances frame by frame until the step
        // appears, failing after 20 seconds.
        Until(() => Step == STEP.STEP8, 20, "the second enemy");
        Assert.False(Shown("quiverBlocker"));
        // Step 8 unlocks the quiver, and its second slot moves on to step 9.
        Run("click QuiverSlot1");
        Assert.Equal(STEP.STEP9, Step);
        Shoot();
        Until(() => Step == STEP.STEP11, 20, "the end of the first wave");

        Run("touch 600 600", "release");
        Assert.Equal(STEP.STEP12, Step);
        // The sell button's handler is invoked directly; at step 12 it opens the upgrade panel of
        // the fire tower.
        Find("SellButton").GetComponent<Button>().onClick.Invoke();
        Assert.NotNull(Find("UpgradeTowerPanel"));
        Assert.Equal(ELEMENT_TYPE.TOWER_FIRE1, Object.FindObjectOfType<Towers>().type);
        Run("click UpgradeButton");
        Assert.Equal(STEP.STEP13, Step);
        Run("click StartButton");
        Until(() => Step == STEP.STEP15, 40, "the victory");
        Run("click WinPanel/ContinueButton");
        Assert.Equal(STEP.STEP16, Step);
        Assert.NotNull(Find("Map"));
        // Opening the first chest removes the guiding hand.
        Run("click Chest1", "wait 1");
        Assert.Null(Find("Tutorial/Hand"));

        Run("click ChestPanel/CloseButton", "click ShopButton", "click ShopPanel/CloseButton", "click Hand");
        Assert.Equal(STEP.STEP21, Step);
        Run("click ShopButton");
        // At step 21 the shop button no longer opens the shop.
        Assert.Null(Find("ShopPanel"));
        Run("click EquipmentButton", "click Show_BOW_HUNTER", "click Hand", "click Hand", "click EquipmentPanel/BackButton");
        Assert.Equal(STEP.STEP26, Step);
        Run("click Level2", "click LevelSelectedPanel/EquipmentButton", "wait 1.1", "click Hand", "click Hand");
        Assert.Equal(STEP.STEP30, Step);
        Run("click Bow_BOW_HUNTER", "click Hand", "click Bracer_BRACER_ELVEN", "click Hand");
        Assert.Equal(STEP.STEP34, Step);
        // Quests are dealt only when the tutorial completes, so there are none at step 34.
        Assert.Empty(QuestManager.instance.activeQuests);
        Run("click GoToBattleButton");
    }

    [Fact]
    public void TheFirstBattleAndTheMenuStepsLeadToTheTutorialsEndWhichIsSavedAndBringsTheFirstQuests()
    {
        PlayTheTutorial();
        Assert.Equal(STEP.COMPLETED, Step);
        Assert.True(GameManager.instance.tutorialDone);
        Assert.Equal(3, QuestManager.instance.activeQuests.Count);
        Restart();
        Assert.True(GameManager.instance.tutorialDone);
        Assert.Equal(3, QuestManager.instance.activeQuests.Count);
        Assert.NotNull(Find("Map"));
        Run("wait 2");
        // Unity's == also counts a destroyed object as null, so this proves no battle is loaded
        // after waiting on the map.
        Assert.True(LevelSettings.instance == null);
    }

    [Fact]
    public void EachFtueLandmarkIsSentOnceInRisingOrderAndNotAgainAfterARestart()
    {
        PlayTheTutorial();
        // The second battle's construction: a barricade is placed and the battle started, sending
        // the second battle's landmarks.
        Run("wait 3", "touch 1095 470", "release", "click StrategicPanel/Element0", "click StartButton", "wait 3");
        int[] sent = DDNA.Instance.RecordedEvents.Where(e => e.Name == "ftueLandmark").Select(e => (int)e.Parameters["ftueStepNumber"]).ToArray();
        // Each landmark is sent once in this order, and the saved ftueStep ends on the last one
        // sent.
        Assert.Equal(new[] { FTUE_STEP_NAME.TerminaCarga_1, FTUE_STEP_NAME.ApareceReady_1, FTUE_STEP_NAME.ApareceGo_1, FTUE_STEP_NAME.PulsaCargarFlecha,
            FTUE_STEP_NAME.PulsaX5, FTUE_STEP_NAME.PulsaPantalla, FTUE_STEP_NAME.PulsaStartBattle_2, FTUE_STEP_NAME.ApareceReady_2, FTUE_STEP_NAME.ApareceGo_2 }.Select(s => (int)s), sent);
        Assert.Equal((int)FTUE_STEP_NAME.ApareceGo_2, GameManager.instance.ftueStep);

        Restart();
        // After the restart a step at or below the last one saved is not sent again, while a later
        // step is sent once.
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PulsaStartBattle_2);
        AnalyticsManager.instance.FtueStepEvent();
        Assert.DoesNotContain(DDNA.Instance.RecordedEvents, e => e.Name == "ftueLandmark");
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PulsaStartBattle_3);
        AnalyticsManager.instance.FtueStepEvent();
        Assert.Single(DDNA.Instance.RecordedEvents, e => e.Name == "ftueLandmark");
    }

    [Fact]
    public void TheBarricadeAndBracerTutorialsRunOnceEndAndAreSavedAsDone()
    {
        StartVeteran();
        // Unlocking a first strategic item brings the barricade tutorial into the next battle.
        UserManager.instance.strategics[0].GetComponent<GachaItem>().AddCards(1);
        GameManager.instance.UpdateGameInfo();
        Run("click Level1", "click PlayButton", "wait 2");
        Assert.Equal(STEP.BARRICADE_STEP1, Step);
        Assert.True(Shown("startGameBlocker"));
        Run("touch 1095 470", "release");
        Assert.Equal(STEP.BARRICADE_STEP2, Step);
        Run("click StrategicPanel/Element0");
        Assert.Equal(STEP.COMPLETED, Step);
        Assert.True(GameManager.instance.tutorialBarricadeDone);

        Run("click StartButton");
        Assert.Equal(STEP.BRACER_STEP0, Step);
        Assert.NotNull(Find("Tutorial/Hand"));
        // Just over ten seconds without using the bracer end its tutorial on their own.
        Run("wait 10.1");
        Assert.Equal(STEP.COMPLETED, Step);
        Assert.True(GameManager.instance.tutorialBracerDone);

        Restart();
        // Both tutorials are saved as done, so a later battle starts with the tutorial disabled.
        Run("click Level1", "click PlayButton", "wait 2", "click StartButton");
        Assert.Equal(STEP.DISABLED, Step);
    }

    [Fact]
    public void UsingTheBracerEndsItsTutorial()
    {
        StartVeteran();
        // Using the bracer in battle ends its tutorial at once and removes the hand.
        Run("click Level1", "click PlayButton", "wait 2", "click StartButton", "wait 3", "click BracerButton");
        Assert.Equal(STEP.COMPLETED, Step);
        Assert.True(GameManager.instance.tutorialBracerDone);
        Assert.Null(Find("Tutorial/Hand"));
    }
}
