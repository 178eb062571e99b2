/*
 * Holds the game's tuning values as static read-only tables and constants, grouped by the system
 * that reads them: progression, items and their upgrades, chests, quests, shop, map, battle
 * levels, enemies, battlefield layout and camera. Rows are small nested classes (ArrowData,
 * TowerData, WaveData, LevelData) or named tuples. Several tables share a count or a key set with
 * another table. Battle waves are built through the Wave and SlowWave helpers, which put every
 * enemy at LVL1 and set the spawn interval.
 */
using System.Collections.Generic;

namespace Host
{
    /// <summary>
    /// The plain values the scenes and prefabs would hold in their inspectors, in one place.
    /// </summary>
    public static class SceneData
    {
        // Player progression (UserManager).
        public static readonly int[] StarLevels = { 3, 6, 10, 15, 21, 28, 36, 45, 55, 66 };
        /// <summary>
        /// Rises by 2 per entry from 20 to 36, then by 4 to 40 at the last. It has ten entries,
        /// like StarLevels above, whose steps grow by one each time: 3, 6 (+3), 10 (+4), 15 (+5),
        /// up to 66 (+11).
        /// </summary>
        public static readonly int[] EnergyCaps = { 20, 22, 24, 26, 28, 30, 32, 34, 36, 40 };
        /// <summary>
        /// Rises by 1 per entry from 0, except the last step, from 8 to 10; ten entries like the
        /// two arrays above.
        /// </summary>
        public static readonly int[] ExtraDamage = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10 };
        public const int GoldPerGem = 20, GemsPerEnergy = 1, RecoverArrowsCost = 10;

        // Items: type, localized name key, and the item's own values.
        public class ArrowData { public ELEMENT_TYPE Type; public Arrow.ARROW_TYPES Kind; public Damage.DAMAGE_TYPE Element; public int Damage, Amount; }
        /// <summary>
        /// One row per arrow item, with the basic arrow first at Amount 99. Electric and fire share
        /// the ELEMENTAL Kind and differ only by Element, so any table keyed by Kind, such as
        /// ArrowUpgrades, gives both the same row.
        /// </summary>
        public static readonly ArrowData[] Arrows =
        {
            new ArrowData { Type = ELEMENT_TYPE.ARROW_BASIC, Kind = Arrow.ARROW_TYPES.ELEMENTAL, Element = Damage.DAMAGE_TYPE.NORMAL, Damage = 10, Amount = 99 },
            new ArrowData { Type = ELEMENT_TYPE.ARROW_ELECTRIC, Kind = Arrow.ARROW_TYPES.ELEMENTAL, Element = Damage.DAMAGE_TYPE.ELECTRIC, Damage = 15, Amount = 5 },
            new ArrowData { Type = ELEMENT_TYPE.ARROW_FIRE, Kind = Arrow.ARROW_TYPES.ELEMENTAL, Element = Damage.DAMAGE_TYPE.FIRE, Damage = 15, Amount = 5 },
            new ArrowData { Type = ELEMENT_TYPE.ARROW_RADIUS, Kind = Arrow.ARROW_TYPES.RADIUS, Element = Damage.DAMAGE_TYPE.EXPLOSIVE, Damage = 20, Amount = 3 },
            new ArrowData { Type = ELEMENT_TYPE.ARROW_MULTIPLE, Kind = Arrow.ARROW_TYPES.MULTIPLE, Element = Damage.DAMAGE_TYPE.NORMAL, Damage = 12, Amount = 3 },
        };
        /// <summary>
        /// A plain list of bow types; BowUpgrades and BowCards below are arrays not keyed by bow
        /// type.
        /// </summary>
        public static readonly ELEMENT_TYPE[] Bows = { ELEMENT_TYPE.BOW_BONE, ELEMENT_TYPE.BOW_HUNTER, ELEMENT_TYPE.BOW_ELVEN };
        public const float ArrowVelocity = 20f, BowSway = 0.2f;
        public static readonly ELEMENT_TYPE[] Bracers = { ELEMENT_TYPE.BRACER_SOFT_LEATHER, ELEMENT_TYPE.BRACER_ELVEN, ELEMENT_TYPE.BRACER_GOBLIN };
        public const float BracerReload = 20f;
        // Each bracer's skill raises damage by this share (0.2 = 20%): arrows for the first two, towers for the goblin's.
        public static readonly float[] BracerSkillPercentage = { 0.1f, 0.2f, 0.3f };

