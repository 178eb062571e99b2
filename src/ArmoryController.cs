/*
 * Runs the pre-level armory screen. When shown, it fills the bow, bracer, arrow and potion
 * containers from saved progress, previews the equipped bow and bracer, and may start one guided
 * tutorial once the show animation ends. Clicks are gated by CanClick, which stays false until
 * that animation ends and is cleared again by the first back or start action. Equipping writes the
 * chosen bow or bracer type to GameInfoController, and StartLevel reads those types back to hand
 * the matching prefabs to LevelController before the level loads. Requests to add items to the
 * quiver or return them are routed between QuiverController and the two consumable containers.
 */
using BboUtils;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

public class ArmoryController : MonoBehaviour {

    public ArmoryLevelItemsContainerController bowsContainer;
    public ArmoryLevelItemsContainerController bracersContainer;
    public ConsumableItemContainer arrowsContainer;
    public ConsumableItemContainer potionsContainer;

    public CharacterPreview characterPreview;

    public ObjectGuiInfo basicBow;
    public ObjectGuiInfo basicBracer;

    public Button playButton;
    public RectTransform playButtonCenter;
    
    private CanvasGroup canvasGroup;
    private HideablePanel hideable;

    /// <summary>
    /// Gates the back and start actions. It is true only between the end of the show animation and
    /// the first back or continue, so taps during the animation and repeated taps do nothing.
    /// </summary>
    bool CanClick;

    private void Awake()
    {
        // Set in Awake, so Instance is null until this component has woken.
        Instance = this;

        // Passing true includes inactive children, so the group is found even when the panel
        // starts hidden.
        canvasGroup = GetComponentInChildren<CanvasGroup>(true);
        hideable = GetComponent<HideablePanel>();
    }

    public static ArmoryController Instance { get; private set; }

