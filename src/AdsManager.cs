/*
 * Runs rewarded-video ads through the Fyber plugin from one persistent object. A caller may first
 * record analytics context with PrepareRewardRequest; RequestReward then opens a UI blocker,
 * remembers the ad type and asks the requester for a video. The SDK answers through the static
 * FyberCallback events hooked in OnEnable. An available video is stored and started at once by
 * ShowReward, which attaches a one-shot AdFinished handler chosen by the remembered type; that
 * handler detaches itself, rewrites the analytics tags and either grants the reward and saves the
 * video count or reports an interrupt, while failure callbacks close the blocker and report a
 * failed ad.
 */
using UnityEngine;
using FyberPlugin;
using System;
using System.Collections;
using System.Collections.Generic;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later copies destroy themselves, so other scripts
    /// reach the manager through this field.
    /// </summary>
    public static AdsManager instance;

    /// <summary>
    /// When true at the moment a rewarded video becomes available, the video is dropped and
    /// reported as failed instead of shown; OnAdAvailable then resets it to false, so one
    /// cancellation covers one response.
    /// </summary>
    [HideInInspector]
    public bool cancelVideo;

    /// <summary>
    /// Passed together with securityToken to Fyber.With(...).WithSecurityToken(...).Start() in
    /// Awake; only the instance that survives Awake uses these values.
    /// </summary>
    public string appId = "YOUR_APP_ID";
    public string securityToken = "YOUR_SECURITY_TOKEN";

	FyberPlugin.Settings settings;
    /// <summary>
    /// Holds an ad between OnAdAvailable and ShowReward. It is set to null when playback starts, on
    /// failure, on cancellation and right after ShowReward starts it, so a non-null value means an
    /// ad not yet shown.
    /// </summary>
    FyberPlugin.Ad rewardedVideoAd;
    RewardedVideoRequester rewardedVideoRequester;

    /// <summary>
    /// Type of the latest RequestReward call; ShowReward and the failure callbacks read it to pick
    /// the reward handler and the analytics tags, so a second request before the first answers
    /// overwrites it.
    /// </summary>
    AD_TYPES adType;

    #region MonoBehaviour Lifecycle

    /// <summary>
    /// Only the first instance starts the SDK and is kept across scene loads; any later copy is
    /// destroyed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            settings = FyberPlugin.Fyber
				.With(appId)
				.WithSecurityToken(securityToken)
				.Start();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
		// Created in Start, after Awake has started the SDK, and reused for every RequestReward
		// call.
		rewardedVideoRequester = RewardedVideoRequester.Create();
    }

    /// <summary>
    /// As an IEnumerator it runs only when passed to StartCoroutine.
    /// </summary>
    private IEnumerator ShowTestSuite()
    {
        yield return new WaitForSeconds(2.0f); // waiting at least 2 sec for initialization to take place
        IntegrationAnalyzer.ShowTestSuite();
    }

    #endregion

    #region Fyber Callback hooks

    /// <summary>
    /// These are static events, so each handler added here is removed in OnDisable; otherwise a
    /// disabled or destroyed manager would still receive SDK callbacks. AdFinished is not hooked
    /// here; ShowReward adds it once per video.
    /// </summary>
    void OnEnable()
    {
        FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted;
    }

    void OnDisable()
    {
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
    }

    /// <summary>
    /// Writes the three analytics tags (ad type, screen, name) into PersistentDataObject before an
    /// AnalyticsManager call reads them. Each case maps to a fixed screen and name, e.g.
    /// MULTIPLY_GOLD gives screen cofre and name extraGold; a value matching no case sets only the
    /// type tag and leaves the earlier screen and name in place.
    /// </summary>
    private void UpdateAnalyticsParams(AD_TYPES type)
    {
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADType, "VIDEO_REWARD");
        switch (type)
        {
            case AD_TYPES.CONTINUE_LEVEL:       
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.batalla.ToString());
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "continue");
                break;
            case AD_TYPES.ITEM_EXTRA:
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.cofre.ToString());
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "extraCard");
                break;
            case AD_TYPES.MULTIPLY_GOLD:
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.cofre.ToString());
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "extraGold");
                break;
            case AD_TYPES.REFILL_ENERGY:
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.mapa.ToString());
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "refillEnergy");
                break;
            case AD_TYPES.CHANGE_QUEST:
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.misiones.ToString());
                PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "refreshMission");
                break;
        }
    }

    // == Fyber operation callbacks ==

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        Utils.Log("Native Exception: " + message);
    }

    /**
	 * 
	 * @brief Callback function triggered when an Ad is available
	 * 
	 **/
	private void OnAdAvailable(FyberPlugin.Ad ad)
	{
        Utils.Log("OnAdAvailable: " + ad);

        // Only rewarded-video responses are handled; an available ad of another format is logged
        // and ignored.
        if (ad.AdFormat.Equals(FyberPlugin.AdFormat.REWARDED_VIDEO))
        {
            if (!cancelVideo)
            {
                AdSuccess(ad);
            }
            else
            {
                // The cancelled ad is reported as failed without calling UpdateAnalyticsParams, so
                // the tags last written stay in effect for this report.
                AnalyticsManager.instance.CustomADFail();
                cancelVideo = false;
                rewardedVideoAd = null;
            }
        }
    }

    /// <summary>
    /// Stores the ad, closes the blocker opened by RequestReward and shows the video at once;
    /// ShowReward needs rewardedVideoAd set, so the assignment must come first. With the default
    /// null ad, ShowReward only logs and writes the type tag.
    /// </summary>
    private void AdSuccess(Ad ad = null)
    {
        rewardedVideoAd = ad;
        // Temporal mientras dura la peticion del video
        GUIManagerMenu.instance.CloseAdBlocker();
        ShowReward();
    }

    /**
	 * 
	 * @brief Callback function triggered when no Ads are available
	 * 
	 **/
	private void OnAdNotAvailable(FyberPlugin.AdFormat adFormat)
	{
        Utils.Log("OnAdNotAvailable: " + adFormat);

        // Same format filter as OnAdAvailable: a missing ad of another format is only logged.
        if (adFormat.Equals(FyberPlugin.AdFormat.REWARDED_VIDEO))
        {
            rewardedVideoAd = null;
            GUIManagerMenu.instance.CloseAdBlocker();
            // Uses adType from the pending request so the failure is tagged with that request's
            // screen and name.
            UpdateAnalyticsParams(adType);
            AnalyticsManager.instance.CustomADFail();
        }
    }
    
    /**
	 * 
	 * @brief Callback function triggered when an error sent from request
	 * 			indicating failure.
	 * 
	 **/
	private void OnRequestFail(RequestError error)
	{
        // Unlike the other callbacks there is no format check: any request failure closes the
        // blocker and counts as a failed rewarded ad.
        Utils.Log("OnRequestError: " + error.Description);
        rewardedVideoAd = null;
        GUIManagerMenu.instance.CloseAdBlocker();
        UpdateAnalyticsParams(adType);
        AnalyticsManager.instance.CustomADFail();
    }

    /**
	 * 
	 * @brief Callback function triggered when an Ad starts to show
	 * 
	 **/
	private void OnAdStarted(Ad ad)
    {
        Utils.Log("OnAdStarted: " + ad);

        if (ad.AdFormat.Equals(FyberPlugin.AdFormat.REWARDED_VIDEO))
        {
            // Clears the stored ad once playback begins so it cannot be started again.
            rewardedVideoAd = null;
        }
    }

    #endregion

    #region Interface

    /// <summary>
    /// Only records analytics: tags the given type and reports the offer through OptionAd; it does
    /// not set adType or request an ad.
    /// </summary>
    public void PrepareRewardRequest(AD_TYPES type)
    {
        Utils.Log("PrepareRequestReward: " + type);

        UpdateAnalyticsParams(type);

        AnalyticsManager.instance.OptionAd();
    }

    public void RequestReward(AD_TYPES type)
    {
        Utils.Log("RequestReward: " + type);

        // The blocker stays open while the request is pending and is closed in AdSuccess or in
        // the failure callbacks.
        GUIManagerMenu.instance.OpenAdBlocker();

        // The answer arrives later through AdAvailable, AdNotAvailable or RequestFail, which read
        // adType, so it is set before the request goes out.
        adType = type;
		rewardedVideoRequester.NotifyUserOnCompletion(false).Request();

        // Tags are written before CustomADRequest so the request event carries this type's screen
        // and name.
        UpdateAnalyticsParams(type);
        AnalyticsManager.instance.CustomADRequest();
    }

    public void EnergyVideo()
    {
        RequestReward(AD_TYPES.REFILL_ENERGY);
    }

    public void ShowReward()
    {
        Utils.Log("Show Reward");

        PersistentDataObject.instance.SetString(STRING_PARAMS.customADType, "VIDEO_REWARD");

        // Without a stored ad nothing is shown and no finished handler is attached.
        if (rewardedVideoAd != null)
        {
            // Each case tags analytics, reports the ad as served, then adds the matching finished
            // handler before Start, so the result event finds its handler. Each handler removes
            // itself when it runs, so one subscription matches one video. If adType matches no
            // case, the ad is not started but is still cleared below.
            switch (adType)
            {
                case AD_TYPES.CONTINUE_LEVEL:
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "continue");
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.batalla.ToString());
                    AnalyticsManager.instance.CustomADServed();
                    FyberPlugin.FyberCallback.AdFinished += OnContinueLevelFinished;
                    rewardedVideoAd.Start();
                    break;
                case AD_TYPES.ITEM_EXTRA:
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "extraCard");
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.cofre.ToString());
                    AnalyticsManager.instance.CustomADServed();
                    FyberPlugin.FyberCallback.AdFinished += OnItemExtraFinished;
                    rewardedVideoAd.Start();
                    break;
                case AD_TYPES.MULTIPLY_GOLD:
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "extraGold");
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.cofre.ToString());
                    AnalyticsManager.instance.CustomADServed();
                    FyberPlugin.FyberCallback.AdFinished += OnMultiplyGoldFinished;
                    rewardedVideoAd.Start();
                    break;
                case AD_TYPES.REFILL_ENERGY:
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "refillEnergy");
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.mapa.ToString());
                    AnalyticsManager.instance.CustomADServed();
                    FyberPlugin.FyberCallback.AdFinished += OnRefillEnergyFinished;
                    rewardedVideoAd.Start();
                    break;
                case AD_TYPES.CHANGE_QUEST:
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "refreshMission");
                    PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.misiones.ToString());
                    AnalyticsManager.instance.CustomADServed();
                    FyberPlugin.FyberCallback.AdFinished += OnChangeQuestFinished;
                    rewardedVideoAd.Start();
                    break;
            }
            // Cleared so a later ShowReward call cannot start the same ad object again.
            rewardedVideoAd = null;    
        }
    }
    #endregion

    #region Ads Finished Cases

    private void OnContinueLevelFinished(AdResult result)
    {
        // Unsubscribes first, so this handler runs for one video only.
        FyberPlugin.FyberCallback.AdFinished -= OnContinueLevelFinished;

        // The tags in PersistentDataObject are shared by every ad event, so they are rewritten
        // here before CustomADSuccess or CustomADInterrupt reads them.
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADType, "VIDEO_REWARD");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "continue");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.batalla.ToString());

        Utils.Log("Continue Level video closed with result: " + result.Status + "and message: " + result.Message);
        // The reward is granted only for an OK status with the message "CLOSE_FINISHED"; any other
        // result, an error status included, counts as an interrupted video.
        if (result.Status.Equals(AdStatus.OK) && (result.Message).Equals("CLOSE_FINISHED"))
        {
            // Success path: the watched-video total is raised and saved, e.g. 4 becomes 5 and is
            // stored under commonTotalVideos, then the level GUI grants the continue.
            GameManager.instance.totalVideos += 1;
            GameManager.instance.UpdateVideosInfo();

            PersistentDataObject.instance.SetInt(INT_PARAMS.commonTotalVideos, GameManager.instance.totalVideos);
            LevelSettings.instance.guiManager.OnVideoSuccess();

            AnalyticsManager.instance.CustomADSuccess(AD_TYPES.CONTINUE_LEVEL);
        }
        else
        {
            LevelSettings.instance.guiManager.OnVideoFailed();
            AnalyticsManager.instance.CustomADInterrupt();
        }
    }

    private void OnItemExtraFinished(AdResult result)
    {
        // Unsubscribes first, so this handler runs for one video only.
        FyberPlugin.FyberCallback.AdFinished -= OnItemExtraFinished;

        PersistentDataObject.instance.SetString(STRING_PARAMS.customADType, "VIDEO_REWARD");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "extraCard");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.cofre.ToString());

        Utils.Log("Item Extra video closed with result: " + result.Status + "and message: " + result.Message);
        if (result.Status.Equals(AdStatus.OK) && (result.Message).Equals("CLOSE_FINISHED"))
        {
            GameManager.instance.totalVideos += 1;
            GameManager.instance.UpdateVideosInfo();

            PersistentDataObject.instance.SetInt(INT_PARAMS.commonTotalVideos, GameManager.instance.totalVideos);
            // The extra card is granted through the chest panel.
            GUIManagerMenu.instance.chestPanelScript.OnVideoSuccess();

            AnalyticsManager.instance.CustomADSuccess(AD_TYPES.ITEM_EXTRA);
        }
        else
        {
            GUIManagerMenu.instance.chestPanelScript.OnVideoFailed();
            AnalyticsManager.instance.CustomADInterrupt();
        }
    }

    private void OnMultiplyGoldFinished(AdResult result)
    {
        // Unsubscribes first, so this handler runs for one video only.
        FyberPlugin.FyberCallback.AdFinished -= OnMultiplyGoldFinished;

        PersistentDataObject.instance.SetString(STRING_PARAMS.customADType, "VIDEO_REWARD");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "extraGold");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.cofre.ToString());

        Utils.Log("Multiply Gold video closed with result: " + result.Status + "and message: " + result.Message);
        if (result.Status.Equals(AdStatus.OK) && (result.Message).Equals("CLOSE_FINISHED"))
        {
            GameManager.instance.totalVideos += 1;
            GameManager.instance.UpdateVideosInfo();

            PersistentDataObject.instance.SetInt(INT_PARAMS.commonTotalVideos, GameManager.instance.totalVideos);
            // The gold reward is handed to the chest panel, the same panel used for the extra
            // card.
            GUIManagerMenu.instance.chestPanelScript.OnVideoSuccess();

            AnalyticsManager.instance.CustomADSuccess(AD_TYPES.MULTIPLY_GOLD);
        }
        else
        {
            GUIManagerMenu.instance.chestPanelScript.OnVideoFailed();
            AnalyticsManager.instance.CustomADInterrupt();
        }
    }

    private void OnRefillEnergyFinished(AdResult result)
    {
        // Unsubscribes first, so this handler runs for one video only.
        FyberPlugin.FyberCallback.AdFinished -= OnRefillEnergyFinished;

        PersistentDataObject.instance.SetString(STRING_PARAMS.customADType, "VIDEO_REWARD");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "refillEnergy");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.mapa.ToString());

        Utils.Log("Refill Energy video closed with result: " + result.Status + "and message: " + result.Message);
        if (result.Status.Equals(AdStatus.OK) && (result.Message).Equals("CLOSE_FINISHED"))
        {
            GameManager.instance.totalVideos += 1;
            GameManager.instance.UpdateVideosInfo();

            PersistentDataObject.instance.SetInt(INT_PARAMS.commonTotalVideos, GameManager.instance.totalVideos);
            // The reward here is an energy recharge through the player info panel.
            GUIManagerMenu.instance.playerInfoPanelScript.RechargeEnergy();

            AnalyticsManager.instance.CustomADSuccess(AD_TYPES.REFILL_ENERGY);
        }
        else
        {
            // On failure the chest panel is notified, as in the item and gold handlers.
            GUIManagerMenu.instance.chestPanelScript.OnVideoFailed();
            AnalyticsManager.instance.CustomADInterrupt();
        }
    }

    private void OnChangeQuestFinished(AdResult result)
    {
        // Unsubscribes first, so this handler runs for one video only.
        FyberPlugin.FyberCallback.AdFinished -= OnChangeQuestFinished;

        PersistentDataObject.instance.SetString(STRING_PARAMS.customADType, "VIDEO_REWARD");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADName, "refreshMission");
        PersistentDataObject.instance.SetString(STRING_PARAMS.customADScreen, SCREENS.misiones.ToString());

        Utils.Log("Refresh Mission video closed with result: " + result.Status + "and message: " + result.Message);
        if (result.Status.Equals(AdStatus.OK) && (result.Message).Equals("CLOSE_FINISHED"))
        {

            GameManager.instance.totalVideos += 1;
            GameManager.instance.UpdateVideosInfo();

            PersistentDataObject.instance.SetInt(INT_PARAMS.commonTotalVideos, GameManager.instance.totalVideos);
            // On success the current quest is swapped through QuestManager instead of a GUI panel.
            QuestManager.instance.ChangeQuest();

            AnalyticsManager.instance.CustomADSuccess(AD_TYPES.CHANGE_QUEST);
        }
        else
        {
            // On failure QuestManager is told after the interrupt has been reported.
            AnalyticsManager.instance.CustomADInterrupt();
            QuestManager.instance.OnVideoFailed();
        }
    }

    #endregion
}
