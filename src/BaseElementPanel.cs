/*
 * Build menu for a base slot. Each time it is enabled, it fills its buttons from the user's towers
 * or strategic objects, depending on baseType, showing icon sprites and prices. Only unlocked
 * elements are filled in, and only affordable ones become clickable. A click asks baseElement to
 * construct the chosen element and then hides the panel. Button i always shows list entry i, so
 * baseElement must be assigned and buttons must have at least as many entries as the list before
 * the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseElementPanel : MonoBehaviour {

    public Button[] buttons;
    /// <summary>
    /// Parallel to buttons: texts[i] is the price label of buttons[i].
    /// </summary>
    private Text[] texts;
    public enum BASE_TYPE { TOWER, STRATEGIC};
    public BASE_TYPE baseType;

    [HideInInspector]
    public BaseElement baseElement;

    private void Awake()
    {
        // Each button needs a child named "Prize" with a Text component; labels start blank until
        // UpdateButtons fills them.
        texts = new Text[buttons.Length];  

        for (int i = 0; i < buttons.Length; i++)
        {
            texts[i] = buttons[i].gameObject.transform.Find("Prize").GetComponent<Text>();
            texts[i].text = string.Empty;
        }
    }

    private void OnEnable()
    {
        // Runs on every enable, so prices, colours and clickability reflect the ectoplasm the user
        // has at the moment the panel opens.
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        ItemInfo itemInfo;
        // SpriteState is a struct, so assigning it to a button copies it; reusing one instance
        // across iterations leaves earlier buttons unaffected.
        SpriteState spriteButtonState = new SpriteState();

        if (baseType.Equals(BASE_TYPE.TOWER))
        {
            List<Towers> towers = UserManager.instance.towers;
            // A locked entry skips the whole body, so its button keeps whatever sprite, label and
            // listeners it already had.
            for (int i = 0; i < towers.Count; i++)
            {
                if (ElementsStore.instance.GetTower(towers[i].type).state.Equals(ELEMENT_STATE.UNLOCKED))
                {
                    Towers tower = towers[i];
                    itemInfo = tower.GetComponent<ItemInfo>();
                    buttons[i].image.sprite = itemInfo.gameIcon;
                    spriteButtonState.disabledSprite = itemInfo.gameIconDisabled;
                    spriteButtonState.pressedSprite = itemInfo.gameIconPushed;
                    buttons[i].spriteState = spriteButtonState;
                    texts[i].text = tower.prize.ToString();

                    // Clearing first stops repeated enables from stacking several CreateTower
                    // calls on one button, and leaves unaffordable buttons with no listener at
                    // all.
                    buttons[i].onClick.RemoveAllListeners();
                    // Example: with 100 ectoplasm, a tower priced 120 gets a grey label and a
                    // disabled button, while one priced 100 is green and clickable.
                    if (UserManager.instance.GetEctoplasm() >= tower.prize)
                    {
                        texts[i].color = Color.green;
                        buttons[i].interactable = true;
                        // The lambda captures the loop-local tower, so each button builds its own
                        // element rather than the last one in the list.
                        buttons[i].onClick.AddListener(() => CreateTower(tower));
                    }
                    else
                    {
                        texts[i].color = Color.grey;
                        buttons[i].interactable = false;
                    }
                }
            }
        }
        else
        {
            // Strategic branch mirrors the tower branch, using the user's strategic objects and
            // CreateStrategic.
            List<StrategicObject> strategics = UserManager.instance.strategics;
            for (int i = 0; i < strategics.Count; i++)
            {
                if (ElementsStore.instance.GetStrategic(strategics[i].type).state.Equals(ELEMENT_STATE.UNLOCKED))
                {
                    StrategicObject strategic = strategics[i];
                    itemInfo = strategic.GetComponent<ItemInfo>();
                    buttons[i].image.sprite = itemInfo.gameIcon;
                    spriteButtonState.disabledSprite = itemInfo.gameIconDisabled;
                    spriteButtonState.pressedSprite = itemInfo.gameIconPushed;
                    buttons[i].spriteState = spriteButtonState;
                    texts[i].text = strategic.prize.ToString();

                    buttons[i].onClick.RemoveAllListeners();
                    if (UserManager.instance.GetEctoplasm() >= strategic.prize)
                    {
                        texts[i].color = Color.green;
                        buttons[i].interactable = true;
                        buttons[i].onClick.AddListener(() => CreateStrategic(strategic));
                    }
                    else
                    {
                        texts[i].color = Color.grey;
                        buttons[i].interactable = false;
                    }
                }
            }
        }
    }

 
    /// <summary>
    /// Construction is delegated to baseElement; hiding the panel means the next open re-runs
    /// UpdateButtons against the new ectoplasm total.
    /// </summary>
    private void CreateTower(Towers tower)
    {
        baseElement.ConstructTower(tower);
        gameObject.SetActive(false);
    }

    private void CreateStrategic(StrategicObject strategic)
    {
        baseElement.ConstructStrategic(strategic);
        gameObject.SetActive(false);
    }
}