    public void Show()
    {
        // Runs once the panel is fully on screen; only then are the play button, tutorials, bank
        // button and clicks enabled.
        hideable.OnShowAnimationEndedAction += () =>
        {
            playButton.interactable = true;
            TryToShowArmoryTutorials();

            BankButton.Instance.Show();
            CanClick = true;
        };
        // The bank button leaves as soon as the hide animation begins, not when it ends.
        hideable.OnHideAnimationStartedAction += BankButton.Instance.Hide;
		// Kept off during the show animation and turned back on by the handler above.
		playButton.interactable = false;

        hideable.Show();

        int oldBowLevel = GameInfoController.Instance.GetOldBowLevel();
        int newBowLevel = GameInfoController.Instance.GetBowLevel();
        // Each container receives both the old and the current level of its equipment type.
        bowsContainer.Setup(oldBowLevel, newBowLevel);

        int oldBracerLevel = GameInfoController.Instance.GetOldBracerLevel();
        int newBracerLevel = GameInfoController.Instance.GetBracerLevel();
        bracersContainer.Setup(oldBracerLevel, newBracerLevel);
        
        arrowsContainer.Refresh();
        potionsContainer.Refresh();

        // Prefabs are looked up from the saved default types, so the preview matches what
        // SetSelectedBowAndBrazer will equip; the preview itself is keyed by prefab name.
        GameObject selectedBow = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.BOW, GameInfoController.Instance.GetDefaultBow());
        GameObject selectedBracer = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.BRACER, GameInfoController.Instance.GetDefaultBracer());
        characterPreview.ChangeBow(selectedBow.name);
        characterPreview.ChangeBracer(selectedBracer.name);

        // Cleared after the animation starts; the show-end handler sets it back to true.
        CanClick = false;
    }

    private void TryToShowArmoryTutorials()
    {
        // Tutorials are checked in priority order and at most one starts; at level index 0 the
        // hand simply points at the play button.
        if (LevelController.GetInstance().GetCurrentLevel() == 0)
        {
            SkullAnalytics.StartLogTutorial(SkullAnalytics.TutorialId.ArmoryFirstLevel);
            HandTutorialController.Instance.Follow(playButtonCenter);
        }
        else if (ShouldShowElectricArrowTutorial())
        {
            RectTransform electricButtonTransform = arrowsContainer.GetRectTransformForItemOfType(Item.TYPE.ELECTRIC);
            // If the electric arrow button is not found, no tutorial starts at all and the quiver
            // slot check is never reached.
            if (electricButtonTransform != null)
            {
                float xDisplacement = electricButtonTransform.anchoredPosition.x - electricButtonTransform.sizeDelta.x; //anchoredPosition.x = left bound of fixed position; sizeDelta.x = width
                // Example: a left bound of 500 and a width of 200 give 300, so the list scrolls
                // 300 units left over 0.5 seconds; a result of 0 or less leaves the scroller where
                // it is.
                if (xDisplacement > 0)
                {
                    arrowsContainer.scroller.GoTo(-xDisplacement, 0.5f);
                }
                // Locks every other control so that equipping the electric arrow is the only
                // possible action; AddToQuiver unlocks them again.
                arrowsContainer.DisableAllBut(Item.TYPE.ELECTRIC);
                potionsContainer.SetInteractable(false);

                HandTutorialController.Instance.Follow(electricButtonTransform);

                QuiverController.Instance.SetEnabled(false);
                playButton.interactable = false;

                SkullAnalytics.StartLogTutorial(SkullAnalytics.TutorialId.ArmoryEquipElectricArrow);
            }
        }
        else if (ShouldShowQuiverSlotPurchaseTutorial())
        {
            HandTutorialController.Instance.Follow(QuiverController.Instance.addSlotButton);
            SkullAnalytics.StartLogTutorial(SkullAnalytics.TutorialId.ArmoryPurchaseQuiverSlot);
        }
        else
        {
            Debug.Log("No tutorials for this level...");
        }
    }

    private bool ShouldShowQuiverSlotPurchaseTutorial()
    {
        // Level index 3 here; the tutorial is skipped once any quiver slot has been bought.
        bool correctLevel = LevelController.GetInstance().GetCurrentLevel() == 3;
        bool hasPurchasedSlots = InventoryController.Instance.GetPurchasedQuiverSlots() > 0;

        return correctLevel && !hasPurchasedSlots;
    }

    private bool ShouldShowElectricArrowTutorial()
    {
        bool correctLevel = LevelController.GetInstance().GetCurrentLevel() == 1;
        bool hasArrows = arrowsContainer.HasItems();
        bool hasExtraSlots = QuiverController.Instance.HasExtraSlots();
        bool hasElectricArrow = arrowsContainer.GetItemAmount(Item.TYPE.ELECTRIC) > 0;

        // All four must hold: level index 1, some arrows, an extra quiver slot and at least one
        // electric arrow.
        return correctLevel && hasArrows && hasExtraSlots && hasElectricArrow;
    }

    internal bool AddToQuiver(ConsumableItemButton item)
    {
        // The quiver's result is returned unchanged, and the unlock below runs whether or not the
        // add succeeded.
        bool ret = QuiverController.Instance.AddToQuiver(item);

        // Ends the electric arrow lock set up in TryToShowArmoryTutorials: the hand moves to the
        // play button and every control is enabled again.
        if(SkullAnalytics.RunningTutorial == SkullAnalytics.TutorialId.ArmoryEquipElectricArrow)
        {
            HandTutorialController.Instance.StopFollow();
            HandTutorialController.Instance.Follow(playButtonCenter);
            playButton.interactable = true;
            arrowsContainer.EnableAll();
            arrowsContainer.SetInteractable(true);
            potionsContainer.SetInteractable(true);
            QuiverController.Instance.SetEnabled(true);
        }

        return ret;
    }

    internal void ReturnItem(ObjectGuiInfo info, int amount)
    {
        // The arrows container gets the first try; the item goes to the potions container only
        // when the arrows container returns false.
        if (!arrowsContainer.Return(info, amount))
        {
            potionsContainer.Return(info, amount);
        }
    }

    /// <summary>
    /// Toggles input for the whole screen, the quiver and the play button together.
    /// </summary>
    public void SetEnabled(bool doEnable)
    {
        canvasGroup.interactable = doEnable;
        QuiverController.Instance.SetEnabled(doEnable);
        playButton.interactable = doEnable;
    }

    public void ShowQuiver()
    {
        QuiverController.Instance.Show(QuiverMode.Armory);
    }

    public void HideQuiver()
    {
        QuiverController.Instance.Hide();
    }

    public void OnBackButtonPressed()
    {
        if (CanClick)
        {
            // Cleared first, so a second press during the hide animation is ignored.
            CanClick = false;
            SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
            // Any running tutorial is closed and logged as ended before leaving.
            HandTutorialController.Instance.StopFollow();
            SkullAnalytics.StopLogTutorial();

            hideable.OnHideAnimationEndedAction += () =>
            {
                ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.MAINMENU);
            };
            hideable.Hide();
        }
    }

    public void OnStartLevelButton()
    {
        // Tutorial logging and the hand pointer stop before the slot check, even when the advisor
        // dialog then keeps the player on this screen.
        SkullAnalytics.StopLogTutorial();
        HandTutorialController.Instance.StopFollow();

        if (QuiverController.Instance.HasUnusedSlots)
        {
            // With free quiver slots left, the advisor dialog asks first; its continue option
            // calls ContinueToGame, and the other button has no callback.
            MarloMessageDialog.Instance.Show(SingletonManager<LocalizationManager>.Instance.GetLocalizedText("ARMORY_ADVISOR"),
                    SingletonManager<LocalizationManager>.Instance.GetLocalizedText("ARMORY_ADVISOR_ADDMORE"), null, SingletonManager<LocalizationManager>.Instance.GetLocalizedText("ARMORY_ADVISOR_CONTINUE"), ContinueToGame);
        }
        else
        {
            ContinueToGame();
        }
    }

    private void ContinueToGame()
    {
        if (CanClick)
        {
            CanClick = false;
            SoundPool.PlaySound("GUI_Go", SoundPool.SoundType.GUI);
            // The level starts only after the hide animation finishes.
            hideable.OnHideAnimationEndedAction += StartLevel;
            hideable.Hide();
            // The funnel event is sent only while fewer than 6 levels have been played.
            if(GameInfoController.Instance.GetPlayedLevels() < 6)
            {
                // True when exactly 1 level has been played; that event also carries the number of
                // electric arrows in the quiver.
                if(GameInfoController.Instance.GetPlayedLevels() + 1 == 2)
                {
                    SingletonManager<GAManager>.Instance.FTUEGoToBattleButtonEvent(LevelController.GetInstance().GetCurrentLevel(), QuiverController.Instance.GetAmount(Item.TYPE.ELECTRIC));
                }
                else
                {
                    SingletonManager<GAManager>.Instance.FTUEGoToBattleButtonEvent(LevelController.GetInstance().GetCurrentLevel());
                }
            }
        }
    }

    private void StartLevel()
    {
        // The equipment must reach LevelController before the loading screen loads the level.
        SetSelectedBowAndBrazer();

        // Both tip values are passed on one lower than stored; for example, toLevelTips of (4, 2)
        // gives level 3 and armory level 1.
        int level = (int)LevelController.GetInstance().GetLevelInfoDetail().tips.toLevelTips.x - 1;
        int currentArmoryLevel = (int)LevelController.GetInstance().GetLevelInfoDetail().tips.toLevelTips.y - 1;

        LoadingScreen.GetInstance().ShowChangeLevelScreen(null, () =>
        {
            PlayerPrefs.SetInt(PlayerControllerGUI.UPDATE_MAP_PREFFKEY, 1);
            LevelController.GetInstance().LoadLevel();
        }, level, currentArmoryLevel);
    }

    internal void SetEquippedItem(ObjectGuiInfo info)
    {
        SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);

        Item.TYPE wearableType = info.GetComponent<Item>().type;
        // Any item without a Bow component is treated as a bracer.
        if (info.GetComponent<Bow>() != null)
        {
            characterPreview.ChangeBow(info.gameObject.name);
            // The saved type is what Show and SetSelectedBowAndBrazer read back later.
            GameInfoController.Instance.SetDefaultBow(wearableType);
        }
        else
        {
            characterPreview.ChangeBracer(info.gameObject.name);
            GameInfoController.Instance.SetDefaultBracer(wearableType);
        }
    }

    public void EquipBasicBow()
    {
        SetEquippedItem(basicBow);
    }

    public void EquipBasicBracer()
    {
        SetEquippedItem(basicBracer);
    }

    /// <summary>
    /// Turns the saved default types into prefabs for the level being started.
    /// </summary>
    private void SetSelectedBowAndBrazer()
    {
        Item.TYPE selectedBow = GameInfoController.Instance.GetDefaultBow();
        Item.TYPE selectedBracer = GameInfoController.Instance.GetDefaultBracer();

        GameObject bow = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.BOW, selectedBow);
        GameObject brazer = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.BRACER, selectedBracer);

        LevelController.GetInstance().SetBow(bow);
        LevelController.GetInstance().SetBracer(brazer);
    }

    public void UpdateAddItemAmoount(Item.TYPE arrowType, int amount)
    {
        // Updates the count of an existing arrow entry or adds a new one.
        arrowsContainer.UpdateOrAdd(arrowType, amount);
    }

    public void UpdateAddItemAmount(Potion.TYPE potionType, int amount)
    {
        potionsContainer.UpdateOrAdd(potionType, amount);
    }
}
