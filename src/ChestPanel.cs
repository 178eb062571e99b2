/*
 * Open rolls the chest through GachaManager, fills the reward icons and grants cards, gold and
 * gems straight away, before any video is offered. It then shows each video button only when asked
 * for and when there is something to give, and has AdsManager prepare that video. RequestVideo
 * remembers which button was pressed. OnVideoSuccess reads that choice to grant either
 * GachaManager's extra item or its extra gold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a chest: shows what GachaManager rolled for its type and grants it (cards through
/// GachaItem.AddCards, gold and gems through UserManager). Quest chests also offer two videos:
/// one more item, or the gold again.
/// </summary>
public class ChestPanel : MonoBehaviour
{
    public Image chestImage;
    public List<Sprite> chestSprites;
    public List<Image> rewardIcons;
    public List<Text> rewardAmounts;
    public Text goldText;
    public Text gemsText;
    public Button extraItemButton;
    public Button multiplyGoldButton;
    public Button closeButton;
    public AudioClip openSound;

    private AD_TYPES pendingVideo;

    void Awake()
    {
        // Listeners are added once, in Awake, so reopening the panel does not add them again.
        closeButton.onClick.AddListener(Close);
        extraItemButton.onClick.AddListener(() => RequestVideo(AD_TYPES.ITEM_EXTRA));
        multiplyGoldButton.onClick.AddListener(() => RequestVideo(AD_TYPES.MULTIPLY_GOLD));
    }

    public void Open(GachaManager.CHEST_TYPES type, bool extraItemVideo, bool multiplyGoldVideo)
    {
        gameObject.SetActive(true);
        SoundManager.instance.PlayClip(openSound, false);
        // The sprite list is indexed by the chest type's enum value, so it needs an entry at each
        // type's position.
        chestImage.sprite = chestSprites[(int)type];

        GachaManager gacha = GachaManager.instance;
        gacha.RollChest(type);
        // Only as many rewards as there are icons are shown and granted. With 3 rolled rewards and
        // 5 icons, icons 0 to 2 are filled and icons 3 and 4 are hidden.
        for (int i = 0; i < rewardIcons.Count; i++)
        {
            bool shown = i < gacha.currentRewards.Count;
            rewardIcons[i].gameObject.SetActive(shown);
            if (shown)
            {
                Grant(gacha.currentRewards[i], rewardIcons[i], rewardAmounts[i]);
            }
        }
        goldText.text = gacha.goldReward.ToString();
        gemsText.text = gacha.gemsReward.ToString();
        UserManager.instance.ModifyGold(gacha.goldReward);
        UserManager.instance.ModifyGems(gacha.gemsReward);

        if (type == GachaManager.CHEST_TYPES.SKULLS_CHEST)
            AnalyticsManager.instance.SkullChest();
        else if (type == GachaManager.CHEST_TYPES.FREE_CHEST)
            AnalyticsManager.instance.FreeChest();

        // Each video button needs both its flag and something to give: an extra reward that
        // exists, or gold above zero.
        extraItemButton.gameObject.SetActive(extraItemVideo && gacha.extraReward != null);
        multiplyGoldButton.gameObject.SetActive(multiplyGoldVideo && gacha.goldReward > 0);
        if (extraItemButton.gameObject.activeSelf) AdsManager.instance.PrepareRewardRequest(AD_TYPES.ITEM_EXTRA);
        if (multiplyGoldButton.gameObject.activeSelf) AdsManager.instance.PrepareRewardRequest(AD_TYPES.MULTIPLY_GOLD);
        GameManager.instance.UpdateGameInfo();
    }

    static void Grant(GachaManager.ItemReward reward, Image icon, Text amount)
    {
        reward.element.GetComponent<GachaItem>().AddCards(reward.amount);
        icon.sprite = reward.element.GetComponent<ItemInfo>().gameIcon;
        amount.text = "x" + reward.amount;
    }

    void RequestVideo(AD_TYPES type)
    {
        pendingVideo = type;
        AdsManager.instance.RequestReward(type);
    }

    public void OnVideoSuccess()
    {
        GachaManager gacha = GachaManager.instance;
        // Any pending video other than ITEM_EXTRA is handled as the gold video.
        if (pendingVideo == AD_TYPES.ITEM_EXTRA)
        {
            // The extra item takes the first icon after the rolled rewards: with 3 rewards and 5
            // icons, that is icon 3. When every icon is already in use, the last icon is reused.
            int slot = Mathf.Min(gacha.currentRewards.Count, rewardIcons.Count - 1);
            rewardIcons[slot].gameObject.SetActive(true);
            Grant(gacha.extraReward, rewardIcons[slot], rewardAmounts[slot]);
            extraItemButton.gameObject.SetActive(false);
            GameManager.instance.UpdateGameInfo();
        }
        else
        {
            UserManager.instance.ModifyGold(gacha.extraGoldReward);
            // Shows the rolled gold plus the extra, so 60 rolled and 40 extra reads 100.
            goldText.text = (gacha.goldReward + gacha.extraGoldReward).ToString();
            multiplyGoldButton.gameObject.SetActive(false);
        }
    }

    public void OnVideoFailed()
    {
        Utils.Log("Chest video failed: nothing extra is granted");
    }

    public void Close()
    {
        SoundManager.instance.PlayClip(GUIManagerMenu.instance.closeSound, false);
        gameObject.SetActive(false);
        // Closing the panel moves the tutorial on from STEP17.
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP17);
    }
}
