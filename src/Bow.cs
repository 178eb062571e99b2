using UnityEngine;

/// <summary>
/// Bow item. Its stats are applied to arrow damage, stamina and aim sway.
/// </summary>
public class Bow : Item
{
		/// <summary>
		/// Looked up from ArmoryInfoController on every read.
		/// </summary>
		public int performanceDamage {
				get {
						int result = ArmoryInfoController.Instance.GetDamage (type);
						return result;
				}
		}
		[SerializeField]
		public BowShotModify bowShowModify;
		[SerializeField]
		public BonusBow bonusBow;
		public float performanceTimeTense = 2f;
		public AudioClip tenseSoundClip;
		public int improveRechargeStamina = 0;
		public int improveCostStamina = 0;
		public BOWSIZE bowSize = BOWSIZE.BIG;
		public float offsetY_general = 0.01f;
		public float offsetY_shot = 0.01f;
		public float velocityArrow = 20f;

		public enum BOWSIZE
		{
				BIG,
				MEDIUM,
				SMALL
		}
		
		void Awake ()
		{
				useGUILayout = false;
		}
		//Methods\\
		public virtual void powerUp (StaminaLogic sl)
		{
				sl.SetBowImprove (this.improveRechargeStamina, this.improveCostStamina);
		}

		public virtual void powerDown (CharacterIAController c)
		{

		}

		/// <summary>
		/// Changes the passed Damage in place. The base bonus always applies, and only the branch
		/// matching the damage type adds its extra.
		/// </summary>
		public virtual void addDamage (Damage d)
		{
				d.damage += performanceDamage;
				if (d.type == Damage.TYPE.EXPLOSIVE) {
						d.damage += bonusBow.bonusExplosiveDamage;
				} else if (d.type == Damage.TYPE.ICE) {
						d.timeTotalEffect += bonusBow.bonusTimeEffectIce;
				} else if (d.type == Damage.TYPE.POISON) {
						// Poison also gets the bow's damage through SetBonusForBow, on top of the
						// flat add above.
						d.SetBonusForBow (this.performanceDamage);
						d.timeTotalEffect += bonusBow.bonusTimeEffectPoison;
				} else if (d.type == Damage.TYPE.STUN) {
						d.timeTotalEffect += bonusBow.bonusTimeEffectStun;
				}
		}

		public BOWSIZE GetBowSize ()
		{
				return this.bowSize;
		}

		[System.Serializable]
		public class BowShotModify
		{
				public float velocityMove = 1f;
				public float angleDelay_x1 = 0.3f;
				public float angleDelay_x2 = 0.7f;
				public float angleDelay_y1 = 0.5f;
				public float angleDelay_y2 = 0.13f;
				public float amplitude_x1 = 1f;
				public float amplitude_x2 = 0.5f;
				public float amplitude_y1 = 0.5f;
				public float amplitude_y2 = 0.25f;

				public Vector3 updateBowModify (Vector2 v)
				{
						Vector3 result = Vector3.zero;
						// Sway is two waves per axis. 3.14159274f is π as a float, so
						// angleDelay_x1 = 0.3 gives a 6.67 s period. With the default amplitudes x
						// stays within ±1.5 and y within ±0.75.
						float num = Mathf.Cos (this.angleDelay_x1 * Time.time * 3.14159274f) * this.amplitude_x1;
						float num2 = Mathf.Sin (this.angleDelay_x2 * Time.time * 3.14159274f) * this.amplitude_x2;
						float num3 = Mathf.Sin (this.angleDelay_y1 * Time.time * 3.14159274f) * this.amplitude_y1;
						float num4 = Mathf.Cos (this.angleDelay_y2 * Time.time * 3.14159274f) * this.amplitude_y2;
						float num5 = num + num2;
						float num6 = num3 + num4;
						Vector2 to = v + new Vector2 (num5, num6);
						// Moves only a deltaTime-scaled share toward the swayed point. At 60 fps
						// with velocityMove 1 that is about 1.7% per frame. The result has z = 0.
						result = Vector2.Lerp (v, to, Time.deltaTime * this.velocityMove);
						return result;
				}
		}

		[System.Serializable]
		public class BonusBow
		{
				public int bonusExplosiveDamage;
				public int bonusTimeEffectPoison;
				public int bonusTimeEffectStun;
				public int bonusTimeEffectIce;
				public float bonusRechargeSkill;
		}
}
