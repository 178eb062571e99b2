/*
 * Drives a running game scene with scripted input strings (click, touch, release, wait) and checks
 * the stage phase, HUD texts, saved progress, analytics events and log output that result. Each
 * test starts from a base-class helper, advances the scene through Run, and reads state back
 * through Find, TextOf, Enemies and the manager singletons. KillTheWave is the shared way to end a
 * wave. The expected numbers come from the level's prices and rewards, so they change if those do.
 */
using System.Linq;
using DeltaDNA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Waves, building, upgrading and selling, and the wave's bookkeeping.</summary>
public class WaveTests : GameTest
{
    /// <summary>
    /// Evaluated on every access, so it always reflects the stage the current level holds.
    /// </summary>
    static StageInfo Stage => LevelSettings.instance.stageInfo;

    /// <summary>Kills the wave's enemies: each second, every enemy on the field takes 100 damage
    /// (EnemyController.GetDamage) until the wave is over.</summary>
    void KillTheWave()
    {
        // The 40-pass cap bounds a wave to about 40 simulated seconds, so a wave that never ends
        // fails the asserts after it instead of hanging.
        for (int i = 0; i < 40 && Stage.IsAction(); i++)
        {
            // Enemies() is queried again on each pass, so enemies that spawn later in the wave are
            // also hit.
            foreach (EnemyController enemy in Enemies()) enemy.GetDamage(100);
            Run("wait 1");
        }
    }

    [Fact]
    public void ALevelRunsItsWavesToTheEndAndWinningRaisesTheStarsAndIsSaved()
    {
        StartBattle();
        Assert.True(Stage.IsConstruction());
        // "1/2" means the level has two waves, so the second KillTheWave ends the level.
        Assert.Equal("1/2", TextOf("HUD/Wave"));
        Run("click StartButton");
        Assert.True(Stage.IsAction());
        KillTheWave();
        Assert.True(Stage.IsConstruction());
        Assert.Equal("2/2", TextOf("HUD/Wave"));
        Assert.Equal(1, DDNA.Instance.RecordedEvents.Count(e => e.Name == "oleada_victoria"));
        Run("click StartButton");
        KillTheWave();
        Assert.Equal(StageInfo.PHASE.END, Stage.phase);
        Assert.Equal(CHARACTER_STATE.WIN, Hero.currentState);
        Assert.Equal("80", TextOf("WinPanel/GoldText"));
        Assert.Equal(1, UserManager.instance.currentStars);
        Assert.Equal(1, GameManager.instance.levelsCompleted);
        EventBase completed = DDNA.Instance.RecordedEvents.Single(e => e.Name == "missionCompleted");
        Assert.Equal(true, completed.Parameters["missionClear"]);

        Run("click WinPanel/ContinueButton", "wait 2");
        Assert.NotNull(Find("Map"));
        Assert.True(Find("Level2").GetComponent<Button>().interactable);
        // The checks after Restart expect the one star and 80 gold earned above to still be there.
        Restart();
        Assert.Equal("1/3", TextOf("PlayerLevel/StarsText"));
        Assert.Equal("80", TextOf("PlayerInfo/Gold"));
    }

    [Fact]
    public void AFreeBaseOpensItsPanelBuildingPaysAndPlacesTheTowerWhichHitsEnemiesInRange()
    {
        StartBattle();
        // The touch at 600,470 falls on the free base, and the release opens its tower panel.
        Run("touch 600 470", "release");
        Button fire = Find("TowerPanel/Element0").GetComponent<Button>();
        Assert.True(fire.interactable);
        Assert.Equal("30", TextOf("TowerPanel/Element0/Prize"));
        Assert.Equal(Color.green, Find("TowerPanel/Element0/Prize").GetComponent<Text>().color);
        // Element1 shows no price, unlike the affordable fire tower's green 30.
        Assert.Equal("", TextOf("TowerPanel/Element1/Prize"));

        // 20 is below the fire tower's price of 30, so the reopened panel shows it disabled and
        // grey.
        UserManager.instance.SetEctoplasm(20);
        Run("touch 600 470", "release");
        Assert.False(Find("TowerPanel/Element0").GetComponent<Button>().interactable);
        Assert.Equal(Color.grey, Find("TowerPanel/Element0/Prize").GetComponent<Text>().color);

        UserManager.instance.SetEctoplasm(60);
        Run("touch 600 470", "release", "click TowerPanel/Element0");
        // 60 - 30 = 30.
        Assert.Equal("30", TextOf("HUD/Ectoplasm"));
        Towers tower = Object.FindObjectsOfType<Towers>().Single();
        Assert.Equal(new Vector3(-4, 0, 12), tower.transform.position);
        Assert.Null(Find("Base0"));

        // Captured before the wave so its progress can be compared once enemies die.
        QuestManager.QuestState towers = QuestManager.instance.activeQuests.Single(q => q.quest.questType == QuestManager.QUEST_TYPES.QUEST_TOWERS);
        Run("click StartButton", "wait 9");
        EnemyController first = Enemies().OrderBy(e => e.transform.position.z).First();
        Assert.True(first.GetHealth() < 30);
        Run("wait 3");
        // Unity's overloaded == treats a destroyed object as null, so this confirms the enemy was
        // destroyed.
        Assert.True(first == null);
        Assert.Equal(2 - Enemies().Count(e => !e.IsDead()), towers.quest.progress);
    }

