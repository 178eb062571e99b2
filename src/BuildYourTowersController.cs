/*
 * Drives the pre-battle tower-building phase: it plays the theme, hides combat elements, plays an
 * intro animation and guides the player to build, and the start button hands control back through
 * the stored callback. Show wires soul updates and pause events, a delayed trigger starts the
 * intro, OnAnimationTap advances it once, and the animation-end callback picks either the scripted
 * element tutorial or the idle finger hint. Every soul update checks again whether any empty slot
 * can still be built. DoRealStartBattle and RestartOrQUit both remove the handlers Show added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class BuildYourTowersController : MonoBehaviour {

	/// <summary>
	/// Raised in Show and in the animation-end path, and lowered only in DoRealStartBattle.
	/// </summary>
	public static bool IsInBuildYourTowerMode = false;

	public Button startBattleButton;
    public CanvasGroup group;
    public Image maskImage;

	public BuildYourTowersStartButton startButtonLogic;

	/// <summary>
	/// Time scale captured on pause and restored 0.2 s after resume.
	/// </summary>
	private float oldTimeScale = 1;

	public static BuildYourTowersController Instance { get; private set; }

	private Animator anim;
	private ParticleSystem[] particles;

	private System.Action OnStartBattle;

	private Collector ectoplasmCollector;

	private BuildYourTowersFingerTutorial fingerTutorial;
    
    private bool alreadyTapped;

    private const string MUSIC_THEME = "Dark Book";

    /// <summary>
    /// Start button visibility and sprite state captured by Pause, so that Resume can put them
    /// back.
    /// </summary>
    private bool startButtonActive;
    private bool startButtonStatus;

	void Awake() {
		this.anim = GetComponent<Animator>();
		this.particles = GetComponentsInChildren<ParticleSystem>();
		this.fingerTutorial = GetComponent<BuildYourTowersFingerTutorial>();
		Instance = this;

		// Starts inactive; EnableElements(false) in Show activates it again, since it sets this
		// object's active state to the opposite of its argument.
		this.gameObject.SetActive (false);
        this.startBattleButton.interactable = false;
    }

	public void Show (System.Action onStartButtonPressed) {
	    SoundPool.StopAllSounds();
	    SoundPool.PlaySound(MUSIC_THEME, SoundPool.SoundType.LOOP);

		this.ectoplasmCollector = FindObjectOfType<Collector> ();
		this.ectoplasmCollector.UpdateSoulsEvent += CheckForBuildables;
		OptionsPanel.OnPauseRaiseEvent += Pause;
		OptionsPanel.OnPauseDismissEvent += Resume;
        OptionsPanel.OnRestartQuitGame += RestartOrQUit;

		this.OnStartBattle = onStartButtonPressed;

		this.EnableElements (false);
		this.startButtonLogic.UpdateSprites (false);
		this.startBattleButton.interactable = false;
		this.startBattleButton.targetGraphic.enabled = false;

        SGController.Enabled = false;

		this.maskImage.enabled = true;
		this.anim.enabled = true;
		IsInBuildYourTowerMode = true;
        alreadyTapped = false;

        // After one second the intro animation is triggered.
        CoroutineController.instance.ExecuteDelayed(() =>
        { 
            EnableElements(false);
            this.anim.SetTrigger("Show");
        }, 1f);
	    
	}

	private void CheckForBuildables() {
		// The battle may start only once no slot is both empty and buildable; with no BaseElement
		// in the scene the search finds nothing, so start is allowed at once.
		bool canStart = !CanBuildMoreBaseElements ();
        if (canStart) {
            this.ShowAndPulsateStartButton ();
            HandTutorialController.Instance.Follow(startBattleButton.GetComponent<RectTransform>());
        }
        this.startButtonLogic.UpdateSprites (canStart);
	}

    public void OnAnimationTap() {
        // Makes repeated taps fire the Tap trigger only once per Show.
        if (!this.alreadyTapped) {
            this.alreadyTapped = true;
            this.anim.SetTrigger ("Tap");
        }

    }

	/// <summary>
	/// Called at the end of the intro: the scripted element tutorial runs when the scene has a
	/// BuildYourTowersElements, otherwise the idle finger hint runs and the start button appears
	/// without pulsing.
	/// </summary>
	public void OnBuildYourTowersAnimationEnded() {
		this.maskImage.enabled = false;
		this.anim.enabled = false;
	    PlayerReticleController.Instance.SetVisible(false);
        var tutorial = FindObjectOfType<BuildYourTowersElements>();
		if(tutorial != null) {
			IsInBuildYourTowerMode = true;
			StartCoroutine(this.BuildTutorialWithElementsCoroutine(tutorial));
		} else {
			this.fingerTutorial.Show();
			this.ShowAndPulsateStartButton(false);
		}
	}

	private IEnumerator BuildTutorialWithElementsCoroutine(BuildYourTowersElements tutorial) {
		tutorial.StartTutorial ();
		// Checks IsDone after each wait and reveals the button once the tutorial reports done.
		while (!tutorial.IsDone) {
			yield return new WaitForUnscaledSeconds (1);
		}
		this.ShowAndPulsateStartButton ();
	}

	private void ShowAndPulsateStartButton (bool pulsate = true) {
	    this.startBattleButton.targetGraphic.enabled = true;
	    this.startBattleButton.interactable = true;
        this.startBattleButton.gameObject.SetActive(true);
		// Scales the button to 1.2 times and back in a short ping-pong after a 1.2 s delay.
		if(pulsate) LeanTween.scale (startBattleButton.GetComponent<RectTransform> (), Vector3.one * 1.2f, 0.1f)
			.setLoopType(LeanTweenType.pingPong)
			.setLoopPingPong (2)
			.setDelay(1.2f);
	}

	public void OnStartBattleButtonPressed() {
		this.fingerTutorial.Hide ();
        HandTutorialController.Instance.StopFollow(null);
		// While slots are still buildable, a confirmation dialog is shown, and DoRealStartBattle
		// runs only from its start choice.
		if (CanBuildMoreBaseElements()) {
			MarloMessageDialog.Instance.Show(SingletonManager<LocalizationManager>.Instance.GetLocalizedText("BATTLE_ADVISOR"),
                SingletonManager<LocalizationManager>.Instance.GetLocalizedText("BATTLE_ADVISOR_BUILD_BUTTON"),
                null,
                SingletonManager<LocalizationManager>.Instance.GetLocalizedText("BATTLE_ADVISOR_START_BUTTON"), 
                DoRealStartBattle);
		} else {
			this.DoRealStartBattle();
		}
	}

	private void DoRealStartBattle() {
		// Removing the handlers here stops later soul updates and pause events from reaching this
		// object during battle.
		this.ectoplasmCollector.UpdateSoulsEvent -= CheckForBuildables;

		OptionsPanel.OnPauseRaiseEvent -= Pause;
		OptionsPanel.OnPauseDismissEvent -= Resume;
        OptionsPanel.OnRestartQuitGame -= RestartOrQUit;

	    SoundPool.StopOneSound(2, MUSIC_THEME);

		// EnableElements(true) hides this overlay and shows the bracer button, reticle, start
		// button and player model again; false does the reverse.
		this.EnableElements (true);
		IsInBuildYourTowerMode = false;
		this.OnStartBattle.SafeInvoke(false);
	}

	public void EnableElements(bool enabled) {
		this.gameObject.SetActive (!enabled);
		var bracerButton = FindObjectOfType<BracerSkillButton> ();
		if (bracerButton != null) {
			bracerButton.SetDisabled(!enabled);
			bracerButton.SetEnabled(enabled);
			bracerButton.UpdateSGObject();
		}

	    PlayerReticleController.Instance.SetVisible(enabled);

		this.startBattleButton.gameObject.SetActive(enabled);
		var player = FindObjectOfType<CharacterIAController> ();
		if(player != null) player.transform.FindChild ("Model").gameObject.SetActive (enabled);
	}

	private bool CanBuildMoreBaseElements() {
		var elements = FindObjectsOfType<BaseElement> ();
		for(var i = 0; i < elements.Length; i++) {
			if(elements[i].IsEmpty() && elements[i].CanBuild())
				return true;
		}
		return false;
	}

	private void Pause() {
		oldTimeScale = Time.timeScale;
	    // Saved before the button is hidden under the pause menu, then restored by Resume.
	    startButtonActive = this.startBattleButton.gameObject.activeInHierarchy;
	    startButtonStatus = this.startButtonLogic.isActive;
        this.startBattleButton.gameObject.SetActive(false);
	}

	private void Resume() {
	    this.startBattleButton.gameObject.SetActive(startButtonActive);
        this.startButtonLogic.UpdateSprites(startButtonStatus);
		StartCoroutine(DelayedTimeScale());
	}

	private void RestartOrQUit()
	{
	    // Removes the same handlers as DoRealStartBattle, for leaving without starting the battle.
	    OptionsPanel.OnRestartQuitGame -= RestartOrQUit;
		this.ectoplasmCollector.UpdateSoulsEvent -= CheckForBuildables;
		OptionsPanel.OnPauseRaiseEvent -= Pause;
		OptionsPanel.OnPauseDismissEvent -= Resume;

	    SoundPool.StopOneSound(0.2f, MUSIC_THEME);
        if(this.fingerTutorial != null)
            this.fingerTutorial.Hide();
	}

	private IEnumerator DelayedTimeScale() {
		yield return new WaitForSeconds (0.2f);
		Time.timeScale = oldTimeScale;
	}
}