        /// <summary>
        /// Prizes holds four values and DamageImprove three, one fewer; First is the tower type the
        /// row starts from.
        /// </summary>
        public class TowerData { public ELEMENT_TYPE First; public Damage.DAMAGE_TYPE Element; public int[] Prizes; public float[] DamageImprove; public float Range; }
        /// <summary>
        /// Both towers share the DamageImprove steps 1.5, 2 and 3; they differ in element, prizes
        /// and range (8 against 7).
        /// </summary>
        public static readonly TowerData[] Towers =
        {
            new TowerData { First = ELEMENT_TYPE.TOWER_FIRE1, Element = Damage.DAMAGE_TYPE.FIRE, Prizes = new[] { 30, 40, 60, 80 }, DamageImprove = new[] { 1.5f, 2f, 3f }, Range = 8f },
            new TowerData { First = ELEMENT_TYPE.TOWER_ELECTRIC1, Element = Damage.DAMAGE_TYPE.ELECTRIC, Prizes = new[] { 35, 45, 65, 90 }, DamageImprove = new[] { 1.5f, 2f, 3f }, Range = 7f },
        };
        public static readonly (ELEMENT_TYPE type, int prize)[] Strategics =
        {
            (ELEMENT_TYPE.STRATEGIC_BARRICADE, 20), (ELEMENT_TYPE.STRATEGIC_EXPLOSIVE, 25), (ELEMENT_TYPE.STRATEGIC_MUSHROOM, 25),
        };

        // GachaManager tables.
        public static readonly Dictionary<Arrow.ARROW_TYPES, (int amount, int damage)[]> ArrowUpgrades = new Dictionary<Arrow.ARROW_TYPES, (int, int)[]>
        {
            { Arrow.ARROW_TYPES.ELEMENTAL, new[] { (5, 15), (7, 20), (9, 26), (12, 33), (15, 40) } },
            { Arrow.ARROW_TYPES.RADIUS, new[] { (3, 20), (4, 26), (5, 33), (6, 40), (8, 50) } },
            { Arrow.ARROW_TYPES.MULTIPLE, new[] { (3, 12), (4, 15), (5, 19), (6, 24), (8, 30) } },
        };
        /// <summary>
        /// Each ArrowUpgrades row opens with the matching arrow's own values in Arrows: ELEMENTAL
        /// (5, 15) as electric and fire, RADIUS (3, 20) and MULTIPLE (3, 12). Every upgrade table
        /// here has five steps.
        /// </summary>
        public static readonly int[] BowUpgrades = { 0, 3, 6, 10, 15 };
        /// <summary>
        /// Rises by one per step, from 1 to 5.
        /// </summary>
        public static readonly int[] BracerUpgrades = { 1, 2, 3, 4, 5 };
        /// <summary>
        /// Keyed by each tower's First type (TOWER_FIRE1, TOWER_ELECTRIC1) and by each type in
        /// Strategics, so a key missing here has no upgrade row.
        /// </summary>
        public static readonly Dictionary<ELEMENT_TYPE, int[]> TowerUpgrades = new Dictionary<ELEMENT_TYPE, int[]>
        {
            { ELEMENT_TYPE.TOWER_FIRE1, new[] { 10, 14, 18, 23, 30 } },
            { ELEMENT_TYPE.TOWER_ELECTRIC1, new[] { 8, 11, 15, 20, 26 } },
            { ELEMENT_TYPE.STRATEGIC_BARRICADE, new[] { 100, 140, 180, 230, 300 } },
            { ELEMENT_TYPE.STRATEGIC_EXPLOSIVE, new[] { 40, 55, 70, 90, 120 } },
            { ELEMENT_TYPE.STRATEGIC_MUSHROOM, new[] { 5, 7, 9, 12, 15 } },
        };
        /// <summary>
        /// Four card amounts per item kind, one fewer than the five upgrade steps; each list
        /// doubles from one entry to the next, as 10, 20, 40, 80.
        /// </summary>
        public static readonly int[] ArrowCards = { 10, 20, 40, 80 }, BowCards = { 2, 4, 8, 16 }, BracerCards = { 2, 4, 8, 16 }, TowerCards = { 5, 10, 20, 40 };
        /// <summary>
        /// One row per chest type, with gold given as a range from minGold to maxGold. FREE_CHEST
        /// gives no gems, and the evil, magic and skulls chests share the same numbers.
        /// </summary>
        public static readonly (GachaManager.CHEST_TYPES type, int items, int cards, int minGold, int maxGold, int gems)[] Chests =
        {
            (GachaManager.CHEST_TYPES.FREE_CHEST, 2, 2, 20, 50, 0),
            (GachaManager.CHEST_TYPES.WOODEN_CHEST, 3, 3, 50, 100, 2),
            (GachaManager.CHEST_TYPES.EPIC_CHEST, 4, 5, 100, 200, 5),
            (GachaManager.CHEST_TYPES.EVIL_CHEST, 3, 4, 80, 150, 3),
            (GachaManager.CHEST_TYPES.MAGIC_CHEST, 3, 4, 80, 150, 3),
            (GachaManager.CHEST_TYPES.SKULLS_CHEST, 3, 4, 80, 150, 3),
        };

