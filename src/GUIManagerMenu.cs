using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu screen: its panels and the sounds they share. Kept across scenes like the managers,
/// since the battle goes on updating the profile and the quests; its canvas is hidden while a
/// battle is on. On a new profile it goes straight to the tutorial battle.
/// </summary>
public class GUIManagerMenu : MonoBehaviour
{
    public static GUIManagerMenu instance;

    [Header("Panels")]
    public PlayerInfoPanel playerInfoPanelScript;
    public QuestPanel questPanelScript;
    public BuyMorePanel buyMorePanelScript;
    public ChestPanel chestPanelScript;
    public ShopPanel shopPanelScript;
    public EquipmentPanel equipmentPanelScript;
    public LevelSelectedPanel levelSelectedPanelScript;
    public GameObject levelSelectedPanel;
    public GameObject settingsPanel;
    public GameObject questsPanel;
    public GameObject buyMorePanel;
    public GameObject adBlocker;
    public GameObject canClaimIcon;
    /// <summary>The loading screen's prefab; each load shows a copy of it.</summary>
    public LoadingScreenInit loadingScreen;

    [Header("Player level")]
    public Text playerLevelText;
    public Text starsText;
    public Image starsFill;

    [Header("Sounds")]
    public AudioClip backSound;
    public AudioClip closeSound;
    public AudioClip openPanelSound;

    private Canvas canvas;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            canvas = GetComponent<Canvas>();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    /// <summary>Hidden during a battle; in the menu, the map is the screen, brought up to date when shown again.</summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        bool menu = LevelSettings.instance == null;
        if (menu)
        {
            PersistentDataObject.instance.SetString(STRING_PARAMS.commonScreen, SCREENS.mapa.ToString());
            if (!canvas.enabled)
            {
                LevelManager.instance.Refresh();
            }
        }
        canvas.enabled = menu;
    }

    void Start()
    {
        // The first battle is the tutorial's; the menu part of the tutorial comes after it.
        if (!GameManager.instance.tutorialDone && TutorialManager.instance.currentStep < TutorialManager.TUTORIAL_STEPS.STEP15)
        {
            ShowLoadingScreen(loadingScreen, levelSelectedPanelScript.levelScene);
        }
    }

    /// <summary>Shows a copy of the loading screen, which loads the scene and then goes.</summary>
    public static void ShowLoadingScreen(LoadingScreenInit prefab, string scene)
    {
        LoadingScreenInit screen = Instantiate(prefab);
        screen.sceneToLoad = scene;
        screen.gameObject.SetActive(true);
    }

    public void UpdatePlayerLevel(int level, int stars, int starsNeeded)
    {
        playerLevelText.text = (level + 1).ToString();
        starsText.text = stars + "/" + starsNeeded;
        starsFill.fillAmount = starsNeeded > 0 ? Mathf.Clamp01((float)stars / starsNeeded) : 1f;
    }

    /// <summary>Map and skull chests come without the two video offers; quest chests have them.</summary>
    public void OpenChestPanel(GachaManager.CHEST_TYPES type, bool extraItemVideo = true, bool multiplyGoldVideo = true)
    {
        if (LevelManager.instance != null)
        {
            LevelManager.instance.SaveChests();
        }
        chestPanelScript.Open(type, extraItemVideo, multiplyGoldVideo);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP16);
    }

    public void OpenShopPanel(ShopPanel.ZONE zone)
    {
        SoundManager.instance.PlayClip(openPanelSound, false);
        shopPanelScript.Open(zone);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP18);
    }

    public void OpenBuyMore()
    {
        buyMorePanel.SetActive(true);
    }

    public void CloseBuyMore()
    {
        buyMorePanel.SetActive(false);
    }

    public void OpenAdBlocker()
    {
        adBlocker.SetActive(true);
    }

    public void CloseAdBlocker()
    {
        adBlocker.SetActive(false);
    }

    public void CloseLevelSelectedPanel()
    {
        levelSelectedPanel.SetActive(false);
    }

    public void CloseSettingsPanel()
    {
        SoundManager.instance.PlayClip(closeSound, false);
        settingsPanel.SetActive(false);
    }

    public void HideQuestsPanel()
    {
        questsPanel.SetActive(false);
    }
}
