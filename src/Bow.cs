using UnityEngine;

/// <summary>
/// Bow item. Its level's damage bonus is added to its arrows' damage, and its offsets and sway
/// shape the shot.
/// </summary>
public class Bow : MonoBehaviour
{
		public ELEMENT_TYPE type;
		/// <summary>
		/// Extra damage of the bow's level, set by BowUpgrade.
		/// </summary>
		[HideInInspector]
		public int damageImprove;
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
		/// <summary>
		/// Changes the passed Damage in place. The level bonus always applies, and explosive
		/// damage gets the bow's explosive bonus too.
		/// </summary>
		public virtual void addDamage (Damage d)
		{
				d.damage += damageImprove;
				if (d.damageType == Damage.DAMAGE_TYPE.EXPLOSIVE) {
						d.damage += bonusBow.bonusExplosiveDamage;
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
						// Sway is two waves per axis, so angleDelay_x1 = 0.3 gives a 6.67 s period. With
						// the default amplitudes x stays within ±1.5 and y within ±0.75.
						float swayX1 = Mathf.Cos (this.angleDelay_x1 * Time.time * Mathf.PI) * this.amplitude_x1;
						float swayX2 = Mathf.Sin (this.angleDelay_x2 * Time.time * Mathf.PI) * this.amplitude_x2;
						float swayY1 = Mathf.Sin (this.angleDelay_y1 * Time.time * Mathf.PI) * this.amplitude_y1;
						float swayY2 = Mathf.Cos (this.angleDelay_y2 * Time.time * Mathf.PI) * this.amplitude_y2;
						Vector2 to = v + new Vector2 (swayX1 + swayX2, swayY1 + swayY2);
						// Moves only a deltaTime-scaled share toward the swayed point. At 60 fps
						// with velocityMove 1 that is about 1.7% per frame. The result has z = 0.
						return Vector2.Lerp (v, to, Time.deltaTime * this.velocityMove);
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