        // Quests: per player level, target and rewards (the same for every quest kind).
        public static readonly (int target, int gold, int gems)[] QuestProgression =
        {
            (5, 50, 5), (6, 60, 6), (7, 70, 7), (8, 80, 8), (9, 90, 9), (10, 100, 10), (11, 110, 11), (12, 120, 12), (13, 130, 13), (14, 140, 14),
        };

        // Shop: billing products (id, price) and what they give.
        public const string Currency = "USD";
        /// <summary>
        /// Five products: the starter pack, then four gem products, as many as GemsPacks has
        /// entries.
        /// </summary>
        public static readonly (string id, float price)[] Products =
        {
            ("com.cg.starterpack", 4.99f), ("com.cg.gems1", 0.99f), ("com.cg.gems2", 4.99f), ("com.cg.gems3", 9.99f), ("com.cg.gems4", 19.99f),
        };
        /// <summary>
        /// Each amount is larger than the one before: 50, 300, 700, 1600.
        /// </summary>
        public static readonly int[] GemsPacks = { 50, 300, 700, 1600 };
        public const int StarterPackGems = 200, StarterPackGold = 2000;

        // Map: energy per level and the chest each gives once won.
        public static readonly (int energy, GachaManager.CHEST_TYPES chest)[] MapLevels =
        {
            (5, GachaManager.CHEST_TYPES.WOODEN_CHEST), (6, GachaManager.CHEST_TYPES.EPIC_CHEST), (6, GachaManager.CHEST_TYPES.EVIL_CHEST),
            (7, GachaManager.CHEST_TYPES.MAGIC_CHEST), (7, GachaManager.CHEST_TYPES.WOODEN_CHEST), (8, GachaManager.CHEST_TYPES.NO_CHEST),
        };

