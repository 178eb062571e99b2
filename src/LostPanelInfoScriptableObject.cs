/*
 * Editor-creatable data asset holding the title and surrender texts, plus an item type and its
 * sprite.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "LostLevelData", menuName = "Game Info/Lost Level Info", order = 1)]

public class LostPanelInfoScriptableObject : ScriptableObject
{
    public string titleText = "Do you want to resurrect?";
    public string surrenderText = "No Resurrect";

    public FBRequestItem itemType;
    public Sprite itemSprite;
}
