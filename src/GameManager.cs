/*
 * Loads scalar progress from PlayerPrefs keys in LoadGame, and keeps the item and quest records as
 * JSON strings under two keys. Dates are stored as strings holding DateTime.ToBinary. Other
 * managers change the public fields and then call the matching Update* method, which writes only
 * that group. UpdateGameInfo rebuilds the whole item and quest record from UserManager and
 * QuestManager. Awake also classifies the screen shape and seeds PersistentDataObject with the
 * first-session flag and two counters.
 */
using System;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Kept across scenes; the save hub. It loads the saved game when it wakes (before the other
/// managers), writes each group of fields when its Update* method is called, raises OnUpdate every
/// frame and passes on pauses and language changes.
/// </summary>
public class GameManager : MonoBehaviour
{
    public delegate void GameEvent();
    public static event GameEvent OnUpdate;
    public static event GameEvent OnPause;
    public static event GameEvent OnUnPause;
    public static event GameEvent OnLanguageChanged;

    /// <summary>
    /// Set by the first GameManager to wake; every later copy destroys itself in Awake.
    /// </summary>
    public static GameManager instance;

    [Header("Progress")]
    public bool tutorialDone;
    public bool tutorialBarricadeDone;
    public bool tutorialBracerDone;
    public bool ftueDone;
    public int ftueStep;
    public int level;
    public int stars;
    public int energy;
    public DateTime lastEnergyCheck;
    public int totalVideos;
    public int levelsCompleted;

    [Header("Quests")]
    public int questsState;
    public DateTime lastQuestsReload;

    [Header("Skull chest")]
    public int skullsGained;
    public bool skullChestUnlocked;
    public bool firstSkullChestOpened;
    public DateTime nextSkullChestUnlock;

    [Header("Settings")]
    public float musicVolume = 1;
    public float soundVolume = 1;
    public AudioClip menuMusic;

    [HideInInspector]
    public bool canLoadData;
    [HideInInspector]
    public bool isPaused;
    [HideInInspector]
    public DEVICE_TYPE deviceType;

    /// <summary>
    /// Whether USER_INFO exists decides canLoadData, so a profile only counts as saved once
    /// UpdateGameInfo has written it.
    /// </summary>
    const string USER_INFO = "userInfo", QUESTS_INFO = "questsInfo";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadGame();
            // Cast to float so the division is not integer division. For example, 1920x1080 gives
            // 1.78 (PHONE), 2436x1125 gives 2.17 (LARGE_PHONE), and 1024x768 gives 1.33 (TABLET);
            // any portrait size is below 1 and also counts as TABLET.
            float aspect = (float)Screen.width / Screen.height;
            deviceType = aspect < 1.6f ? DEVICE_TYPE.TABLET : aspect > 1.9f ? DEVICE_TYPE.LARGE_PHONE : DEVICE_TYPE.PHONE;
            // Only the kept instance subscribes, and OnDestroy removes the handler only for that
            // instance.
            LanguageManager.Instance.OnChangeLanguage += LanguageChanged;
            // A first session is one with no saved user info.
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.commonFirstSession, !canLoadData);
            PersistentDataObject.instance.SetInt(INT_PARAMS.commonTotalVideos, totalVideos);
            PersistentDataObject.instance.SetInt(INT_PARAMS.progressLevelsCompleted, levelsCompleted);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>A first start saves the default profile the other managers built while waking.</summary>
    void Start()
    {
        if (!canLoadData)
        {
            UpdateGameInfo();
        }
        // Applies the volumes LoadGame read, which default to 1 when never saved.
        SoundManager.instance.SetVolumeAll(soundVolume);
        SoundManager.instance.SetVolumeMusic(musicVolume);
        SoundManager.instance.PlayMusic(menuMusic, true, musicVolume);
    }

    void Update()
    {
        // The event is null while nothing is subscribed, so raising it then would throw.
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            LanguageManager.Instance.OnChangeLanguage -= LanguageChanged;
        }
    }

    void LanguageChanged(LanguageManager languageManager)
    {
        if (OnLanguageChanged != null)
        {
            OnLanguageChanged();
        }
    }

    /// <summary>Stops game time and tells the battle; unpausing gives it back.</summary>
    public void SetPause(bool pause)
    {
        isPaused = pause;
        // A timeScale of 0 freezes scaled time and scaled Update-driven motion. Calling
        // SetPause(true) twice raises OnPause twice.
        Time.timeScale = pause ? 0f : 1f;
        GameEvent handler = pause ? OnPause : OnUnPause;
        if (handler != null)
        {
            handler();
        }
    }

    #region Load
    void LoadGame()
    {
        // PlayerPrefs.GetInt gives 0 for a missing key, so on a fresh profile every flag reads
        // false and every counter reads 0.
        canLoadData = PlayerPrefs.HasKey(USER_INFO);
        tutorialDone = PlayerPrefs.GetInt("tutorialDone") == 1;
        tutorialBarricadeDone = PlayerPrefs.GetInt("tutorialBarricadeDone") == 1;
        tutorialBracerDone = PlayerPrefs.GetInt("tutorialBracerDone") == 1;
        ftueDone = PlayerPrefs.GetInt("ftueDone") == 1;
        ftueStep = PlayerPrefs.GetInt("ftueStep");
        level = PlayerPrefs.GetInt("level");
        stars = PlayerPrefs.GetInt("stars");
        energy = PlayerPrefs.GetInt("energy");
        // The energy check falls back to the current time. The quest reload and the skull chest
        // fall back to DateTime.MinValue, which is earlier than any real date.
        lastEnergyCheck = ReadDate("lastEnergyCheck", DateTime.Now);
        totalVideos = PlayerPrefs.GetInt("totalVideos");
        levelsCompleted = PlayerPrefs.GetInt("levelsCompleted");
        questsState = PlayerPrefs.GetInt("questsState");
        lastQuestsReload = ReadDate("lastQuestsReload", DateTime.MinValue);
        skullsGained = PlayerPrefs.GetInt("skullsGained");
        skullChestUnlocked = PlayerPrefs.GetInt("skullChestUnlocked") == 1;
        firstSkullChestOpened = PlayerPrefs.GetInt("firstSkullChestOpened") == 1;
        nextSkullChestUnlock = ReadDate("nextSkullChestUnlock", DateTime.MinValue);
        musicVolume = PlayerPrefs.GetFloat("musicVolume", 1);
        soundVolume = PlayerPrefs.GetFloat("soundVolume", 1);
    }

    static DateTime ReadDate(string key, DateTime fallback)
    {
        // A missing key, or text that does not parse as a long, gives the fallback.
        return long.TryParse(PlayerPrefs.GetString(key), out long binary) ? DateTime.FromBinary(binary) : fallback;
    }

    static void SaveDate(string key, DateTime date)
    {
        // ToBinary keeps the DateTime's Kind, so a local time reads back through FromBinary as a
        // local time.
        PlayerPrefs.SetString(key, date.ToBinary().ToString());
    }

    static void SaveBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public GameData.UserInfo GetUserInfo()
    {
        // Parses whatever is stored under USER_INFO with no HasKey check, unlike GetQuestsInfo.
        return JsonUtility.FromJson<GameData.UserInfo>(PlayerPrefs.GetString(USER_INFO));
    }

    public GameData.QuestsInfo GetQuestsInfo()
    {
        // When nothing is saved, the result is a fresh QuestsInfo with an empty quest list and
        // default chest fields.
        return PlayerPrefs.HasKey(QUESTS_INFO) ? JsonUtility.FromJson<GameData.QuestsInfo>(PlayerPrefs.GetString(QUESTS_INFO)) : new GameData.QuestsInfo();
    }
    #endregion

    #region Save
    /// <summary>Writes the player's items, currencies and equipment, and the quests.</summary>
    public void UpdateGameInfo()
    {
        // When UserManager is absent, the user record is left as stored, but the quests are still
        // written.
        UserManager user = UserManager.instance;
        if (user != null)
        {
            GameData.UserInfo info = new GameData.UserInfo();
            // Item reads level and amountInfo from the GachaItem component, so each owned object
            // needs one.
            foreach (Towers tower in user.towers)
                info.towers.Add(Item(tower.type, tower.GetComponent<GachaItem>()));
            foreach (StrategicObject strategic in user.strategics)
                info.strategics.Add(Item(strategic.type, strategic.GetComponent<GachaItem>()));
            foreach (Bow bow in user.bows)
                info.bows.Add(Item(bow.type, bow.GetComponent<GachaItem>()));
            foreach (Bracer bracer in user.bracers)
                info.bracers.Add(Item(bracer.type, bracer.GetComponent<GachaItem>()));
            // Arrows are ArrowAmount entries: each entry's arrow object supplies both the type and
            // the GachaItem.
            foreach (UserManager.ArrowAmount arrow in user.arrows)
                info.arrows.Add(Item(arrow.arrow.type, arrow.arrow.GetComponent<GachaItem>()));
            info.gold = user.GetGold();
            info.gems = user.GetGems();
            info.selectedBow = user.GetSelectedBow();
            info.selectedBracer = user.GetSelectedBracer();
            PlayerPrefs.SetString(USER_INFO, JsonUtility.ToJson(info));
        }
        SaveQuests();
    }

    static GameData.ItemGacha Item(ELEMENT_TYPE type, GachaItem item)
    {
        return new GameData.ItemGacha(type, item.level, item.amountInfo);
    }

    void SaveQuests()
    {
        QuestManager quests = QuestManager.instance;
        // Returning here leaves the previously saved quest JSON untouched.
        if (quests == null)
        {
            return;
        }
        GameData.QuestsInfo info = new GameData.QuestsInfo();
        foreach (QuestManager.QuestState state in quests.activeQuests)
        {
            info.activeQuests.Add(new GameData.QuestInfo
            {
                completed = state.completed,
                claimed = state.claimed,
                questType = state.quest.questType,
                rewardType = state.quest.rewardType,
                itemType = state.quest.itemType,
                target = state.quest.target,
                progress = state.quest.progress,
                rewardAmount = state.quest.rewardAmount
            });
        }
        // The chest reward and its claimed flag come from allQuests, not from the active quest
        // list.
        info.chestReward = quests.allQuests.chestReward;
        info.claimed = quests.allQuests.claimed;
        PlayerPrefs.SetString(QUESTS_INFO, JsonUtility.ToJson(info));
    }

    /// <summary>
    /// UpdateStars, UpdateLevel and UpdateEnergy take the new value. The other Update* methods
    /// write the public field as it stands, so callers assign the field first and then call.
    /// </summary>
    public void UpdateStars(int amount) { stars = amount; PlayerPrefs.SetInt("stars", stars); }
    public void UpdateLevel(int lvl) { level = lvl; PlayerPrefs.SetInt("level", level); }
    public void UpdateEnergy(int amount) { energy = amount; PlayerPrefs.SetInt("energy", energy); }
    public void UpdateEnergyInfo() { SaveDate("lastEnergyCheck", lastEnergyCheck); }
    /// <summary>
    /// Writes the quest record together with the reload time, so the two stay in step.
    /// </summary>
    public void UpdateQuestsInfo() { SaveQuests(); SaveDate("lastQuestsReload", lastQuestsReload); }
    public void UpdateQuestsState() { PlayerPrefs.SetInt("questsState", questsState); }
    public void UpdateSkullsGainedInfo() { PlayerPrefs.SetInt("skullsGained", skullsGained); }
    public void UpdateSkullChestInfo() { SaveBool("skullChestUnlocked", skullChestUnlocked); SaveDate("nextSkullChestUnlock", nextSkullChestUnlock); }
    public void UpdateFirstSkullChest() { SaveBool("firstSkullChestOpened", firstSkullChestOpened); }
    public void UpdateSoundInfo() { PlayerPrefs.SetFloat("musicVolume", musicVolume); PlayerPrefs.SetFloat("soundVolume", soundVolume); }
    public void UpdateVideosInfo() { PlayerPrefs.SetInt("totalVideos", totalVideos); }

    /// <summary>Counts a map level as completed the first time it is won.</summary>
    public void UpdateLevelsCompleted(int levelIndex)
    {
        // Max keeps replays from lowering progress. With levelsCompleted at 3, winning index 1
        // leaves it at 3, while winning index 3 raises it to 4.
        levelsCompleted = Mathf.Max(levelsCompleted, levelIndex + 1);
        PlayerPrefs.SetInt("levelsCompleted", levelsCompleted);
        PersistentDataObject.instance.SetInt(INT_PARAMS.progressLevelsCompleted, levelsCompleted);
    }

    /// <summary>The FTUE is over once its last landmark has been sent.</summary>
    public void UpdateGameStepInfo()
    {
        PlayerPrefs.SetInt("ftueStep", ftueStep);
        // Compares against the enum's integer value, so any step at or past that member counts as
        // finished.
        ftueDone = ftueStep >= (int)FTUE_STEP_NAME.ApareceGo_6;
        SaveBool("ftueDone", ftueDone);
    }

    /// <summary>
    /// These only ever set the flags to true; nothing here clears them.
    /// </summary>
    public void TutorialDone() { tutorialDone = true; SaveBool("tutorialDone", true); }
    public void TutorialBarricadeDone() { tutorialBarricadeDone = true; SaveBool("tutorialBarricadeDone", true); }
    public void TutorialBracerDone() { tutorialBracerDone = true; SaveBool("tutorialBracerDone", true); }
    #endregion
}