        // Battles: each level's waves (enemy kind and level) with the ectoplasm each construction
        // phase gives, the gold and stars for winning, and item cards.
        public class WaveData { public (ELEMENT_TYPE enemy, EnemyController.ENEMY_LEVEL level)[] Enemies; public int Ectoplasm; public float Interval = 2f; }
        /// <summary>
        /// Items stays null unless set; of the levels below, only Tutorial sets it.
        /// </summary>
        public class LevelData { public WaveData[] Waves; public int Gold, Stars; public (ELEMENT_TYPE type, int amount)[] Items; }
        /// <summary>
        /// Builds a wave from a list of enemy types, each at LVL1, with WaveData's default Interval
        /// of 2; with no types given the wave is empty.
        /// </summary>
        static WaveData Wave(int ectoplasm, params ELEMENT_TYPE[] enemies) =>
            new WaveData { Ectoplasm = ectoplasm, Enemies = System.Array.ConvertAll(enemies, e => (e, EnemyController.ENEMY_LEVEL.LVL1)) };
        /// <summary>
        /// Changes the interval of the wave it is handed and returns that same object, so it wraps
        /// a Wave call: SlowWave(8f, Wave(...)) yields an interval of 8.
        /// </summary>
        static WaveData SlowWave(float interval, WaveData wave) { wave.Interval = interval; return wave; }
        /// <summary>
        /// The first tutorial wave spawns with an interval of 8; the second keeps the default 2.
        /// </summary>
        public static readonly LevelData Tutorial = new LevelData
        {
            Waves = new[] { SlowWave(8f, Wave(40, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_BRUJO)), Wave(40, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_ASESINO) },
            Gold = 100, Stars = 1, Items = new[] { (ELEMENT_TYPE.BOW_HUNTER, 1), (ELEMENT_TYPE.BRACER_ELVEN, 1), (ELEMENT_TYPE.STRATEGIC_BARRICADE, 1) },
        };
        /// <summary>
        /// Six levels, as many as MapLevels has rows. Each has two waves, gold grows from 80 to 200
        /// and stars go 1, 2, 2, 3, 3, 4.
        /// </summary>
        public static readonly LevelData[] Levels =
        {
            new LevelData { Waves = new[] { Wave(60, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_BRUJO), Wave(30, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_BRUJO) }, Gold = 80, Stars = 1 },
            new LevelData { Waves = new[] { Wave(60, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_ASESINO), Wave(40, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_ASESINO) }, Gold = 100, Stars = 2 },
            new LevelData { Waves = new[] { Wave(70, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_BRUJO), Wave(40, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_ASESINO) }, Gold = 120, Stars = 2 },
            new LevelData { Waves = new[] { Wave(70, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_ASESINO), Wave(50, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_ASESINO) }, Gold = 140, Stars = 3 },
            new LevelData { Waves = new[] { Wave(80, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_BRUJO), Wave(50, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_ASESINO) }, Gold = 160, Stars = 3 },
            new LevelData { Waves = new[] { Wave(80, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_BRUJO), Wave(60, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_BRUJO, ELEMENT_TYPE.ENEMY_ASESINO, ELEMENT_TYPE.ENEMY_BRUJO) }, Gold = 200, Stars = 4 },
        };

        // Enemies: health at LVL1, speed, where they stop for a special move and to throw.
        public static readonly (ELEMENT_TYPE type, int health, float speed, float stopDistance, float throwDistance, int ectoplasm)[] Enemies =
        {
            (ELEMENT_TYPE.ENEMY_BRUJO, 30, 1.5f, 0f, 8f, 10),
            (ELEMENT_TYPE.ENEMY_ASESINO, 40, 2f, 16f, 8f, 15),
        };

        // The battlefield: where enemies come from and where the bases stand.
        public const float SpawnDistance = 26f;
        /// <summary>
        /// Three x offsets: the centre, then 2 to each side.
        /// </summary>
        public static readonly float[] SpawnX = { 0f, -2f, 2f };
        /// <summary>
        /// Two tower bases mirrored at x -4 and 4, both at z 12, and one strategic base at (1.5,
        /// 16).
        /// </summary>
        public static readonly (float x, float z, BaseElementPanel.BASE_TYPE kind)[] Bases =
        {
            (-4f, 12f, BaseElementPanel.BASE_TYPE.TOWER), (4f, 12f, BaseElementPanel.BASE_TYPE.TOWER), (1.5f, 16f, BaseElementPanel.BASE_TYPE.STRATEGIC),
        };

        // Camera and screen layout of the battle.
        public const float CameraY = 1f, CameraZ = -2f, CameraSize = 6f;
        /// <summary>
        /// Four values, falling by 5 from 40 to 25.
        /// </summary>
        public static readonly float[] SensivityRange = { 40f, 35f, 30f, 25f };
    }
}
