/// <summary>What a hit does: an amount and its element.</summary>
[System.Serializable]
public class Damage
{
    public enum DAMAGE_TYPE { NORMAL, FIRE, ELECTRIC, ICE, POISON, EXPLOSIVE, STUN }

    public int damage;
    public DAMAGE_TYPE damageType;
}
