/*
 * Upgrade and sell panel for a placed tower, refreshed on every enable. The upgrade button shows
 * the next level's icon and price and is clickable only if it is affordable. If there is no next
 * level, it shows the noElement sprite with no listener. The destroy button shows half of the
 * tower's total price and sells it. towerUpgrade must be assigned before the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTowerPanel : MonoBehaviour {

    public Button upgradeButton;

    private Text upgradeText;

    public Button destroyButton;

    private Text destroyText;

    public Sprite noElement;

    [HideInInspector]
    public Towers towerUpgrade;

    private void Awake()
    {      
        upgradeText = upgradeButton.transform.Find("Prize").GetComponent<Text>();  
        destroyText = destroyButton.transform.Find("Reward").GetComponent<Text>();
    }

    private void OnEnable()
    {
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        ItemInfo itemInfo;    
        SpriteState spriteButtonState = new SpriteState();

        // A null levelUpObject means the tower has no further level.
        Towers tower = towerUpgrade.levelUpObject;

        if (tower != null)
        {
            itemInfo = tower.GetComponent<ItemInfo>();
            upgradeButton.image.sprite = itemInfo.gameIcon;
            spriteButtonState.disabledSprite = itemInfo.gameIconDisabled;
            spriteButtonState.pressedSprite = itemInfo.gameIconPushed;
            upgradeButton.spriteState = spriteButtonState;
            upgradeText.text = tower.prize.ToString();

            // Clearing listeners prevents repeated enables from stacking several upgrade calls.
            upgradeButton.onClick.RemoveAllListeners();
            if (UserManager.instance.GetEctoplasm() >= tower.prize)
            {
                upgradeText.color = Color.green;
                upgradeButton.interactable = true;
                upgradeButton.onClick.AddListener(() => UpgradeTower());
            }
            else
            {
                upgradeButton.interactable = false;
                upgradeText.color = Color.grey;
            }
        }
        else
        {
            // This branch does not change interactable, so the button keeps its previous setting
            // and simply has no listener.
            upgradeButton.onClick.RemoveAllListeners();
            upgradeButton.image.sprite = noElement;
            spriteButtonState.disabledSprite = noElement;
            spriteButtonState.pressedSprite = noElement;
            upgradeButton.spriteState = spriteButtonState;
            upgradeText.text = string.Empty;
        }

        // Integer division: a total price of 250 shows 125 as the refund.
        destroyText.text = (towerUpgrade.totalPrize / 2).ToString();
        destroyButton.onClick.RemoveAllListeners();
        destroyButton.onClick.AddListener(() => DestroyTower());
    }


    private void UpgradeTower()
    {
        towerUpgrade.UpgradeTower();
        gameObject.SetActive(false);
    }

    private void DestroyTower()
    {
        // During tutorial step 12 the click does nothing and the panel stays open.
        if (!TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP12))
        {
            towerUpgrade.DestroyTower();
            gameObject.SetActive(false);
        }
    }
}
