/*
 * Drives the player archer. ChangeState is a state machine that starts and stops sounds, toggles
 * preparedToTense, launches the reticle coroutine and forwards each state to the animation
 * controller. DoUpdate, hooked to GameManager.OnUpdate, accumulates tense time that the reticle
 * and GetOffsetThrowArrow read. Each selected arrow type gets its own object pool, and arrowIndex
 * indexes both those pools and UserManager.selectedArrows. Shooting converts the reticle rect into
 * a world target and updates shot counters stored through PersistentDataObject. Death is one-way:
 * once dead is set, ChangeState and DoUpdate do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterController : MonoBehaviour {

    /// <summary>
    /// Signature of the static OnCharacterDead event, which GetDamage raises when the character is
    /// killed.
    /// </summary>
    public delegate void OnCharacterDeadEvent();

    public CHARACTER_STATE currentState;

    private CHARACTER_STATE previousState;

    public CharacterAnimationController animationController;

    private GameObject bow;

    public Transform bowParent;

    [HideInInspector]
    public Bow bowScript;

    private GameObject bracer;

    public Transform bracerParent;

    [HideInInspector]
    public Bracer bracerScript;

    public GameObject bracerParticles;

    private GameObject activeArrow;

    public Transform arrowParent;

    private Arrow arrowScript;

    /// <summary>
    /// World target set by ShootArrow and read back through GetPositionArrow.
    /// </summary>
    private Vector3 positionThrowArrow = Vector3.zero;

    /// <summary>
    /// Copied from the reticle every frame while a shot is being prepared; ShootArrow aims at its
    /// centre.
    /// </summary>
    private Rect recPointer;

    public int poolSize = 5;

    /// <summary>
    /// One pool per entry of selectedArrows, in the same order, so pool i holds arrows of selected
    /// type i.
    /// </summary>
    public List<FenvotiaPool.Pool<Arrow>> arrowPools;

    [HideInInspector]
    public int arrowIndex;

    /// <summary>
    /// Seconds spent tensing, capped at timeTense in SHOT_PREPARED and reset to 0 in IDLE_TENSE and
    /// when EvaluateReticle ends.
    /// </summary>
    private float currentTenseTime;

    //valor entre 0 y 1 que indica qué tan tensada está la flecha 
    private float offsetThrowArrow;

    [Header("Sounds")]
    public AudioClip bracerSound;

    public AudioClip startTensingSound;

    public AudioClip[] tensingSounds;

    public AudioClip[] getDamageSounds;

    private SoundManager soundManager;

    /// <summary>
    /// Channel stopped on every transition that ends tensing; TENSING sets it to -1 once the
    /// tutorial is done.
    /// </summary>
    private int tensingSoundChannel;

    /// <summary>
    /// Reticle position as fractions of the reference resolution; it starts at the screen centre
    /// and the bow's modifier adjusts it when tensing begins.
    /// </summary>
    [HideInInspector]
    public Vector2 offsetPointer = new Vector2(0.5f, 0.5f);

    private Coroutine evaluateReticleCoroutine;

    private bool preparedToTense;

    public float timeTense = 2f;

    /// <summary>
    /// Fraction of timeTense after which TENSING turns into SHOT_PREPARED; with timeTense 2 that is
    /// after 1 second.
    /// </summary>
    private float limitTenseTime = 0.5f;

    [HideInInspector]
    public int tutorialTries;
    /// <summary>
    /// Plain counters are session totals, and the wave* counters are zeroed by ResetWaveParams;
    /// each increment is written out immediately.
    /// </summary>
    private int shots;
    private int waveShots;
    private int basicArrowsShots;
    private int waveBasicArrowsShots;
    private int bracerUses;
    private int waveBracerUses;
    [HideInInspector]
    public int hits;
    [HideInInspector]
    public int waveHits;
    [HideInInspector]
    public int skullshots;
    [HideInInspector]
    public int waveSkullshots;

    [HideInInspector]
    public bool dead;

    public static event OnCharacterDeadEvent OnCharacterDead;

    private void Awake()
    {
        soundManager = SoundManager.instance;

        arrowPools = new List<FenvotiaPool.Pool<Arrow>>();
    }

    private void OnEnable()
    {
        // Each enable subscribes to the game events and instantiates a fresh bow and bracer, then
        // appends new arrow pools for the selected arrows.
        StageInfo.OnConstructionPhaseStarted += RelaxCharacter;
        GameManager.OnPause += RelaxCharacter;
        GameManager.OnUnPause += PrepareCharacter;
        GameManager.OnUpdate += DoUpdate;

        StartBow();
        StartBracer();
        StartArrows();
    }

    private void OnDisable()
    {
        // Stops any tensing sound before unsubscribing, so no sound keeps playing once the
        // character is inactive.
        soundManager.StopChannel(tensingSoundChannel);
        StageInfo.OnConstructionPhaseStarted -= RelaxCharacter;
        GameManager.OnPause -= RelaxCharacter;
        GameManager.OnUnPause -= PrepareCharacter;
        GameManager.OnUpdate -= DoUpdate;
    }

    private void DoUpdate()
    {
        if (!IsDead())
        {
            // Example with timeTense 2: time accumulates until it passes 1 s, then one more frame
            // is added and the state becomes SHOT_PREPARED.
            if (currentState.Equals(CHARACTER_STATE.TENSING))
            {
                if (currentTenseTime < timeTense * limitTenseTime)
                {
                    currentTenseTime += Time.deltaTime;
                }
                else if (currentTenseTime > timeTense * limitTenseTime)
                {
                    currentTenseTime += Time.deltaTime;
                    ChangeState(CHARACTER_STATE.SHOT_PREPARED);
                }
            }
            else if (currentState.Equals(CHARACTER_STATE.SHOT_PREPARED))
            {
                // In SHOT_PREPARED, time keeps rising until it is clamped at timeTense, giving
                // full tension.
                if (currentTenseTime < timeTense)
                {
                    currentTenseTime += Time.deltaTime;
                }
                else
                {
                    currentTenseTime = timeTense;
                }
            }
            else if (currentState.Equals(CHARACTER_STATE.IDLE_TENSE))
            {
                currentTenseTime = 0;
            }
        }
        
    }

    /// <summary>
    /// Waits 0.1 s, then equips the bow, bracer and arrows exactly as OnEnable does.
    /// </summary>
    private IEnumerator WaitToPrepareCharacter()
    {
        yield return new WaitForSeconds(0.1f);
        StartBow();
        StartBracer();
        StartArrows();
    }

    private void StartBow()
    {

        Utils.Log("StartBow1" + UserManager.instance);
        Utils.Log("StartBow2" + UserManager.instance.bows.Count);
        // Bows are indexed by the selected bow index stored in UserManager.
        SetBow(UserManager.instance.bows[UserManager.instance.GetSelectedBow()]);
        Utils.Log("StartBow3");
    }

    private void StartBracer()
    {
        // The same selected bracer is shown in the GUI and then instantiated on the character.
        LevelSettings.instance.guiManager.SetBracer(UserManager.instance.bracers[UserManager.instance.GetSelectedBracer()]);
        SetBracer(UserManager.instance.bracers[UserManager.instance.GetSelectedBracer()]);
    }

    private void StartArrows()
    {

        // For each selected arrow, copies the owned amount from the matching inventory entry by
        // type, registers it in the GUI and builds its pool.
        for (int i = 0; i < UserManager.instance.selectedArrows.Count; i++)
        {
            for (int j = 0; j < UserManager.instance.arrows.Count; j++)
            {
                if (UserManager.instance.selectedArrows[i].arrow.type.Equals(UserManager.instance.arrows[j].arrow.type))
                {
                    UserManager.instance.selectedArrows[i].amount = UserManager.instance.arrows[j].amount;
                }
            }

            LevelSettings.instance.guiManager.AddItem(UserManager.instance.selectedArrows[i].arrow.GetComponent<ItemInfo>(), UserManager.instance.selectedArrows[i].amount);
            CreateArrowPool(UserManager.instance.selectedArrows[i].arrow);
        }

        // Index 0 is the arrow whose stock ThrowArrow never decreases, so it is the default and
        // the fallback.
        ChangeArrow(0);
    }

    public void SetBracer(Bracer b)
    {
        // A copy is instantiated under bracerParent, and bracerScript refers to that copy, not to
        // the prefab passed in.
        bracer = Instantiate(b.gameObject, bracerParent);
        bracerScript = bracer.GetComponent<Bracer>();
    }

    public void SetBow(Bow b)
    {
        bow = Instantiate(b.gameObject, bowParent);
        bowScript = bow.GetComponent<Bow>();
        // The bow's Animation is handed to the animation controller so that bow animations follow
        // character states.
        animationController.bowAnim = bow.GetComponent<Animation>();
    }

    public void ChangeState(CHARACTER_STATE state)
    {
        // Ignored once dead, so no later transition can leave DEAD; GetDamage relies on changing
        // state before setting dead.
        if(!IsDead()) { 
		    Utils.Log("CharacterState: " + state);

            previousState = currentState;
            currentState = state;

            switch (state)
            {
                case CHARACTER_STATE.WAIT:
                    soundManager.StopChannel(tensingSoundChannel);
                    preparedToTense = false;
                    break;
                case CHARACTER_STATE.READY:
                    soundManager.StopChannel(tensingSoundChannel);
                    preparedToTense = false;
                    break;
                case CHARACTER_STATE.TENSE:
                    soundManager.PlayClip(startTensingSound, false);
                    preparedToTense = true;
                    break;
                case CHARACTER_STATE.IDLE_TENSE:
                    break;
                case CHARACTER_STATE.DISTENSE:
                    soundManager.StopChannel(tensingSoundChannel);
                    preparedToTense = false;
                    break;
                case CHARACTER_STATE.TENSING:
                    // Starts EvaluateReticle, which keeps running while IsPreparingShot is true
                    // and cleans up once the state leaves those four states.
                    evaluateReticleCoroutine = StartCoroutine(EvaluateReticle());
                    if (GameManager.instance.tutorialDone)
                    {
                        tensingSoundChannel = -1;
                    }
                    break;
                case CHARACTER_STATE.SHOT_PREPARED:
                    break;
                case CHARACTER_STATE.SHOT:
                    soundManager.StopChannel(tensingSoundChannel);
                    ShootArrow();
                    break;
                case CHARACTER_STATE.PUT_DOWN_ARROW:
                    // If the current arrow type still has stock, a new arrow is taken from its
                    // pool; otherwise the character switches to index 0, which also creates an
                    // arrow.
                    if (UserManager.instance.selectedArrows[arrowIndex].amount > 0)
                    {
                        Utils.Log("PutDownArrow1");
                        CreateArrow();
                    }
                    else
                    {
                        Utils.Log("PutDownArrow2");
                        ChangeArrow(0);
                    }
                    break;
                case CHARACTER_STATE.DEAD:
                    soundManager.StopChannel(tensingSoundChannel);
                    break;
                case CHARACTER_STATE.WIN:
                    soundManager.StopChannel(tensingSoundChannel);
                    break;
                default:
                    break;
            }

            // Every accepted state reaches the animation controller, including those with no other
            // side effect.
            animationController.ChangeState(state);
        }
    }

    public bool IsPreparingShot()
    {
        // These four states count as preparing a shot; EvaluateReticle stops when the state is
        // none of them.
        return currentState.Equals(CHARACTER_STATE.TENSE) || currentState.Equals(CHARACTER_STATE.SHOT_PREPARED) || currentState.Equals(CHARACTER_STATE.TENSING) || currentState.Equals(CHARACTER_STATE.IDLE_TENSE);
    }

    public bool IsDead()
    {
        return dead;
    }
   
    public bool HasWin()
    {
        return currentState.Equals(CHARACTER_STATE.WIN);
    }

    #region Bows

    /// <summary>
    /// Each bow check compares the equipped bow's type, so a bow must have been equipped by
    /// StartBow first.
    /// </summary>
    public bool HasHunterBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_HUNTER);
    }

    public bool HasBoneCrusherBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_BONE_CRUSHER);
    }

    public bool HasElvenBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_ELVEN);
    }

    public bool HasMithrilBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_MITHRIL);
    }

    public bool HasDarkIronBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_DARK_IRON);
    }

    public bool HasGoblinBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_GOBLIN);
    }

    public bool HasDarkElvenBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_DARK_ELVEN);
    }

    public bool HasGuardianBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_GUARDIAN);
    }

    public bool HasDragonBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_DRAGON);
    }

    public bool HasHorusBow()
    {
        return bowScript.type.Equals(ELEMENT_TYPE.BOW_HORUS);
    }

    #endregion

    #region Bracers

    /// <summary>
    /// Bracer checks compare the equipped bracer's type and require StartBracer to have run.
    /// </summary>
    public bool HasGoblinBracer()
    {
        return bracerScript.type.Equals(ELEMENT_TYPE.BRACER_GOBLIN);
    }

    public bool HasElvenBracer()
    {
        return bracerScript.type.Equals(ELEMENT_TYPE.BRACER_ELVEN);
    }

    #endregion

    public void CreateArrowPool(Arrow arrow)
    {
        Utils.Log("CreateArrowPool");
        // The instantiated arrow is kept inactive and handed to the pool, which is then sized to
        // poolSize.
        Arrow aPooled = Instantiate(arrow.gameObject, arrowParent).GetComponent<Arrow>();
        aPooled.gameObject.SetActive(false);
        arrowPools.Add(new FenvotiaPool.Pool<Arrow>(aPooled));
        arrowPools[arrowPools.Count-1].SetSize(poolSize);
    }

    public void ChangeArrow(int index)
    {
        Utils.Log("ChangeArrow");
        // Only an arrow still on the bow is returned to its pool; an arrow in flight is left
        // alone.
        if (activeArrow != null && !arrowScript.IsFlying())
        {
            arrowPools[arrowIndex].Release(arrowScript);
            activeArrow.SetActive(false);
        }

        // The GUI gets the old and new indices, so arrowIndex is updated only after this call and
        // after the release into the old pool.
        LevelSettings.instance.guiManager.SelectItem(arrowIndex, index);
        arrowIndex = index;

        CreateArrow();
    }

    public void CreateArrow()
    {
        Utils.Log("CreateArrow1");
        // The arrow is placed at arrowParent's origin, turned 180 degrees about Y, and becomes the
        // active arrow.
        Arrow a = arrowPools[arrowIndex].Take(true);

        a.transform.parent = arrowParent;
        a.transform.localPosition = Vector3.zero;
        a.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        arrowScript = a.GetComponent<Arrow>();
        activeArrow = a.gameObject;
        Utils.Log("CreateArrow2");
        Utils.Log("ArrowIndex: " + arrowIndex);
        a.gameObject.SetActive(true);

    }

    private void ShootArrow()
    { 
        // Tutorial attempts are counted only during steps 4, 5 and 9.
        if (TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP4) ||
            TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP5) ||
            TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP9))
        {
            PersistentDataObject.instance.SetInt(INT_PARAMS.intentos, ++tutorialTries);
        }

        PersistentDataObject.instance.SetInt(INT_PARAMS.missionShots, ++shots);
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveShots, ++waveShots);

        Vector3 screenPos = recPointer.center;

        // The reticle rect uses the reference resolution, so y is flipped against its height; for
        // example, a height of 1080 and a centre y of 270 give 810.
        screenPos.y = LevelSettings.instance.guiManager.referenceResolution.y - screenPos.y;
        // The target is placed 30 units in front of the game camera.
        screenPos.z = 30;

        Vector3 worldPos = LevelSettings.instance.gameCamera.ScreenToWorldPoint(screenPos);

        positionThrowArrow = worldPos;

        // The arrow is thrown only if the active arrow object is still active.
        if (activeArrow.activeSelf)
        {
            ThrowArrow();
        }
    }

    public void ThrowArrow()
    {
        arrowScript.ThrowAction();
        // Arrows above index 0 consume stock through UserManager, while index 0 only adds to the
        // basic-arrow counters.
        if (arrowIndex > 0)
        {
            UserManager.instance.DecreaseArrowAmount(arrowIndex);
        }
        else
        {
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionBasicArrows, ++basicArrowsShots);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveBasicArrows, ++waveBasicArrowsShots);
        }
    }

    public float GetForceThrowArrow()
    {
        return bowScript.velocityArrow;
    }

    public Vector3 GetPositionArrow()
    {
        return positionThrowArrow;
    }

    public float GetOffsetThrowArrow()
    {
        // Example: 1.5 s of tensing with timeTense 2 gives 0.75; in SHOT_PREPARED time is clamped,
        // so the value stays at most 1 there.
        offsetThrowArrow = currentTenseTime / timeTense;
        return offsetThrowArrow;
    }

    private IEnumerator EvaluateReticle()
    {
        // The bow modifier is applied once when tensing starts, not every frame.
        offsetPointer = bowScript.bowShowModify.updateBowModify(offsetPointer);

        // A single WaitForEndOfFrame is reused for every iteration.
        WaitForEndOfFrame t = new WaitForEndOfFrame();

        while (IsPreparingShot())
        {
            LevelSettings.instance.guiManager.characterReticle.UpdatePosition(currentTenseTime, timeTense, offsetPointer);
            recPointer = LevelSettings.instance.guiManager.characterReticle.CurrentRectPointer;
            yield return t;
        }

        currentTenseTime = 0;

        LevelSettings.instance.guiManager.characterReticle.DisableReticle();
    }

    public void UseBracerSkill()
    {
        // The bracer skill requires a living character, an action stage and any state other than
        // WAIT.
        if (!IsDead() && LevelSettings.instance.stageInfo.IsAction() && IsPlayerPrepared())
        {
            Utils.Log("Use Bracer Skill");
            bool success = bracerScript.ActiveSkills();

            // Sound, counters, tutorial progress and GUI feedback happen only when the bracer
            // reports that the skill activated.
            if (success)
            {
                SoundManager.instance.PlayClip(bracerSound, false);
                PersistentDataObject.instance.SetInt(INT_PARAMS.missionBracer, ++bracerUses);
                PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveBracer, ++waveBracerUses);
                if (TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.BRACER_STEP0))
                {
                    TutorialManager.instance.FinishStepBracer();
                }
                LevelSettings.instance.guiManager.SkillActivated();
            }
        }
    }

    /// <summary>
    /// Runs when the construction phase starts and when the game is paused, putting the character
    /// into WAIT.
    /// </summary>
    public void RelaxCharacter()
    {
        soundManager.StopChannel(tensingSoundChannel);
        ChangeState(CHARACTER_STATE.WAIT);
    }

    /// <summary>
    /// Runs on unpause and returns the character to READY.
    /// </summary>
    private void PrepareCharacter()
    {
        soundManager.StopChannel(tensingSoundChannel);
        ChangeState(CHARACTER_STATE.READY);
    }

    public bool IsPlayerPrepared()
    {
        return !currentState.Equals(CHARACTER_STATE.WAIT);
    }

    public bool IsPreparedToTense()
    {
        return preparedToTense;
    }

    public void GetDamage(int projectile, string enemyName)
    {
        if (!IsDead()) {
            // The reason is stored as enemy name, dash and projectile, for example "A" with
            // projectile 3 gives "A-3".
            PersistentDataObject.instance.SetString(STRING_PARAMS.terminationReason, enemyName + "-" + projectile);
            // Random.Range with int arguments excludes the maximum, so any damage clip can be
            // chosen.
            soundManager.PlayClip(getDamageSounds[Random.Range(0, getDamageSounds.Length)], false);
            ChangeState(CHARACTER_STATE.DEAD);
            // Set after ChangeState so the DEAD transition is not blocked by the IsDead guard.
            dead = true;
            OnCharacterDead();
            UserManager.instance.KillPlayer();
        }
    }

    /// <summary>
    /// Only the per-wave counters are reset; session totals keep counting.
    /// </summary>
    public void ResetWaveParams()
    {
        waveShots = 0;
        waveBasicArrowsShots = 0;
        waveHits = 0;
        waveBracerUses = 0;
        waveSkullshots = 0;
    }

    public void ActivateParticles()
    {
        bracerParticles.SetActive(true);
    }

    public void DeactivateParticles()
    {
        bracerParticles.SetActive(false);
    }
}
