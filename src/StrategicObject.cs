using UnityEngine;

/// <summary>
/// A strategic object built on a base (barricade, explosive barrel, mushroom). Touching it offers
/// to remove it for half its price.
/// </summary>
public class StrategicObject : MonoBehaviour
{
    public ELEMENT_TYPE type;
    public int prize;

    [HideInInspector]
    public BaseElement baseElement;

    public void Touched()
    {
        DeleteStrategicPanel panel = LevelSettings.instance.guiManager.deleteStrategicPanel;
        panel.strategicDelete = this;
        panel.gameObject.SetActive(true);
    }

    public void RemoveStrategic()
    {
        UserManager.instance.ModifyEctoplasm(prize / 2);
        Break();
    }

    /// <summary>The object is gone and its base is free again.</summary>
    public void Break()
    {
        if (baseElement != null)
        {
            baseElement.Free();
        }
        Destroy(gameObject);
    }
}
