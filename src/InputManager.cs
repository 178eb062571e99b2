/*
 * Turns touchscreen input into either taps on scene objects or bow aiming and shooting for a
 * character. Each frame GameManager.OnUpdate calls DoUpdate, which first raycasts every new touch
 * through CheckAction. If an object is hit, that object handles the touch; otherwise a touch
 * inside the aiming band claims the move and shoot finger slots. Moves of the move finger go to
 * CalculateRotation, which shifts the pointer offset and nudges the Model child's position and
 * angles within MoveDelimeter limits around the rest pose captured in Awake. Lifting fingers
 * drives the character's state changes toward a shot, and RelaxCharacter restores the rest pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour {

    /// <summary>
    /// Finger ids of the touches that aim and shoot; -1 means no finger holds the slot. One began
    /// touch usually fills both slots with the same id.
    /// </summary>
    private int moveFinger = -1, shootFinger = -1;
    private float maxTouchPosition, minTouchPosition;
    /// <summary>
    /// Touch positions in screen pixels for the current and previous move event; CalculateRotation
    /// uses their difference.
    /// </summary>
    private Vector3 pos, oldPos;
    private bool firstTouch, secondTouch;
    private float deltaPosX, deltaPosY, deltaRotX, deltaRotY;
    private Vector2 newOP;
    private Vector3 newLP, newEA;

    /// <summary>
    /// Needs at least four entries; Start picks one by screen height and uses it for both translate
    /// and rotate sensitivity.
    /// </summary>
    public float[] sensivityRange;
    public float sensivityTranslate = 0.1f;
    private float sensivityTranslateX, sensivityTranslateY;
    public float sensivityRotate = 1f;
    private float sensivityRotateX, sensivityRotateY;
    public float deadZone = 0.01f;
    private float deadZoneX, deadZoneY;
    /// <summary>
    /// Multipliers for large per-event movements: a raw pixel delta of at least
    /// aceleratePointNormal (10) is scaled by 1.5, and at least aceleratePointBig (20) by 2.
    /// </summary>
    private float acelerateFactorX = 1f, acelerateFactorY = 1f;
    private float aceleratePointNormal = 10f;
    private float aceleratePointBig = 20f;

    private CharacterController characterController;
    private Transform modelTransform;
    /// <summary>
    /// Set as a side effect by TouchObjectWithTag and TouchObjectWithLayer, then read by the
    /// ClickIn methods, so those must run right after a successful match.
    /// </summary>
    private GameObject touchedObject;

    [SerializeField]
    public MoveDelimeter moveBowDelimeter;

    private StageInfo stageInfo;
    private Vector2 referenceResolution;

    private Ray touchRay;
    private RaycastHit[] touchHits;
    /// <summary>
    /// Handle of the running WaitForIdleTense, kept so a touch release or an object tap can stop
    /// it.
    /// </summary>
    private Coroutine waitForIdleTenseCoroutine;

    /// <summary>
    /// Limits for moving the Model child, all as offsets from the rest pose stored here. With the
    /// defaults, x may shift by ±0.5, y by ±0.1, pitch from 0 to 20 degrees above rest and yaw by
    /// ±10.
    /// </summary>
    [System.Serializable]
    public class MoveDelimeter
    {
        public float minRotateX = 0f;
        public float minTranslateX = -0.5f; 
        public float maxTranslateX = 0.5f;
        public float minTranlateY = -0.1f;
        public float maxTranslateY = 0.1f;
        private Vector3 initPosition;
        public float maxRotateX = 20f;
        public float minRotateY = -10f;
        public float maxRotateY = 10f;
        private Vector3 initRotation;

        public void setInitPosition(Vector3 v)
        {
            initPosition = v;
        }

        public Vector3 getInitPosition()
        {
            return initPosition;
        }

        public void setInitRotation(Vector3 v)
        {
            initRotation = v;
        }

        public Vector3 getInitRotation()
        {
            return initRotation;
        }


    }
    
    /// <summary>
    /// Needs a CharacterController component and a child named Model. The rest pose is captured
    /// here, before any input moves the model, because clamping and RelaxCharacter both measure
    /// from it.
    /// </summary>
    void Awake()
    {
        characterController = GetComponent<CharacterController>();
        modelTransform = transform.Find("Model");
        moveBowDelimeter.setInitPosition(modelTransform.localPosition);
        moveBowDelimeter.setInitRotation(modelTransform.localEulerAngles);
    }

    void Start () {        
        stageInfo = LevelSettings.instance.stageInfo;
        referenceResolution = LevelSettings.instance.guiManager.referenceResolution;

        // Screen heights up to 710 use entry 0, 711 to 1070 use entry 1, 1071 to 1210 use entry 2,
        // and taller screens use entry 3; a 1080-pixel-high screen gets entry 2.
        if (Screen.height >= 0 && Screen.height <= 710)
        {
            sensivityTranslate = sensivityRange[0];
            sensivityRotate = sensivityRange[0];
        }
            
        else if(Screen.height <= 1070)
        {
            sensivityTranslate = sensivityRange[1];
            sensivityRotate = sensivityRange[1];
        }
            
        else if (Screen.height <= 1210)
        {
            sensivityTranslate = sensivityRange[2];
            sensivityRotate = sensivityRange[2];
        }
        
        else
        {
            sensivityTranslate = sensivityRange[3];
            sensivityRotate = sensivityRange[3];
        }

        // Aiming touches must have x between 10% of the screen width and the full screen width.
        // With a screen width of 1080, that is 108..1080. Touch positions are screen pixels, so
        // the band is measured on the screen, not on the reference resolution.
        maxTouchPosition = Screen.width;
        minTouchPosition = Screen.width * 0.1f;
        // Sensitivity is spread per reference pixel: a sensitivity of 0.5 with a reference width
        // of 1000 gives 0.0005 per pixel.
        sensivityTranslateX = sensivityTranslate / referenceResolution.x;
        sensivityTranslateY = sensivityTranslate / referenceResolution.y;
        sensivityRotateX = sensivityRotate / referenceResolution.x;
        sensivityRotateY = sensivityRotate / referenceResolution.y;
        // The dead zone scales with 5% of the reference size; for example deadZone 0.01 and a
        // reference width of 800 give 0.01 / 40 = 0.00025, compared against pixel deltas.
        deadZoneX = deadZone / (referenceResolution.x * 0.05f);
        deadZoneY = deadZone / (referenceResolution.y * 0.05f);
        Utils.Log("DeadZone: " + deadZoneX + " y " + deadZoneY);

    }

    /// <summary>
    /// DoUpdate runs from GameManager.OnUpdate, not from a Unity Update method, so input is read
    /// only while this component is enabled and the game manager ticks. The start of the
    /// construction phase clears the fingers and resets the pose; pausing resets the pose.
    /// </summary>
    void OnEnable()
    {
        StageInfo.OnConstructionPhaseStarted += OnFirstTouchUp;
        StageInfo.OnConstructionPhaseStarted += RelaxCharacter;
        GameManager.OnUpdate += DoUpdate;
        GameManager.OnPause += RelaxCharacter;
    }

    /// <summary>
    /// Removes each handler added in OnEnable, so a disabled object gets no further calls from
    /// these events.
    /// </summary>
    void OnDisable()
    {
        StageInfo.OnConstructionPhaseStarted -= OnFirstTouchUp;
        StageInfo.OnConstructionPhaseStarted -= RelaxCharacter;
        GameManager.OnUpdate -= DoUpdate;
        GameManager.OnPause -= RelaxCharacter;
    }

    void DoUpdate()
    {
        // Input is ignored while paused, after death or a win, and during the tutorial steps
        // listed here.
        if (!GameManager.instance.isPaused && !characterController.IsDead()
            && !characterController.HasWin()
            && !TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP2)
            && !TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP8)
            && !TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP12)
            && !TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.BARRICADE_STEP2))
        {
            // These steps advance on the first frame that passes the gate, whether or not a touch
            // exists.
            if (TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP4))
            {
                TutorialManager.instance.FinishStep();
                TutorialManager.instance.StartStep(TutorialManager.TUTORIAL_STEPS.STEP5);
            }
            else  if (TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP6))
            {
                TutorialManager.instance.FinishStep();
                TutorialManager.instance.StartStep(TutorialManager.TUTORIAL_STEPS.STEP7);
            }

            foreach (Touch mouseEvent in Input.touches)
            {
                if (CheckTouchBegan(mouseEvent))
                {
                    // A new touch that is not over a UI element resets the GUI panels.
                    if (!EventSystem.current.IsPointerOverGameObject(mouseEvent.fingerId))
                    {
                        LevelSettings.instance.guiManager.ResetPanels();
                    }

                    // Object taps take priority: when CheckAction handles the touch, aiming state
                    // is cleared instead of started.
                    if (CheckAction(mouseEvent.position))
                    {
                        OnActionDone();
                    }
                    else if (characterController.IsPlayerPrepared() && stageInfo.IsAction())
                    {
                        if (mouseEvent.position.x >= minTouchPosition && (mouseEvent.position.x <= maxTouchPosition))
                        {
                            // Both calls get the same touch, so a lone finger holds the move and
                            // shoot slots at once; each call claims its slot only if that slot is
                            // free.
                            OnFirstTouchDown(mouseEvent);
                            OnSecondTouchDown(mouseEvent);

                            #region tutorial
                            // First-time flow: each step advances once and reports to analytics.
                            if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceGo_1))
                            {
                                PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PulsaCargarFlecha);

                                AnalyticsManager.instance.FtueStepEvent(false, false, false);
                            }
                            else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PulsaX5))
                            {
                                PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PulsaPantalla);

                                AnalyticsManager.instance.FtueStepEvent(false, false, false);
                            }
                            #endregion
                        }
                    }
                }
                else if(stageInfo.IsAction() && mouseEvent.fingerId == moveFinger && CheckTouchMoving(mouseEvent))
                {
                    // Only the move finger's Moved events aim; oldPos is updated after the
                    // calculation so the next delta is measured per event.
                    pos = GetPos(mouseEvent);
                    CalculateRotation();
                    oldPos = pos;
                }
                else if (stageInfo.IsAction() && CheckTouchEnded(mouseEvent))
                {
                    // Lifting the move finger ends both roles; lifting a separate shoot finger
                    // ends only shooting and leaves aiming active.
                    if (mouseEvent.fingerId == moveFinger)
                    {
                        OnFirstTouchUp();
                        OnSecondTouchUp();
                    }
                    else if (mouseEvent.fingerId == shootFinger)
                    {
                        OnSecondTouchUp();
                    }
                }
            }
        }
                
    }

    /// <summary>
    /// Runs when a touch hit a scene object: drops both fingers, cancels any pending tense wait,
    /// switches to DISTENSE in the action phase, and returns the model to rest.
    /// </summary>
    private void OnActionDone()
    {
        moveFinger = -1;
        shootFinger = -1;
        if (waitForIdleTenseCoroutine != null)
            StopCoroutine(waitForIdleTenseCoroutine);
        if (stageInfo.IsAction())
        {
            Utils.Log("Distense");
            characterController.ChangeState(CHARACTER_STATE.DISTENSE);
            
        }
        RelaxCharacter();
    }

    /// <summary>
    /// The character is set to TENSE unless IsPreparedToTense reports it ready, and both positions
    /// start at the touch, so the first move delta is measured from here.
    /// </summary>
    private void OnFirstTouchDown(Touch t = default(Touch))
    {
        if(moveFinger == -1)
        {
            moveFinger = t.fingerId;

            if (!characterController.IsPreparedToTense())
            {
                characterController.ChangeState(CHARACTER_STATE.TENSE);
            }
            oldPos = pos = GetPos(t);
        }
    }

    /// <summary>
    /// Also runs at the start of the construction phase. It clears both fingers but changes no
    /// character state; in DoUpdate, OnSecondTouchUp follows it for that.
    /// </summary>
    private void OnFirstTouchUp()
    {
        moveFinger = -1;
        shootFinger = -1;
        if (waitForIdleTenseCoroutine != null)
            StopCoroutine(waitForIdleTenseCoroutine);
        Utils.Log("Distense");
    }

    /// <summary>
    /// If the character is already IDLE_TENSE or TENSE it starts TENSING at once; otherwise a
    /// coroutine waits for IDLE_TENSE first. The shoot slot is claimed either way.
    /// </summary>
    private void OnSecondTouchDown(Touch t = default(Touch))
    {
        if (shootFinger == -1)
        {
            Utils.Log("OnSecondTouchDown");
            if (characterController.currentState.Equals(CHARACTER_STATE.IDLE_TENSE) || characterController.currentState.Equals(CHARACTER_STATE.TENSE))
            {
                characterController.ChangeState(CHARACTER_STATE.TENSING);
                if (waitForIdleTenseCoroutine != null)
                    StopCoroutine(waitForIdleTenseCoroutine);
            }
            else
            {
                waitForIdleTenseCoroutine = StartCoroutine(WaitForIdleTense());
            }
            shootFinger = t.fingerId;

        }
    }

    /// <summary>
    /// Release fires only if the shot is prepared; from any other state except WAIT the character
    /// goes back to IDLE_TENSE. The pending wait is stopped first, so it cannot start TENSING after
    /// release.
    /// </summary>
    private void OnSecondTouchUp()
    {
        shootFinger = -1;
        if(waitForIdleTenseCoroutine != null)
            StopCoroutine(waitForIdleTenseCoroutine);
        if (characterController.currentState.Equals(CHARACTER_STATE.SHOT_PREPARED))
        {
            characterController.ChangeState(CHARACTER_STATE.SHOT);
        }
        else if(!characterController.currentState.Equals(CHARACTER_STATE.WAIT))
        {
            characterController.ChangeState(CHARACTER_STATE.IDLE_TENSE);
        }
    }

    /// <summary>
    /// Checks once per end of frame until the state is IDLE_TENSE, then switches to TENSING. It has
    /// no timeout and ends only on reaching IDLE_TENSE or through StopCoroutine.
    /// </summary>
    IEnumerator WaitForIdleTense()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (!characterController.currentState.Equals(CHARACTER_STATE.IDLE_TENSE))
        {
            yield return wait;
        }
        if ( characterController.currentState.Equals(CHARACTER_STATE.IDLE_TENSE) || characterController.currentState.Equals(CHARACTER_STATE.TENSE))
        {
            characterController.ChangeState(CHARACTER_STATE.TENSING);
        }
    }

    private bool CheckTouchBegan(Touch t = default(Touch))
    {
        if(t.phase == TouchPhase.Began)
        {
            return true;
        }
        return false;
    }

    private bool CheckTouchMoving(Touch t = default(Touch))
    {
        if(t.phase == TouchPhase.Moved)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Canceled counts as ended, so a touch interrupted by the system still frees its slot.
    /// </summary>
    private bool CheckTouchEnded(Touch t = default(Touch))
    {
        if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Touch.position is a Vector2 in screen pixels, so the returned z is 0.
    /// </summary>
    private Vector3 GetPos(Touch t = default(Touch))
    {
        return t.position;
    }

    private void CalculateRotation()
    {
        // Per-event pixel deltas at or under the dead zone become zero.
        deltaPosX = pos.x - oldPos.x;
        deltaPosY = pos.y - oldPos.y;
        if (Mathf.Abs(deltaPosX) <= deadZoneX)
            deltaPosX = 0;
        if (Mathf.Abs(deltaPosY) <= deadZoneY)
            deltaPosY = 0;

        // Example: a delta of 15 pixels is at least 10 but under 20, so it becomes 22.5; a delta
        // of 25 becomes 50; a delta of 9 stays 9.
        acelerateFactorX = 1f;
        acelerateFactorY = 1f;
        if (Mathf.Abs(deltaPosX) >= aceleratePointBig)
            acelerateFactorX = 2;
        else if (Mathf.Abs(deltaPosX) >= aceleratePointNormal)
            acelerateFactorX = 1.5f;
        if (Mathf.Abs(deltaPosY) >= aceleratePointBig)
            acelerateFactorY = 2;
        else if (Mathf.Abs(deltaPosY) >= aceleratePointNormal)
            acelerateFactorY = 1.5f;

        deltaPosX *= acelerateFactorX;
        deltaPosY *= acelerateFactorY;

        // The accelerated pixel deltas are kept for rotation before they are scaled into
        // translation units.
        deltaRotX = deltaPosX;
        deltaRotY = deltaPosY;

        deltaPosX *= Time.deltaTime * sensivityTranslateX;
        deltaPosY *= Time.deltaTime * sensivityTranslateY;

        // Sin(pi/2 + a) equals cos(a), so this swings between 1 and 1.5 over time; multiplied by
        // 0.2, it lowers the model by 0.2 to 0.3 on each call, before clamping.
        float horitzontalOffset = (1 - Mathf.Sin(Mathf.PI / 2 + Time.time * 3.5f))*.25f+1;

        // Moving the finger up lowers the pointer's y, because the y delta is subtracted. The
        // pointer stays within 0.05 to 0.95 on both axes, around the centre of 0.5 set by
        // RelaxCharacter.
        newOP = new Vector2(characterController.offsetPointer.x + deltaPosX, characterController.offsetPointer.y - deltaPosY);
        newOP.x = Mathf.Clamp(newOP.x, 0.05f, 0.95f);
        newOP.y = Mathf.Clamp(newOP.y, 0.05f, 0.95f);
        characterController.offsetPointer = newOP;

        // muevo la posicion del arco para dar sensacion de que el personaje panea
        newLP = new Vector3(modelTransform.localPosition.x + deltaPosX, modelTransform.localPosition.y + deltaPosY - horitzontalOffset * 0.2f, moveBowDelimeter.getInitPosition().z);
        newLP.x = Mathf.Clamp(newLP.x, moveBowDelimeter.getInitPosition().x + moveBowDelimeter.minTranslateX, moveBowDelimeter.getInitPosition().x + moveBowDelimeter.maxTranslateX);
        newLP.y = Mathf.Clamp(newLP.y , moveBowDelimeter.getInitPosition().y + moveBowDelimeter.minTranlateY, moveBowDelimeter.getInitPosition().y + moveBowDelimeter.maxTranslateY);
        modelTransform.localPosition = newLP;

        deltaRotX *= Time.deltaTime * sensivityRotateX;
        deltaRotY *= Time.deltaTime * sensivityRotateY;
        // Vertical finger motion drives pitch (euler x), and horizontal motion drives yaw (euler
        // y). Roll stays at the rest value. The angles read back are taken relative to the rest
        // pose, so 359 just below a rest of 0 counts as -1, not as 359.
        newEA = new Vector3(moveBowDelimeter.getInitRotation().x + Mathf.DeltaAngle(moveBowDelimeter.getInitRotation().x, modelTransform.localEulerAngles.x) + deltaRotY,
            moveBowDelimeter.getInitRotation().y + Mathf.DeltaAngle(moveBowDelimeter.getInitRotation().y, modelTransform.localEulerAngles.y) + deltaRotX, moveBowDelimeter.getInitRotation().z);
        // Example with the defaults and a rest pitch of 0: a current pitch of 18 plus a delta of 5
        // gives 23, which is clamped to 20.
        newEA.x = Mathf.Clamp(newEA.x, moveBowDelimeter.getInitRotation().x + moveBowDelimeter.minRotateX , moveBowDelimeter.getInitRotation().x + moveBowDelimeter.maxRotateX);
        newEA.y = Mathf.Clamp(newEA.y , moveBowDelimeter.getInitRotation().y + moveBowDelimeter.minRotateY , moveBowDelimeter.getInitRotation().y + moveBowDelimeter.maxRotateY);
        modelTransform.localEulerAngles = newEA;

    }

    /// <summary>
    /// Puts the model and the pointer back at rest; also the handler for pause and for the start of
    /// the construction phase.
    /// </summary>
    private void RelaxCharacter()
    {
        modelTransform.localPosition = moveBowDelimeter.getInitPosition();
        modelTransform.localEulerAngles = moveBowDelimeter.getInitRotation();
        characterController.offsetPointer = new Vector2(0.5f, 0.5f);
    }

    /// <summary>
    /// Returns true when the touch lands on something that handles taps, and sets touchedObject for
    /// it. Throwable objects are checked in any phase. Base elements, then towers, then strategic
    /// objects are checked only during construction, and the first match wins. Nothing is handled
    /// while a GUI panel is open.
    /// </summary>
    private bool CheckAction(Vector3 touchPos)
    {
        touchRay = LevelSettings.instance.gameCamera.ScreenPointToRay(touchPos);
        touchHits = Physics.RaycastAll(touchRay);

        // Debug.DrawLine shows the ray in the Scene view for 1000 seconds.
        Debug.DrawLine(touchRay.origin, touchRay.origin + touchRay.direction * 1000f, Color.green, 1000f);

        if (stageInfo.IsAction())
        {
            LevelSettings.instance.guiManager.ResetPanels();
        }

        if (!LevelSettings.instance.guiManager.HasPanelOpened())
        {
            if (TouchObjectWithTag(touchHits, "ThrowableObject"))
            {
                ClickInThrowable();
                return true;
            }

            if (stageInfo.IsConstruction())
            {
                if (TouchObjectWithTag(touchHits, "BaseElement"))
                {
                    ClickInBaseElement();

                    // The tutorial moves from STEP1 to STEP2 when a base element is tapped.
                    if (TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP1))
                    {
                        TutorialManager.instance.FinishStep();
                        TutorialManager.instance.StartStep(TutorialManager.TUTORIAL_STEPS.STEP2);
                    }
                    return true;
                }
                else if (TouchObjectWithLayer(touchHits, "TowerDetector"))
                {
                    ClickInTower();
                    return true;
                }
                else if (TouchObjectWithLayer(touchHits, "StrategicDetector"))
                {
                    ClickInStrategic();
                    return true;
                }
            }
        }

        return false;
    }

    private void ClickInThrowable()
    {
        LevelSettings.instance.guiManager.ResetPanels();
        touchedObject.GetComponent<ThrowableObject>().Touched();
    }

    private void ClickInBaseElement()
    {
        LevelSettings.instance.guiManager.ResetPanels();
        touchedObject.GetComponent<BaseElement>().Touched();
    }

    /// <summary>
    /// The component is taken from the root of the hit object's hierarchy, not from the collider's
    /// own object.
    /// </summary>
    private void ClickInTower()
    {
        LevelSettings.instance.guiManager.ResetPanels();
        touchedObject.transform.root.GetComponent<Towers>().Touched();
    }

    private void ClickInStrategic()
    {
        LevelSettings.instance.guiManager.ResetPanels();
        touchedObject.transform.root.GetComponent<StrategicObject>().Touched();
    }

    /// <summary>
    /// Scans hits in array order and keeps the first one whose layer matches the named layer; the
    /// loop condition stops the scan at that match. An empty array returns false and leaves
    /// touchedObject unchanged.
    /// </summary>
    private bool TouchObjectWithLayer(RaycastHit[] hits, string layer)
    {
        bool isWithLayer = false;
        for (int i = 0; (i < hits.Length && !isWithLayer); ++i)
        {

            Utils.Log("Layer: " + hits[i].collider.gameObject.layer);
            if (hits[i].collider.gameObject.layer.Equals(LayerMask.NameToLayer(layer)))
            {
                isWithLayer = true;
                touchedObject = hits[i].collider.gameObject;
            }
        }
        return isWithLayer;
    }

    /// <summary>
    /// Same scan as TouchObjectWithLayer, matching by tag instead of layer.
    /// </summary>
    private bool TouchObjectWithTag(RaycastHit[] hits, string tag)
    {
        bool isWithTag = false;
        for (int i = 0; i < hits.Length && !isWithTag;++i)
        {
            if (hits[i].collider.CompareTag(tag))
            {
                isWithTag = true;
                touchedObject = hits[i].collider.gameObject;
            }
        }
        return isWithTag;
    }

}
