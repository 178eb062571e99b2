/*
 * Drives the world-map screen: it builds the level map from saved stage progress, sets up the info
 * and menu panels around it, and creates the options, achievements, level-info and credits panels
 * on first use. Init must run once before the map is used. It creates the level-info panel, then
 * the map, info and menu panels, then the slide animations that depend on them. UpdateGUI calls
 * LoadMap, which rebuilds flags and skulls only when the update-map PlayerPrefs key is present; it
 * walks won levels from Level_0 and places a skull on the first level not yet won. A per-slot
 * lastWinGame PlayerPrefs key, or a rise in a level's stars, marks the newest flag and skull for
 * fall animations that play one second after the map loads. Hiding the menus counts down a shared
 * lock, so a follow-up action runs only after both hide animations and a direct call have
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.Events;
using System;

public class PlayerControllerGUI : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Only the presence of this PlayerPrefs key matters: LoadMap deletes it and then rebuilds
    /// every flag, skull and road before doing anything else.
    /// </summary>
    public const string UPDATE_MAP_PREFFKEY = " UPDATE_MAP";
    #endregion

    #region Fields (Serialized)
    [SerializeField] public GameObject optionsPanelPrefab;
    [SerializeField] public GameObject achievementsPanelPrefab;
    [SerializeField] public GameObject levelInfoPanelPrefab;
    [SerializeField] public GameObject creditsPanelPrefab;
    [SerializeField] public GameObject marketingMenuGUIPrefab;
    [SerializeField] public GameObject playerInfoPrefab;
    [SerializeField] public GameObject playerMenuPrefab;
    [SerializeField] public GameObject playerBackButtonPrefab;
    [SerializeField] public GameObject playerMapPrefab;
    [SerializeField] public GameObject playerMapSkullPrefab;
    [SerializeField] public GameObject playerMapFlagPrefab;
    #endregion

    #region Fields (Private)
    private GameController gameController;
    private SGScroll mapScroll;
    /// <summary>
    /// Map images found under the scroll, keyed by GameObject name. Level lookups use a level's
    /// logicName, and its road uses logicName plus "Transition", so scene object names must match
    /// those.
    /// </summary>
    private Dictionary<string, SGImage> mapElements;
    /// <summary>
    /// The map element that most recently received a flag or skull. After a rebuild it is the end
    /// of the won chain, and LoadMap centres the scroll on it.
    /// </summary>
    private SGImage lastLevel;
    private InfoPlayerMenu panelInfo;
    private SGImage panelMenu;
    private OptionsPanel optionsPanel;
    private AchievementsPanel achievementsPanel;
    private LevelInfoPanel levelInfoPanel;
    private CreditsPanel creditsPanel;
    private SGMoveAnimation showAnimationMap;
    private SGMoveAnimation showAnimationPanelInfo;
    private SGMoveAnimation showAnimationPanelMenu;
    /// <summary>
    /// Countdown shared by HideMenus and ExecuteAction; HideMenus sets it to 3, and the pending
    /// action runs when it reaches zero.
    /// </summary>
    private int hideMenusLock;
    private SGMoveAnimation hideAnimationPanelInfo;
    private SGMoveAnimation hideAnimationPanelMenu;
    /// <summary>
    /// Delay given to the new skull's fall animation; the flag's delay is set to zero.
    /// </summary>
    public float newSkullFallDelayTime = 0.5f;
    /// <summary>
    /// Passed to the fade animation on the road that leads to the new skull.
    /// </summary>
    public float newTransitionRoadDelay = 3F;
    private bool initialized = false;
    /// <summary>
    /// When true, the next LoadMap recentres the scroll and rechecks three achievements;
    /// PressButtonBackFromMap sets it again.
    /// </summary>
    private bool firstTimeLoaded = true;
    /// <summary>
    /// Flag of a level just won or whose star count rose; its fall animation is played once and
    /// then the reference is cleared.
    /// </summary>
    private MapElementButton lastWonLevelFlag;
    /// <summary>
    /// Skull placed while the lastWinGame key existed; it falls after the flag and the road fade.
    /// </summary>
    private MapElementButton newLevelSkull;
    /// <summary>
    /// Road image of the current skull level, which the fade in BackButtonEndAnimationAction
    /// reveals.
    /// </summary>
    private SGImage lastWayImage;
    private SGButton buttonShop;
    private SGButton buttonDarkBook;
    private SGButton buttonAchievements;
    private SGButton buttonOptions;
    /// <summary>
    /// First node of the level chain walked by CreateLevelRepresentationInMap.
    /// </summary>
    private GameObject rootLevelGO;
    #endregion

    #region BackButton
    [HideInInspector]
    private Animator _buttonBackAnimator;
    #endregion
    #region Fields (Public)

    public BackButtonUI backButtonUI;

    #endregion

    #region Singleton
    private static PlayerControllerGUI _instance;

    /// <summary>
    /// Returns the component that ran Awake most recently, or null before any Awake has run.
    /// </summary>
    public static PlayerControllerGUI Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Registers this component as the static instance; a later Awake on another copy replaces it.
    /// </summary>
    void Awake()
    {
        useGUILayout = false;
        _instance = this;
    }
    #endregion

    #region Status Handling

    /// <summary>
    /// Anyone can Initialize
    /// </summary>
    public void Init()
    {
        // The flag makes repeated calls do nothing after the first.
        if (this.initialized == false)
        {
            gameController = GameController.GetInstance();
            // Runs while initialized is still false, so LoadLevelInfoPanel skips
            // levelInfoPanel.Init here.
            LoadLevelInfoPanel();
            LoadMenu();
            // Must follow LoadMenu, because it reads the animations from the panelInfo and
            // panelMenu objects that LoadMenu creates.
            LoadAnimations();
            GetComponent<SGImage>().Init();
            initialized = true;
            // Found by name; LoadMap reads its LevelDetail as the start of the chain.
            rootLevelGO = GameObject.Find("Level_0");

            Messenger.CallEvent("GAProgressionStatus", GameAnalyticsSDK.GAProgressionStatus.Start, "GAProgressionStatusStart", 0);

            // Step locker 2 is cleared after its analytics event, so the event is not sent again
            // while the locker stays false.
            if (GameInfoController.Instance.GetStepLocker(2))
            {
                SingletonManager<GAManager>.Instance.GADesignHandler("FTUE", ":", "2", ":", "Show_splash", 0);
                GameInfoController.Instance.SetStepLocker(2, false);
            }
        }
    }

    /// <summary>
    /// Only clears the disabled flag; unlike ShowMenus, it does not re-enable the menu buttons that
    /// LockMapScroll turned off.
    /// </summary>
    public void EnabledMapScroll()
    {
        if (this.mapScroll.properties.disabled)
        {
            this.mapScroll.properties.disabled = false;
        }
    }
    public void DisableMapScroll()
    {

        this.mapScroll.properties.disabled = true;

    }
    #endregion


    private void Start()
    {
        // Registers the map's Back handler on the BackButtonUI stack.
        InitializePrefabsUI();
    }

    /// <summary>
    /// Undoes an earlier build. Roads are hidden and barred from showing until CreateFlag or
    /// CreateSkull enables them again, and level nodes lose the flag or skull children added to
    /// them. A name that contains both words is treated only as a road.
    /// </summary>
    private void ClearMapData()
    {
        foreach (SGObject mapElement in mapElements.Values)
        {
            if (mapElement.name.Contains("Transition"))
            {
                mapElement.Hide();
                mapElement.properties.canShow = false;
            }
            else if (mapElement.name.Contains("Level"))
            {
                mapElement.DeleteChildren(false);
            }
        }
    }

    /// <summary>
    /// The PlayerPrefs check runs first because the centring below reads lastLevel, which the
    /// rebuild sets.
    /// </summary>
    private void LoadMap()
    {
        Hashtable stages = gameController.GetStages();

        if (PlayerPrefs.HasKey(UPDATE_MAP_PREFFKEY))
        {
            PlayerPrefs.DeleteKey(UPDATE_MAP_PREFFKEY);
            ClearMapData();
            LevelDetail.LevelDetailInfo levelInfo = rootLevelGO.GetComponent<LevelDetail>().levelDetailInfo;
            CreateLevelRepresentationInMap(stages, levelInfo);
        }

        if (firstTimeLoaded)
        {
            firstTimeLoaded = false;
            float xCentered = mapScroll.guiSizes.size.x * 0.5F;
            SGObject mapParent = lastLevel.transform.parent.GetComponent<SGObject>();
            Vector2 objMapCoord = Vector2.zero;
            // Example: a scroll 800 wide gives xCentered 400; a level at x 300 inside a parent at
            // x 1000 gives -(300 + 1000 - 400) = -900, which puts the level in the middle of the
            // view.
            objMapCoord.x = -(lastLevel.guiPositions.position.x + mapParent.guiPositions.position.x - xCentered);
            mapScroll.SetScrollPosition(objMapCoord);
            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_APPRENTICE");
            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_HERO");
            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_ALIVINGLEGEND");
        }

        // After one second, BackButtonEndAnimationAction plays any pending flag, road and skull
        // animations.
        StartCoroutine(WaitAndShowPawn(1.0f));

        if (newLevelSkull != null)
        {
            newLevelSkull.fallAnimation.delayTime = newSkullFallDelayTime;
            newLevelSkull.fallAnimation.PrepareAnimation();
        }
        if (lastWonLevelFlag != null)
        {
            lastWonLevelFlag.fallAnimation.delayTime = 0.0f;
            lastWonLevelFlag.fallAnimation.PrepareAnimation();
        }
    }

    /// <summary>
    /// Freezes the map and three of the four menu buttons, leaving the shop button as it is.
    /// ShowMenus re-enables the three buttons, and EnabledMapScroll re-enables the scroll.
    /// </summary>
    public void LockMapScroll()
    {
        mapScroll.properties.disabled = true;
        buttonAchievements.SetDisabled(true);
        buttonDarkBook.SetDisabled(true);
        buttonOptions.SetDisabled(true);
    }

    /// <summary>
    /// Walks the level chain from levelInfo. Any difficulty marked complete gives the level a flag,
    /// and the walk continues with the first entry of nextLevels only. A level with no stage entry
    /// or no completion gets a skull and ends the walk. Example: with A and B won and C not, A and
    /// B get flags, C gets a skull, and lastLevel ends on C. A won level with no nextLevels ends
    /// the walk with no skull.
    /// </summary>
    private void CreateLevelRepresentationInMap(Hashtable stages, LevelDetail.LevelDetailInfo levelInfo)
    {
        if (stages.Contains(levelInfo.logicName))
        {
            Hashtable levels = stages[levelInfo.logicName] as Hashtable;
            bool completed = false;
            foreach (DictionaryEntry dif in levels)
            {
                Hashtable info = dif.Value as Hashtable;
                // stages maps logicName to a table per difficulty, each holding a boolean under
                // "complete"; this cast throws if that entry is missing or is not a bool.
                completed |= (bool)info["complete"];
            }
            if (completed)
            {
                CreateFlag(levelInfo, stages);

                GameObject[] levelsNext = levelInfo.nextLevels;
                if (0 < levelsNext.Length)
                {
                    LevelDetail.LevelDetailInfo levelNextInfo = levelsNext[0].GetComponent<LevelDetail>().levelDetailInfo;
                    CreateLevelRepresentationInMap(stages, levelNextInfo);
                }
            }
            else
            {
                CreateSkull(levelInfo);
            }
        }
        else
        {
            CreateSkull(levelInfo);
        }
    }

    /// <summary>
    /// Hangs a completed-level flag on the level's map node, shows the level's road, and decides
    /// whether this is the flag to animate.
    /// </summary>
    private void CreateFlag(LevelDetail.LevelDetailInfo levelInfo, Hashtable stages)
    {
        lastLevel = mapElements[levelInfo.logicName];
        MapElementButton flag = SGUtils.CreateSGObject<MapElementButton>("0_button_completedLevel", playerMapFlagPrefab);
        flag.transform.parent = lastLevel.transform;
        string lastWinGame = gameController.GetSlotGame() + "lastWinGame";

        bool haveKey = PlayerPrefs.HasKey(lastWinGame);
        // True only when the slot's lastWinGame entry names this exact level.
        bool isNotNewGame = haveKey ? PlayerPrefs.GetString(lastWinGame).Equals(levelInfo.logicName) : false;

        int stars = GetLevelStars(levelInfo.logicName, GameController.DIFFICULT.MEDIUM);
        flag.starsWon = stars;
        flag.oldStars = gameController.GetScoreOf(levelInfo.logicName, GameController.DIFFICULT.MEDIUM).oldStars;

        // Example: oldStars 1 and starsWon 3 mark the flag as new even without the key. An
        // oldStars of 0 never does, so a first completion relies on the key.
        if ( (haveKey && isNotNewGame) || ( flag.starsWon > flag.oldStars && flag.oldStars > 0 ) )
        {
            lastWonLevelFlag = flag;
            lastWonLevelFlag.newElement = true;
        }

        // The flag shows the previous star count, or the current one on a first completion. The
        // stored old count is then brought up to date, so the next rebuild shows the new value.
        int stars_ = flag.oldStars;
        if (stars_ == 0)
        {
            stars_ = flag.starsWon;
        }

        flag.SetFlagDifficult(stars_);
        GameController.GetInstance().UpdateOldStars(levelInfo.logicName, flag.starsWon);

        if (mapElements.ContainsKey(levelInfo.logicName + "Transition"))
        {
            SGImage lastImage = mapElements[levelInfo.logicName + "Transition"];
            lastImage.properties.canShow = true;
            if (!lastImage.properties.initialized)
            {
                lastImage.Init();
            }
            lastImage.Show();
        }

        // Clicking opens the level info panel for the captured level and hides the back arrow.
        flag.buttonAction = (eventDown, eventUp) =>
        {
            SoundPool.PlaySound("GUI_Hoja", SoundPool.SoundType.GUI);
            ShowLevelInfoPanel(levelInfo);
            backButtonUI.AnimateBackButtonArrow(false);
        };
        // Init runs last, so the button sees the star values and the action set above.
        flag.Init();
    }

    /// <summary>
    /// Writes the slot's lastWinGame entry; CreateSkull only tests whether that key exists.
    /// </summary>
    private void SimulateLastGameWon()
    {
        string lastWinGame = gameController.GetSlotGame() + "lastWinGame";
        PlayerPrefs.SetInt(lastWinGame, 1); // 1 is true because PlayerPrefs does not exist bool type
    }

    /// <summary>
    /// Hangs the not-yet-won marker on the level's map node. If the slot's lastWinGame key exists,
    /// the level was just unlocked: the skull is kept as newLevelSkull for its fall animation, and
    /// each enemy listed for the level is reported as unlocked.
    /// </summary>
    private void CreateSkull(LevelDetail.LevelDetailInfo levelInfoNode)
    {
        lastLevel = mapElements[levelInfoNode.logicName];
        MapElementButton skull = SGUtils.CreateSGObject<MapElementButton>("0_button_noCompletedLevel", playerMapSkullPrefab);
        skull.transform.parent = mapElements[levelInfoNode.logicName].transform;

        string lastWinGame = gameController.GetSlotGame() + "lastWinGame";
        bool hasKey = PlayerPrefs.HasKey(lastWinGame);
        if (hasKey)
        {
            newLevelSkull = skull;
            newLevelSkull.newElement = true;
            foreach (GameObject gameObject in levelInfoNode.enemies)
            {
                GameInfoController.Instance.AddUnlockedEnemy(gameObject.GetComponent<EnemyIAController>().type);
            }
        }

        if (mapElements.ContainsKey(levelInfoNode.logicName + "Transition"))
        {
            lastWayImage = mapElements[levelInfoNode.logicName + "Transition"];
            lastWayImage.properties.canShow = true;
            if (!lastWayImage.properties.initialized)
            {
                lastWayImage.Init();
            }

            // With no pending win, the road shows at once. Otherwise it stays hidden with canShow
            // false until BackButtonEndAnimationAction fades it in.
            if (newLevelSkull != skull && !hasKey)
                lastWayImage.Show();
            else
            { 
                lastWayImage.Hide();
                lastWayImage.properties.canShow = false;
            }
            // Casting through Vector2 sets the local z to zero.
            lastWayImage.transform.localPosition = (Vector2)lastWayImage.transform.localPosition;
        }

        // Without enough total stars, the skull gets no button action.
        if (levelInfoNode.minStarsToPlay <= GameInfoController.Instance.GetStars())
        {
            skull.buttonAction = (eventDown, eventUp) =>
            {
                StopMapTutorial();
                mapScroll.properties.disabled = false;
                SoundPool.PlaySound("GUI_Aceptar", SoundPool.SoundType.GUI);
                if (levelInfoPanel == null) LoadLevelInfoPanel();
                levelInfoPanel.ShowPanel(levelInfoNode);
                // While step locker 89 is set, fewer than six played levels sends a per-level FTUE
                // event. From six onward, the end event is sent and the locker is cleared.
                if (GameInfoController.Instance.GetPlayedLevels() < 6 && GameInfoController.Instance.GetStepLocker(89))
					SingletonManager<GAManager>.Instance.FTUEPawnPressedEvent(GameInfoController.Instance.GetPlayedLevels());
				else if (GameInfoController.Instance.GetStepLocker(89))
				{
					SingletonManager<GAManager>.Instance.GADesignHandler("FTUE", ":", "89", ":", "End_FTUE", 0);
					GameInfoController.Instance.SetStepLocker(89, false);
				}
                backButtonUI.AnimateBackButtonArrow(false);
            };
        }

        // After the skull's own end animation, the second-level tutorial may start.
        skull.onAditionalEndAnimationAction = () =>
        {
            var levelInfo = levelInfoNode;
            var skull_ = skull;
            TryToShotSecondLevelTutorial(levelInfo, skull_);
        };

        skull.Init();
    }

    /// <summary>
    /// Acts only while the MapLvl2 tutorial flag is unset, and only for the level whose id is 1. It
    /// locks the map and menu buttons, then points the tutorial hand at the skull's "GlowPeon"
    /// child through a new helper object parented to the skull.
    /// </summary>
    private void TryToShotSecondLevelTutorial(LevelDetail.LevelDetailInfo levelInfoNode, MapElementButton skull)
    {
        if (TutorialsController.Instance.Get(TutorialType.MapLvl2))
            return;

        if (levelInfoNode.GetLevelId() == 1)
        {
            LockMapScroll();

            GameObject handTarget = new GameObject("Hand Target Lvl2");
            handTarget.transform.SetParent(skull.transform);
            handTarget.transform.position = skull.transform.FindChild("GlowPeon").position;

            if (handTarget != null)
            {
                HandTutorialController.Instance.Follow(handTarget, 1F);
                SkullAnalytics.LogTutorial(SkullAnalytics.TutorialId.MapLvl2, SkullAnalytics.TutorialStatus.Start, 0);
            }
        }
    }



    /// <summary>
    /// Consumes the win key and drops both pending markers at once; both references must be set.
    /// </summary>
    public void ShowLastFlags()
    {
        PlayerPrefs.DeleteKey(gameController.GetSlotGame() + "lastWinGame");
        lastWonLevelFlag.PlayFallAnimation();
        lastWonLevelFlag = null;
        newLevelSkull.PlayFallAnimation();
        newLevelSkull = null;
    }

    /// <summary>
    /// Plays pending markers in order. With only a flag pending, the flag falls alone. With both
    /// pending, the flag's own end action is cleared, the flag falls, and the skull waits for the
    /// road fade to finish. Nothing happens when no flag is pending, even if a skull is. Deleting
    /// the lastWinGame key here means the next rebuild no longer treats these levels as new.
    /// </summary>
    private void BackButtonEndAnimationAction()
    {
        if (lastWonLevelFlag != null)
        {
            PlayerPrefs.DeleteKey(gameController.GetSlotGame() + "lastWinGame");
            if (newLevelSkull != null)
            {
                lastWonLevelFlag.endAnimationAction = null;
            }

            lastWonLevelFlag.PlayFallAnimation();
            lastWonLevelFlag = null;

            if (newLevelSkull != null)
            {


                // Relies on CreateSkull having set lastWayImage for the new skull's level; canShow
                // is restored before Show because CreateSkull cleared it.
                lastWayImage.properties.canShow = true;
                lastWayImage.Show();
                lastWayImage.UpdateImageMaterial(true);

                lastWayImage.transform.localPosition = (Vector2)lastWayImage.transform.localPosition;
                // A new fade component is added on each run; its end callback drops the skull and
                // clears the reference.
                SGFadeAnimation fade = lastWayImage.gameObject.AddComponent<SGFadeAnimation>();
                fade.SetAnimation("ShowF", newTransitionRoadDelay, 0.6F, 0.0F, 1.0F, SGEquations.Ease.EaseInOutQuint);
                fade.endAnimationAction = () =>
                {
                    newLevelSkull.PlayFallAnimation();
                    newLevelSkull = null;

                };

                fade.PrepareAnimation();


                fade.PlayAnimation();
            }
        }


        if (lastWonLevelFlag != null)
        {
            Invoke("ShowLastFlags", 0.4F);
        }
    }

    /// <summary>
    /// Returns 0 for a level whose score is not marked complete, whatever its stars field holds.
    /// </summary>
    private int GetLevelStars(string levelName, GameController.DIFFICULT difficult)
    {
        GameController.ScoreInfo score = gameController.GetScoreOf(levelName, difficult);
        return score.complete ? score.stars : 0;
    }

    #region Utilidades de menú
    /// <summary>
    /// Each Load*Panel method creates its panel under this object and calls the panel's Init only
    /// if this controller has already initialized. It leaves the panel hidden with canShow false
    /// until the matching Show method opens it.
    /// </summary>
    private void LoadOptionsPanel()
    {
        optionsPanel = SGUtils.CreateSGObject<OptionsPanel>("4_box_pauseMenu", optionsPanelPrefab);
        optionsPanel.transform.parent = this.transform;
        if (initialized)
        {
            optionsPanel.Init();
        }
        optionsPanel.Hide();
        optionsPanel.properties.canShow = false;
    }

    private void LoadAchievementsPanel()
    {
        achievementsPanel = SGUtils.CreateSGObject<AchievementsPanel>("5_box_achievementsMenu", achievementsPanelPrefab);
        achievementsPanel.transform.parent = this.transform;

        if (initialized)
        {
            achievementsPanel.Init();
        }

        achievementsPanel.Hide();
        achievementsPanel.properties.canShow = false;
    }

    private void LoadLevelInfoPanel()
    {
        levelInfoPanel = SGUtils.CreateSGObject<LevelInfoPanel>("6_box_loadLevelInfoMenu", levelInfoPanelPrefab);
        levelInfoPanel.transform.parent = this.transform;

        if (initialized)
        {
            levelInfoPanel.Init();
        }

        levelInfoPanel.Hide();
        levelInfoPanel.properties.canShow = false;
    }

    private void LoadCreditsPanel()
    {
        creditsPanel = SGUtils.CreateSGObject<CreditsPanel>("6_box_creditsMenu", creditsPanelPrefab);
        creditsPanel.transform.parent = this.transform;
        if (initialized)
        {
            creditsPanel.Init();
        }

        creditsPanel.Hide();
        creditsPanel.properties.canShow = false;
    }

    /// <summary>
    /// Creates the panel on first use, stops the current music, and pushes HidePanel onto the back
    /// button stack so Back closes it.
    /// </summary>
    public void ShowCreditsPanel()
    {
        if (creditsPanel == null)
        {
            LoadCreditsPanel();
        }

        ScreenControllerGUI.GetInstance().StopCurrentMusic();
        creditsPanel.ShowPanel();
        backButtonUI.AddFunctionToStack(creditsPanel.HidePanel, true);
    }

    public void ShowAchievementsPanel()
    {
        if (achievementsPanel == null)
        {
            LoadAchievementsPanel();
        }

        achievementsPanel.ShowPanel();
    }

    public void ShowLevelInfoPanel(LevelDetail.LevelDetailInfo infoLevel)
    {
        if (levelInfoPanel == null)
        {
            LoadLevelInfoPanel();
        }

        levelInfoPanel.ShowPanel(infoLevel);
    }

    /// <summary>
    /// Configured for the map context on every call; the free-key countdown is hidden while the
    /// options are open.
    /// </summary>
    public void ShowOptionsPanel()
    {
        if (optionsPanel == null)
        {
            LoadOptionsPanel();
        }

        optionsPanel.Configure(PANEL_TYPE.MAP, this, null, null);

        optionsPanel.ShowPanel();

        MainMenuCountdownController.Instance.Hide();
    }

    #endregion

    /// <summary>
    /// Creates the map scroll and the info and menu panels, indexes the map images, and wires the
    /// four menu buttons, which are looked up by fixed child names in the menu prefab.
    /// </summary>
    private void LoadMenu()
    {
        mapScroll = SGUtils.CreateSGObject<SGScroll>("3_box_Map", playerMapPrefab);
        panelInfo = SGUtils.CreateSGObject<InfoPlayerMenu>("0_box_Info", playerInfoPrefab);
        panelMenu = SGUtils.CreateSGObject<SGImage>("1_box_Menu", playerMenuPrefab);


        buttonShop = panelMenu.FindChild<SGButton>("0_button_Shop");
        buttonDarkBook = panelMenu.FindChild<SGButton>("1_button_Book");
        buttonAchievements = panelMenu.FindChild<SGButton>("2_button_Achievements");
        buttonOptions = panelMenu.FindChild<SGButton>("3_button_Options");


        //Config map scroll
        mapScroll.transform.parent = this.transform;
        mapElements = new Dictionary<string, SGImage>();
        foreach (SGImage image in mapScroll.FindChildrensInHierarchy<SGImage>(true))
        {
            // Dictionary.Add throws on a repeated key, so image names under the map must be
            // unique, apart from those containing "MapMenu", which are skipped.
            if (!image.name.Contains("MapMenu"))
                mapElements.Add(image.name, image);
        }

        //Config infoPanel
        panelInfo.transform.parent = this.transform;

        //Config menu panel
        panelMenu.transform.parent = this.transform;

        buttonShop.OnClickAction = (eventDown, eventUp) =>
        {
            // All four menu buttons do nothing while the Map tutorial is being logged.
            if (SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.Map)
                return;

            int keyAmount = InventoryController.Instance.Get<InventoryMiscType>(InventoryMiscType.Key);
            // On the first free gacha, a player holding 3 or more keys ends with exactly 3, and
            // anyone else gains 3. Example: 5 keys become 3, and 1 key becomes 4.
            if (GachaPanelController.Instance.buttonCooldownComponent.savedData.firsTimeFreeGacha)
            {
                if (keyAmount >= 3)
                {
                    InventoryController.Instance.AddKeys(-keyAmount);
                }
                InventoryController.Instance.AddKeys(3);
                GachaPanelController.Instance.buttonCooldownComponent.savedData.firsTimeFreeGacha = false;
            }
            // Uses the count read before the grant above, so a player who starts with 0 keys while
            // both offers are open ends with 6.
            if (SingletonManager<ScriptableDataManager>.Instance.timeDataVideo.freePrizeAvailable && keyAmount <= 0)
            {
                InventoryController.Instance.AddKeys(3);
                SingletonManager<ScriptableDataManager>.Instance.timeDataVideo.freePrizeAvailable = false;
            }

            SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
            EnabledMapScroll();
            PrepareMenusHide();
            ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.SHOP);
            backButtonUI.AnimateBackButtonArrow(false);
        };

        buttonDarkBook.OnClickAction = (eventDown, eventUp) =>
        {
            if (SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.Map)
                return;

            SkullAnalytics.LogDesign(SkullAnalytics.DesignType.Map, SkullAnalytics.DesignTypeValue.Darkbook_Open);

            SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
            HandTutorialController.Instance.StopFollow();
            EnabledMapScroll();
            PrepareMenusHide();
            ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.BOOKMENU);
            backButtonUI.AnimateBackButtonArrow(false);
        };

        buttonAchievements.OnClickAction = (eventDown, eventUp) =>
        {
            if (SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.Map)
                return;

            SkullAnalytics.LogDesign(SkullAnalytics.DesignType.Map, SkullAnalytics.DesignTypeValue.Achievements);
            HandTutorialController.Instance.StopFollow();
            SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
            ShowAchievementsPanel();
        };

        buttonOptions.OnClickAction = (eventDown, eventUp) =>
        {
            if (SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.Map)
                return;
          
            SkullAnalytics.LogDesign(SkullAnalytics.DesignType.Map, SkullAnalytics.DesignTypeValue.Options);
            HandTutorialController.Instance.StopFollow();
            SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
            EnabledMapScroll();
            ShowOptionsPanel();


        };
    }

    /// <summary>
    /// Ties the shop button's availability to the menu slide-in. At the start, the shop is disabled
    /// below two played levels. It is also disabled on the first showing after reaching two, until
    /// the end of that slide-in sets the FreeButton tutorial flag with sound and particles. From
    /// two played levels on, the end of each slide-in enables the shop and offers the free-key
    /// countdown.
    /// </summary>
    private void LoadAnimations()
    {
        showAnimationPanelInfo = (SGMoveAnimation)SGAnimation.GetAnimation(panelInfo.gameObject, "showAnimation");
        hideAnimationPanelInfo = (SGMoveAnimation)SGAnimation.GetAnimation(panelInfo.gameObject, "hideAnimation");
        showAnimationPanelMenu = (SGMoveAnimation)SGAnimation.GetAnimation(panelMenu.gameObject, "showAnimation");
        hideAnimationPanelMenu = (SGMoveAnimation)SGAnimation.GetAnimation(panelMenu.gameObject, "hideAnimation");

        showAnimationPanelMenu.initAnimationAction += () =>
        {
            bool complete = GameInfoController.Instance.GetPlayedLevels() >= 2;
            bool tutored = TutorialsController.Instance.Get(TutorialType.FreeButton);

            if (complete && !tutored)
                buttonShop.SetDisabled(true);
            else
                buttonShop.SetDisabled(!complete);
            
            buttonShop.UpdateRender();
        };

        showAnimationPanelMenu.endAnimationAction += () =>
        {
            bool complete = GameInfoController.Instance.GetPlayedLevels() >= 2;
            bool tutored = TutorialsController.Instance.Get(TutorialType.FreeButton);
            
            if (complete && !tutored)
            {
                TutorialsController.Instance.SetTutorial(TutorialType.FreeButton, true);

                SoundPool.PlaySound("GUI_LevelUpRecord", SoundPool.SoundType.GUI);
                buttonShop.GetComponent<FreeButtonParticlesController>().PlayExplosiveParticles();
            }

            if (complete)
            {
                ShowFreePanelCountdown();
            }

            buttonShop.SetDisabled(!complete);
            buttonShop.UpdateRender();
        };
    }

    /// <summary>
    /// When the countdown's callback fires, it hides the countdown, plays the burst effect and
    /// grants 3 keys.
    /// </summary>
    public void ShowFreePanelCountdown()
    {
        buttonShop.GetComponent<FreeButtonParticlesController>().PlayAvailableButtonParticles();
        MainMenuCountdownController.Instance.TryToShow(buttonShop.transform.position, () =>
        {
            MainMenuCountdownController.Instance.Hide();
            buttonShop.GetComponent<FreeButtonParticlesController>().PlayExplosiveParticles();
            SoundPool.PlaySound("GUI_LevelUpRecord", SoundPool.SoundType.GUI);
            InventoryController.Instance.AddKeys(3);
        });
    }

    #region Management
    /// <summary>
    /// Hide this menu
    /// </summary>
    public void Hide()
    {
        GetComponent<SGImage>().Hide();
    }

    /// <summary>
    /// Show this menu
    /// </summary>
    public void Show()
    {
        GetComponent<SGImage>().Show();
    }

    /// <summary>
    /// LoadMap may rebuild the map, and on every call it starts the delayed marker animations.
    /// </summary>
    public void UpdateGUI()
    {
        LoadMap();
        panelInfo.UpdatePlayerInfo();
    }

    /// <summary>
    /// Re-enables the buttons that LockMapScroll turned off, but not the map scroll; the FTUE map
    /// event is sent while played levels are at most 6.
    /// </summary>
    public void ShowMenus()
    {
        showAnimationPanelInfo.PlayAnimation();
        showAnimationPanelMenu.PlayAnimation();
        backButtonUI.AnimateBackButtonArrow(true);
        buttonAchievements.SetDisabled(false);
        buttonDarkBook.SetDisabled(false);
        buttonOptions.SetDisabled(false);

        SingletonManager<GAManager>.Instance.GAProgressionStatusHandler(GameAnalyticsSDK.GAProgressionStatus.Start, GameInfoController.Instance.GetPlayedLevels().ToString(), GameInfoController.Instance.GetStars().ToString(), -1);

        if (GameInfoController.Instance.GetPlayedLevels() <= 6)
            SingletonManager<GAManager>.Instance.FTUEShowMapEvent(GameInfoController.Instance.GetPlayedLevels());
    }

    public void HideMenus()
    {
        HideMenus(null);
    }

    /// <summary>
    /// The lock of 3 counts the ends of the two hide animations plus the direct ExecuteAction call
    /// below, so endAction runs once after all three, in any order. A null endAction leaves the
    /// count untouched. The animations' end actions are replaced rather than added to, so earlier
    /// handlers on them are dropped.
    /// </summary>
    public void HideMenus(System.Action endAction)
    {
        hideMenusLock = 3;
        System.Action actionExecute = () =>
        {
            if (endAction != null)
            {
                hideMenusLock--;
                if (hideMenusLock == 0)
                {
                    endAction();
                }
            }
        };

        hideAnimationPanelInfo.endAnimationAction = actionExecute;
        hideAnimationPanelMenu.endAnimationAction = actionExecute;
        hideAnimationPanelInfo.PlayAnimation();
        hideAnimationPanelMenu.PlayAnimation();

        backButtonUI.AnimateBackButtonArrow(false);
        // This call is the third of the three decrements.
        ExecuteAction(endAction);
        MainMenuCountdownController.Instance.Hide();
        HandTutorialController.Instance.StopFollow();

        if (SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.Map)
            SkullAnalytics.StopLogTutorial();
    }

    /// <summary>
    /// Readies the hide animations without playing them.
    /// </summary>
    public void PrepareMenusHide()
    {
        hideAnimationPanelInfo.PrepareAnimation();
        hideAnimationPanelMenu.PrepareAnimation();
        backButtonUI.AnimateBackButtonArrow(false);
    }

    /// <summary>
    /// Does nothing before Init, since the animations are only fetched there.
    /// </summary>
    public void PrepareMenusShow()
    {
        if (initialized)
        {
            showAnimationPanelInfo.PrepareAnimation();
            showAnimationPanelMenu.PrepareAnimation();
            backButtonUI.AnimateBackButtonArrow(true);
        }
    }
    #endregion

    private void StopMapTutorial()
    {
        if (SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.Map)
            SkullAnalytics.StopLogTutorial();
    }

    /// <summary>
    /// Bound as the map's Back handler in InitializePrefabsUI; it switches to the main menu only
    /// after the menus finish hiding.
    /// </summary>
    public void PressButtonBackFromMap()
    {
        StopMapTutorial();
        HandTutorialController.Instance.StopFollow();
        SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
        EnabledMapScroll();
        firstTimeLoaded = true; // Cuando vuelve al menu principal determinamos que ha cargado el mapa por primera vez
        System.Action action = () =>
        {
            ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.INITMENU);
        };

        HideMenus(action);
    }

    /// <summary>
    /// Plays the Appear or Disappear state on _buttonBackAnimator; the rest of this class calls the
    /// method of the same name on backButtonUI instead.
    /// </summary>
    public void AnimateBackButtonArrow(bool _isVisible)
    {
        if (_isVisible)
        {
            _buttonBackAnimator.Play("Appear");
        }
        else
        {
            _buttonBackAnimator.Play("Disappear");
        }
    }
    /// <summary>
    /// Only the hide case runs _action, and it does so through ExecuteAction, so it uses up one
    /// count of hideMenusLock.
    /// </summary>
    public void AnimateBackButtonArrow(bool _isVisible, System.Action _action)
    {
        if (_isVisible)
        {
            _buttonBackAnimator.Play("Appear");
        }
        else
        {
            _buttonBackAnimator.Play("Disappear");
            ExecuteAction(_action);
        }

    }


    /// <summary>
    /// Looks up the object tagged BackButtonUI and, if it has that component, stores it and pushes
    /// PressButtonBackFromMap onto its stack.
    /// </summary>
    public void InitializePrefabsUI()
    {
        GameObject _bkUI = GameObject.FindGameObjectWithTag("BackButtonUI");
        if (_bkUI.GetComponent<BackButtonUI>())
        {
            backButtonUI = _bkUI.GetComponent<BackButtonUI>();
            backButtonUI.AddFunctionToStack(PressButtonBackFromMap, true);
        }
    }

    
    /// <summary>
    /// Shared with HideMenus: each non-null call decrements hideMenusLock, and _action runs only on
    /// the call that brings it to zero. Calls made outside a HideMenus cycle shift that count.
    /// </summary>
    public void ExecuteAction(System.Action _action)
    {
        if (_action != null)
        {
            hideMenusLock--;
            if (hideMenusLock == 0)
            {
                _action();
            }
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a time scale of 0 holds the markers back.
    /// </summary>
    private IEnumerator WaitAndShowPawn(float _time)
    {
        yield return new WaitForSeconds(_time);
        BackButtonEndAnimationAction();
    }
    void ResetTime()
    {
    }
}
