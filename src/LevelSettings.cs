using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle scene's hub. It sets up the level being played (the tutorial's on a new profile,
/// otherwise the one chosen on the map) from its prefabs: the stage with its waves, the scenario
/// and the bases, and places the hero.
/// </summary>
public class LevelSettings : MonoBehaviour
{
    [System.Serializable]
    public class LevelInfo
    {
        public StageInfo stage;
        public GameObject scenario;
        public GameObject baseElements;
        public CharacterPosition characterPosition;
        public int coinsReward;
        public int stars;
        public LevelManager.ItemReward[] itemsReward;
    }

    public static LevelSettings instance;

    public CharacterController characterController;
    public Camera gameCamera;
    public Camera guiCamera;
    public MessageManager messageManager;
    public GUIManager guiManager;
    public List<LevelInfo> levels;
    /// <summary>One prefab per enemy kind; the waves name them by type.</summary>
    public List<EnemyController> enemyPrefabs;

    [HideInInspector]
    public StageInfo stageInfo;
    [HideInInspector]
    public LevelInfo current;
    [HideInInspector]
    public int levelIndex;
    [HideInInspector]
    public bool isTutorial;

    void Awake()
    {
        instance = this;
        isTutorial = !GameManager.instance.tutorialDone;
        if (isTutorial)
        {
            TutorialManager.TutorialInfo tutorial = TutorialManager.instance.tutorial;
            current = new LevelInfo
            {
                stage = tutorial.stageInfo.GetComponent<StageInfo>(),
                scenario = tutorial.scenario,
                baseElements = tutorial.baseElements,
                characterPosition = tutorial.characterPosition,
                coinsReward = tutorial.coinsReward,
                itemsReward = tutorial.itemsReward
            };
            levelIndex = 0;
        }
        else
        {
            levelIndex = LevelManager.selectedLevel;
            current = levels[levelIndex];
        }
        Instantiate(current.scenario);
        Instantiate(current.baseElements);
        stageInfo = Instantiate(current.stage);
    }

    /// <summary>Where the hero stands for building or for fighting, by device.</summary>
    public void PlaceCharacter(bool construction)
    {
        CharacterPosition position = current.characterPosition;
        bool tablet = GameManager.instance.deviceType == DEVICE_TYPE.TABLET;
        Transform anchor = construction ? (tablet ? position.ipadConstructionPos : position.iphoneConstructionPos) : (tablet ? position.ipadPos : position.iphonePos);
        characterController.transform.position = anchor.position;
    }
}
