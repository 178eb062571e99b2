using UnityEngine;
using System.Collections;

/// <summary>
/// Shared base for arrow items. Damage and stamina cost come from ArrowStatsController by type in
/// Start, replacing the inspector values.
/// </summary>
public class Arrow : Item
{
		/// <summary>
		/// The order of these values matters: OnTriggerEnter only replaces the stored hit with a
		/// higher value. SHIELD outranks CRITICAL, and TERRAIN is the lowest real hit.
		/// </summary>
		public enum HIT_TYPE
		{
				NONE = 0,
				TERRAIN= 1,
				HIT_HALF = 2,
				HIT_NORMAL = 3,
				HIT_CRITICAL = 4,
				HIT_SHIELD = 5
		}
		public int soulcost;
		public int staminaCost = 5;
		public float downOffset = 0.01f;

		[SerializeField]
		public Damage damage;
		public float timeToFinalDestroy = 4f;

		private float offsetY_general;
		private float offsetY_shot;
		public ParticleSystem particleStatic;
		public ParticleSystem particleMove;
		public PoolFX.FX_TYPE fxRadiousType = PoolFX.FX_TYPE.NONE;
		public GameObject secundaryArrow;
		public int secundaryTotalArrows = 4;
		public float secundaryDelayArrows = 0.2f;
		public Vector2 secundaryRangeDispersion = new Vector2 (2f, 3f);

		public SoundController soundController;

		private Arrow.HIT_TYPE hitType;
		private bool flying;
		private EnemyIAController enemy;
		private Transform parentHit;
		private Vector3 vectorHit;
		private bool hitEnemy;
		/// <summary>
		/// These statics are shared by every arrow. The first arrow to run Start fills the two
		/// cached lookups, and the counters add up across all arrows until ResetCounters.
		/// </summary>
		private static StaminaLogic staminaLogic = null;
		private static PoolFX poolFX = null;
		private CharacterIAController characterIAController;
		private static float totalThrowArrow = 0;
		private static float totalFailArrow = 0;
		private static float totalHitArrow = 0;
		private float timeCostumUpdate = 0.035f;
		private float currentTimeToFinalDestroy = 0f;
		private bool calledDestroy = false;
		private bool useInCover = false;

		private DesactiveArrow deactivateArrow = null;
		private Rigidbody body;
		private TrailReset trail;
		private System.Collections.Generic.List<EnemyIAController> hittedEnemiesList = new System.Collections.Generic.List<EnemyIAController>();

		public bool IsNormal
		{
				get{ return !IsElectric && !IsFire && !IsIce; }
		}

		public bool IsElectric
		{
				get{ return type == Item.TYPE.ELECTRIC || type == Item.TYPE.ELECTRIC_MULTIPLE || type == Item.TYPE.ELECTRIC_RADIOUS; }
		}

		public bool IsFire
		{
				get{ return type == Item.TYPE.FIRE || type == Item.TYPE.FIRE_MULTIPLE || type == Item.TYPE.FIRE_RADIOUS; }
		}

		public bool IsIce
		{
				get{ return type == Item.TYPE.ICE || type == Item.TYPE.ICE_MULTIPLE || type == Item.TYPE.ICE_RADIOUS; }
		}

		public bool HitSkeletoon
		{
				get{ return (hitType == Arrow.HIT_TYPE.HIT_CRITICAL || hitType == Arrow.HIT_TYPE.HIT_HALF || hitType == Arrow.HIT_TYPE.HIT_NORMAL);}
		}

		void Awake ()
		{
			useGUILayout = false;
			trail = this.GetComponent<TrailReset> ();
		}

		// Use this for initialization
		void Start ()
		{
				damage.damage = ArrowStatsController.Instance.GetDamage (type);
				staminaCost = ArrowStatsController.Instance.GetStaminaCost (type);
				// GameObject.Find runs only for the first arrow; later arrows reuse the cached
				// component.
				if (poolFX == null) {
						poolFX = GameObject.Find ("PoolFX").GetComponent<PoolFX> ();
				}
				if (staminaLogic == null) {
						staminaLogic = GameObject.Find ("Collector").GetComponent<StaminaLogic> ();
				}
				soundController = this.GetComponent<SoundController> ();
				deactivateArrow = this.GetComponent<DesactiveArrow> ();
				StartCoroutine (CostumUpdate ());
		}

