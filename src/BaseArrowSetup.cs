/*
 * Sets up this object's consumable button as the quiver's base arrow, with an amount of one.
 */
using UnityEngine;

public class BaseArrowSetup : MonoBehaviour 
{
    public ObjectGuiInfo baseArrowInfo;

	void Start () 
    {
        ConsumableItemButton cii = GetComponent<ConsumableItemButton>();
        cii.Setup(QuiverController.Instance, baseArrowInfo, 1);
	}
	
}
