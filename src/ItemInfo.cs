using UnityEngine;

/// <summary>What the menus show of an item: its type, localized name and description keys, and icons.</summary>
public class ItemInfo : MonoBehaviour
{
    public ELEMENT_TYPE previewElementType;
    public string objectName;
    public string description;
    public Sprite gameIcon;
    public Sprite gameIconDisabled;
    public Sprite gameIconPushed;
}
