/*
 * Builds a library of configured prefab objects, once per run, from the constant tables in
 * SceneData, using the Build helpers imported statically. Get returns the shared instance and
 * rebuilds it only when none exists or its root has been destroyed. The constructor creates the
 * deactivated root first and then builds the items, quests, projectile, enemies, loading screen
 * and levels in a fixed order. Each Make method adds components to new nodes and copies table
 * values into them. The order matters where one prefab refers to another: enemies hold the
 * projectile, and each tower level holds the next.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The prefabs the scenes refer to: items, quests, enemies and the pieces of each level. They
    /// live under one inactive object kept across scenes, so they are never awake, as assets.
    /// </summary>
    public class Prefabs
    {
        static Prefabs library;
        /// <summary>
        /// Unity's overloaded equality makes a destroyed root compare equal to null, so a library
        /// whose objects were destroyed is replaced by a fresh one rather than handed out.
        /// </summary>
        public static Prefabs Get() => library != null && library.root != null ? library : library = new Prefabs();

        public readonly GameObject root;
        public readonly List<UserManager.ArrowAmount> arrows = new List<UserManager.ArrowAmount>();
        public readonly List<Bow> bows = new List<Bow>();
        public readonly List<Bracer> bracers = new List<Bracer>();
        public readonly List<Towers> towers = new List<Towers>();
        public readonly List<StrategicObject> strategics = new List<StrategicObject>();
        public readonly List<Quest> quests = new List<Quest>();
        public readonly List<EnemyController> enemies = new List<EnemyController>();
        public readonly List<LevelSettings.LevelInfo> levels = new List<LevelSettings.LevelInfo>();
        public LevelSettings.LevelInfo tutorial;
        public ThrowableObject projectile;
        public LoadingScreenInit loadingScreen;

        Prefabs()
        {
            root = Node("Prefabs");
            // Because the root is deactivated before any child is built, the components added
            // below it are configured without being awakened.
            root.SetActive(false);
            Object.DontDestroyOnLoad(root);
            foreach (SceneData.ArrowData a in SceneData.Arrows) arrows.Add(new UserManager.ArrowAmount { arrow = MakeArrow(a), amount = a.Amount });
            foreach (ELEMENT_TYPE b in SceneData.Bows) bows.Add(MakeBow(b));
            // The first two bracers get the arrow damage skill and the rest get the tower damage
            // skill. BracerSkillPercentage is read at the same index, so it must have at least as
            // many entries as Bracers.
            for (int i = 0; i < SceneData.Bracers.Length; i++) bracers.Add(MakeBracer(SceneData.Bracers[i], i < 2, SceneData.BracerSkillPercentage[i]));
            foreach (SceneData.TowerData t in SceneData.Towers) towers.Add(MakeTower(t));
            foreach (var s in SceneData.Strategics) strategics.Add(MakeStrategic(s.type, s.prize));
            quests.Add(MakeQuest<ArrowsQuest>(QuestManager.QUEST_TYPES.QUEST_ARROWS));
            quests.Add(MakeQuest<BowsQuest>(QuestManager.QUEST_TYPES.QUEST_BOWS));
            quests.Add(MakeQuest<TowersQuest>(QuestManager.QUEST_TYPES.QUEST_TOWERS));
            quests.Add(MakeQuest<BracersQuest>(QuestManager.QUEST_TYPES.QUEST_BRACERS));
            // This must run before the enemies are built, because MakeEnemy copies this field into
            // every enemy; if it ran later, the enemies would hold null.
            projectile = MakeProjectile();
            foreach (var e in SceneData.Enemies) enemies.Add(MakeEnemy(e.type, e.health, e.speed, e.stopDistance, e.throwDistance, e.ectoplasm));
            loadingScreen = MakeLoadingScreen();
            tutorial = MakeLevel("Tutorial", SceneData.Tutorial, towerBasesOnly: true);
            // Levels are numbered from one, so index 0 becomes Level1, with nodes such as
            // Level1Stage and Level1Bases.
            for (int i = 0; i < SceneData.Levels.Length; i++) levels.Add(MakeLevel("Level" + (i + 1), SceneData.Levels[i]));
        }

        /// <summary>The loading screen, inactive: a copy is set to its scene, then shown.</summary>
        LoadingScreenInit MakeLoadingScreen()
        {
            GameObject go = Node("LoadingScreen", root.transform, false);
            LoadingScreenInit loading = go.AddComponent<LoadingScreenInit>();
            loading.tipsText = Localized("Tip", go.transform, "TIP1");
            loading.enemyIcon = Picture("EnemyIcon", go.transform);
            loading.enemies = new[] { Art("enemy_brujo"), Art("enemy_asesino") };
            loading.sceneToLoad = LevelScene.Name;
            return loading;
        }

        Arrow MakeArrow(SceneData.ArrowData data)
        {
            GameObject go = Node(data.Type.ToString(), root.transform);
            // The RADIUS and MULTIPLE kinds get their own subclasses; every other kind gets the
            // plain Arrow.
            Arrow arrow = data.Kind == Arrow.ARROW_TYPES.RADIUS ? go.AddComponent<ArrowRadius>()
                : data.Kind == Arrow.ARROW_TYPES.MULTIPLE ? go.AddComponent<ArrowMultiple>() : go.AddComponent<Arrow>();
            ArrowBody(arrow, data);
            // Only the first entry of ArrowCards is used, as the card count the upgrade needs.
            go.AddComponent<ArrowUpgrade>().amountInfo.amountNeeded = SceneData.ArrowCards[0];
            Info(go, data.Type);
            if (arrow is ArrowRadius radius) radius.effectiveRadius = 3f;
            if (arrow is ArrowMultiple multiple)
            {
                // The secondary arrow is a separate node under the root, not a child of the main
                // arrow, and ArrowBody gives it the same stats, damage and sounds as its primary.
                GameObject secondary = Node(data.Type + "_SECONDARY", root.transform);
                multiple.secundaryArrow = secondary.AddComponent<ArrowMultipleSecondary>();
                ArrowBody(multiple.secundaryArrow, data);
            }
            return arrow;
        }

        /// <summary>
        /// Sets up the stats, sounds, trail, physics and impact child that primary and secondary
        /// arrows share.
        /// </summary>
        static void ArrowBody(Arrow arrow, SceneData.ArrowData data)
        {
            arrow.type = data.Type;
            arrow.arrowType = data.Kind;
            arrow.damage = new Damage { damage = data.Damage, damageType = data.Element };
            arrow.throwSounds = new[] { Sound("arrow_throw") };
            arrow.impactSound = Sound("arrow_impact");
            arrow.criticalSound = Sound("arrow_skullshot");
            arrow.trailRenderer = arrow.gameObject.AddComponent<TrailRenderer>();
            arrow.trailRenderer.enabled = false;
            // A kinematic body without gravity is not moved by physics forces, so only code moves
            // the arrow, while its collider still takes part in contacts.
            Rigidbody body = arrow.gameObject.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            // The "Arrow" name matches the layer that Game.Start keeps from colliding with the
            // tower and strategic detectors.
            Collider<BoxCollider>(arrow.gameObject, Vector3.zero, new Vector3(0.3f, 0.3f, 0.8f), true, "Arrow");
            GameObject impact = Node("Impacto", arrow.transform, false);
            impact.AddComponent<MeshFilter>();
            impact.AddComponent<MeshRenderer>().enabled = false;
            impact.AddComponent<HitAnimation>();
        }

        Bow MakeBow(ELEMENT_TYPE type)
        {
            GameObject go = Node(type.ToString(), root.transform);
            Bow bow = go.AddComponent<Bow>();
            bow.type = type;
            bow.velocityArrow = SceneData.ArrowVelocity;
            // The first sway pair takes the full BowSway and the second pair takes half of it: a
            // sway of 4 gives 4 for x1 and y1 and 2 for x2 and y2.
            bow.bowShowModify.amplitude_x1 = bow.bowShowModify.amplitude_y1 = SceneData.BowSway;
            bow.bowShowModify.amplitude_x2 = bow.bowShowModify.amplitude_y2 = SceneData.BowSway / 2;
            Animations(go, Clip("Tense", 0.3f, WrapMode.Once), Clip("IdleTense", 1f, WrapMode.Loop), Clip("Shot", 0.2f, WrapMode.Once));
            go.AddComponent<BowUpgrade>().amountInfo.amountNeeded = SceneData.BowCards[0];
            Info(go, type);
            return bow;
        }

        Bracer MakeBracer(ELEMENT_TYPE type, bool arrowSkill, float percentage)
        {
            GameObject go = Node(type.ToString(), root.transform);
            Bracer bracer = go.AddComponent<Bracer>();
            bracer.type = type;
            bracer.hasSkill = true;
            bracer.reloadTimeSkill = SceneData.BracerReload;
            // Both branches set the same percentage; only the skill component that is chosen
            // differs.
            if (arrowSkill) go.AddComponent<SkillImproveArrowDamage>().percentage = percentage;
            else go.AddComponent<SkillImproveTowerDamage>().percentage = percentage;
            go.AddComponent<BracerUpgrade>().amountInfo.amountNeeded = SceneData.BracerCards[0];
            Info(go, type);
            return bracer;
        }

        Towers MakeTower(SceneData.TowerData data)
        {
            // Tower levels are built from the highest down, so each level can link to the level
            // above it, which already exists.
            Towers next = null;
            var attacks = new List<TowerAttack>();
            int baseDamage = SceneData.TowerUpgrades[data.First][0];
            // There are four levels, 0 to 3. The ELEMENT_TYPE values of a tower line must be
            // consecutive from data.First, Prizes needs four entries and DamageImprove needs
            // three.
            for (int level = 3; level >= 0; level--)
            {
                ELEMENT_TYPE type = data.First + level;
                GameObject go = Node(type.ToString(), root.transform);
                Towers tower = go.AddComponent<Towers>();
                tower.type = type;
                tower.prize = data.Prizes[level];
                tower.levelUpObject = next;
                TowerAttack attack = go.AddComponent<TowerAttack>();
                // Level 0 deals the base damage; each higher level multiplies it by
                // DamageImprove[level - 1] and rounds. A base of 10 with a factor of 1.5 gives 15
                // at level 1.
                attack.damage = new Damage { damage = level == 0 ? baseDamage : Mathf.RoundToInt(baseDamage * data.DamageImprove[level - 1]), damageType = data.Element };
                attack.range = data.Range;
                Info(go, type);
                Collider<BoxCollider>(Node("Detector", go.transform), new Vector3(0, 1.5f, 0), new Vector3(1.5f, 3f, 1.5f), false, "TowerDetector");
                // Inserting at the front while counting down leaves the attacks ordered level 1,
                // 2, 3; the level 0 attack is not included.
                if (level > 0) attacks.Insert(0, attack);
                // After the loop, next is the level 0 tower. Its levelUpObject chain leads up to
                // level 3, whose own link stays null.
                next = tower;
            }
            // Only the level 0 tower carries the upgrade, which holds the higher levels' attacks
            // and the multipliers.
            TowerUpgrade upgrade = next.gameObject.AddComponent<TowerUpgrade>();
            upgrade.amountInfo.amountNeeded = SceneData.TowerCards[0];
            upgrade.towerAttacksImprove = attacks.ToArray();
            upgrade.damageImprove = data.DamageImprove;
            return next;
        }

        StrategicObject MakeStrategic(ELEMENT_TYPE type, int prize)
        {
            GameObject go = Node(type.ToString(), root.transform);
            StrategicObject strategic = go.AddComponent<StrategicObject>();
            strategic.type = type;
            strategic.prize = prize;
            // At most one of these checks matches; any other strategic type gets no logic
            // component beyond StrategicObject.
            if (type == ELEMENT_TYPE.STRATEGIC_BARRICADE) go.AddComponent<BarricadeLogic>();
            if (type == ELEMENT_TYPE.STRATEGIC_EXPLOSIVE) go.AddComponent<ExplosiveBarrelLogic>().damage = new Damage { damageType = Damage.DAMAGE_TYPE.EXPLOSIVE };
            if (type == ELEMENT_TYPE.STRATEGIC_MUSHROOM) go.AddComponent<MushroomLogic>().damage = new Damage { damageType = Damage.DAMAGE_TYPE.POISON };
            go.AddComponent<StrategicUpgrade>().amountInfo.amountNeeded = SceneData.TowerCards[0];
            Info(go, type);
            Collider<BoxCollider>(Node("Detector", go.transform), new Vector3(0, 0.5f, 0), new Vector3(3f, 1f, 1f), true, "StrategicDetector");
            return strategic;
        }

        Quest MakeQuest<T>(QuestManager.QUEST_TYPES type) where T : Quest
        {
            T quest = Node(type.ToString(), root.transform).AddComponent<T>();
            quest.questType = type;
            // Each quest receives its own new progression entries, copied from the same table, so
            // changing one quest's list leaves the others unchanged.
            foreach (var p in SceneData.QuestProgression)
                quest.questProgression.Add(new Quest.QuestProgression { target = p.target, gold = p.gold, gems = p.gems });
            return quest;
        }

        ThrowableObject MakeProjectile()
        {
            GameObject go = Node("Projectile", root.transform);
            // The tag is set on the prefab, so copies instantiated from it carry it too.
            go.tag = "ThrowableObject";
            ThrowableObject thrown = go.AddComponent<ThrowableObject>();
            thrown.breakSound = Sound("projectile_break");
            Collider<BoxCollider>(go, Vector3.zero, new Vector3(0.8f, 0.8f, 0.8f));
            return thrown;
        }

        EnemyController MakeEnemy(ELEMENT_TYPE type, int health, float speed, float stopDistance, float throwDistance, int ectoplasm)
        {
            GameObject go = Node(type.ToString(), root.transform);
            var clips = new List<AnimationClip>
            {
                Clip("Idle", 1f, WrapMode.Loop), Clip("Walk", 1f, WrapMode.Loop), Clip("Stun", 1f, WrapMode.Loop), Clip("Attack", 1f, WrapMode.Loop),
                Clip("Special", 1.2f, WrapMode.Once), Clip("Throw", 1f, WrapMode.Once), Clip("Hit", 0.4f, WrapMode.Once), Clip("Dead", 1f, WrapMode.Once),
            };
            // The clip is created for every enemy, but it is attached to the Animation only for
            // ENEMY_ASESINO, which is the only type whose controller receives it.
            AnimationClip galo = Clip("Ataque_Galo", 3.5f, WrapMode.Once);
            if (type == ELEMENT_TYPE.ENEMY_ASESINO) clips.Add(galo);
            Animation anim = Animations(go, clips.ToArray());
            EnemyController enemy = go.AddComponent<EnemyController>();
            // ENEMY_ASESINO gets the AsesinoAnimationController; every other enemy type gets the
            // BrujoAnimationController.
            EnemyAnimationController animation = type == ELEMENT_TYPE.ENEMY_ASESINO ? go.AddComponent<AsesinoAnimationController>() : (EnemyAnimationController)go.AddComponent<BrujoAnimationController>();
            if (animation is AsesinoAnimationController asesino) asesino.ataqueAsesino = galo;
            // The controller and the enemy refer to each other, so both links are set here, before
            // the prefab is ever copied.
            animation.enemyAnim = anim;
            animation.enemyController = enemy;
            enemy.animationController = animation;
            enemy.type = type;
            enemy.health = health;
            enemy.speed = speed;
            enemy.stopDistance = stopDistance;
            enemy.throwDistance = throwDistance;
            enemy.ectoplasm = ectoplasm;
            enemy.projectile = projectile;
            // The throw point is a child placed 1.5 up and 0.5 back along local z.
            enemy.throwPoint = Node("ThrowPoint", go.transform, new Vector3(0, 1.5f, -0.5f)).transform;
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            // Three boxes are stacked by height, with the head centred at 2.2, the body at 1.2 and
            // the legs at 0.3. Each gets a different name: HitCritical, HitNormal or HitHalf.
            Collider<BoxCollider>(Node("Head", go.transform), new Vector3(0, 2.2f, 0), new Vector3(0.6f, 0.6f, 0.6f), true, "HitCritical");
            Collider<BoxCollider>(Node("Body", go.transform), new Vector3(0, 1.2f, 0), new Vector3(1f, 1.4f, 0.8f), true, "HitNormal");
            Collider<BoxCollider>(Node("Legs", go.transform), new Vector3(0, 0.3f, 0), new Vector3(0.8f, 0.6f, 0.6f), true, "HitHalf");
            return enemy;
        }

        /// <summary>The tutorial's battle has tower bases only: its first steps build a tower.</summary>
        LevelSettings.LevelInfo MakeLevel(string name, SceneData.LevelData data, bool towerBasesOnly = false)
        {
            StageInfo stage = Node(name + "Stage", root.transform).AddComponent<StageInfo>();
            // Each wave is copied with its enemies mapped into TutorialManager.EnemyInfo entries,
            // in the order of the table.
            foreach (SceneData.WaveData w in data.Waves)
                stage.waves.Add(new StageInfo.Wave
                {
                    ectoplasm = w.Ectoplasm,
                    spawnInterval = w.Interval,
                    enemies = w.Enemies.Select(e => new TutorialManager.EnemyInfo { enemy = e.enemy, level = e.level }).ToList()
                });
            // One spawn point is made for each SpawnX entry, all on the line z = SpawnDistance.
            for (int i = 0; i < SceneData.SpawnX.Length; i++)
                stage.spawnPoints.Add(Node("Spawn" + i, stage.transform, new Vector3(SceneData.SpawnX[i], 0, SceneData.SpawnDistance)).transform);

            GameObject scenario = Node(name + "Scenario", root.transform);
            // The box is 40 wide, 1 high and 60 deep, centred at y -0.5 and z 20, so its top is at
            // y 0 and it spans z -10 to 50.
            Collider<BoxCollider>(Node("Ground", scenario.transform), new Vector3(0, -0.5f, 20f), new Vector3(40f, 1f, 60f));

            GameObject bases = Node(name + "Bases", root.transform);
            for (int i = 0; i < SceneData.Bases.Length; i++)
            {
                var b = SceneData.Bases[i];
                // Skipped bases still use up their index, so the tutorial's base names can have
                // gaps in their numbering.
                if (towerBasesOnly && b.kind != BaseElementPanel.BASE_TYPE.TOWER) continue;
                GameObject go = Node("Base" + i, bases.transform, new Vector3(b.x, 0, b.z));
                go.tag = "BaseElement";
                go.AddComponent<BaseElement>().baseType = b.kind;
                // The box spans y 0 to 0.5 above the base's position.
                Collider<BoxCollider>(go, new Vector3(0, 0.25f, 0), new Vector3(2f, 0.5f, 2f));
            }

            CharacterPosition position = Node(name + "CharacterPosition", root.transform).AddComponent<CharacterPosition>();
            // Phone and tablet share one transform, 1.5 above the node; the construction positions
            // are shared the same way.
            position.iphonePos = position.ipadPos = Node("ActionPos", position.transform, new Vector3(0, 1.5f, 0)).transform;
            position.iphoneConstructionPos = position.ipadConstructionPos = Node("ConstructionPos", position.transform, new Vector3(0, 1.5f, 0)).transform;

            return new LevelSettings.LevelInfo
            {
                stage = stage, scenario = scenario, baseElements = bases, characterPosition = position,
                coinsReward = data.Gold, stars = data.Stars,
                itemsReward = (data.Items ?? new (ELEMENT_TYPE, int)[0]).Select(i => new LevelManager.ItemReward { type = i.type, amount = i.amount }).ToArray(),
            };
        }
    }
}
