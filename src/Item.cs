/*
 * Defines a shop item as a PrizeItem subclass carrying a detailed TYPE, a broad GLOBAL_TYPE
 * category and a price. getPrice lets a price stored in PlayerPrefs under the item's GameObject
 * name override the serialized default. The type getters and QuickInventoryAction are virtual, so
 * subclasses can replace them.
 */
using UnityEngine;

public class Item : PrizeItem {
  public TYPE type;
  public ItemId typeGacha;
  public string SpecialHability = string.Empty;
  public GLOBAL_TYPE globalType;
  public int price = 2;
  
public enum GLOBAL_TYPE
  {
    ARROW,
    BOW,
    BRACER,
    SPECIAL,
    POTIONS
  }

/// <summary>
/// Members carry explicit values, so each number stays fixed. FIRE = 3 counts up through
/// EXPLOSIVE_MULTIPLE = 20, and 1 and 2 are unused. Bow and bracer values interleave, for example
/// DRAGON_BOW 34, DRAGON_BRACER 35 and DARK_IRON_BOW 36.
/// </summary>
public enum TYPE
  {
    //Principales
    NORMAL_0 = 0,
    
    //Muni Especial
    FIRE = 3,
    FIRE_RADIOUS,
    FIRE_MULTIPLE,
    ELECTRIC,
    ELECTRIC_RADIOUS,
    ELECTRIC_MULTIPLE,
    ICE,
    ICE_RADIOUS,
    ICE_MULTIPLE,
    STUN,
    STUN_RADIOUS,
    STUN_MULTIPLE,
    POISON,
    POISON_RADIOUS,
    POISON_MULTIPLE,
    EXPLOSIVE,
    EXPLOSIVE_RADIOUS,
    EXPLOSIVE_MULTIPLE,

    BONE_BOW = 21,
    HUNTER_BOW,
    DARK_ELVEN_BOW,
    BONE_CRUSHER_BOW,
    MITHRIL_BOW,
    ELVEN_BOW,

    DRAGON_BOW = 34,
    DARK_IRON_BOW = 36, 
    GOBLIN_BOW = 38,
    HORUS_BOW = 39,
    GUARDIAN_BOW = 40,
    
    ALL_BOWS = 42,
    
    SOFT_LEATHER_BRACER = 27,
    HARD_LEATHER_BRACER,
    DARK_ELVEN_BRACER,
    MITHRIL_BRACER,
    ELVEN_BRACER,
    GOBLIN_BRACER,
    GUARDIAN_BRACER,
    
    DRAGON_BRACER = 35,
    ADAMANTIUM_BRACER = 37,
    VOODOO_BRACER = 41,
    
    ALL_BRACERS = 43,
    

    QUIVER_SLOT = 44
    
}

  private void Awake()
  {
    useGUILayout = false;
  }

  public virtual int getPrice()
  {
  // The key is PRICE_PREFIX followed by the GameObject name. A found value overwrites the price
  // field, so the serialized default of 2 is used only while no key exists.
  if (UnityEngine.PlayerPrefs.HasKey(ValuesManager.PRICE_PREFIX + this.name)) {
      price = UnityEngine.PlayerPrefs.GetInt(ValuesManager.PRICE_PREFIX + this.name);
  }
  return price;
  }
  
  public virtual TYPE getItemType()
  {
    return type;
  }

  public virtual GLOBAL_TYPE getItemGlobalType()
  {
    return globalType;
  }
  
  public virtual void QuickInventoryAction()
  {}
}
