/*
 * Shows one armory level card. Its level bar, name label, card image, chains and question mark
 * reflect an ItemLevelStatus that moves from Hidden through Locked and Unlocked to Available.
 * Setup reads the stored status from GameInfoController. UpdateStatus writes each change back,
 * then switches the visuals and plays the matching particle effects. Clicks reach the callback
 * given to Setup only while the card is Available.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemLevelController : MonoBehaviour
{
	public Text levelNameLabel;
    public Image levelBar;
    public Image questionMark;
    public RawImage card;
    public GameObject chains;
    public Button button;

    public Texture2D grayTexture;

    public ParticleSystem lockedToUpgradedEffect;
    public ParticleSystem hideToLockedEffect;
    public ParticleSystem chainsEffect;
    public ParticleSystem levelUpParticles;

    private ItemLevelStatus currentStatus;
    private ObjectGuiInfo info;
    private Item.TYPE type;

    private Action<ItemLevelController> OnEquippedButtonClickedAction;

    public ObjectGuiInfo Info { get { return info; } }

    private void Awake()
    {
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        Debug.LogFormat("Item: {0} - Status: {1}", type, currentStatus);
        if (currentStatus == ItemLevelStatus.Available)
        {
            OnEquippedButtonClickedAction.SafeInvoke(this);
        }
    }

    public void Setup(int levelNumber, float levelAmount, ObjectGuiInfo info, Action<ItemLevelController> onEquippedButtonClicked)
    {
        this.info = info;
        // Info must carry an Item component, whose type is the key for the stored status.
        type = info.GetComponent<Item>().type;
		levelNameLabel.text = LocalizationManager.Instance.GetLocalizedText("BATTLE_VICTORY_LEVEL") + ": " + levelNumber;
        levelBar.fillAmount = levelAmount;
        OnEquippedButtonClickedAction = onEquippedButtonClicked;
        SetInitialStatus(GameInfoController.Instance.GetItemLevelStatus(type));
        UpdateCardImage();   

        // Legendary cards get a black question mark.
        if (info.rarity == ItemRarity.Legendary)
        {
            questionMark.color = Color.black;
        }
    }

    private void SetInitialStatus(ItemLevelStatus initialStatus)
    {
        currentStatus = initialStatus;
        switch (currentStatus)
        {
            case ItemLevelStatus.Hidden:
            case ItemLevelStatus.Locked:
                chains.SetActive(true);
                questionMark.enabled = true;
                // A stored Locked status is shown and kept in memory as Hidden, so the card is
                // revealed as Locked again when its bar next fills; nothing is written back here.
                currentStatus = ItemLevelStatus.Hidden;
                break;
            case ItemLevelStatus.Unlocked:
            case ItemLevelStatus.Available:
                chains.SetActive(false);
                questionMark.enabled = false;            
                break;
        }
    }

    public void UpdateStatus(ItemLevelStatus newStatus)
    {
        currentStatus = newStatus;
        // The new status is stored before the visuals change.
        GameInfoController.Instance.SetItemLevelStatus(type, currentStatus);
        switch (currentStatus)
        {
            case ItemLevelStatus.Hidden:
                SetHidden();
                break;
            case ItemLevelStatus.Locked:
                SetLocked();
                break;
            case ItemLevelStatus.Unlocked:
                SetUnlocked();
                break;
            case ItemLevelStatus.Available:
                SetAvailable();
                break;
        }    
        UpdateCardImage();
    }

    private void UpdateCardImage()
    {
        // Hidden shows the gray texture and keeps the current tint; Unlocked and Available show
        // the shop icon; Locked shows the card texture for the item's rarity.
        if (currentStatus == ItemLevelStatus.Hidden)
        {
            card.texture = grayTexture;
        }
        else if (currentStatus == ItemLevelStatus.Available || currentStatus == ItemLevelStatus.Unlocked)
        {
            card.texture = info.shopIcon;
            card.color = Color.white;
        }
        else
        {            
            card.texture = TweakableInfo.GetCardTextureForRarity(info.rarity);
            card.color = Color.white;
        }
    }

    private void SetUnlocked()
    {
        questionMark.enabled = false;
        lockedToUpgradedEffect.Play();
        chains.SetActive(false);
        chainsEffect.Play();
    }

    private void SetAvailable()
    {
        chains.SetActive(false);
        questionMark.enabled = false;
    }

    private void SetLocked()
    {
        levelUpParticles.Play();
        hideToLockedEffect.Play();
        chains.SetActive(true);
        questionMark.enabled = true;
    }

    private void SetHidden()
    {
        chains.SetActive(true);
        questionMark.enabled = true;

        card.color = Color.black;
    }

    public void SetLevel(float v)
    {
        // Fill runs from 0 to 1 and is also the level that GetLevel returns.
        levelBar.fillAmount = v;
    }

    public ItemLevelStatus GetStatus()
    {
        return currentStatus;
    } 

    internal float GetLevel()
    {
		return levelBar.fillAmount;
	}
}
