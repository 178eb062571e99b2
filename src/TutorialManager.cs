/*
 * Runs a step-by-step tutorial overlay as a persistent singleton, with a main sequence, a short
 * barricade sequence and a one-step bracer sequence. Each step turns on a set of blocker objects,
 * then shows, hides or delays a pulsing hand pointer placed at a per-device anchor. Outside code
 * drives a step by calling a StartStep method for it, then the matching Finish method, which
 * clears every blocker and advances currentStep by one enum value. When a sequence ends,
 * currentStep becomes COMPLETED and GameManager (and, for the main sequence, QuestManager) is
 * notified. Blocker sets and hand anchors are chosen by the device type read once in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Shared by all three sequences. Hand placement reads it when the hand appears, and the Finish
    /// methods advance it by adding one. That depends on the enum values being consecutive
    /// integers.
    /// </summary>
    public TUTORIAL_STEPS currentStep;
    /// <summary>
    /// Serialized level setup data for the tutorial. No method in this class reads it.
    /// </summary>
    [SerializeField] public TutorialInfo tutorial;

    /// <summary>
    /// One Blockers entry per device type, indexed by the integer value of GameManager's
    /// deviceType. The list must have an entry at every index that value can take.
    /// </summary>
    [Header("Blockers")]
    public List<Blockers> blockers;

    [Header("Hand")]
    public GameObject hand;
    /// <summary>
    /// The child that pulses. Its scale alternates between 0.9 and 1.1 while the hand object itself
    /// is placed and toggled.
    /// </summary>
    public GameObject handImage;
    public GameObject tutorialCamera;
    /// <summary>
    /// Indexed by (int)currentStep - 1, so STEP0 (1) uses element 0 and STEP34 (35) uses element
    /// 34. Barricade steps use 35 to 37, and BRACER_STEP0 uses 38. Each array must be long enough
    /// for every step that shows the hand on that device.
    /// </summary>
    public Transform[] handPositionsPhone;
    public Transform[] handPositionsTablet;
    public Transform[] handPositionsLargePhone;

    #region References

    public static TutorialManager instance;

    #endregion

    #region Private variables

    /// <summary>
    /// Kept so FinishStepBracer can cancel the ten-second auto-finish. Without that,
    /// TutorialBracerDone would be called a second time.
    /// </summary>
    private Coroutine deactivateBracerRoutine;
    /// <summary>
    /// Holds the most recent delayed hand activation so DeactivateHand can cancel one that is still
    /// waiting.
    /// </summary>
    private Coroutine activateHandRoutine;
    /// <summary>
    /// Cached integer form of GameManager.instance.deviceType, used as the index into blockers.
    /// </summary>
    int deviceType;

    #endregion
    
    #region StandardMethods

    /// <summary>
    /// Needs GameManager.instance to be assigned already, because it reads deviceType from it. The
    /// first instance persists across scene loads, and any later copy destroys itself. If the
    /// tutorial is not done, FinishStep clears every blocker and advances currentStep one value.
    /// From DISABLED (0) that gives STEP0.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            deviceType = (int)GameManager.instance.deviceType;
            // Starts the endless pulse. Each tween's OnComplete starts the opposite tween, so the
            // hand keeps shrinking to 0.9 and growing to 1.1 over 0.75 s each way.
            ScaleDownHand();
            if (!GameManager.instance.tutorialDone)
            {
                FinishStep();
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    #endregion

    #region PublicMethods

    /// <summary>
    /// SetUpdate(true) makes DOTween run this tween on unscaled time, so the pulse keeps going even
    /// when Time.timeScale is 0.
    /// </summary>
    void ScaleUpHand()
    {
        handImage.transform.DOScale(1.1f, .75f).OnComplete(ScaleDownHand).SetEase(Ease.InOutSine).SetUpdate(true);
    }

    void ScaleDownHand()
    {
        handImage.transform.DOScale(0.9f, .75f).OnComplete(ScaleUpHand).SetEase(Ease.InOutSine).SetUpdate(true);
    }

    /// <summary>
    /// Turns on the full-screen blocker plus the gameplay HUD blockers. No blocker is turned off
    /// here, so anything already active stays on. Steps that need a clean set call
    /// DeactivateBlocker first, or rely on a Finish method having done so.
    /// </summary>
    public void ActivateBlockerGameplay()
    {
        blockers[deviceType].blocker.SetActive(true);
        blockers[deviceType].quiverBlocker.SetActive(true);
        blockers[deviceType].bracerBlocker.SetActive(true);
        blockers[deviceType].pauseBlocker.SetActive(true);
        blockers[deviceType].startGameBlocker.SetActive(true);
    }

    /// <summary>
    /// Menu-screen set: the shared blocker, the top bar and each main menu entry. Steps then turn
    /// off the single entry the player should press, such as inventory in STEP21 or level in
    /// STEP26.
    /// </summary>
    public void ActivateBlockerMenu()
    {
        blockers[deviceType].blocker.SetActive(true);
        blockers[deviceType].topBlocker.SetActive(true);
        blockers[deviceType].playerUnlockBlocker.SetActive(true);
        blockers[deviceType].inventoryBlocker.SetActive(true);
        blockers[deviceType].darkBookBlocker.SetActive(true);
        blockers[deviceType].shopBlocker.SetActive(true);
        blockers[deviceType].questsBlocker.SetActive(true);
        blockers[deviceType].levelBlocker.SetActive(true);
        blockers[deviceType].chestsMenuBlocker.SetActive(true);
    }

    /// <summary>
    /// Inventory-screen set. STEP24 and STEP25 open one element from it afterwards.
    /// </summary>
    public void ActivateBlockerInventory()
    {
        blockers[deviceType].blocker.SetActive(true);
        blockers[deviceType].topBlocker.SetActive(true);
        blockers[deviceType].backBlocker.SetActive(true);
        blockers[deviceType].buttonsInventoryBlocker.SetActive(true);
        blockers[deviceType].defaultArrowInventoryBlocker.SetActive(true);
    }

    /// <summary>
    /// Equipment-screen set used by STEP28 to STEP34. Each of these steps rebuilds it from scratch
    /// and then turns off the one element being taught.
    /// </summary>
    public void ActivateBlockerEquipment()
    {
        blockers[deviceType].blocker.SetActive(true);
        blockers[deviceType].quiverBlocker.SetActive(true);
        blockers[deviceType].arrowsBlocker.SetActive(true);
        blockers[deviceType].bowsBlocker.SetActive(true);
        blockers[deviceType].bracersBlocker.SetActive(true);
        blockers[deviceType].backBlocker.SetActive(true);
        blockers[deviceType].goToBattleBlocker.SetActive(true);
    }

    public void ActivateBlockerLevelSelected()
    {
        blockers[deviceType].blocker.SetActive(true);
        blockers[deviceType].topBlocker.SetActive(true);
        blockers[deviceType].levelSelectedBlocker.SetActive(true);
    }

    /// <summary>
    /// Turns off all 23 blocker objects of the current device's entry, including destructBlocker
    /// and closeSelectedItemBlocker, which no Activate group turns on. Every Finish method calls
    /// this, and later steps call it before applying a new set.
    /// </summary>
    public void DeactivateBlocker()
    {
        blockers[deviceType].blocker.SetActive(false);
        blockers[deviceType].quiverBlocker.SetActive(false);
        blockers[deviceType].bracerBlocker.SetActive(false);
        blockers[deviceType].pauseBlocker.SetActive(false);
        blockers[deviceType].startGameBlocker.SetActive(false);
        blockers[deviceType].destructBlocker.SetActive(false);

        blockers[deviceType].topBlocker.SetActive(false);
        blockers[deviceType].playerUnlockBlocker.SetActive(false);
        blockers[deviceType].inventoryBlocker.SetActive(false);
        blockers[deviceType].darkBookBlocker.SetActive(false);
        blockers[deviceType].shopBlocker.SetActive(false);
        blockers[deviceType].questsBlocker.SetActive(false);
        blockers[deviceType].levelBlocker.SetActive(false);
        blockers[deviceType].chestsMenuBlocker.SetActive(false);

        blockers[deviceType].backBlocker.SetActive(false);
        blockers[deviceType].buttonsInventoryBlocker.SetActive(false);
        blockers[deviceType].defaultArrowInventoryBlocker.SetActive(false);
        blockers[deviceType].closeSelectedItemBlocker.SetActive(false);

        blockers[deviceType].levelSelectedBlocker.SetActive(false);

        blockers[deviceType].arrowsBlocker.SetActive(false);
        blockers[deviceType].bowsBlocker.SetActive(false);
        blockers[deviceType].bracersBlocker.SetActive(false);
        blockers[deviceType].goToBattleBlocker.SetActive(false);
    }

    /// <summary>
    /// With the default delay of 0, the coroutine still yields once on WaitForSeconds(0) before the
    /// hand appears. The handle is overwritten on each call, so only the latest activation can be
    /// cancelled by DeactivateHand.
    /// </summary>
    public void ActivateHand(float time = 0)
    {
        activateHandRoutine = StartCoroutine(ActivateHandDelayed(time));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so this delay stalls while Time.timeScale is 0, unlike the
    /// pulse tween. The anchor is picked from currentStep as it is when the wait ends, not from the
    /// step passed to StartStep. For example, ActivateHand(3f) in STEP5 (6) uses element 5 unless
    /// currentStep changes during those three seconds.
    /// </summary>
    IEnumerator ActivateHandDelayed(float time)
    {
        yield return new WaitForSeconds(time);
        tutorialCamera.SetActive(true);
        hand.SetActive(true);
        // Tablet and phone have their own arrays. Any other device type falls through to the
        // large-phone anchors.
        if (GameManager.instance.deviceType.Equals(DEVICE_TYPE.TABLET))
        {
            hand.transform.position = handPositionsTablet[((int)currentStep) - 1].position;
        }
        else if (GameManager.instance.deviceType.Equals(DEVICE_TYPE.PHONE))
        {
            hand.transform.position = handPositionsPhone[((int)currentStep) - 1].position;
        }
        else
        {
            hand.transform.position = handPositionsLargePhone[((int)currentStep) - 1].position;
        }
    }

    /// <summary>
    /// Cancels a hand activation that is still waiting, so it cannot pop up later, then hides the
    /// hand and the tutorial camera at once.
    /// </summary>
    public void DeactivateHand()
    {
        if (activateHandRoutine != null)
        {
            StopCoroutine(activateHandRoutine);
        }
        hand.SetActive(false);
        tutorialCamera.SetActive(false);
    }

    /// <summary>
    /// Applies the blockers and hand state for one main-sequence step. It does not change
    /// currentStep. A step with no case here, or a value outside this sequence, does nothing except
    /// log.
    /// </summary>
    public void StartStep(TUTORIAL_STEPS step)
    {
        Utils.Log("StartStep: " + step);

        switch (step)
        {
            case TUTORIAL_STEPS.STEP0:
                ActivateBlockerGameplay();
                // Steps that pair DeactivateHand with no activation hide the hand and cancel any
                // delayed one still left from an earlier step.
                DeactivateHand();
                break;
            case TUTORIAL_STEPS.STEP1:
                ActivateBlockerGameplay();
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP2:
                ActivateBlockerGameplay();
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP3:
                ActivateBlockerGameplay();
                // Same gameplay set as the steps before it, with the start-game button left open
                // so it can be pressed.
                blockers[deviceType].startGameBlocker.SetActive(false);
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP4:
                ActivateBlockerGameplay();
                DeactivateHand();
                break;
            case TUTORIAL_STEPS.STEP5:
                ActivateBlockerGameplay();
                ActivateHand(3f);
                break;
            case TUTORIAL_STEPS.STEP6:
                ActivateBlockerGameplay();
                DeactivateHand();
                break;
            case TUTORIAL_STEPS.STEP7:
                ActivateBlockerGameplay();
                ActivateHand(3f);
                break;
            case TUTORIAL_STEPS.STEP8:
                ActivateBlockerGameplay();
                blockers[deviceType].quiverBlocker.SetActive(false);
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP9:
                ActivateBlockerGameplay();
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP10:
                ActivateBlockerGameplay();
                blockers[deviceType].quiverBlocker.SetActive(false);
                DeactivateHand();
                break;
            case TUTORIAL_STEPS.STEP11:
                ActivateBlockerGameplay();
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP12:
                ActivateBlockerGameplay();
                // destructBlocker is not part of the gameplay group, so it is turned on separately
                // here. STEP13 turns it off again.
                blockers[deviceType].destructBlocker.SetActive(true);
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP13:
                ActivateBlockerGameplay();
                blockers[deviceType].destructBlocker.SetActive(false);
                blockers[deviceType].startGameBlocker.SetActive(false);
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP14:
                ActivateBlockerGameplay();
                blockers[deviceType].destructBlocker.SetActive(true);
                blockers[deviceType].quiverBlocker.SetActive(false);
                blockers[deviceType].startGameBlocker.SetActive(false);
                DeactivateHand();
                break;
            case TUTORIAL_STEPS.STEP15:
                // From here the gameplay blockers are cleared and the steps without a blocker call
                // (STEP17 to STEP20) leave everything open. This holds as long as FinishStep,
                // which clears all blockers, ran before them.
                DeactivateBlocker();
                ActivateHand();
                break;
            case TUTORIAL_STEPS.STEP16:
                // DeactivateHand first cancels any pending activation, so the new 0.5 s delay
                // replaces it instead of racing it. Steps 21, 22 and 26 to 28 use the same
                // pairing.
                DeactivateBlocker();
                DeactivateHand();
                ActivateHand(.5f);
                break;

            case TUTORIAL_STEPS.STEP17:
                DeactivateHand();
                break;
            
            case TUTORIAL_STEPS.STEP18:
                ActivateHand();
                break;
            
            case TUTORIAL_STEPS.STEP19:
                DeactivateHand();
                break;
            
            case TUTORIAL_STEPS.STEP20:
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP21:
                ActivateBlockerMenu();
                blockers[deviceType].inventoryBlocker.SetActive(false);
                DeactivateHand();
                ActivateHand(.7f);
                break;

            case TUTORIAL_STEPS.STEP22:
                DeactivateBlocker();
                ActivateBlockerInventory();
                DeactivateHand();
                ActivateHand(1f);
                break;

            case TUTORIAL_STEPS.STEP23:
                DeactivateBlocker();
                // Only the shared blocker and the close button's blocker are set, so the
                // selected-item view is covered except for its close control.
                blockers[deviceType].blocker.SetActive(true);
                blockers[deviceType].closeSelectedItemBlocker.SetActive(true);
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP24:
                DeactivateBlocker();
                ActivateBlockerInventory();
                blockers[deviceType].buttonsInventoryBlocker.SetActive(false);
                blockers[deviceType].closeSelectedItemBlocker.SetActive(false);
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP25:
                DeactivateBlocker();
                ActivateBlockerInventory();
                blockers[deviceType].backBlocker.SetActive(false);
                ActivateHand();
                break;
            
            case TUTORIAL_STEPS.STEP26:
                DeactivateBlocker();
                ActivateBlockerMenu();
                blockers[deviceType].levelBlocker.SetActive(false);
                DeactivateHand();
                ActivateHand(1f);
                break;
            
            case TUTORIAL_STEPS.STEP27:
                DeactivateBlocker();
                ActivateBlockerLevelSelected();
                DeactivateHand();
                ActivateHand(.2f);
                break;

            case TUTORIAL_STEPS.STEP28:
                DeactivateBlocker();
                ActivateBlockerEquipment();
                DeactivateHand();
                ActivateHand(1f);
                break;

            case TUTORIAL_STEPS.STEP29:
                DeactivateBlocker();
                ActivateBlockerEquipment();
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP30:
                DeactivateBlocker();
                ActivateBlockerEquipment();
                blockers[deviceType].bowsBlocker.SetActive(false);
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP31:
                DeactivateBlocker();
                ActivateBlockerEquipment();
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP32:
                DeactivateBlocker();
                ActivateBlockerEquipment();
                blockers[deviceType].bracersBlocker.SetActive(false);
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP33:
                DeactivateBlocker();
                ActivateBlockerEquipment();
                ActivateHand();
                break;

            case TUTORIAL_STEPS.STEP34:
                DeactivateBlocker();
                ActivateBlockerEquipment();
                blockers[deviceType].goToBattleBlocker.SetActive(false);
                ActivateHand();
                break;
        }
    }

    /// <summary>
    /// Always clears all blockers, then moves to the next enum value. For example, STEP33 (34)
    /// becomes STEP34 (35). Finishing STEP34 instead sets COMPLETED, hides the hand and reports
    /// completion to GameManager and QuestManager. If it is called at any other value, including
    /// COMPLETED, currentStep still advances by one.
    /// </summary>
    public void FinishStep()
    {
        DeactivateBlocker();
        Utils.Log("FinishStep: " + currentStep);
        if (!currentStep.Equals(TUTORIAL_STEPS.STEP34))
        {
            currentStep = currentStep + 1;
        }
        else
        {
            currentStep = TUTORIAL_STEPS.COMPLETED;
            DeactivateHand();
            GameManager.instance.TutorialDone();
            QuestManager.instance.TutorialDone();
        }

    }

    /// <summary>
    /// Only sets the starting step. Nothing is shown until StartStepBarricade is called with it.
    /// </summary>
    public void StartBarricadeTutorial()
    {
        currentStep = TUTORIAL_STEPS.BARRICADE_STEP0;
    }

    /// <summary>
    /// The log prints currentStep rather than the step argument, which may differ if the caller
    /// passes a different value.
    /// </summary>
    public void StartStepBarricade(TUTORIAL_STEPS step)
    {
        Utils.Log("StartStepBarricade: " + currentStep);

        switch (step)
        {
            case TUTORIAL_STEPS.BARRICADE_STEP0:
                ActivateBlockerGameplay();
                DeactivateHand();
                break;
            case TUTORIAL_STEPS.BARRICADE_STEP1:
                ActivateBlockerGameplay();
                ActivateHand();
                break;
            case TUTORIAL_STEPS.BARRICADE_STEP2:
                ActivateBlockerGameplay();
                ActivateHand();
                break;
        }
    }

    /// <summary>
    /// Advances BARRICADE_STEP0 to STEP1 to STEP2, then on finishing STEP2 sets COMPLETED and
    /// notifies GameManager through its barricade callback. Like FinishStep, any other value is
    /// simply incremented.
    /// </summary>
    public void FinishStepBarricade()
    {
        DeactivateBlocker();
        Utils.Log("FinishStepBarricade: " + currentStep);
        if (!currentStep.Equals(TUTORIAL_STEPS.BARRICADE_STEP2))
        {
            currentStep = currentStep + 1;
        }
        else
        {
            currentStep = TUTORIAL_STEPS.COMPLETED;
            DeactivateHand();
            GameManager.instance.TutorialBarricadeDone();
        }
    }

    /// <summary>
    /// Only positions currentStep at BRACER_STEP0. StartStepBracer then shows the hand and starts
    /// the auto-finish timer.
    /// </summary>
    public void StartBracerTutorial()
    {
        currentStep = TUTORIAL_STEPS.BRACER_STEP0;
    }

    /// <summary>
    /// BRACER_STEP0 touches no blockers. The hand goes to anchor index 38, and the sequence
    /// completes itself after ten seconds if FinishStepBracer is not called first.
    /// </summary>
    public void StartStepBracer(TUTORIAL_STEPS step)
    {
        Utils.Log("StartStepBracer: " + currentStep);

        switch (step)
        {
            case TUTORIAL_STEPS.BRACER_STEP0:
                ActivateHand();
                DeactivateBracerTutorialDelayed();
                break;
            case TUTORIAL_STEPS.BRACER_STEP1:
                DeactivateHand();
                break;
        }
    }

    /// <summary>
    /// Completes the bracer sequence at once from whatever step it is on, then cancels the pending
    /// ten-second timer. This keeps that timer from repeating the completion and calling
    /// TutorialBracerDone again.
    /// </summary>
    public void FinishStepBracer()
    {
        DeactivateBlocker();
        Utils.Log("FinishStepBracer: " + currentStep);
        currentStep = TUTORIAL_STEPS.COMPLETED;
        DeactivateHand();
        GameManager.instance.TutorialBracerDone();
        if (deactivateBracerRoutine != null)
        {
            StopCoroutine(deactivateBracerRoutine);
        }
    }

    private void DeactivateBracerTutorialDelayed()
    {
        deactivateBracerRoutine = StartCoroutine(WaitForDeactivateBracerTutorial());
    }

    /// <summary>
    /// Fires ten seconds of scaled time after BRACER_STEP0 starts. It does the same completion work
    /// as FinishStepBracer, except that it leaves blockers as they are.
    /// </summary>
    IEnumerator WaitForDeactivateBracerTutorial()
    {
        yield return new WaitForSeconds(10);
        currentStep = TUTORIAL_STEPS.COMPLETED;
        DeactivateHand();
        GameManager.instance.TutorialBracerDone();
    }
    #endregion

    #region Types

    [System.Serializable]
    public class TutorialInfo
    {
        public GameObject stageInfo;
        public GameObject scenario;
        public CharacterPosition characterPosition;
        public GameObject baseElements;
        public int coinsReward;
        public LevelManager.ItemReward[] itemsReward;
        public List<EnemyInfo> enemies;
    }

    /// <summary>
    /// Per-device group of overlay objects. Any field left unassigned would make the Activate and
    /// Deactivate methods throw when they reach it.
    /// </summary>
    [System.Serializable]
    public class Blockers
    {
        public GameObject blocker;
        public GameObject quiverBlocker;
        public GameObject bracerBlocker;
        public GameObject pauseBlocker;
        public GameObject startGameBlocker;
        public GameObject destructBlocker;
        public GameObject topBlocker;
        public GameObject playerUnlockBlocker;
        public GameObject inventoryBlocker;
        public GameObject darkBookBlocker;
        public GameObject shopBlocker;
        public GameObject questsBlocker;
        public GameObject levelBlocker;
        public GameObject chestsMenuBlocker;
        public GameObject backBlocker;
        public GameObject buttonsInventoryBlocker;
        public GameObject defaultArrowInventoryBlocker;
        public GameObject closeSelectedItemBlocker;
        public GameObject levelSelectedBlocker;
        public GameObject arrowsBlocker;
        public GameObject bowsBlocker;
        public GameObject bracersBlocker;
        public GameObject goToBattleBlocker;
    }

    [System.Serializable]
    public struct EnemyInfo
    {
        public ELEMENT_TYPE enemy;
        public EnemyController.ENEMY_LEVEL level;
    }

    /// <summary>
    /// The values are consecutive from DISABLED (0) to COMPLETED (41). The Finish methods depend on
    /// this order when they add one, and hand placement depends on it when it subtracts one to get
    /// an anchor index. Inserting or reordering values shifts both the next step and the anchor
    /// chosen.
    /// </summary>
    public enum TUTORIAL_STEPS
    {
        DISABLED = 0,
        STEP0 = 1,
        STEP1 = 2,
        STEP2 = 3,
        STEP3 = 4,
        STEP4 = 5,
        STEP5 = 6,
        STEP6 = 7,
        STEP7 = 8,
        STEP8 = 9,
        STEP9 = 10,
        STEP10 = 11,
        STEP11 = 12,
        STEP12 = 13,
        STEP13 = 14,
        STEP14 = 15,
        STEP15 = 16,
        STEP16 = 17,
        STEP17 = 18,
        STEP18 = 19,
        STEP19 = 20,
        STEP20 = 21,
        STEP21 = 22,
        STEP22 = 23,
        STEP23 = 24,
        STEP24 = 25,
        STEP25 = 26,
        STEP26 = 27,
        STEP27 = 28,
        STEP28 = 29,
        STEP29 = 30,
        STEP30 = 31,
        STEP31 = 32,
        STEP32 = 33,
        STEP33 = 34,
        STEP34 = 35,
        BARRICADE_STEP0 = 36,
        BARRICADE_STEP1 = 37,
        BARRICADE_STEP2 = 38,
        BRACER_STEP0 = 39,
        BRACER_STEP1 = 40,
        COMPLETED = 41
    }

    #endregion
}