		/// <summary>
		/// Runs every frame (yield return null) for the arrow's whole life, not only while flying.
		/// </summary>
		public IEnumerator CostumUpdate ()
		{
				while (true) {
						yield return null;
						if (this.flying == true) {
								updateInfinityFly ();
						}
						updateRotation ();
						updateDirection ();
				}
		}

		public virtual void setOffsetY (float general, float shot)
		{
				this.offsetY_general = general;
				this.offsetY_shot = shot;
		}

		void updateInfinityFly ()
		{
				currentTimeToFinalDestroy += Time.deltaTime;
				// calledDestroy stops an arrow that never hits anything from finishing more than
				// once after timeToFinalDestroy seconds.
				if (calledDestroy == false && currentTimeToFinalDestroy > this.timeToFinalDestroy) {
						FinishArrow (Arrow.HIT_TYPE.NONE);
						calledDestroy = true;
				}
		}

		void updateDirection ()
		{
				// Gravity is off, so this is the only drop. It is added once per frame and not
				// scaled by deltaTime. With both offsets at 0.01, at 60 fps the arrow loses 1.2
				// units/s of upward speed each second.
				if (flying == true && this.body != null) {
						body.AddForce (new Vector3 (0, -offsetY_general - offsetY_shot, 0), ForceMode.VelocityChange);
				}
		}

		void updateRotation ()
		{
				if (flying == true && this.body != null) {
						// Keeps the nose pointing along the current velocity.
						this.transform.LookAt (this.transform.position + body.velocity);
				}
		}

		public virtual bool CanThrowByStamina ()
		{
				// Returns false until some arrow's Start has cached StaminaLogic.
				if (staminaLogic != null) {
						return staminaLogic.CanUse (this.staminaCost);
				}
				return false;
		}

		public void UseInCover ()
		{
				useInCover = true;
		}

		/// <summary>
		/// multiple is true for secondary arrows: they spend no stamina and do not add to
		/// totalThrowArrow.
		/// </summary>
		public virtual void throwAction (GameObject parent, bool multiple = false)
		{
				characterIAController = parent.GetComponent<CharacterIAController> ();
				if (!multiple) {
						staminaLogic.SpendStamina (staminaCost);
				}

				// The Rigidbody is added only at throw time. Before that the arrow has no physics,
				// and updateDirection/updateRotation do nothing.
				body = this.gameObject.AddComponent<Rigidbody> ();
				body.collisionDetectionMode = CollisionDetectionMode.Continuous;
				body.useGravity = false;
				Vector3 point = characterIAController.getDirectionThrowArrow ();
				if (multiple) {
						point.y = point.y + Random.insideUnitSphere.y * 2f;
						point.x = point.x + Random.insideUnitSphere.x * 2f;
				}
				Vector3 normalized = (characterIAController.getDirectionThrowArrow () - this.transform.position).normalized;
				body.AddForce (normalized * characterIAController.getForceThrowArrow (), ForceMode.Impulse);
				// The shot drop shrinks as the controller offset grows. For example, 0.01 with an
				// offset of 0.25 becomes 0.0075.
				offsetY_shot *= (1f - characterIAController.getOffsetThrowArrow ());
				soundController.PlayGroupRandom (0, 1f);
				flying = true;
				if (particleStatic != null) {
						particleStatic.gameObject.SetActive (false);
				}
				if (particleMove != null) {
						particleMove.gameObject.SetActive (true);
				}
				string[] array = type.ToString ().Split (new char[]{ '_' });
				// Only types whose second name token is MULTIPLE spawn extra arrows.
				if (array.Length > 1 && Utils.SafeCompare (array [1], "MULTIPLE")) {
						ThrowMultiple (parent);
				}
				if (!multiple) {
						totalThrowArrow += 1;
				}
				if (trail != null) {
						trail.PlayTrail();
				}
		}

		public void ThrowMultiple (GameObject parent)
		{
				// Each extra arrow waits one more delay step than the last. With 4 arrows and 0.2
				// s the throws happen at 0.2, 0.4, 0.6 and 0.8 s.
				GameObject[] arrowsList = new GameObject[secundaryTotalArrows];
				float delay = secundaryDelayArrows;
				for (int i = 0; i < secundaryTotalArrows; i++) {
						Vector2 circle = Random.insideUnitCircle;
						Vector3 pH = parent.transform.position;
						// Spawn points never go below the parent, rising 0 to 1 unit, and spread
						// sideways by up to the dispersion maximum.
						pH.y += Mathf.Abs (circle.y);
						pH.x += circle.x * (Random.Range (secundaryRangeDispersion.x, secundaryRangeDispersion.y));
						arrowsList [i] = (GameObject)Object.Instantiate (secundaryArrow, pH, this.transform.rotation);
						StartCoroutine (DelayThrowAction (delay, arrowsList [i], parent));
						delay += secundaryDelayArrows;
				}
		}

