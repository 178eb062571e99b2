/*
 * Keeps one surviving instance across scenes. On the first lookup it builds five lists from
 * UserManager's arrows, bows, bracers, towers and strategics, recording each entry's type, prefab
 * and lock state. Lookups search these lists by type. GetElement and UnlockElement try arrows,
 * bows, bracers, towers and strategics in that order. Lock states are worked out only at build
 * time and after that change only through UnlockElement.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scenes. Knows every item of the player's lists by type, whether it is a bow, arrow,
/// bracer, tower or strategic object, and whether it is unlocked: the default bow, bracer and
/// arrow always are, and any other item once it has had a card or a level.
/// </summary>
public class ElementsStore : MonoBehaviour
{
    [System.Serializable]
    public class Element
    {
        public ELEMENT_TYPE type;
        public ELEMENT_STATE state;
        public GameObject element;
    }

    public static ElementsStore instance;

    private List<Element> arrows, bows, bracers, towers, strategics;

    void Awake()
    {
        // The first instance becomes the singleton and survives scene loads; any later copy, such
        // as one in a reloaded scene, destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>Built on first use, from the lists UserManager loaded.</summary>
    void Build()
    {
        // The arrows list doubles as the built flag, so UserManager's lists are read only once and
        // later changes to them are not seen here.
        if (arrows != null)
        {
            return;
        }
        UserManager user = UserManager.instance;
        arrows = new List<Element>();
        // Index 0 of arrows, bows and bracers is the default and is always unlocked; towers and
        // strategics have no default.
        for (int i = 0; i < user.arrows.Count; i++) arrows.Add(Make(user.arrows[i].arrow.type, user.arrows[i].arrow.gameObject, i == 0));
        bows = new List<Element>();
        for (int i = 0; i < user.bows.Count; i++) bows.Add(Make(user.bows[i].type, user.bows[i].gameObject, i == 0));
        bracers = new List<Element>();
        for (int i = 0; i < user.bracers.Count; i++) bracers.Add(Make(user.bracers[i].type, user.bracers[i].gameObject, i == 0));
        towers = user.towers.ConvertAll(t => Make(t.type, t.gameObject, false));
        strategics = user.strategics.ConvertAll(s => Make(s.type, s.gameObject, false));
    }

    static Element Make(ELEMENT_TYPE type, GameObject element, bool isDefault)
    {
        GachaItem item = element.GetComponent<GachaItem>();
        // An item with 0 cards at LVL1 stays locked; one card, or any level above LVL1, unlocks
        // it.
        bool unlocked = isDefault || item.amountInfo.amount > 0 || item.level > GachaManager.LEVELS.LVL1;
        return new Element { type = type, element = element, state = unlocked ? ELEMENT_STATE.UNLOCKED : ELEMENT_STATE.LOCKED };
    }

    static Element Find(List<Element> list, ELEMENT_TYPE type)
    {
        // Returns the first entry of that type, or null when none has it.
        return list.Find(e => e.type == type);
    }

    public Element GetArrow(ELEMENT_TYPE type) { Build(); return Find(arrows, type); }
    public Element GetBow(ELEMENT_TYPE type) { Build(); return Find(bows, type); }
    public Element GetBracer(ELEMENT_TYPE type) { Build(); return Find(bracers, type); }
    public Element GetTower(ELEMENT_TYPE type) { Build(); return Find(towers, type); }
    public Element GetStrategic(ELEMENT_TYPE type) { Build(); return Find(strategics, type); }

    /// <summary>
    /// Each check goes through a getter, so it also builds the lists on first use.
    /// </summary>
    public bool IsArrow(ELEMENT_TYPE type) { return GetArrow(type) != null; }
    public bool IsBow(ELEMENT_TYPE type) { return GetBow(type) != null; }
    public bool IsBracer(ELEMENT_TYPE type) { return GetBracer(type) != null; }
    public bool IsTower(ELEMENT_TYPE type) { return GetTower(type) != null; }
    public bool IsStrategic(ELEMENT_TYPE type) { return GetStrategic(type) != null; }

    /// <summary>The item's prefab, which carries its ItemInfo.</summary>
    public GameObject GetElement(ELEMENT_TYPE type)
    {
        Element e = GetArrow(type) ?? GetBow(type) ?? GetBracer(type) ?? GetTower(type) ?? GetStrategic(type);
        return e != null ? e.element : null;
    }

    public void UnlockElement(ELEMENT_TYPE type)
    {
        // Strategic objects, and any type found in no list, get the "TORRE" label.
        string kind = IsArrow(type) ? "MUNICION" : IsBow(type) ? "ARCO" : IsBracer(type) ? "BRAZAL" : "TORRE";
        Element e = GetArrow(type) ?? GetBow(type) ?? GetBracer(type) ?? GetTower(type) ?? GetStrategic(type);
        // A type found in no list changes nothing and reports nothing to analytics.
        if (e != null)
        {
            e.state = ELEMENT_STATE.UNLOCKED;
            PersistentDataObject.instance.SetString(STRING_PARAMS.itemType, kind);
            PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, type.ToString());
            AnalyticsManager.instance.ItemUnlocked();
        }
    }
}
