using UnityEngine;

/// <summary>Stops the enemies that walk into it until their attacks break it.</summary>
public class BarricadeLogic : MonoBehaviour
{
    public int resistance = 100;

    /// <summary>Answers whether the barricade broke.</summary>
    public bool GetDamage(int amount)
    {
        resistance -= amount;
        if (resistance > 0)
        {
            return false;
        }
        GetComponent<StrategicObject>().Break();
        return true;
    }
}