		IEnumerator DelayThrowAction (float f, GameObject arrowGO, GameObject oParent)
		{
				// The model stays hidden until the delayed throw, so waiting arrows are not seen
				// floating at the spawn point. The prefab must have a "Model" child.
				arrowGO.transform.FindChild ("Model").gameObject.SetActive (false);
				yield return new WaitForSeconds (f);
				arrowGO.transform.FindChild ("Model").gameObject.SetActive (true);
				Arrow delayInstantArrow = arrowGO.GetComponent<Arrow> ();
				delayInstantArrow.setOffsetY (this.offsetY_general, this.offsetY_shot);
				delayInstantArrow.throwAction (oParent, true);
		}

		public bool isFlaying ()
		{
				return this.flying;
		}

		public bool HitEnemy ()
		{
				return this.hitEnemy;
		}

		public void ActiveHitEnemy ()
		{
				this.hitEnemy = true;
		}

		private IEnumerator HitAction ()
		{
				// The 0.1 s wait lets later triggers raise hitType to the best zone touched before
				// damage is applied.
				yield return new WaitForSeconds (0.1f);
				EvaluateHitAction();
				yield return null;
				FinishArrow (hitType);
		}

		private void EvaluateHitAction ()
		{
				// Arrows used in cover deal no damage, but FinishArrow still runs.
				if (useInCover) {
						return;
				}
				if (this.hitType == Arrow.HIT_TYPE.HIT_CRITICAL && this.enemy != null) {
						SkullShotCounter.AddSkullShotInBattle ();
						AchievementController.GetInstance ().CheckAchievements ("ACHIEVEMENTS_NAME_EXPERTMARKSMAN");
						AchievementController.GetInstance ().CheckAchievements ("ACHIEVEMENTS_NAME_BULLSEYE");
						AchievementController.GetInstance ().CheckAchievements ("ACHIEVEMENTS_NAME_ARCHERMASTER");
						PlayCriticalSound ();
						enemy.damageInCritical (damage);
						// The explosion skips the enemy that was hit directly, since it already
						// took zone damage.
						if (damage.radius > 0f) {
								ArrowExplode (enemy.transform);
						}
				} else {
						if (this.hitType == Arrow.HIT_TYPE.HIT_NORMAL && this.enemy != null) {
								PlayImpactSound ();
								enemy.damageInBody (damage);
								if (damage.radius > 0f) {
										ArrowExplode (enemy.transform);
								}
						} else if (this.hitType == Arrow.HIT_TYPE.HIT_HALF && this.enemy != null) {
								PlayImpactSound ();
								enemy.damageInHalf (damage, false);
								if (damage.radius > 0f) {
										ArrowExplode (enemy.transform);
								}
						} else if (this.hitType == Arrow.HIT_TYPE.HIT_SHIELD && this.enemy != null) {
								PlayImpactSound ();
								enemy.damageInHalf (damage.InRadius (), true);
								if (damage.radius > 0f) {
										ArrowExplode (enemy.transform);
								}
						} else if (this.hitType == Arrow.HIT_TYPE.TERRAIN) {
								if (damage.radius > 0f) {
										if (enemy == null) {
												ArrowExplode ();
										} else {
												ArrowExplode (enemy.transform);
										}
								}
						}
						// Every outcome other than a critical, including a miss, breaks the
						// continuous skull-shot streak.
						SkullShotCounter.ResetContinous ();
				}
		}