    [Fact]
    public void UpgradingPutsTheNextLevelInPlaceAndSellingRefundsHalfAndFreesTheBase()
    {
        StartBattle();
        UserManager.instance.SetEctoplasm(100);
        // After building for 30 (100 → 70), the touch at 600,600 hits the tower and opens its
        // upgrade panel.
        Run("touch 600 470", "release", "click TowerPanel/Element0", "touch 600 600", "release");
        Assert.Equal("40", TextOf("UpgradeTowerPanel/UpgradeButton/Prize"));
        // 15 is half of the 30 paid.
        Assert.Equal("15", TextOf("UpgradeTowerPanel/SellButton/Reward"));
        Run("click UpgradeButton");
        Towers tower = Object.FindObjectsOfType<Towers>().Single();
        Assert.Equal(ELEMENT_TYPE.TOWER_FIRE2, tower.type);
        // 70 - 40 = 30.
        Assert.Equal("30", TextOf("HUD/Ectoplasm"));
        Run("touch 600 600", "release");
        // Half of 30 + 40 = 70 spent.
        Assert.Equal("35", TextOf("UpgradeTowerPanel/SellButton/Reward"));
        Run("click SellButton");
        // 30 + 35 = 65.
        Assert.Equal("65", TextOf("HUD/Ectoplasm"));
        Assert.Empty(Object.FindObjectsOfType<Towers>());
        Assert.NotNull(Find("Base0"));
    }

    [Fact]
    public void AStrategicObjectIsRemovedForHalfItsPriceAndAnExplosiveBarrelsKillIsCastForTheTowerQuests()
    {
        StartVeteran();
        // One card each for the first two strategic objects.
        UserManager.instance.strategics[0].GetComponent<GachaItem>().AddCards(1);
        UserManager.instance.strategics[1].GetComponent<GachaItem>().AddCards(1);
        GameManager.instance.TutorialBarricadeDone();
        Run("click Level1", "click PlayButton", "wait 2", "touch 1095 470", "release", "click StrategicPanel/Element0");
        Assert.Equal("40", TextOf("HUD/Ectoplasm"));
        Run("touch 1095 470", "release");
        // 40 + 10 = 50, as the next assert checks.
        Assert.Equal("10", TextOf("DeleteStrategicPanel/RemoveButton/Reward"));
        Run("click RemoveButton");
        Assert.Equal("50", TextOf("HUD/Ectoplasm"));
        Assert.Empty(Object.FindObjectsOfType<StrategicObject>());
        // Logged collects the log output while the second strategic object is placed and the wave
        // runs for 8 seconds.
        string log = Logged(() => Run("touch 1095 470", "release", "click StrategicPanel/Element1", "click StartButton", "wait 8"));
        Assert.Contains("ADDPROGRESIONITEM2: STRATEGIC_EXPLOSIVE", log);
    }

    [Fact]
    public void ARetriedWaveGivesBackTheQuiverAndTheEctoplasmItStartedWith()
    {
        StartBattleWithElectricArrows();
        Run("click StartButton", "click QuiverSlot1", "wait 3");
        Shoot();
        Run("wait 1");
        Shoot();
        // Two shots leave 3 of the slot's 5 arrows.
        Assert.Equal(3, UserManager.instance.selectedArrows[1].amount);
        Enemies()[0].GetDamage(100);
        Run("wait 1.5");
        Assert.Equal("60", TextOf("HUD/Ectoplasm"));

        Hero.GetDamage(0, "test");
        // The retry restores the wave's starting state, with the quiver back to 5.
        Run("wait 4", "click ContinueButton", "wait 2");
        Assert.False(Hero.IsDead());
        Assert.True(Stage.IsAction());
        Assert.Equal("5", TextOf("QuiverSlot1/Amount"));
        Run("wait 3");
        foreach (EnemyController enemy in Enemies()) enemy.GetDamage(100);
        Run("wait 2");
        // The two kills after the retry, and the next wave's 30; the kill before it is dropped.
        Assert.Equal("110", TextOf("HUD/Ectoplasm"));
    }

    [Fact]
    public void RecoveringArrowsForGemsRefillsTheQuiverAndIsRefusedWithoutGems()
    {
        StartBattleWithElectricArrows();
        Run("click StartButton", "click QuiverSlot1", "wait 3");
        Shoot();
        // With no gems, the recovery is refused and the count stays at 4.
        Run("wait 1", "click RecoverArrowsButton");
        Assert.Equal("4", TextOf("QuiverSlot1/Amount"));
        UserManager.instance.ModifyGems(12);
        Run("click RecoverArrowsButton");
        Assert.Equal("5", TextOf("QuiverSlot1/Amount"));
        // The recovery costs 10 of the 12 gems and refills the slot to 5.
        Assert.Equal(2, UserManager.instance.GetGems());
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "recarga_flechas");
    }
}
