/*
 * Carries the inspector-edited data for one level. LevelDetailInfo groups the display data, music
 * clips, next levels, enemies, entry requirements, a Prize with the level's rewards, and two tip
 * positions. Prize holds coin, health and item rewards plus one count per potion type, which
 * GetPotionPrize selects by type. LevelController.setStageDetail stores a LevelDetailInfo and
 * takes its music clips from it.
 */
using UnityEngine;

public class LevelDetail : MonoBehaviour
{
    public LevelTag levelTag;

    [SerializeField]
    public LevelDetailInfo levelDetailInfo;

    void Awake()
    {
        useGUILayout = false;
    }

    [System.Serializable]
    public class Prize
    {
        public bool noPrizes = false;
        public GameObject[] prizesListGame;
        public GameObject[] prizesListShop;
        public int coinsPrize = 0;
        public bool carcajSlotPrize = false;
        public bool healthImprove = false;
        public int health = 0;

        public int potionStaminaPrize;
        public int potionIcePrize;
        public int potionFirePrize;
        public int potionElectricPrize;
        public int potionPoisonPrize;
        public int potionStunPrize;
        public int potionExplosivePrize;

        /// <summary>
        /// Maps each potion type to its count field; a type not listed returns 0.
        /// </summary>
        public int GetPotionPrize(Potion.TYPE t)
        {
            switch (t)
            {
                case Potion.TYPE.ELECTRIC:
                    return potionElectricPrize;
                case Potion.TYPE.EXPLOSIVE:
                    return potionExplosivePrize;
                case Potion.TYPE.FIRE:
                    return potionFirePrize;
                case Potion.TYPE.ICE:
                    return potionIcePrize;
                case Potion.TYPE.POISON:
                    return potionPoisonPrize;
                case Potion.TYPE.STAMINA:
                    return potionStaminaPrize;
                case Potion.TYPE.STUN:
                    return potionStunPrize;
                default:
                    return 0;
            }
        }

		/// <summary>
		/// The copy carries both prize lists, coins, healthImprove, health and carcajSlotPrize.
		/// noPrizes and the potion counts keep their defaults, and the copy shares the same arrays
		/// as the source.
		/// </summary>
		public Prize Clone()
		{
			return new Prize(){prizesListGame = this.prizesListGame, 
                prizesListShop = this.prizesListShop, 
                coinsPrize = this.coinsPrize,
				healthImprove = this.healthImprove,
				health = this.health,
                carcajSlotPrize = this.carcajSlotPrize
			};
		}
    }

	[System.Serializable]
	public class LevelDetailInfo
	{		
		public Texture2D image;
		public string name;
		public string logicName;
		public string description;
		public AudioClip backgroundMusic;
		public AudioClip effectsMusic;
		public GameObject[] nextLevels;
		public GameObject[] enemies;
		public int minStarsToPlay;
		public int maxLostEnemies;
		[SerializeField]
		public Prize prize;
		public Tips tips;

        //Proxy properties
        public GameObject[] PrizesGame { get { return prize.prizesListGame; } }
        /// <summary>
        /// Each proxy reads through prize, so prize must be set.
        /// </summary>
        public GameObject[] PrizesShop { get { return prize.prizesListShop; } }
        public int CoinsPrize { get { return prize.coinsPrize; } }
        public bool CarcajSlotPrize { get { return prize.carcajSlotPrize; } }
        public bool HealthImprove { get { return prize.healthImprove; } }

        /// <summary>
        /// Shallow copy: arrays and prize are the same objects as in the source, and tips is not
        /// copied.
        /// </summary>
        public LevelDetailInfo Clone()
		{
			return new LevelDetailInfo(){
				image = this.image,
				name = this.name,
				logicName = this.logicName,
				description = this.description,
				backgroundMusic = this.backgroundMusic,
				effectsMusic = this.effectsMusic,
				nextLevels = this.nextLevels,
				enemies = this.enemies,
				minStarsToPlay = this.minStarsToPlay,
				maxLostEnemies = this.maxLostEnemies,
				prize = this.prize
			};
		}

        /// <summary>
        /// Returns an integer with the level ID
        /// The format is LevelXX where XX is the ID 
        /// </summary>
        public int GetLevelId()
        {
            int order;
            // Reads the two characters after the five-letter prefix: "Level07" gives 7, returned
            // as the zero-based 6. Non-digits give -1, and a name shorter than seven characters
            // throws ArgumentOutOfRangeException.
            if(int.TryParse(logicName.Substring(5, 2), out order))
                return order -1;

            return -1;
        }
    }

	[System.Serializable]
	public class Tips
	{
		public Vector2 toLevelTips;
		public Vector2 toMainMenuTips;
	}
}
