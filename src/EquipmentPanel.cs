using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's equipment: the quiver (slot 0 always holds the basic arrow), the bow and the
/// bracer, the preview of the chosen item, and its upgrade when there are cards enough.
/// </summary>
public class EquipmentPanel : MonoBehaviour
{
    /// <summary>One button per entry of UserManager.arrows, in the same order.</summary>
    public List<Button> arrowButtons;
    /// <summary>The quiver's slots, in order.</summary>
    public List<QuiverButton> quiverButtons;
    public PreviewElementContainer preview;
    public Text levelText;
    public Text cardsText;
    public AudioClip discardSound;
    public AudioClip selectSound;
    public AudioClip upgradeSound;
    public AudioClip refuseSound;

    [HideInInspector]
    public GachaItem selectedItem;

    void OnEnable()
    {
        EnsureBasicArrow();
        Refresh();
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP21);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP27);
    }

    void OnDisable()
    {
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP25);
    }

    /// <summary>The quiver always starts with the basic arrow.</summary>
    public void EnsureBasicArrow()
    {
        List<UserManager.ArrowAmount> quiver = UserManager.instance.selectedArrows;
        if (quiver.Count == 0)
        {
            UserManager.ArrowAmount basic = UserManager.instance.arrows[0];
            quiver.Add(new UserManager.ArrowAmount { arrow = basic.arrow, amount = basic.amount });
        }
    }

    void Refresh()
    {
        UserManager user = UserManager.instance;
        for (int i = 0; i < arrowButtons.Count; i++)
        {
            bool inQuiver = user.selectedArrows.Exists(a => a.arrow.type == user.arrows[i].arrow.type);
            arrowButtons[i].interactable = !inQuiver && ElementsStore.instance.GetArrow(user.arrows[i].arrow.type).state == ELEMENT_STATE.UNLOCKED;
        }
        for (int slot = 0; slot < quiverButtons.Count; slot++)
        {
            QuiverButton button = quiverButtons[slot];
            button.index = slot;
            button.arrowButton = null;
            Image icon = button.GetComponent<Image>();
            icon.sprite = null;
            if (slot < user.selectedArrows.Count)
            {
                Arrow arrow = user.selectedArrows[slot].arrow;
                icon.sprite = arrow.GetComponent<ItemInfo>().gameIcon;
                if (slot > 0)
                {
                    button.arrowButton = arrowButtons[user.arrows.FindIndex(a => a.arrow.type == arrow.type)];
                }
            }
        }
    }

    /// <summary>Puts an unlocked arrow into the first free quiver slot.</summary>
    public void AddArrow(int index)
    {
        UserManager user = UserManager.instance;
        Arrow arrow = user.arrows[index].arrow;
        if (!arrowButtons[index].interactable || user.selectedArrows.Count >= quiverButtons.Count)
        {
            SoundManager.instance.PlayClip(refuseSound, false);
            return;
        }
        user.selectedArrows.Add(new UserManager.ArrowAmount { arrow = arrow, amount = user.arrows[index].amount });
        SoundManager.instance.PlayClip(selectSound, false);
        Refresh();
        Preview(arrow.gameObject);
    }

    /// <summary>Takes the arrow out of its quiver slot; the slot is free again.</summary>
    public void RemoveArrow(int index)
    {
        UserManager.instance.selectedArrows.RemoveAt(index);
        Refresh();
    }

    public void SelectBow(int index)
    {
        Bow bow = UserManager.instance.bows[index];
        if (Equip(bow.gameObject, ElementsStore.instance.GetBow(bow.type), () => UserManager.instance.SetSelectedBow(index)))
        {
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP30);
        }
    }

    public void SelectBracer(int index)
    {
        Bracer bracer = UserManager.instance.bracers[index];
        if (Equip(bracer.gameObject, ElementsStore.instance.GetBracer(bracer.type), () => UserManager.instance.SetSelectedBracer(index)))
        {
            TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP32);
        }
    }

    /// <summary>An unlocked item is chosen, saved and previewed; a locked one is refused.</summary>
    bool Equip(GameObject item, ElementsStore.Element element, System.Action choose)
    {
        if (element.state != ELEMENT_STATE.UNLOCKED)
        {
            SoundManager.instance.PlayClip(refuseSound, false);
            return false;
        }
        choose();
        GameManager.instance.UpdateGameInfo();
        SoundManager.instance.PlayClip(selectSound, false);
        Preview(item);
        return true;
    }

    /// <summary>Shows an item's name, description, level and cards.</summary>
    public void Preview(GameObject element)
    {
        selectedItem = element.GetComponent<GachaItem>();
        preview.UpdateElementInfo(element.GetComponent<ItemInfo>());
        levelText.text = ((int)selectedItem.level + 1).ToString();
        cardsText.text = GachaManager.instance.IsMaxLevel(selectedItem) ? "MAX" : selectedItem.amountInfo.amount + "/" + selectedItem.amountInfo.amountNeeded;
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP22);
    }

    /// <summary>Upgrades the previewed item when it has the cards; otherwise the upgrade is refused.</summary>
    public void UpgradeSelectedItem()
    {
        if (selectedItem == null || !selectedItem.CanUpgrade() || GachaManager.instance.IsMaxLevel(selectedItem))
        {
            Utils.Log("Upgrade refused");
            SoundManager.instance.PlayClip(refuseSound, false);
            return;
        }
        selectedItem.UpgradeItem(selectedItem.level + 1);
        GameManager.instance.UpdateGameInfo();
        SoundManager.instance.PlayClip(upgradeSound, false);
        Preview(selectedItem.gameObject);
    }

    public void GoToBattle()
    {
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP34);
        GUIManagerMenu.instance.levelSelectedPanelScript.Play();
    }
}
