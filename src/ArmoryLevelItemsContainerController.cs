/*
 * Drives one armory track of item cards, bow or bracer by type. It rebuilds one card per entry in
 * items and animates a level bar from the stored level to the new one. It then moves cards through
 * Hidden, Locked, Unlocked and Available as the player levels up, unlocks and equips them. Setup
 * must run first: it clears old cards, creates new ones and starts SetupLevelCoroutine, which sets
 * actionableItem, the card that LevelUpClicked, UnlockClicked and the upgrade panel act on. Clicks
 * on Available cards arrive through ShowEquipPanel, and every panel callback re-enables the armory
 * that opening the panel disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ArmoryLevelItemsContainerController : MonoBehaviour
{

    public ArmoryItemType type;
    public RectTransform rootTransform;
    public GameObject itemLevelPrefab;
    public GameObject[] items;
    public UpgradeButtonController actionButton;
    public UnlockPanelController upgradePanel;
    public ScrollBarContentPosition scrollPosition;
    public ItemDescriptionLabelController itemDescriptionLabel;

    private List<ItemLevelController> currentItems = new List<ItemLevelController>();
    private ItemLevelController actionableItem;
    private int perSegment;
    private CanvasGroup canvasGroup;
    
    public float scrollTime = 1f;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void SetEnabled(bool doEnable)
    {
        canvasGroup.interactable = doEnable;
    }

    public void Setup(int currentLevel, int newLevel)
	{
        // Points per card use integer division, so any remainder is dropped: 100 total points over
        // 3 items gives 33 per card.
        perSegment = GameInfoController.TotalArmoryPoints / items.Length;
        actionButton.Setup(this);
        ClearOldItems();
        CreateItems();
        StartCoroutine(SetupLevelCoroutine(currentLevel, newLevel));
    }

    private void ClearOldItems()
    {
        // Destroy is deferred until the end of the frame, so childCount and the indices stay
        // stable through this loop; children without an ItemLevelController are kept.
        for (int i = 0; i <rootTransform.childCount; ++i)
        {
            if (rootTransform.GetChild(i).GetComponent<ItemLevelController>() != null)
            {
                Destroy(rootTransform.GetChild(i).gameObject);
            }
        }
        
		currentItems.Clear();
    }

    private void CreateItems()
    {
        for (int i = 0; i < items.Length; ++i)
        {
            var newInstance = Instantiate(itemLevelPrefab);
            newInstance.transform.SetParent(rootTransform);
            newInstance.transform.localScale = Vector3.one;
            var itemController = newInstance.GetComponent<ItemLevelController>();
            currentItems.Add(itemController);
            var info = items[i].GetComponent<ObjectGuiInfo>();
            // Cards are numbered from 1 and start with an empty bar; ShowEquipPanel is passed in
            // as the callback a card invokes when clicked while Available.
            currentItems[i].Setup(i + 1, 0, info, ShowEquipPanel);
        }
    }

    internal void UnlockClicked()
    {
		if (actionableItem != null)
		{
            ShowUpgradePanel();
		}
		else
		{
			Debug.LogError("Tried to unlock null item");
		}
    }

	private void ShowUpgradePanel()
	{
        SoundPool.PlaySound("GUI_GenericTap", SoundPool.SoundType.GUI);
		ArmoryController.Instance.SetEnabled(false);

        // Opening the panel on the first card ends the tutorial started in
        // TryToShowUnlockTutorial.
        if (actionableItem == currentItems[0])
        {
            HandTutorialController.Instance.StopFollow();
            SkullAnalytics.StopLogTutorial();
        }
        
		// Confirming equips the item and marks actionableItem Available; cancelling only
		// re-enables the armory.
		upgradePanel.Show(actionableItem.Info, EquipCurrentlySelectedItem, OnCancelUpgradeAction);
	}

	private void ShowEquipPanel(ItemLevelController item)
    {
        SoundPool.PlaySound("GUI_GenericTap", SoundPool.SoundType.GUI);
        ArmoryController.Instance.SetEnabled(false);
		upgradePanel.Show(item.Info, () => EquipItem(item), OnCancelUpgradeAction, true);
    }

    private void EquipItem(ItemLevelController item)
    {
        ArmoryController.Instance.SetEnabled(true);
        ArmoryController.Instance.SetEquippedItem(item.Info);

        ShowItemInfoLabel(item);
    }

    private void OnCancelUpgradeAction()
    {
        ArmoryController.Instance.SetEnabled(true);
    }

    private void EquipCurrentlySelectedItem()
    {
        actionButton.SetStatus(UpgradeButtonStatus.Disabled);
        ArmoryController.Instance.SetEnabled(true);
        ArmoryController.Instance.SetEquippedItem(actionableItem.Info);

        // Available is the last status, and UpdateStatus stores it, so later clicks on this card
        // open the equip panel.
        actionableItem.UpdateStatus(ItemLevelStatus.Available);

        ShowItemInfoLabel(actionableItem);
    }

    private void ShowItemInfoLabel(ItemLevelController item)
    {
        string itemInfo = LocalizationManager.Instance.GetLocalizedText(item.Info.objectName);
        itemDescriptionLabel.Show(itemInfo);
    }

    internal void LevelUpClicked()
    {
		if (actionableItem != null)
		{
			// Locked becomes Unlocked here, and the button switches to its Unlock state.
			actionableItem.UpdateStatus(ItemLevelStatus.Unlocked);
			actionButton.SetStatus(UpgradeButtonStatus.Unlock);
            TryToShowUnlockTutorial(actionableItem, actionButton);
            SoundPool.PlaySound("GUI_LevelUpRecord", SoundPool.SoundType.GUI);
        }
		else
		{
			Debug.LogError("Tried to level up null item");
		}
	}

	private IEnumerator SetupLevelCoroutine(float currentLevel, float newLevel)
	{
        // Waits one frame so the cards destroyed in ClearOldItems are gone before levels are set
        // and positions are read.
        yield return null;
		float fraction = currentLevel / perSegment;
		int full = Mathf.FloorToInt(fraction);
		float levelNormalized = fraction - full;
		actionableItem = null;
		int lastItem = -1;
		// Walks the cards in order. Each card whose segment the current level has passed is filled
		// and becomes actionableItem. The walk stops at the first passed card that is not
		// Available, or at the partly filled card. With 20 points per card and currentLevel 30,
		// card 0 fills; if it is Available, card 1 gets 30/20 - 1 = 0.5 and lastItem is 1.
		for (int i = 0; i < currentItems.Count; ++i)
		{
			float fullItemLevel = perSegment * (i + 1);
			if (currentLevel < fullItemLevel)
			{
				currentItems[i].SetLevel(levelNormalized);
				lastItem = i;
				break;
			}
			else
			{
				actionableItem = currentItems[i];
				actionableItem.SetLevel(1f);
				if (currentItems[i].GetStatus() != ItemLevelStatus.Available)
				{
					lastItem = i;
					break;
				}
			}
		}

        if (actionableItem != null)
        {
            ScrollToItem(actionableItem);
        }

        // Pauses one second before the bar animation starts.
        yield return new WaitForSeconds(1f);

        float topLevel = newLevel;

		// When lastItem is -1 (every passed card is Available and none is partly filled), the
		// clamp picks card 0, but the block below is skipped.
		var currentItem = currentItems[Mathf.Clamp(lastItem, 0, currentItems.Count - 1)];
		if (lastItem > -1 && newLevel >= currentLevel)
		{
			fraction = newLevel / perSegment;
			full = Mathf.FloorToInt(fraction);
			levelNormalized = fraction - full;
			// Continuing the example: newLevel 45 passes card 1's end at 40, so the bar fills to 1
			// and filled is set; newLevel 35 would stop the bar at 35/20 - 1 = 0.75.
			float fullItemLevel = perSegment * (lastItem + 1);
			float fillMax = 0f;
			bool filled = false;
			if (newLevel < fullItemLevel)
			{
				fillMax = levelNormalized;
			}
			else
			{
				fillMax = 1;
				filled = true;
			}

            var itemCurrentLevel = currentItem.GetLevel();

            SoundPool.PlaySound("GUI_CoinsCollectLoop", SoundPool.SoundType.FX_LOOP);
			// Grows the bar by one full bar per second of frame time, one step per frame.
			for (float f = itemCurrentLevel; f <= fillMax; f = f + 1f * Time.deltaTime)
			{
				currentItem.SetLevel(f);
				yield return null;
			}
            SoundPool.StopOneSoundWhenFinish(0.1f, "GUI_CoinsCollectLoop");
			// A filled card becomes actionableItem, and topLevel is capped at that card's end (40
			// in the example).
			if (filled)
			{
				actionableItem = currentItem;
				topLevel = fullItemLevel;
				switch (currentItem.GetStatus())
				{
					// A Hidden card is revealed as Locked and offered for level-up, with the
					// tutorial shown when it is the first card.
					case ItemLevelStatus.Hidden:
						actionableItem.UpdateStatus(ItemLevelStatus.Locked);
						actionButton.SetStatus(UpgradeButtonStatus.LevelUp);
                        TryToShowUnlockTutorial(actionableItem, actionButton);
                        SoundPool.PlaySound("GUI_LevelProgressBar", SoundPool.SoundType.GUI);
                    break;
					case ItemLevelStatus.Locked:
						actionButton.SetStatus(UpgradeButtonStatus.Unlock);
						break;
					case ItemLevelStatus.Unlocked:
						actionButton.SetStatus(UpgradeButtonStatus.Unlock);
						break;
				}
			}
		}
        // Reaching the total points records the full new level as the old level too.
        if (newLevel == GameInfoController.TotalArmoryPoints)
        {
            topLevel = newLevel;
        }
        // newLevel is stored as the current level and topLevel as the old one; any type other than
        // Bow is stored as the bracer.
        if (type == ArmoryItemType.Bow)
        {
            GameInfoController.Instance.SetBowLevel((int)newLevel);
            GameInfoController.Instance.SetOldBowLevel((int)topLevel);
        }
        else
        {
            GameInfoController.Instance.SetBracerLevel((int)newLevel);
            GameInfoController.Instance.SetOldBracerLevel((int)topLevel);
        }
    }

    private void ScrollToItem(ItemLevelController actionableItem)
    {
        var itemRectTransform = actionableItem.GetComponent<RectTransform>();
        // Negates the card's x offset and adds one and a half card widths: x 300 and width 200
        // give 0.
        var position = -itemRectTransform.anchoredPosition.x + itemRectTransform.sizeDelta.x * 1.5f;
        scrollPosition.GoTo(position, scrollTime);
    }

    private void TryToShowUnlockTutorial(ItemLevelController actionableItem, UpgradeButtonController actionButton)
    {
        // Only the first card runs the tutorial: it logs the tutorial start, disables the armory
        // and points the hand at the action button.
        if (actionableItem == currentItems[0])
        {
            SkullAnalytics.StartLogTutorial(SkullAnalytics.TutorialId.ArmoryUpgradeItem);
            ArmoryController.Instance.SetEnabled(false);
            HandTutorialController.Instance.Follow(actionButton.GetComponent<RectTransform>());
        }
	}
}
