/*
 * Builds the battle scene's objects in code and wires their references. It makes a tagged main
 * camera and a GUI camera, a LevelSettings holding the level and enemy prefab lists, the HUD
 * canvas and the hero. Setup creates LevelSettings first and then hands it the results of Hud and
 * Character, so every reference it holds points at objects made in the same call. HUD buttons get
 * persistent listeners bound to the GUIManager. Panels start inactive until the game opens them.
 * Prefabs.Get supplies the prefab lists, which MenuScene also reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The battle scene ("2_Level"): the cameras, LevelSettings with the levels' prefabs, the HUD
    /// with its panels and prompts, and the hero with his bow, bracer and quiver.
    /// </summary>
    public static class LevelScene
    {
        public const string Name = "2_Level";

        public static void Setup()
        {
            Prefabs prefabs = Prefabs.Get();

            GameObject cameraObject = Node("GameCamera", null, new Vector3(0, SceneData.CameraY, SceneData.CameraZ));
            // The MainCamera tag makes this camera Camera.main, which Commands uses to give
            // battlefield colliders their screen points.
            cameraObject.tag = "MainCamera";
            Camera gameCamera = cameraObject.AddComponent<Camera>();
            gameCamera.orthographicSize = SceneData.CameraSize;
            Camera guiCamera = Node("GUICamera").AddComponent<Camera>();

            LevelSettings settings = Node("LevelSettings").AddComponent<LevelSettings>();
            settings.gameCamera = gameCamera;
            settings.guiCamera = guiCamera;
            // Both lists are new copies, so changes to LevelSettings' lists don't reach the
            // Prefabs lists.
            settings.levels = new List<LevelSettings.LevelInfo>(prefabs.levels);
            settings.enemyPrefabs = new List<EnemyController>(prefabs.enemies);

            // Hud returns the MessageManager through its out parameter so that LevelSettings can
            // hold it as well.
            settings.guiManager = Hud(prefabs, out MessageManager messages);
            settings.messageManager = messages;
            settings.characterController = Character();
        }

        static CharacterController Character()
        {
            GameObject character = Node("Character", null, new Vector3(0, 1.5f, 0));
            GameObject model = Node("Model", character.transform);
            // Eight clips are registered on the model under their names. Idle, IdleTense and Win
            // loop, and the others play once.
            Animation animation = Animations(model,
                Clip("Idle", 1f, WrapMode.Loop), Clip("Tense", 0.3f, WrapMode.Once), Clip("IdleTense", 1f, WrapMode.Loop),
                Clip("Distense", 0.3f, WrapMode.Once), Clip("Shot", 0.25f, WrapMode.Once), Clip("Reload", 0.3f, WrapMode.Once),
                Clip("Dead", 1f, WrapMode.Once), Clip("Win", 1f, WrapMode.Loop));
            // The bow holder sits at local (0.3, 0, 0.5) from the model. The arrow holder is its
            // child, so it moves with the bow.
            Transform bowParent = Node("BowParent", model.transform, new Vector3(0.3f, 0, 0.5f)).transform;

            CharacterController controller = character.AddComponent<CharacterController>();
            controller.bowParent = bowParent;
            controller.arrowParent = Node("ArrowParent", bowParent).transform;
            controller.bracerParent = Node("BracerParent", model.transform).transform;
            // The bracer particles object starts inactive.
            controller.bracerParticles = Node("BracerParticles", character.transform, false);
            controller.bracerSound = Sound("bracer");
            controller.startTensingSound = Sound("start_tensing");
            // Single-element arrays are used for the fields that take several clips.
            controller.tensingSounds = new[] { Sound("tensing") };
            controller.getDamageSounds = new[] { Sound("get_damage") };

            CharacterAnimationController animationController = character.AddComponent<CharacterAnimationController>();
            animationController.characterController = controller;
            animationController.characterAnim = animation;
            // The controller and the animation controller refer to each other, and both links are
            // set here.
            controller.animationController = animationController;

            character.AddComponent<InputManager>().sensivityRange = SceneData.SensivityRange;
            return controller;
        }

        static GUIManager Hud(Prefabs prefabs, out MessageManager messages)
        {
            GameObject hud = Node("HUD");
            hud.AddComponent<Canvas>();
            RectTransform canvasRect = (RectTransform)hud.transform;
            // The canvas rect is sized to 1920 by 1080, and that same rect is given to GUIManager
            // and to the reticle.
            canvasRect.sizeDelta = new Vector2(1920, 1080);
            GUIManager gui = hud.AddComponent<GUIManager>();
            gui.canvasTransform = canvasRect;
            gui.refuseSound = Sound("refuse");

            // Five hidden slots, QuiverSlot0 to QuiverSlot4. Each one appends its button, image,
            // amount label and hidden Selected marker in slot order, so index i in every list
            // belongs to slot i.
            for (int slot = 0; slot < 5; slot++)
            {
                // A for loop shares one variable across all passes, so each lambda captures this
                // copy. Capturing slot would make every button select 5.
                int index = slot;
                Button quiver = Button("QuiverSlot" + slot, hud.transform, () => gui.SelectArrow(index), false);
                gui.quiverButtons.Add(quiver);
                gui.quiverIcons.Add(quiver.image);
                gui.quiverAmounts.Add(Label("Amount", quiver.transform));
                gui.quiverSelected.Add(Node("Selected", quiver.transform, false));
            }
            // The bracer button carries a Reload image and a hidden SkillActive marker as
            // children.
            Button bracer = Button("BracerButton", hud.transform, gui.UseBracer);
            gui.bracerIcon = bracer.image;
            gui.bracerReload = Picture("Reload", bracer.transform, "bracer_reload");
            gui.skillActive = Node("SkillActive", bracer.transform, false);
            gui.ectoplasmText = Label("Ectoplasm", hud.transform);
            gui.waveText = Label("Wave", hud.transform);
            // The start button begins hidden, and GUIManager keeps only its GameObject.
            gui.startButton = Button("StartButton", hud.transform, gui.StartWave, false).gameObject;
            Button("RecoverArrowsButton", hud.transform, gui.RecoverArrows);
            Button("PauseButton", hud.transform, gui.Pause);
            // The resume and abandon buttons live inside the hidden pause panel. Find reaches them
            // only once the panel is active.
            gui.pausePanel = Node("PausePanel", hud.transform, false);
            Button("ResumeButton", gui.pausePanel.transform, gui.Resume);
            Button("AbandonButton", gui.pausePanel.transform, gui.Abandon);
            gui.EctoplasmFX = Node("EctoplasmFX", hud.transform).AddComponent<ParticleSystem>();

            GameObject reticle = Node("Reticle", hud.transform);
            Node("ReticleImage", reticle.transform).AddComponent<RawImage>();
            CharacterReticleController reticleController = reticle.AddComponent<CharacterReticleController>();
            reticleController.canvasRect = canvasRect;
            gui.characterReticle = reticleController;

            GameObject popUp = Node("PopUpQuest", hud.transform);
            PopUpQuest popUpQuest = popUp.AddComponent<PopUpQuest>();
            popUpQuest.questName = Label("QuestName", popUp.transform);
            popUpQuest.fillText = Label("FillText", popUp.transform);
            popUpQuest.fillAmount = Picture("Fill", popUp.transform, "quest_fill");
            // Three ShownPosition targets, all at local (0, 400, 0) under the HUD rather than
            // under the pop-up.
            for (int i = 0; i < 3; i++) popUpQuest.popUpPositions.Add(Node("ShownPosition" + i, hud.transform, new Vector3(0, 400, 0)).transform);
            gui.popUpQuestScript = popUpQuest;

            // One button per tower or strategic prefab, so the panels' button counts follow the
            // Prefabs lists.
            gui.towerPanel = BuildPanel("TowerPanel", hud.transform, BaseElementPanel.BASE_TYPE.TOWER, prefabs.towers.Count);
            gui.strategicPanel = BuildPanel("StrategicPanel", hud.transform, BaseElementPanel.BASE_TYPE.STRATEGIC, prefabs.strategics.Count);
            GameObject upgrade = Node("UpgradeTowerPanel", hud.transform, false);
            UpgradeTowerPanel upgradePanel = upgrade.AddComponent<UpgradeTowerPanel>();
            // The upgrade and sell buttons get no listener here. Their Prize and Reward labels are
            // created but not stored in any field.
            upgradePanel.upgradeButton = Button("UpgradeButton", upgrade.transform);
            Label("Prize", upgradePanel.upgradeButton.transform);
            upgradePanel.destroyButton = Button("SellButton", upgrade.transform);
            Label("Reward", upgradePanel.destroyButton.transform);
            upgradePanel.noElement = Art("no_element");
            gui.upgradeTowerPanel = upgradePanel;
            GameObject delete = Node("DeleteStrategicPanel", hud.transform, false);
            DeleteStrategicPanel deletePanel = delete.AddComponent<DeleteStrategicPanel>();
            deletePanel.destroyButton = Button("RemoveButton", delete.transform);
            Label("Reward", deletePanel.destroyButton.transform);
            gui.deleteStrategicPanel = deletePanel;

            gui.videoPanel = Node("VideoPanel", hud.transform, false);
            gui.videoCountdownText = Label("Countdown", gui.videoPanel.transform);
            Button("ContinueButton", gui.videoPanel.transform, gui.ContinueWithVideo);
            // Declining the video goes to the game-over panel.
            Button("DeclineButton", gui.videoPanel.transform, gui.ActivateGameOverPanel);
            gui.gameOverPanel = Node("GameOverPanel", hud.transform, false);
            Localized("Title", gui.gameOverPanel.transform, "GAME_OVER");
            Button("MenuButton", gui.gameOverPanel.transform, gui.BackToMenu);
            gui.winPanel = Node("WinPanel", hud.transform, false);
            Localized("Title", gui.winPanel.transform, "VICTORY");
            gui.winGoldText = Label("GoldText", gui.winPanel.transform);
            gui.winStarsText = Label("StarsText", gui.winPanel.transform);
            // This ContinueButton shares its name with the video panel's. Find takes the first one
            // that is visible, and WinPanel/ContinueButton names this one exactly.
            Button("ContinueButton", gui.winPanel.transform, gui.BackToMenu);
            gui.loadingScreen = prefabs.loadingScreen;

            GameObject messageRoot = Node("Messages", hud.transform);
            messages = messageRoot.AddComponent<MessageManager>();
            messages.ready = Art("ready");
            messages.aim = Art("aim");
            messages.go = Art("go");
            // Two death sprites.
            messages.deaths = new[] { Art("death1"), Art("death2") };
            messages.skullShot = Art("skullshot");
            // The Message and MessageText components are added to objects that already carry an
            // Image or a Text.
            messages.generalMessage = Picture("GeneralMessage", messageRoot.transform).gameObject.AddComponent<Message>();
            messages.skullShotMessage = Picture("SkullShotMessage", messageRoot.transform).gameObject.AddComponent<Message>();
            messages.damageMessage = Label("DamageMessage", messageRoot.transform).gameObject.AddComponent<MessageText>();
            messages.damageMessage.criticalColor = Color.red;
            return gui;
        }

        /// <summary>
        /// Builds a hidden panel with buttons Element0 to Element(count-1), each with a Prize label
        /// child and no click listener. A count of 0 gives an empty array.
        /// </summary>
        static BaseElementPanel BuildPanel(string name, Transform hud, BaseElementPanel.BASE_TYPE type, int count)
        {
            GameObject go = Node(name, hud, false);
            BaseElementPanel panel = go.AddComponent<BaseElementPanel>();
            panel.baseType = type;
            panel.buttons = new Button[count];
            for (int i = 0; i < count; i++)
            {
                panel.buttons[i] = Button("Element" + i, go.transform);
                Label("Prize", panel.buttons[i].transform);
            }
            return panel;
        }
    }
}
