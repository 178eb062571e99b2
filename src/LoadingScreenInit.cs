using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading overlay that shows a random tip and enemy icon, waits for the target scene to load, then
/// activates it; before the tutorial is done it first records the tutorial battle's analytics.
/// </summary>
public class LoadingScreenInit : MonoBehaviour
{
    public LocalizedAsset tipsText;
    public Image enemyIcon;
    public Sprite[] enemies;

    // Escena a cargar
    public string sceneToLoad;

    /// <summary>
    /// Cargar una escena diferente
    /// </summary>
    private void OnEnable()
    {
        // Keeps the whole root alive across the scene change so the coroutine can finish and
        // destroy it afterwards.
        DontDestroyOnLoad(this.transform.root.gameObject);

        Utils.Log("LoadingScreenInit Enabled");

        // Random.Range with ints excludes the upper bound, so keys run from TIP1 to TIP26; adding
        // tips means raising 27.
        tipsText.localizedKey = "TIP" + Random.Range(1, 27).ToString();
        tipsText.UpdateText();

        // Integer Random.Range picks any index from 0 to Length-1; an empty enemies array would
        // throw here.
        enemyIcon.sprite = enemies[Random.Range(0, enemies.Length)];

        // Iniciar la rutina del Loading Screen
        StartCoroutine(BeginLoading());
    }

    /// <summary>
    /// Apertura asincrona del Loading Screen
    /// </summary>
    IEnumerator BeginLoading()
    {

        WaitForSeconds wait = new WaitForSeconds(.5f);

        // WaitForSeconds uses scaled time and would never finish at timeScale 0, so the unscaled
        // wait is used instead.
        if (Time.timeScale == 0) // Que hacer si el juego está pausado
        {
            // Delay para que se note la transición
            yield return WaitForRealSeconds(0.5f);
        }
        else
        {
            // Delay para que se note la transición
            yield return wait;
        }


        // Carga la escena deseada
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneToLoad);
        // Holds activation so the overlay stays up; with this false, progress stops at 0.9 and
        // isDone stays false until activation is allowed.
        async.allowSceneActivation = false;

        // Mientras la escena carga...
        while (!async.isDone && async.progress < 0.9f)
        {
            // Exits once progress reaches 0.9, the point where loading is complete but activation
            // is still held.
            yield return null;
        }

        if (Time.timeScale == 0) // Que hacer si el juego está pausado
        {
            // Delay para que se note la transición
            yield return WaitForRealSeconds(0.5f);
        }
        else
        {
            // Delay para que se note la transición
            yield return wait;
        }

        // Activar la escena
        if(GameManager.instance.tutorialDone)
        {
            // Both branches let the async load activate, so no held load is left to block later
            // ones; the tutorial branch first records the tutorial battle's analytics.
            async.allowSceneActivation = true;
        }
        else
        {
            //Setear datos para analíticas
            PersistentDataObject.instance.SetString(STRING_PARAMS.screenNext, SCREENS.batalla.ToString());
            AnalyticsManager.instance.ScreenChange();

            //Comienza Stage Tutorial
            PersistentDataObject.instance.SetString(STRING_PARAMS.commonScreen, SCREENS.batalla.ToString());
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionLabel, 0);
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.isTutorial, true);

            PersistentDataObject.instance.SetInt(INT_PARAMS.missionLabel, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionDifficulty, 0);
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionClear, false);

            // Tutorial loadout: slot 1 gets 5 arrows and the other four are empty, set alike for
            // wave start, mission start and current amounts.
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot1StartWaveAmount, 5);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot2StartWaveAmount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot3StartWaveAmount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot4StartWaveAmount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot5StartWaveAmount, 0);

            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot1StartAmount, 5);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot2StartAmount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot3StartAmount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot4StartAmount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot5StartAmount, 0);

            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot1Amount, 5);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot2Amount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot3Amount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot4Amount, 0);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot5Amount, 0);

            // Slot name is built as level-type-damage joined by dashes; empty names mark unused
            // slots.
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot1Name, GachaManager.LEVELS.LVL1+"-"+ Arrow.ARROW_TYPES.ELEMENTAL+"-"+ Damage.DAMAGE_TYPE.ELECTRIC);
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot2Name, string.Empty);
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot3Name, string.Empty);
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot4Name, string.Empty);
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot5Name, string.Empty);

            PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionEnemiesWeakFire, true);
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionEnemiesWeakElectric, true);
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionEnemiesWeakExplosion, false);
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionEnemiesWeakIce, false);
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionEnemiesWeakPoison, false);
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionEnemiesWeakStun, false);

            PersistentDataObject.instance.SetString(STRING_PARAMS.missionEquippedBow, ELEMENT_TYPE.BOW_BONE.ToString());
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionEquippedBracer, ELEMENT_TYPE.BRACER_SOFT_LEATHER.ToString());
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionBracer, 0);

            // A fresh GUID per mission ties the analytics start event to this run.
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionID, System.Guid.NewGuid().ToString());

            AnalyticsManager.instance.MissionStarted();

            // The battle scene (2_Level, the only scene loaded here before the tutorial is done)
            // activates once this coroutine yields; the step below runs before that.
            async.allowSceneActivation = true;

            // The FTUE step is logged only while both the tutorial and the FTUE are still pending.
            if (!GameManager.instance.tutorialDone && !GameManager.instance.ftueDone)
            {
                PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TerminaCarga_1);
                AnalyticsManager.instance.FtueStepEvent(false, false, false);
            }
        }

        if (Time.timeScale == 0) // Que hacer si el juego está pausado
        {
            // Delay para que se note la transición
            yield return WaitForRealSeconds(0.5f);
        }
        else
        {
            // Delay para que se note la transición
            yield return wait;
        }

        // Music is stopped only when a LevelSettings instance exists; menu music then starts in
        // either case.
        if (LevelSettings.instance != null)
        {
            SoundManager.instance.StopMusic();
        }

        SoundManager.instance.PlayMusic(GameManager.instance.menuMusic, true, 1f);
        // Destroys the root kept alive by DontDestroyOnLoad, ending this coroutine too.
        Destroy(this.transform.root.gameObject);
    }

    /// <summary>
    /// Util para pausar mientras juego en Time.TimeScale = 0
    /// </summary>
    public IEnumerator _WaitForRealSeconds(float aTime)
    {
        // Each frame subtracts at most 0.2 s, so a long frame hitch cannot end the wait in one
        // step.
        while (aTime > 0)
        {
            aTime -= Mathf.Clamp(Time.unscaledDeltaTime, 0, 0.2f);
            yield return null;
        }
    }

    public Coroutine WaitForRealSeconds(float aTime)
    {
        return StartCoroutine(_WaitForRealSeconds(aTime));
    }
}
