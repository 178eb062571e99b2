using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a level: a construction phase, then the action phase of a wave, and so on to the last
/// wave and the end of the level. The ectoplasm of a wave's kills is collected when the wave is
/// won; a wave that is retried starts again with the quiver it started with.
/// </summary>
public class StageInfo : MonoBehaviour
{
    public delegate void OnConstructionPhaseStartedEvent();
    public static event OnConstructionPhaseStartedEvent OnConstructionPhaseStarted;

    public enum PHASE { NONE, CONSTRUCTION, ACTION, END }

    [System.Serializable]
    public class Wave
    {
        public List<TutorialManager.EnemyInfo> enemies;
        public float spawnInterval = 2f;
        /// <summary>Ectoplasm given when the wave's construction phase starts.</summary>
        public int ectoplasm;
    }

    public List<Wave> waves;
    public List<Transform> spawnPoints;
    public int difficulty;

    [HideInInspector]
    public PHASE phase;
    [HideInInspector]
    public int currentWave;

    private readonly List<EnemyController> alive = new List<EnemyController>();
    private int toSpawn;
    private int waveEctoplasm;

    void OnEnable()
    {
        CharacterController.OnCharacterDead += OnCharacterDead;
    }

    void OnDisable()
    {
        CharacterController.OnCharacterDead -= OnCharacterDead;
    }

