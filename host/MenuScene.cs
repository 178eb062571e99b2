/*
 * Builds the menu scene's objects in code. One GameManager object carries the managers and their
 * data from SceneData and Prefabs. The menu canvas holds player info, the map and every panel, and
 * the tutorial has its hand, blockers and hand positions. Setup runs in a fixed order: managers
 * and store products first, then the canvas, user and quest data, the tutorial, and last the
 * panels that hang off the canvas's GUIManagerMenu. Most panels start inactive. They open through
 * buttons that either activate them directly or call a panel or manager method, all wired as
 * persistent listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The menu scene ("1_Menu"): the managers kept across scenes, the menu canvas with its panels,
    /// the tutorial's hand and blockers, and the loading screen, wired as the scene wires them.
    /// Managers kept across scenes are reached through their instance, since the scene's own copy
    /// is destroyed when the menu is loaded again.
    /// </summary>
    public static class MenuScene
    {
        public const string Name = "1_Menu";

        public static void Setup()
        {
            Prefabs prefabs = Prefabs.Get();

            // All the managers sit on this one object and share its lifetime.
            GameObject managers = Node("GameManager");
            managers.AddComponent<PersistentDataObject>();
            // The menu music is a 120-second clip, which is 5,292,000 samples at 44100 Hz.
            managers.AddComponent<GameManager>().menuMusic = Sound("menu_music", 120f);
            managers.AddComponent<AudioSource>();
            managers.AddComponent<SoundManager>();
            managers.AddComponent<AnalyticsManager>();
            managers.AddComponent<AdsManager>();
            // Each SceneData product is registered with its price and the single SceneData
            // currency before PurchasesManager is added.
            foreach (var product in SceneData.Products) UM_InAppPurchaseManager.AddProduct(product.id, product.price, SceneData.Currency);
            managers.AddComponent<PurchasesManager>();
            Gacha(managers.AddComponent<GachaManager>());
            managers.AddComponent<ElementsStore>();

            // The canvas is built here but its panels only later, in Panels, which also receives
            // the prefabs.
            GUIManagerMenu gui = Canvas(prefabs);

            User(managers.AddComponent<UserManager>(), prefabs);
            // The AllQuests object is a child of GameManager.
            AllQuestsQuest allQuests = Node("AllQuests", managers.transform).AddComponent<AllQuestsQuest>();
            QuestManager questManager = managers.AddComponent<QuestManager>();
            questManager.allQuests = allQuests;
            // The quest list is a copy of the prefab list.
            questManager.quests = new List<Quest>(prefabs.quests);
            questManager.claimQuestSound = Sound("claim_quest");

            Tutorial(prefabs);
            Panels(gui, prefabs);
        }

        static void Gacha(GachaManager gacha)
        {
            // For each arrow type, its level entries become ArrowUpgradeInfo items holding amount
            // and damage, in SceneData order.
            foreach (var a in SceneData.ArrowUpgrades)
                gacha.arrowUpgrades.Add(new GachaManager.ArrowUpgrades
                {
                    arrowType = a.Key,
                    levels = a.Value.Select(l => new GachaManager.ArrowUpgradeInfo { amount = l.amount, damage = l.damage }).ToList()
                });
            gacha.bowUpgrades.AddRange(SceneData.BowUpgrades);
            // Every bracer type gets its own copy of the one shared level list, so editing one
            // bracer's levels leaves the others alone.
            foreach (ELEMENT_TYPE b in SceneData.Bracers)
                gacha.bracerUpgrades.Add(new GachaManager.ItemUpgrades { type = b, levels = new List<int>(SceneData.BracerUpgrades) });
            // Each tower type's levels are copied into a new list as well.
            foreach (var t in SceneData.TowerUpgrades)
                gacha.towerUpgrades.Add(new GachaManager.ItemUpgrades { type = t.Key, levels = new List<int>(t.Value) });
            gacha.arrowCards.AddRange(SceneData.ArrowCards);
            gacha.bowCards.AddRange(SceneData.BowCards);
            gacha.bracerCards.AddRange(SceneData.BracerCards);
            gacha.towerCards.AddRange(SceneData.TowerCards);
            // Each chest entry maps field for field, with cards becoming cardsPerItem.
            foreach (var c in SceneData.Chests)
                gacha.chests.Add(new GachaManager.ChestContent { type = c.type, items = c.items, cardsPerItem = c.cards, minGold = c.minGold, maxGold = c.maxGold, gems = c.gems });
        }

        static void User(UserManager user, Prefabs prefabs)
        {
            user.starLevels = SceneData.StarLevels;
            // There is one player level per EnergyCaps entry. ExtraDamage is read at the same
            // index, so it must have at least as many entries. Each level starts with an empty
            // item-unlock list.
            user.playerLevels = new UserManager.PlayerLevelInfo[SceneData.EnergyCaps.Length];
            for (int i = 0; i < user.playerLevels.Length; i++)
                user.playerLevels[i] = new UserManager.PlayerLevelInfo { energy = SceneData.EnergyCaps[i], extraDamage = SceneData.ExtraDamage[i], items = new List<UserManager.ItemUnlock>() };
            user.goldPerGem = SceneData.GoldPerGem;
            user.gemsPerEnergy = SceneData.GemsPerEnergy;
            user.recoverArrowsCost = SceneData.RecoverArrowsCost;
            // The user gets its own copies of the prefab lists.
            user.towers = new List<Towers>(prefabs.towers);
            user.strategics = new List<StrategicObject>(prefabs.strategics);
            user.bows = new List<Bow>(prefabs.bows);
            user.bracers = new List<Bracer>(prefabs.bracers);
            // Each arrow entry becomes a new ArrowAmount, so the user's amounts start from the
            // prefab amounts but are held apart from the prefab list.
            user.arrows = prefabs.arrows.ConvertAll(a => new UserManager.ArrowAmount { arrow = a.arrow, amount = a.amount });
        }

        static GUIManagerMenu Canvas(Prefabs prefabs)
        {
            GameObject canvas = Node("Canvas");
            canvas.AddComponent<Canvas>();
            GUIManagerMenu gui = canvas.AddComponent<GUIManagerMenu>();
            gui.backSound = Sound("back");
            gui.closeSound = Sound("close");
            gui.openPanelSound = Sound("open_panel");

            Localized("Title", canvas.transform, "MENU_TITLE");
            // The dark book title is a label with a child Text label. The localization component
            // sits on the outer label.
            Text darkBook = Label("DarkBookTitle", canvas.transform);
            Label("Text", darkBook.transform);
            darkBook.gameObject.AddComponent<LocalizedDarkBookTitles>().localizedKey = "DARK_BOOK_TITLE";
            GameObject sign = Node("MapSign", canvas.transform);
            // The map sign is a TextMeshPro rather than a UI Text, so Show prints it through its
            // TMP_Text case.
            sign.AddComponent<TextMeshPro>();
            sign.AddComponent<LocalizedTextMesh>().localizedKey = "MAP_TITLE";

            GameObject info = Node("PlayerInfo", canvas.transform);
            PlayerInfoPanel player = info.AddComponent<PlayerInfoPanel>();
            player.goldAmount = Label("Gold", info.transform);
            player.gemsAmount = Label("Gems", info.transform);
            player.energyAmount = Label("Energy", info.transform);
            player.buyEnergyButton = Button("BuyEnergyButton", info.transform);
            // The energy timer object and its text start active.
            player.timerObject = Node("EnergyTimer", info.transform);
            player.timerText = Label("TimerText", player.timerObject.transform);
            player.buyEnergySound = Sound("buy_energy");
            gui.playerInfoPanelScript = player;

            GameObject level = Node("PlayerLevel", canvas.transform);
            // The level label combines two keys, one for the level and one for the stars.
            LocalizedCombinedAsset levelLabel = Label("LevelLabel", level.transform).gameObject.AddComponent<LocalizedCombinedAsset>();
            levelLabel.firstLocalizedKey = "PLAYER_LEVEL";
            levelLabel.secondLocalizedKey = "PLAYER_STARS";
            gui.playerLevelText = Label("LevelText", level.transform);
            gui.starsText = Label("StarsText", level.transform);
            gui.starsFill = Picture("StarsFill", level.transform, "stars_fill");
            return gui;
        }

        static void Panels(GUIManagerMenu gui, Prefabs prefabs)
        {
            // Every panel here is parented to the GUIManagerMenu's object, which is the menu
            // canvas.
            Transform canvas = gui.transform;

            // Map and the chosen level.
            GameObject map = Node("Map", canvas);
            LevelManager levels = map.AddComponent<LevelManager>();
            levels.woodenChestSprite = Art("chest_wooden");
            levels.epicChestSprite = Art("chest_epic");
            levels.evilChestSprite = Art("chest_evil");
            levels.magicChestSprite = Art("chest_magic");
            // One LevelN and one ChestN button per MapLevels entry, numbered from 1, while
            // SelectLevel gets the zero-based index. Tapping Level3 calls SelectLevel(2).
            for (int i = 0; i < SceneData.MapLevels.Length; i++)
            {
                // This per-pass copy gives each lambda its own index.
                int index = i;
                var info = new LevelManager.LevelInfo { energy = SceneData.MapLevels[i].energy };
                info.button = Button("Level" + (i + 1), map.transform, () => levels.SelectLevel(index));
                Button chestButton = Button("Chest" + (i + 1), map.transform);
                // The chest button gets no listener here. Its MapChestButton holds the chest type
                // and a Glow particle child.
                info.chest = chestButton.gameObject.AddComponent<MapChestButton>();
                info.chest.type = SceneData.MapLevels[i].chest;
                info.chest.glowChest = Node("Glow", chestButton.transform).AddComponent<ParticleSystem>();
                levels.levels.Add(info);
            }

            GameObject selected = Node("LevelSelectedPanel", canvas, false);
            LevelSelectedPanel levelPanel = selected.AddComponent<LevelSelectedPanel>();
            levelPanel.levelText = Label("LevelText", selected.transform);
            levelPanel.energyText = Label("EnergyText", selected.transform);
            levelPanel.playButton = Button("PlayButton", selected.transform, levelPanel.Play);
            // gui.equipmentPanelScript is read only when the button is tapped. It is assigned near
            // the end of Panels, so a tap works once Setup has finished.
            Button("EquipmentButton", selected.transform, () => gui.equipmentPanelScript.gameObject.SetActive(true));
            Button("CloseButton", selected.transform, gui.CloseLevelSelectedPanel);
            gui.levelSelectedPanel = selected;
            gui.levelSelectedPanelScript = levelPanel;

            // Settings and credits.
            GameObject settings = Node("SettingsPanel", canvas, false);
            // The settings button opens its panel by activating it directly.
            Button("SettingsButton", canvas, () => settings.SetActive(true));
            Localized("Title", settings.transform, "SETTINGS_TITLE");
            SettingsPanel settingsPanel = settings.AddComponent<SettingsPanel>();
            settingsPanel.musicOnButton = Button("MusicOnButton", settings.transform, () => settingsPanel.SetMusic(true));
            settingsPanel.musicOffButton = Button("MusicOffButton", settings.transform, () => settingsPanel.SetMusic(false));
            settingsPanel.soundsOnButton = Button("SoundsOnButton", settings.transform, () => settingsPanel.SetSounds(true));
            settingsPanel.soundsOffButton = Button("SoundsOffButton", settings.transform, () => settingsPanel.SetSounds(false));
            settingsPanel.privacySettingsButton = Button("PrivacyButton", settings.transform, settingsPanel.ShowPrivacySettings);
            // The restore button gets no listener here.
            settingsPanel.restoreButton = Button("RestoreButton", settings.transform);
            // The credits panel is made before the credits button, so the button's listener can
            // capture it.
            GameObject credits = Node("CreditsPanel", canvas, false);
            Localized("CreditsText", credits.transform, "CREDITS_TEXT");
            // Several panels have a CloseButton. CreditsPanel/CloseButton picks this one.
            Button("CloseButton", credits.transform, () => credits.SetActive(false));
            // The credits button calls ShowCredits, and a second persistent listener also
            // activates the credits panel.
            settingsPanel.creditsButton = Button("CreditsButton", settings.transform, settingsPanel.ShowCredits);
            settingsPanel.creditsButton.onClick.AddPersistentListener(() => credits.SetActive(true));
            // The settings close button gets no listener here, and SettingsPanel only holds a
            // reference to it.
            settingsPanel.closeButton = Button("CloseButton", settings.transform);
            gui.settingsPanel = settings;

            // Quests.
            GameObject quests = Node("QuestsPanel", canvas, false);
            Button questsButton = Button("QuestsButton", canvas, () => quests.SetActive(true));
            // The CanClaimIcon starts hidden on the quests button.
            gui.canClaimIcon = Node("CanClaimIcon", questsButton.transform, false);
            QuestPanel questPanel = quests.AddComponent<QuestPanel>();
            questPanel.timerParent = Node("Timer", quests.transform);
            questPanel.timerText = Label("TimerText", questPanel.timerParent.transform);
            questPanel.goldIcon = Art("gold");
            questPanel.gemsIcon = Art("gems");
            questPanel.freeChestIcon = Art("chest_free");
            questPanel.woodenChestIcon = Art("chest_wooden");
            questPanel.epicChestIcon = Art("chest_epic");
            questPanel.backButton = Button("BackButton", quests.transform);
            // Four quest entries. Entry 0 carries the all-quests keys and entries 1 to 3 the arrow
            // quest keys. Each list gets one item per entry in the same order, so index i in every
            // list belongs to Quest i. ClaimReward and RefreshQuest receive that index.
            for (int i = 0; i < 4; i++)
            {
                int index = i;
                GameObject entry = Node("Quest" + i, quests.transform);
                questPanel.backQuests.Add(entry);
                Text name = Label("Name", entry.transform);
                LocalizedCombinedAsset names = name.gameObject.AddComponent<LocalizedCombinedAsset>();
                names.firstLocalizedKey = i == 0 ? "QUEST_ALL" : "QUEST_ARROWS";
                names.secondLocalizedKey = i == 0 ? "QUEST_ALL_REWARD" : "ARROW_ELECTRIC_NAME";
                questPanel.questNames.Add(names);
                questPanel.questNamesTexts.Add(name);
                questPanel.fillTexts.Add(Label("FillText", entry.transform));
                questPanel.fillAmounts.Add(Picture("Fill", entry.transform, "quest_fill"));
                questPanel.icons.Add(Picture("Icon", entry.transform));
                questPanel.amounts.Add(Label("Amount", entry.transform));
                Button claim = Button("ClaimButton", entry.transform, () => questPanel.ClaimReward(index));
                questPanel.claimButtons.Add(claim);
                // Localized returns the LocalizedAsset, and GetComponent fetches the Text label it
                // was added to.
                questPanel.claimTexts.Add(Localized("ClaimText", claim.transform, "QUEST_CLAIM").GetComponent<Text>());
                // The refresh button calls QuestManager.instance, which is looked up when tapped,
                // not the questManager built in Setup.
                questPanel.refreshButtons.Add(Button("RefreshButton", entry.transform, () => QuestManager.instance.RefreshQuest(index)));
                questPanel.completeTexts.Add(Localized("CompleteText", entry.transform, "QUEST_COMPLETED").GetComponent<Text>());
                questPanel.blockers.Add(Picture("Blocker", entry.transform, "quest_blocker"));
            }
            gui.questsPanel = quests;
            gui.questPanelScript = questPanel;

            // Buy more (energy, quest refresh).
            GameObject buyMore = Node("BuyMorePanel", canvas, false);
            BuyMorePanel buyMorePanel = buyMore.AddComponent<BuyMorePanel>();
            // The title and question start with the energy refill keys.
            buyMorePanel.title = Localized("Title", buyMore.transform, "REFILL_ENERGY_LABEL");
            buyMorePanel.question = Localized("Question", buyMore.transform, "REFILL_ENERGY_QUESTION");
            buyMorePanel.cost = Label("Cost", buyMore.transform);
            buyMorePanel.costSmall = Label("CostSmall", buyMore.transform);
            // None of these five buttons gets a listener here.
            buyMorePanel.buyMoreButton = Button("BuyMoreButton", buyMore.transform);
            buyMorePanel.buyMoreSmallButton = Button("BuyMoreSmallButton", buyMore.transform);
            buyMorePanel.videoButton = Button("VideoButton", buyMore.transform);
            buyMorePanel.videoRightButton = Button("VideoRightButton", buyMore.transform);
            buyMorePanel.closeButton = Button("CloseButton", buyMore.transform);
            gui.buyMorePanel = buyMore;
            gui.buyMorePanelScript = buyMorePanel;

            // Shop.
            GameObject shop = Node("ShopPanel", canvas, false);
            ShopPanel shopPanel = shop.AddComponent<ShopPanel>();
            // The shop button goes through GUIManagerMenu.instance and opens on the gems zone.
            Button("ShopButton", canvas, () => GUIManagerMenu.instance.OpenShopPanel(ShopPanel.ZONE.GEMS));
            shopPanel.starterPackReward = new ShopPanel.PackReward { gemsReward = SceneData.StarterPackGems, goldReward = SceneData.StarterPackGold };
            shopPanel.gemsPacks = new List<int>(SceneData.GemsPacks);
            shopPanel.buySound = Sound("buy");
            GameObject gems = Node("Gems", shop.transform);
            GameObject starter = Node("StarterPack", shop.transform);
            // The zones are listed gems first, then the starter pack.
            shopPanel.zones = new List<GameObject> { gems, starter };
            var packs = new[] { PurchasesManager.PURCHASES_TYPES.GEMS1, PurchasesManager.PURCHASES_TYPES.GEMS2, PurchasesManager.PURCHASES_TYPES.GEMS3, PurchasesManager.PURCHASES_TYPES.GEMS4 };
            // The buttons BuyGems1 to BuyGems4 map in order to GEMS1 to GEMS4, and pack gives each
            // lambda its own product.
            for (int i = 0; i < packs.Length; i++)
            {
                PurchasesManager.PURCHASES_TYPES pack = packs[i];
                Button("BuyGems" + (i + 1), gems.transform, () => PurchasesManager.instance.BuyProduct(pack));
            }
            Button("BuyStarterPack", starter.transform, () => PurchasesManager.instance.BuyProduct(PurchasesManager.PURCHASES_TYPES.STARTER_PACK));
            Button("GemsTab", shop.transform, () => shopPanel.Open(ShopPanel.ZONE.GEMS));
            Button("StarterPackTab", shop.transform, () => shopPanel.Open(ShopPanel.ZONE.STARTER_PACK));
            Button("CloseButton", shop.transform, shopPanel.Close);
            gui.shopPanelScript = shopPanel;

            // Chests.
            GameObject chest = Node("ChestPanel", canvas, false);
            ChestPanel chestPanel = chest.AddComponent<ChestPanel>();
            chestPanel.chestImage = Picture("ChestImage", chest.transform);
            // One sprite per CHEST_TYPES value, in the order Enum.GetValues returns them, each
            // named "chest_" plus the value's name.
            foreach (GachaManager.CHEST_TYPES type in Enum.GetValues(typeof(GachaManager.CHEST_TYPES))) chestPanel.chestSprites.Add(Art("chest_" + type));
            // Six reward slots, each an image with an Amount label child.
            for (int i = 0; i < 6; i++)
            {
                Image icon = Picture("Reward" + i, chest.transform);
                chestPanel.rewardIcons.Add(icon);
                chestPanel.rewardAmounts.Add(Label("Amount", icon.transform));
            }
            chestPanel.goldText = Label("GoldText", chest.transform);
            chestPanel.gemsText = Label("GemsText", chest.transform);
            // The extra item, multiply gold and close buttons get no listener here.
            chestPanel.extraItemButton = Button("ExtraItemButton", chest.transform);
            chestPanel.multiplyGoldButton = Button("MultiplyGoldButton", chest.transform);
            chestPanel.closeButton = Button("CloseButton", chest.transform);
            chestPanel.openSound = Sound("open_chest");
            gui.chestPanelScript = chestPanel;

            // The skull chest sits on the canvas and starts active.
            GameObject skulls = Node("SkullChest", canvas);
            SkullsChestManager skullChest = skulls.AddComponent<SkullsChestManager>();
            skullChest.skullChestButton = Button("SkullChestButton", skulls.transform);
            // The chest image is the button's own image, so changing it changes how the button
            // looks.
            skullChest.skullChestImage = skullChest.skullChestButton.image;
            skullChest.skullInfo = Label("SkullInfo", skulls.transform);
            skullChest.progressBar = Node("ProgressBar", skulls.transform);
            skullChest.skullFill = Picture("SkullFill", skullChest.progressBar.transform);
            skullChest.unlockLabel = Node("UnlockLabel", skulls.transform);
            skullChest.timeUnlock = Label("TimeUnlock", skullChest.unlockLabel.transform);
            skullChest.notFullSprite = Art("skulls_not_full");
            skullChest.fullSprite = Art("skulls_full");
            skullChest.skullChestOn = Art("skull_chest_on");
            skullChest.skullChestOff = Art("skull_chest_off");
            skullChest.skullChestUnlocked = Art("skull_chest_unlocked");
            skullChest.skullChestSound = Sound("skull_chest");

            // Equipment: quiver, bow, bracer, preview and upgrade.
            GameObject equipment = Node("EquipmentPanel", canvas, false);
            Button("EquipmentButton", canvas, () => equipment.SetActive(true));
            EquipmentPanel equipmentPanel = equipment.AddComponent<EquipmentPanel>();
            // One button per arrow entry, named after the arrow's type, that calls AddArrow with
            // that entry's index.
            for (int i = 0; i < prefabs.arrows.Count; i++)
            {
                int index = i;
                equipmentPanel.arrowButtons.Add(Button("Arrow_" + prefabs.arrows[i].arrow.type, equipment.transform, () => equipmentPanel.AddArrow(index)));
            }
            for (int slot = 0; slot < 5; slot++)
            {
                Button slotButton = Button("QuiverSlot" + slot, equipment.transform);
                // The QuiverButton is added before the listener is registered, because
                // OnClickButton has to be bound to this instance.
                QuiverButton quiver = slotButton.gameObject.AddComponent<QuiverButton>();
                slotButton.onClick.AddPersistentListener(quiver.OnClickButton);
                equipmentPanel.quiverButtons.Add(quiver);
            }
            for (int i = 0; i < prefabs.bows.Count; i++)
            {
                int index = i;
                Button("Bow_" + prefabs.bows[i].type, equipment.transform, () => equipmentPanel.SelectBow(index));
            }
            for (int i = 0; i < prefabs.bracers.Count; i++)
            {
                int index = i;
                Button("Bracer_" + prefabs.bracers[i].type, equipment.transform, () => equipmentPanel.SelectBracer(index));
            }
            // The preview items are gathered as arrows, bows, bracers, towers and strategics, in
            // that order.
            var items = new List<GameObject>();
            items.AddRange(prefabs.arrows.ConvertAll(a => a.arrow.gameObject));
            items.AddRange(prefabs.bows.ConvertAll(b => b.gameObject));
            items.AddRange(prefabs.bracers.ConvertAll(b => b.gameObject));
            items.AddRange(prefabs.towers.ConvertAll(t => t.gameObject));
            items.AddRange(prefabs.strategics.ConvertAll(s => s.gameObject));
            GameObject preview = Node("Preview", equipment.transform);
            PreviewElementContainer container = preview.AddComponent<PreviewElementContainer>();
            container.iphoneCamera = Node("IphoneCamera", preview.transform);
            container.ipadCamera = Node("IpadCamera", preview.transform);
            container.elementsParent = Node("Elements", preview.transform).transform;
            // Each prefab gets a Show_ button and a PreviewElement child named after it, typed
            // from the prefab's ItemInfo. Every prefab in these lists must carry an ItemInfo.
            foreach (GameObject item in items)
            {
                GameObject element = item;
                Button("Show_" + item.name, equipment.transform, () => equipmentPanel.Preview(element));
                Node(item.name, container.elementsParent).AddComponent<PreviewElement>().type = item.GetComponent<ItemInfo>().previewElementType;
            }
            // The name and description start with the basic arrow's keys.
            container.objectName = Localized("ObjectName", preview.transform, "ARROW_BASIC_NAME");
            container.description = Localized("Description", preview.transform, "ARROW_BASIC_DESC");
            equipmentPanel.preview = container;
            equipmentPanel.levelText = Label("LevelText", equipment.transform);
            equipmentPanel.cardsText = Label("CardsText", equipment.transform);
            Button("UpgradeButton", equipment.transform, equipmentPanel.UpgradeSelectedItem);
            Button("GoToBattleButton", equipment.transform, equipmentPanel.GoToBattle);
            Button("BackButton", equipment.transform, () => equipment.SetActive(false));
            equipmentPanel.discardSound = Sound("discard");
            equipmentPanel.selectSound = Sound("select");
            equipmentPanel.upgradeSound = Sound("upgrade");
            equipmentPanel.refuseSound = Sound("refuse");
            gui.equipmentPanelScript = equipmentPanel;

            // The ad blocker starts hidden.
            gui.adBlocker = Node("AdBlocker", canvas, false);
            gui.loadingScreen = prefabs.loadingScreen;
        }

        /// <summary>The tutorial: its battle's prefabs, the hand and a blocker set per device type.</summary>
        static void Tutorial(Prefabs prefabs)
        {
            GameObject root = Node("Tutorial");
            TutorialManager tutorial = root.AddComponent<TutorialManager>();
            // The tutorial level prefab supplies the stage, scenario, hero position, base elements
            // and rewards.
            LevelSettings.LevelInfo level = prefabs.tutorial;
            tutorial.tutorial = new TutorialManager.TutorialInfo
            {
                stageInfo = level.stage.gameObject,
                scenario = level.scenario,
                characterPosition = level.characterPosition,
                baseElements = level.baseElements,
                coinsReward = level.coinsReward,
                itemsReward = level.itemsReward,
                enemies = level.stage.waves.SelectMany(w => w.enemies).ToList(),
            };
            // One blocker set per DEVICE_TYPE value, named "Blockers" plus the value.
            foreach (DEVICE_TYPE device in Enum.GetValues(typeof(DEVICE_TYPE)))
            {
                GameObject set = Node("Blockers" + device, root.transform);
                var blockers = new TutorialManager.Blockers();
                // Each public instance field of Blockers gets a hidden child object named after
                // the field, so every such field must accept a GameObject.
                foreach (FieldInfo field in typeof(TutorialManager.Blockers).GetFields())
                    field.SetValue(blockers, Node(field.Name, set.transform, false));
                tutorial.blockers.Add(blockers);
            }
            // The hand is a hidden button whose tap goes to TutorialFlow.HandTapped. Its image is
            // a child.
            tutorial.hand = Button("Hand", root.transform, TutorialFlow.HandTapped, false).gameObject;
            tutorial.handImage = Picture("HandImage", tutorial.hand.transform, "hand").gameObject;
            tutorial.tutorialCamera = Node("TutorialCamera", root.transform, false);
            // One set of hand positions each for phone, tablet and large phone.
            tutorial.handPositionsPhone = HandPositions(root, "Phone");
            tutorial.handPositionsTablet = HandPositions(root, "Tablet");
            tutorial.handPositionsLargePhone = HandPositions(root, "LargePhone");
        }

        static Transform[] HandPositions(GameObject root, string device)
        {
            GameObject set = Node("HandPositions" + device, root.transform, false);
            // One position per step before COMPLETED. The array length is COMPLETED's numeric
            // value, and slot i is named after the step whose value is i + 1. The points sit 10
            // units apart on x, so slot 2 is named after step 3 and sits at (20, 0, 0).
            var positions = new Transform[(int)TutorialManager.TUTORIAL_STEPS.COMPLETED];
            for (int i = 0; i < positions.Length; i++)
                positions[i] = Node(((TutorialManager.TUTORIAL_STEPS)(i + 1)).ToString(), set.transform, new Vector3(i * 10f, 0, 0)).transform;
            return positions;
        }
    }
}
