using UnityEngine;

/// <summary>
/// A base to build on. Touching a free base opens the build panel of its kind; building pays the
/// element's price and places it on the base, which is hidden until the element goes.
/// </summary>
public class BaseElement : MonoBehaviour
{
    public BaseElementPanel.BASE_TYPE baseType;

    [HideInInspector]
    public Towers tower;
    [HideInInspector]
    public StrategicObject strategic;

    public void Touched()
    {
        GUIManager gui = LevelSettings.instance.guiManager;
        BaseElementPanel panel = baseType == BaseElementPanel.BASE_TYPE.TOWER ? gui.towerPanel : gui.strategicPanel;
        panel.baseElement = this;
        panel.gameObject.SetActive(true);
        if (baseType == BaseElementPanel.BASE_TYPE.STRATEGIC)
        {
            TutorialFlow.NextBarricade(TutorialManager.TUTORIAL_STEPS.BARRICADE_STEP1);
        }
    }

    public void ConstructTower(Towers towerPrefab)
    {
        UserManager.instance.ModifyEctoplasm(-towerPrefab.prize);
        tower = Instantiate(towerPrefab, transform.position, Quaternion.identity);
        tower.totalPrize = towerPrefab.prize;
        tower.baseElement = this;
        tower.SendAnalytics();
        AnalyticsManager.instance.TowerConstructed();
        gameObject.SetActive(false);
        TutorialFlow.Next(TutorialManager.TUTORIAL_STEPS.STEP2);
    }

    public void ConstructStrategic(StrategicObject strategicPrefab)
    {
        UserManager.instance.ModifyEctoplasm(-strategicPrefab.prize);
        strategic = Instantiate(strategicPrefab, transform.position, Quaternion.identity);
        strategic.baseElement = this;
        gameObject.SetActive(false);
        TutorialFlow.NextBarricade(TutorialManager.TUTORIAL_STEPS.BARRICADE_STEP2);
    }

    public void Free()
    {
        tower = null;
        strategic = null;
        gameObject.SetActive(true);
    }
}
