/*
 * Shows one consumable or permanent item as a button with an icon, an "xN" count label and an
 * optional plus icon, and forwards clicks to the IClickable container given in Setup. Setup must
 * run before the other members, because it finds the label and image and stores Info, which CanUse
 * and UpdateLabel read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumableItemButton : MonoBehaviour
{
    public Image selector;
    public Image plusImage;

    private Text label;
    private RawImage image;
    private IClickable container;

    public ObjectGuiInfo Info { get; private set;}
    public int Amount { get; private set; }
    /// <summary>
    /// Non-consumable items stay usable with an amount of zero.
    /// </summary>
    public bool CanUse { get { return Amount > 0 || !Info.isConsumable; }}

    public void Setup(IClickable container, ObjectGuiInfo info, int a)
    {        
        Info = info;
        Amount = a;
        this.container = container;

        label = GetComponentInChildren<Text>();
        label.enabled = Info.isConsumable;
        
        image = GetComponent<RawImage>();
        image.texture = info.shopIcon;

        SetAmount(Amount);

        Select(false);
    }

    public void SetAmount(int newAmount)
    {
        Amount = newAmount;
        // Amounts never drop below zero, so Consume(5) on an amount of 3 leaves 0.
        if(Amount < 0){
            Amount = 0;
        }
        UpdateLabel();
    }

    public void AddAmount(int n = 1)
    {
        SetAmount(Amount+n);
    }

    public void Consume(int n = 1)
    {
        SetAmount(Amount-n);
    }

    private void UpdateLabel()
    {
        // Empty or non-consumable items hide the count and show the plus icon instead.
        if (Amount > 0 && Info.isConsumable)
        {
            label.text = "x" + Amount;
            label.enabled = true;
            if (plusImage != null)
            {
                plusImage.enabled = false;
            }
        }
        else
        {
            if (plusImage != null)
            {
                plusImage.enabled = true;
            }
            label.enabled = false;
        }
    }

    public void OnButtonClicked()
    {
        container.ItemClicked(this);
    }

    internal void SetContainer(IClickable newContainer)
    {
        container = newContainer;
    }

    internal void Select(bool doSelect)
    {
        selector.enabled = doSelect;
    }

    internal void ConsumeFull()
    {
        Consume(Amount);
    }
}
