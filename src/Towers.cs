using UnityEngine;

/// <summary>
/// A tower built on a base. Touching it opens the upgrade panel: upgrading pays the next level's
/// price and puts that level in its place; selling refunds half of all that was paid.
/// </summary>
public class Towers : MonoBehaviour
{
    public ELEMENT_TYPE type;
    public int prize;
    /// <summary>The next level's tower; none at the top level.</summary>
    public Towers levelUpObject;

    [HideInInspector]
    public int totalPrize;
    [HideInInspector]
    public BaseElement baseElement;

    public void Touched()
    {
        UpgradeTowerPanel panel = LevelSettings.instance.guiManager.upgradeTowerPanel;
        panel.towerUpgrade = this;
        panel.gameObject.SetActive(true);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP11);
    }

    public void UpgradeTower()
    {
        UserManager.instance.ModifyEctoplasm(-levelUpObject.prize);
        Towers next = Instantiate(levelUpObject, transform.position, transform.rotation);
        next.totalPrize = totalPrize + levelUpObject.prize;
        next.baseElement = baseElement;
        baseElement.tower = next;
        next.SendAnalytics();
        AnalyticsManager.instance.TowerUpgraded();
        Destroy(gameObject);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP12);
    }

    public void DestroyTower()
    {
        UserManager.instance.ModifyEctoplasm(totalPrize / 2);
        SendAnalytics();
        AnalyticsManager.instance.TowerDestroyed();
        baseElement.Free();
        Destroy(gameObject);
    }

    /// <summary>Fills the tower fields the tower events carry.</summary>
    public void SendAnalytics()
    {
        PersistentDataObject.instance.SetString(STRING_PARAMS.towerName, type.ToString());
        PersistentDataObject.instance.SetInt(INT_PARAMS.towerPower, GetComponent<TowerAttack>().damage.damage);
        PersistentDataObject.instance.SetInt(INT_PARAMS.towerCost, prize);
    }
}