    void Start()
    {
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionTotalWaves, waves.Count);
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionDifficulty, difficulty);
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveStart, 1);
        UserManager.instance.UpdateMissionQuiverSlot();
        // Ectoplasm is the battle's own: each level starts without any.
        UserManager.instance.SetEctoplasm(0);
        if (!LevelSettings.instance.isTutorial)
        {
            AnalyticsManager.instance.MissionStarted();
        }
        StartConstruction();
    }

    public bool IsAction()
    {
        return phase == PHASE.ACTION;
    }

    public bool IsConstruction()
    {
        return phase == PHASE.CONSTRUCTION;
    }

    public void StartConstruction()
    {
        phase = PHASE.CONSTRUCTION;
        UserManager.instance.ModifyEctoplasm(waves[currentWave].ectoplasm);
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveBuildingMaterialsAvailable, UserManager.instance.GetEctoplasm());
        LevelSettings.instance.PlaceCharacter(true);
        if (OnConstructionPhaseStarted != null)
        {
            OnConstructionPhaseStarted();
        }
        LevelSettings.instance.guiManager.ShowConstruction(currentWave, waves.Count);

        // The tutorial's first construction starts its battle steps; the next one ends the shooting
        // steps of the first wave, also when the towers finished its enemies first.
        if (currentWave == 0)
        {
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP0);
        }
        else
        {
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP8);
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP9);
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP10);
        }
        if (GameManager.instance.tutorialDone && !GameManager.instance.tutorialBarricadeDone
            && ElementsStore.instance.GetStrategic(ELEMENT_TYPE.STRATEGIC_BARRICADE).state == ELEMENT_STATE.UNLOCKED)
        {
            TutorialFlow.StartBarricade();
        }
    }

    /// <summary>The tutorial's step about the next enemy moves on once one is on the field.</summary>
    void Update()
    {
        if (alive.Count > 0)
        {
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP7);
        }
    }

    /// <summary>The start button: the wave comes, after its prompt and the ready, aim, go.</summary>
    public void StartAction()
    {
        if (phase != PHASE.CONSTRUCTION)
        {
            return;
        }
        phase = PHASE.ACTION;
        LevelSettings.instance.PlaceCharacter(false);
        LevelSettings.instance.guiManager.ResetPanels();
        LevelSettings.instance.guiManager.ShowAction();
        UserManager user = UserManager.instance;
        user.UpdateSelectedArrowsWave();
        LevelSettings.instance.characterController.ResetWaveParams();

        PersistentDataObject data = PersistentDataObject.instance;
        data.SetInt(INT_PARAMS.missionWave, currentWave + 1);
        data.SetInt(INT_PARAMS.missionWaveEnemyArmySize, waves[currentWave].enemies.Count);
        data.SetInt(INT_PARAMS.missionWaveBuildingMaterialsSpare, user.GetEctoplasm());
        data.SetInt(INT_PARAMS.missionWaveBuildingMaterials, data.GetInt(INT_PARAMS.missionWaveBuildingMaterialsAvailable) - user.GetEctoplasm());
        SetQuiverAmounts(INT_PARAMS.missionQuiverSlot1StartWaveAmount);
        AnalyticsManager.instance.WaveStarted();

        MessageManager messages = LevelSettings.instance.messageManager;
        bool lastWave = currentWave == waves.Count - 1;
        messages.ShowMessage(lastWave ? MESSAGE_TYPE.LAST_WAVE : MESSAGE_TYPE.WAVES, () => messages.NextMessageAction(MESSAGE_TYPE.READY));

        toSpawn = waves[currentWave].enemies.Count;
        StartCoroutine(SpawnWave(waves[currentWave]));

        if (GameManager.instance.tutorialDone && !GameManager.instance.tutorialBracerDone && TutorialManager.instance.currentStep != TutorialManager.TUTORIAL_STEPS.BRACER_STEP0)
        {
            TutorialManager.instance.StartBracerTutorial();
            TutorialManager.instance.StartStepBracer(TutorialManager.TUTORIAL_STEPS.BRACER_STEP0);
        }
    }

    /// <summary>Quiver slots 1 to 5 into the five analytics fields that start at the given one.</summary>
    void SetQuiverAmounts(INT_PARAMS firstSlot)
    {
        List<UserManager.ArrowAmount> quiver = UserManager.instance.selectedArrows;
        for (int slot = 1; slot <= 5; slot++)
        {
            PersistentDataObject.instance.SetInt(firstSlot + slot - 1, slot < quiver.Count ? quiver[slot].amount : 0);
        }
    }

    IEnumerator SpawnWave(Wave wave)
    {
        for (int i = 0; i < wave.enemies.Count; i++)
        {
            TutorialManager.EnemyInfo info = wave.enemies[i];
            EnemyController prefab = LevelSettings.instance.enemyPrefabs.Find(e => e.type == info.enemy);
            EnemyController enemy = Instantiate(prefab, spawnPoints[i % spawnPoints.Count].position, Quaternion.identity);
            enemy.SetLevel(info.level);
            alive.Add(enemy);
            toSpawn--;
            yield return new WaitForSeconds(wave.spawnInterval);
        }
    }

    public void EnemyKilled(EnemyController enemy)
    {
        alive.Remove(enemy);
        UserManager.instance.UpdateEctoplasmWave(enemy.ectoplasm);
        waveEctoplasm += enemy.ectoplasm;
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP5);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP9);
        if (phase == PHASE.ACTION && toSpawn == 0 && alive.Count == 0)
        {
            WaveCompleted();
        }
    }

    void WaveCompleted()
    {
        UserManager.instance.RecoverEctoplasmWave();
        waveEctoplasm = 0;
        SetQuiverAmounts(INT_PARAMS.missionQuiverSlot1Amount);
        AnalyticsManager.instance.WaveSuccess();
        currentWave++;
        if (currentWave < waves.Count)
        {
            StartConstruction();
        }
        else
        {
            Win();
        }
    }

    /// <summary>The level's stars, gold and items go to the player, and the level counts as won.</summary>
    void Win()
    {
        phase = PHASE.END;
        LevelSettings.instance.characterController.ChangeState(CHARACTER_STATE.WIN);
        LevelSettings.LevelInfo level = LevelSettings.instance.current;

        GachaManager gacha = GachaManager.instance;
        gacha.currentRewards.Clear();
        gacha.gemsReward = 0;
        gacha.goldReward = level.coinsReward;
        if (level.itemsReward != null)
        {
            foreach (LevelManager.ItemReward reward in level.itemsReward)
            {
                GameObject element = ElementsStore.instance.GetElement(reward.type);
                element.GetComponent<GachaItem>().AddCards(reward.amount);
                gacha.currentRewards.Add(new GachaManager.ItemReward { element = element, amount = reward.amount });
            }
        }
        UserManager.instance.ModifyGold(level.coinsReward);
        UserManager.instance.AddStar(level.stars);
        GameManager.instance.UpdateLevelsCompleted(LevelSettings.instance.levelIndex);
        GameManager.instance.UpdateGameInfo();

        PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionClear, true);
        AnalyticsManager.instance.MissionCompleted();
        LevelSettings.instance.guiManager.ShowWin(level.coinsReward, level.stars);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP14);
    }

    void OnCharacterDead()
    {
        StopAllCoroutines();
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionLastWave, currentWave + 1);
        SetQuiverAmounts(INT_PARAMS.missionQuiverSlot1Amount);
        AnalyticsManager.instance.WaveFailed();
    }

    /// <summary>
    /// After a continue: the wave's enemies and projectiles go, the quiver goes back to the wave's
    /// start, the kills' ectoplasm is dropped, and the same wave starts again.
    /// </summary>
    public void RetryWave()
    {
        foreach (EnemyController enemy in alive)
        {
            Destroy(enemy.gameObject);
        }
        alive.Clear();
        foreach (ThrowableObject thrown in FindObjectsOfType<ThrowableObject>())
        {
            Destroy(thrown.gameObject);
        }
        UserManager.instance.RecoverSelectedArrowsWave();
        UserManager.instance.UpdateEctoplasmWave(-waveEctoplasm);
        waveEctoplasm = 0;
        PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionContinue, true);
        phase = PHASE.CONSTRUCTION;
        StartAction();
    }
}
