using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map: a button per level (open once the level before it is won) and the chest each level
/// gives when won, which stays opened for good once opened.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public enum CHEST_STATE { LOCKED, UNLOCKED, OPENED }

    [System.Serializable]
    public class ItemReward
    {
        public ELEMENT_TYPE type;
        public int amount;
    }

    [System.Serializable]
    public class LevelInfo
    {
        public Button button;
        public int energy;
        public MapChestButton chest;
    }

    public static LevelManager instance;
    /// <summary>The level chosen on the map; the level scene plays it.</summary>
    public static int selectedLevel;

    public Sprite woodenChestSprite;
    public Sprite epicChestSprite;
    public Sprite evilChestSprite;
    public Sprite magicChestSprite;
    public List<LevelInfo> levels;

    const string OPENED_CHESTS = "openedMapChests";

    private bool shown;

    /// <summary>The menu's copy kept across scenes stays the map; a later copy is not used.</summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        Refresh();
    }

    /// <summary>Opens the levels won so far and sets each chest's state; a chest is set up again only when its state changes.</summary>
    public void Refresh()
    {
        string opened = PlayerPrefs.GetString(OPENED_CHESTS);
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].button.interactable = i <= GameManager.instance.levelsCompleted;
            MapChestButton chest = levels[i].chest;
            if (chest == null)
            {
                continue;
            }
            CHEST_STATE state = i < opened.Length && opened[i] == '1' ? CHEST_STATE.OPENED
                : i < GameManager.instance.levelsCompleted ? CHEST_STATE.UNLOCKED : CHEST_STATE.LOCKED;
            if (!shown || chest.state != state)
            {
                chest.state = state;
                chest.InitChest();
            }
        }
        shown = true;
    }

    /// <summary>Shows the chosen level's panel.</summary>
    public void SelectLevel(int index)
    {
        SoundManager.instance.PlayClip(GUIManagerMenu.instance.openPanelSound, false);
        GUIManagerMenu.instance.levelSelectedPanelScript.level = index;
        GUIManagerMenu.instance.levelSelectedPanel.SetActive(true);
        GUIManagerMenu.instance.levelSelectedPanelScript.UpdateInfo();
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP26);
    }

    /// <summary>Saves which map chests have been opened.</summary>
    public void SaveChests()
    {
        string opened = "";
        foreach (LevelInfo level in levels)
        {
            opened += level.chest != null && level.chest.state == CHEST_STATE.OPENED ? '1' : '0';
        }
        PlayerPrefs.SetString(OPENED_CHESTS, opened);
    }
}
