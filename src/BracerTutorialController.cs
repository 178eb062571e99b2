/*
 * Runs a tutorial that freezes time and points a hand at the bracer skill when stamina runs out.
 * While the object is enabled it listens to static game events: the stamina-over event tries
 * ShowTutorialArrows, and end of level, new wave, pause and skill use all call HideTutorialArrows.
 * A show sets time scale, pause availability, the quiver, the animator and the hand pointer, and a
 * hide puts each of them back.
 */
using UnityEngine;

public class BracerTutorialController : MonoBehaviour {

    public static BracerTutorialController Instance { get; private set; }

    // Variables públicas en el Inspector.
    [SerializeField] public RectTransform topArrowTransform;
    [SerializeField] public RectTransform leftArrowTransform;

    // Otras variables privadas.
    private Animator anim;
    /// <summary>
    /// Cleared only by Setup, so the tutorial shows at most once between Setup calls.
    /// </summary>
    private bool alreadyShown;
    private bool showing;

    // Métodos de MonoBehaviour.

    void Awake() {
        BracerTutorialController.Instance = this;
        this.anim = GetComponent<Animator>();
        // Starts hidden with showing false, so hide events that arrive before any show return at
        // once.
        this.Show(false);
    }

    void OnEnable() {
        GameGUI.OnStaminaOverEvent += ShowTutorialArrows;
        StageInfo.OnEndLevelEvent += HideTutorialArrows;
        StageInfo.OnNewWaveEvent += HideTutorialArrows;
        OptionsPanel.OnPauseRaiseEvent += HideTutorialArrows;
        SkillStaminaMin.OnSkillUse += HideTutorialArrows;
    }

    void OnDisable() {
        GameGUI.OnStaminaOverEvent -= ShowTutorialArrows;
        StageInfo.OnEndLevelEvent -= HideTutorialArrows;
        StageInfo.OnNewWaveEvent -= HideTutorialArrows;
        OptionsPanel.OnPauseRaiseEvent -= HideTutorialArrows;
        SkillStaminaMin.OnSkillUse -= HideTutorialArrows;
    }

    // Métodos propios.
    void Show(bool doShow) {
        showing = doShow;
        this.leftArrowTransform.gameObject.SetActive(doShow);
    }

    public void Setup(Vector2 topViewportPos) {
        RectTransform canvasRect = GetComponentInParent<Canvas>().GetComponent <RectTransform>();

        this.alreadyShown = false;

        // Converts a viewport position to anchored pixels by scaling it by the parent canvas size;
        // for example (0.5, 0.9) on an 800 by 600 canvas gives (400, 540).
        this.topArrowTransform.anchoredPosition = new Vector3 (topViewportPos.x * canvasRect.sizeDelta.x, topViewportPos.y * canvasRect.sizeDelta.y, 0);
    }

    public void ShowTutorialArrows() {

        // Each gate returns silently: already showing, a bracer other than the soft leather one,
        // or a skill not fully reloaded.
        if (this.showing) {
            return;
        }

        if (FindObjectOfType<CharacterIAController>().bracerInstance.GetComponent<Bracer>().type != Item.TYPE.SOFT_LEATHER_BRACER) {
            return;    
        }

        // Mientras no sea posible mostrar los menús/botones no mostrar el tutorial.
        if (FindObjectOfType<CharacterIAController>().GetPercReloadSkill() < 1) {
            return;
        }

        int levelIndex = Utils.GetLevelIndex(LevelController.GetInstance().getLevelName());
        // Only level indices below 3 show it, and only once until Setup clears the flag.
        if (levelIndex < 3 && !alreadyShown) {
            alreadyShown = true;

            Utils.TimeScale = 0f;

            Show(true);
            DisablePause(true);

            anim.enabled = true;
            HandTutorialController.Instance.Follow(topArrowTransform);
            SkullAnalytics.StartLogTutorial(SkullAnalytics.TutorialId.InGameBracer);
        }
    }

    public void HideTutorialArrows() {

        if (!this.showing) {
            return;
        }

        Utils.TimeScale = 1f;

        // Relaxing the player and stopping the log happen only when the bracer tutorial is the one
        // being logged.
        if (SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.InGameBracer) {
            SkullAnalytics.StopLogTutorial();
            LevelController.GetInstance().RelaxPlayer();
        }

        anim.enabled = false;

        Show(false);
        DisablePause(false);
        HandTutorialController.Instance.StopFollow(null);
    }

    /// <summary>
    /// Turns pause off on the GUI if one exists, and sets the quiver to the opposite state for the
    /// same span.
    /// </summary>
    void DisablePause(bool disablePause) {
        // Disable pause options
        if (FindObjectOfType<GameGUI>() != null) {
            FindObjectOfType<GameGUI>().PauseDisabled = disablePause;
        }
        QuiverController.Instance.SetEnabled(!disablePause);
    }
}
