/*
 * Update polls the hero's bracer every frame, and the quiver slots are filled in order through the
 * slots counter. The phase methods switch the wave text and the start button. At the end of a
 * battle, ActivateVideoPanel requests a rewarded video and starts a countdown in unscaled time;
 * when the countdown runs out, the game over panel opens. CloseVideoPanel stops any running
 * countdown, so a video success, a video failure or game over can each end the offer without the
 * countdown firing later. countdown holds the running coroutine, and slots counts the quiver slots
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The battle HUD: the quiver, the bracer, ectoplasm and wave, the build panels, and the end of a
/// battle (the continue video with its countdown, game over, victory) and the way back to the menu.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public Vector2 referenceResolution = new Vector2(1920, 1080);
    public RectTransform canvasTransform;
    public CharacterReticleController characterReticle;
    public PopUpQuest popUpQuestScript;
    public ParticleSystem EctoplasmFX;

    [Header("Build panels")]
    public BaseElementPanel towerPanel;
    public BaseElementPanel strategicPanel;
    public UpgradeTowerPanel upgradeTowerPanel;
    public DeleteStrategicPanel deleteStrategicPanel;

    [Header("Quiver")]
    public List<Button> quiverButtons;
    public List<Image> quiverIcons;
    public List<Text> quiverAmounts;
    public List<GameObject> quiverSelected;

    [Header("Bracer")]
    public Image bracerIcon;
    public Image bracerReload;
    public GameObject skillActive;

    [Header("Phases")]
    public Text ectoplasmText;
    public Text waveText;
    public GameObject startButton;
    public GameObject pausePanel;

    [Header("End of battle")]
    public GameObject videoPanel;
    public Text videoCountdownText;
    public float videoCountdown = 5f;
    public GameObject gameOverPanel;
    public GameObject winPanel;
    public Text winGoldText;
    public Text winStarsText;
    /// <summary>The loading screen's prefab.</summary>
    public LoadingScreenInit loadingScreen;
    public string menuScene = "1_Menu";
    public AudioClip refuseSound;

    private int slots;
    private Coroutine countdown;

    /// <summary>
    /// Read from the canvas on each call, so it follows any resize.
    /// </summary>
    public Rect canvasRect
    {
        get { return canvasTransform.rect; }
    }

    void Update()
    {
        // The reload fill follows GetPercReloadSkill, and skillActive follows the Skill flag, so
        // the marker turns off again when the flag clears. With no bracer, both keep their last
        // value.
        Bracer bracer = LevelSettings.instance.characterController.bracerScript;
        if (bracer != null)
        {
            bracerReload.fillAmount = bracer.GetPercReloadSkill();
            Skill skill = bracer.GetComponent<Skill>();
            skillActive.SetActive(skill != null && skill.active);
        }
    }

    #region Panels
    public void ResetPanels()
    {
        towerPanel.gameObject.SetActive(false);
        strategicPanel.gameObject.SetActive(false);
        upgradeTowerPanel.gameObject.SetActive(false);
        deleteStrategicPanel.gameObject.SetActive(false);
    }

    public bool HasPanelOpened()
    {
        return towerPanel.gameObject.activeSelf || strategicPanel.gameObject.activeSelf
            || upgradeTowerPanel.gameObject.activeSelf || deleteStrategicPanel.gameObject.activeSelf;
    }
    #endregion

    #region Quiver and bracer
    /// <summary>Shows the next quiver slot with its arrow and stock.</summary>
    public void AddItem(ItemInfo itemInfo, int amount)
    {
        // slots only grows, so the third call fills slot 2. There can be at most one call per
        // quiver button, or the index runs past the lists.
        int slot = slots++;
        quiverButtons[slot].gameObject.SetActive(true);
        quiverIcons[slot].sprite = itemInfo.gameIcon;
        quiverAmounts[slot].text = amount.ToString();
    }

    /// <summary>
    /// The old marker is turned off before the new one is turned on, so passing the same index for
    /// both leaves it on.
    /// </summary>
    public void SelectItem(int oldIndex, int newIndex)
    {
        quiverSelected[oldIndex].SetActive(false);
        quiverSelected[newIndex].SetActive(true);
    }

    public void UpdateArrowAmount(int index, int amount)
    {
        quiverAmounts[index].text = amount.ToString();
    }

    /// <summary>A quiver slot's button: its arrow goes on the bow while it has any left.</summary>
    public void SelectArrow(int index)
    {
        // Slot 0 is never refused for stock. Any other slot needs at least one arrow left in the
        // selectedArrows entry with the same index.
        if (index > 0 && UserManager.instance.selectedArrows[index].amount <= 0)
        {
            SoundManager.instance.PlayClip(refuseSound, false);
            return;
        }
        LevelSettings.instance.characterController.ChangeArrow(index);
        // At STEP8, picking any slot but the basic one records the PulsaX5 landmark, sends the
        // FTUE event and advances the tutorial.
        if (index > 0 && TutorialFlow.At(TutorialManager.TUTORIAL_STEPS.STEP8))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PulsaX5);
            AnalyticsManager.instance.FtueStepEvent();
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP8);
        }
    }

    public void SetBracer(Bracer bracer)
    {
        bracerIcon.sprite = bracer.GetComponent<ItemInfo>().gameIcon;
    }

    public void UseBracer()
    {
        LevelSettings.instance.characterController.UseBracerSkill();
    }

    public void SkillActivated()
    {
        skillActive.SetActive(true);
    }

    /// <summary>Refills the quiver for gems when the player has them; refused otherwise.</summary>
    public void RecoverArrows()
    {
        if (UserManager.instance.CanRecoverArrows())
        {
            UserManager.instance.RecoverArrows();
        }
        else
        {
            Utils.Log("Recover arrows refused");
            SoundManager.instance.PlayClip(refuseSound, false);
        }
    }
    #endregion

    #region Phases
    public void UpdateEctoplasm(int ectoplasm)
    {
        ectoplasmText.text = ectoplasm.ToString();
    }

    public void ShowConstruction(int wave, int waves)
    {
        // wave is zero-based: the first of 5 waves reads 1/5.
        waveText.text = (wave + 1) + "/" + waves;
        startButton.SetActive(true);
    }

    public void ShowAction()
    {
        startButton.SetActive(false);
    }

    public void StartWave()
    {
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP3);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP13);
        // The start button is not hidden here; ShowAction does that.
        LevelSettings.instance.stageInfo.StartAction();
    }

    public void Pause()
    {
        GameManager.instance.SetPause(true);
        pausePanel.SetActive(true);
    }

    public void Resume()
    {
        pausePanel.SetActive(false);
        GameManager.instance.SetPause(false);
    }

    public void Abandon()
    {
        AnalyticsManager.instance.MissionAbandoned();
        // Resume runs first, so SetPause(false) is called and the pause panel is closed before the
        // scene changes.
        Resume();
        BackToMenu();
    }
    #endregion

    #region End of battle
    /// <summary>The continue offer: a rewarded video before the countdown ends.</summary>
    public void ActivateVideoPanel()
    {
        videoPanel.SetActive(true);
        AdsManager.instance.PrepareRewardRequest(AD_TYPES.CONTINUE_LEVEL);
        // The handle is kept so that CloseVideoPanel can stop the countdown if the video answers
        // first.
        countdown = StartCoroutine(VideoCountdown());
    }

    IEnumerator VideoCountdown()
    {
        // Unscaled time keeps the count running even with the time scale at 0. The text is set
        // before each decrement and rounds up: with 2.3 s left it reads 3, and the first frame
        // shows the full videoCountdown.
        float left = videoCountdown;
        while (left > 0)
        {
            videoCountdownText.text = Mathf.CeilToInt(left).ToString();
            yield return null;
            left -= Time.unscaledDeltaTime;
        }
        // Cleared before ActivateGameOverPanel, so its CloseVideoPanel does not try to stop the
        // coroutine that is calling it.
        countdown = null;
        ActivateGameOverPanel();
    }

    public void ContinueWithVideo()
    {
        AdsManager.instance.RequestReward(AD_TYPES.CONTINUE_LEVEL);
    }

    public void ActivateGameOverPanel()
    {
        CloseVideoPanel();
        gameOverPanel.SetActive(true);
    }

    void CloseVideoPanel()
    {
        // Null when no countdown runs, so a second close, or a close after the count ran out, only
        // hides the panel.
        if (countdown != null)
        {
            StopCoroutine(countdown);
            countdown = null;
        }
        videoPanel.SetActive(false);
    }

    /// <summary>The video was watched: the hero is back, in the same wave.</summary>
    public void OnVideoSuccess()
    {
        // The countdown is stopped before the hero is revived, so it cannot open game over over
        // the retried wave.
        CloseVideoPanel();
        LevelSettings.instance.characterController.dead = false;
        LevelSettings.instance.characterController.RelaxCharacter();
        LevelSettings.instance.stageInfo.RetryWave();
    }

    public void OnVideoFailed()
    {
        ActivateGameOverPanel();
    }

    public void ShowWin(int gold, int stars)
    {
        winGoldText.text = gold.ToString();
        winStarsText.text = stars.ToString();
        winPanel.SetActive(true);
    }

    /// <summary>
    /// Through the loading screen once the tutorial is done; straight to the menu before that, as
    /// the loading screen would send an unfinished tutorial back into its battle.
    /// </summary>
    public void BackToMenu()
    {
        // GUIManagerMenu.Start compares the tutorial step with STEP15 to decide whether to send
        // the player back into the tutorial battle.
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP15);
        if (GameManager.instance.tutorialDone)
        {
            GUIManagerMenu.ShowLoadingScreen(loadingScreen, menuScene);
        }
        else
        {
            SceneManager.LoadScene(menuScene);
        }
    }
    #endregion
}