		public virtual void FinishArrow (Arrow.HIT_TYPE ht)
		{
				// A body-zone hit on a MEDIUM_SAMURAI that is in SPECIAL_MOVE or DEFLECT is
				// handled as a normal hit. This reads the stored hitType, not ht.
				if (HitSkeletoon && enemy.type == EnemyIAController.ENEMY_TYPE.MEDIUM_SAMURAI) {
						if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE
								|| enemy.state == EnemyIAController.ENEMY_STATE.DEFLECT) {
							ht = Arrow.HIT_TYPE.HIT_NORMAL;
						}
				}
				// Removing the body and collider stops further motion and triggers once the arrow
				// is finished.
				Destroy (this.body);
				Destroy (this.GetComponent<Collider> ());
				string[] array = type.ToString ().Split (new char[]{ '_' });
				if (array.Length > 1 && Utils.SafeCompare (array [1], "RADIOUS")) {
						// For enemy hits, the radius effect is placed where the downward ray lands
						// and faces along the surface normal.
						if (ht != Arrow.HIT_TYPE.NONE && ht != Arrow.HIT_TYPE.TERRAIN) {
								RaycastHit raycastHit;
								LayerMask layerMask = 1 << 12;
								Vector3 position = Vector3.zero;
								Vector3 forward = Vector3.zero;
								if (Physics.Raycast (transform.position, Vector3.down, out raycastHit, layerMask)) {
										forward = raycastHit.normal;
										position = raycastHit.point;
								}
								transform.position = position;
								transform.forward = forward;
						}
						poolFX.Play (fxRadiousType, transform.position, true);
				}
				// Hits only count toward accuracy when staminaCost is above zero, and each hit
				// clears the miss streak.
				if (ht == Arrow.HIT_TYPE.HIT_SHIELD) {
						DesactiveArrow ();
						if (this.staminaCost > 0) {
								totalHitArrow += 1;
								totalFailArrow = 0;
						}
				} else if (ht == Arrow.HIT_TYPE.HIT_CRITICAL) {
						if (damage.type != Damage.TYPE.EXPLOSIVE) {
								// Stuck arrows are parented to the struck collider and placed at a
								// random spot up to 0.15 local units from its centre. Explosive
								// damage is not parented.
								transform.parent = this.parentHit;
						}
						Vector2 circle = UnityEngine.Random.insideUnitCircle * 0.15f;
						this.transform.localPosition = new Vector3 (circle.x, circle.y, 0f);
						if (this.staminaCost > 0) {
								totalHitArrow += 1;
								totalFailArrow = 0;
						}
						DestroyArrowEffects ();
				} else if (ht == Arrow.HIT_TYPE.HIT_NORMAL || ht == Arrow.HIT_TYPE.HIT_HALF) {
						DesactiveArrow ();
						if (this.staminaCost > 0) {
								totalHitArrow += 1;
								totalFailArrow = 0;
						}
				} else {
						if (type == Item.TYPE.EXPLOSIVE || type == Item.TYPE.EXPLOSIVE_MULTIPLE || type == Item.TYPE.EXPLOSIVE_RADIOUS) {
								PlayImpactSound ();
						}
						this.transform.position = this.vectorHit;
						if (this.staminaCost > 0) {
								totalFailArrow += 1;
								// Seven misses in a row with stamina-costing arrows triggers the
								// BADPULSE achievement check.
								if (totalFailArrow >= 7) {
										AchievementController.GetInstance ().CheckAchievements ("ACHIEVEMENTS_NAME_BADPULSE");
								}
						}
						DesactiveArrow ();
				}
		}

		public void DestroyArrowEffects ()
		{
				if (GetComponentInChildren<TrailRenderer> ()) {
						GetComponentInChildren<TrailRenderer> ().enabled = false;
				}
				if (transform.GetComponentInChildren<ParticleSystem> ()) {
						transform.GetComponentInChildren<ParticleSystem> ().gameObject.SetActive (false);
				}
		}

		private void PlayImpactSound ()
		{
				if (this.enemy != null) {
						if (this.enemy.costume == EnemyIAController.COSTUME_TYPE.REGULAR) {
								soundController.PlayGroupRandom (1, 1f);
						} else if (this.enemy.costume == EnemyIAController.COSTUME_TYPE.METAL) {
								soundController.PlayGroupRandom (2, 1f);
						}
				} else {
						soundController.PlayGroupRandom (2, 1f);
				}
		}

		public void PlayCriticalSound ()
		{
				soundController.PlayGroupRandom (3, 1f);
		}

		private void DesactiveArrow ()
		{
				if (deactivateArrow != null) {
						deactivateArrow.Desactive ();
						if (this.trail != null) {
								this.trail.StopTrail ();
						}
				}
		}

		//Static
		public static float GetTotalArrowThrowed ()
		{
				return totalThrowArrow;
		}

		/// <summary>
		/// Hit ratio, for example 8 hits over 10 throws gives 0.8. Hits from secondary arrows with
		/// a positive cost are counted but their throws are not, so the value can go above 1.
		/// </summary>
		public static float GetAccuracyArcher ()
		{
				if (totalThrowArrow > 0f) {
						return totalHitArrow / totalThrowArrow;
				} else {
						return 0f;
				}
		}

		public static void ResetCounters ()
		{
				totalHitArrow = 0f;
				totalThrowArrow = 0f;
				totalFailArrow = 0;
		}

		//TRIGGERS
		public virtual void OnTriggerEnter (Collider collider)
		{
				// Only the first trigger starts HitAction. Every branch below sets at least
				// TERRAIN, so it never starts twice.
				if (this.hitType == Arrow.HIT_TYPE.NONE) {
						StartCoroutine (HitAction ());
				}
				if (collider.gameObject.layer == LayerMask.NameToLayer ("HitCritical")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_CRITICAL) {
								this.hitType = Arrow.HIT_TYPE.HIT_CRITICAL;
								// enemy is null when the collider's root has no EnemyIAController.
								this.enemy = collider.transform.root.GetComponent<EnemyIAController> ();
								this.parentHit = collider.transform;
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("HitNormal")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_NORMAL) {
								this.hitType = Arrow.HIT_TYPE.HIT_NORMAL;
								this.enemy = collider.transform.root.GetComponent<EnemyIAController> ();
								this.parentHit = collider.transform;
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("HitHalf")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_HALF) {
								this.hitType = Arrow.HIT_TYPE.HIT_HALF;
								this.enemy = collider.transform.root.GetComponent<EnemyIAController> ();
								this.parentHit = collider.transform;
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("HitShield")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_SHIELD) {
								this.hitType = Arrow.HIT_TYPE.HIT_SHIELD;
								this.enemy = collider.transform.root.GetComponent<EnemyIAController> ();
								this.parentHit = collider.transform;
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("PotionTerrain")) {
						if (this.hitType < Arrow.HIT_TYPE.TERRAIN) {
								this.hitType = Arrow.HIT_TYPE.TERRAIN;
								parentHit = collider.transform;
								vectorHit = transform.position;
						}
				} else {
						if (this.hitType < Arrow.HIT_TYPE.TERRAIN) {
								this.hitType = Arrow.HIT_TYPE.TERRAIN;
								parentHit = collider.transform;
								vectorHit = transform.position;
						}
				}

				// Efecto de HIT
				Transform trasImpacto = transform.FindChild ("Impacto");
				if (trasImpacto != null) {
						
						GameObject goImpacto = trasImpacto.gameObject;
						goImpacto.SetActive (true);
						goImpacto.GetComponent<HitAnimation> ().Init ();
						goImpacto.GetComponent<HitAnimation> ().Play ();
				}
        
				if (this.body != null) {
						this.body.velocity = Vector3.zero;
						body.useGravity = false;
				}
				this.flying = false;
				if (this.particleStatic != null) {
						particleStatic.gameObject.SetActive (false);
				}
				if (this.particleMove != null) {
						particleMove.gameObject.SetActive (false);
				}
				if (this.trail != null) {
						trail.StopTrail();
				}
		}

		public virtual void ArrowExplode (Transform enemyHittedTransform)
		{
				Collider[] overlapSphere = Physics.OverlapSphere (transform.position, damage.radius);
				this.hittedEnemiesList.Clear ();
				// Enemies have several colliders. The list makes each enemy take radius damage
				// only once per explosion.
				foreach (Collider collider in overlapSphere) {
						EnemyIAController ai = collider.transform.root.GetComponent<EnemyIAController> ();
						if (ai != null && !this.hittedEnemiesList.Contains (ai)) {
								this.hittedEnemiesList.Add (ai);
								if (collider.transform.root != enemyHittedTransform) {
										ai.damageEnemy (damage.InRadius ());
								}
						}
				}
		}

		public virtual void ArrowExplode ()
		{
				Collider[] overlapSphere = Physics.OverlapSphere (transform.position, damage.radius);
				this.hittedEnemiesList.Clear ();
				foreach (Collider collider in overlapSphere) {
						EnemyIAController ai = collider.transform.root.GetComponent<EnemyIAController> ();
						if (ai != null && !this.hittedEnemiesList.Contains (ai)) {
								this.hittedEnemiesList.Add (ai);
								ai.damageEnemy (damage.InRadius ());
						}
				}
		}

		public bool HasDependancy (ref Item.TYPE t)
		{
				int num = (int)this.type;
				// Types above 20 have no dependency. Any other type that is not a multiple of 3
				// depends on the type rounded down to one, e.g. 7 depends on 6.
				if (num > 20) {
						return false;
				}
				if (num % 3 > 0) {
						int num2 = Mathf.FloorToInt ((float)num / 3f) * 3;
						t = (Item.TYPE)num2;
						return true;
				}
				return false;
		}
}
