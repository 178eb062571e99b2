/*
 * A pooled arrow that flies under a per-frame downward velocity change and turns along its path.
 * On its first trigger contact it records the zone it hit, then applies damage and goes back to
 * its pool. ThrowAction starts two coroutines: ArrowUpdate, which steers the flight, and
 * DeactiveArrowDelayed, which acts as a timeout. OnTriggerEnter stops the body and starts
 * HitAction, which waits, calls EvaluateHitAction, then calls FinishArrow. FinishArrow swaps the
 * timeout for a short one, and when it ends DeactiveArrow resets the arrow and releases it to the
 * pool index saved at throw time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shared base for arrows. Thrown from the bow with the bow's force toward the aimed point, it
/// drops by the bow's offsets while it flies; the zone it hits decides its damage.
/// </summary>
public class Arrow : MonoBehaviour, FenvotiaPool.IPooleableObject
{
		/// <summary>
		/// The numeric order works as a rank: OnTriggerEnter replaces hitType only with a higher
		/// value, so HIT_SHIELD (5) outranks HIT_CRITICAL (4) and TERRAIN (1) outranks only NONE.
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

		public enum ARROW_TYPES
		{
				ELEMENTAL,
				RADIUS,
				MULTIPLE
		}

		public ELEMENT_TYPE type;
		public ARROW_TYPES arrowType;
		public float downOffset = 0.01f;

		[SerializeField]
		public Damage damage;
		public float timeToFinalDestroy = 4f;

		/// <summary>
		/// Both are subtracted from the vertical velocity on every frame of flight; with 0.01 and
		/// 0.0075, the arrow loses 0.0175 units/s per frame.
		/// </summary>
		protected float offsetY_general;
		protected float offsetY_shot;
		public ParticleSystem particleStatic;
		public ParticleSystem particleMove;
		public TrailRenderer trailRenderer;
		public AudioClip[] throwSounds;
		public AudioClip impactSound;
		public AudioClip criticalSound;

		protected SoundManager soundManager;
		protected Rigidbody body;
		/// <summary>
		/// Gates the flight steering and OnTriggerEnter; it is set by ThrowAction and cleared on
		/// hit and reset.
		/// </summary>
		protected bool flying;
		protected Coroutine arrowUpdateCoroutine;
		protected Coroutine deactiveArrowCoroutine;

		private Arrow.HIT_TYPE hitType;
		private EnemyController enemy;
		private Vector3 vectorHit;
		/// <summary>
		/// Saved from character.arrowIndex at throw time, so DeactiveArrow releases the arrow to
		/// the pool it came from even if the character's index has changed since.
		/// </summary>
		private int poolIndex;
		/// <summary>
		/// Reused by ExplodeArrow so that an enemy with several colliders in the sphere is counted
		/// once.
		/// </summary>
		private System.Collections.Generic.List<EnemyController> hittedEnemiesList = new System.Collections.Generic.List<EnemyController> ();

		public bool HitSkeletoon
		{
				// True for body zones only; shield, terrain and NONE give false.
				get{ return (hitType == Arrow.HIT_TYPE.HIT_CRITICAL || hitType == Arrow.HIT_TYPE.HIT_HALF || hitType == Arrow.HIT_TYPE.HIT_NORMAL);}
		}

		void Awake ()
		{
			// Turns off Unity's OnGUI layout pass for this component.
			useGUILayout = false;
			body = GetComponent<Rigidbody> ();
			soundManager = SoundManager.instance;
		}

		public FenvotiaPool.IPooleableObject Generate ()
		{
				// The pool's factory: clones this arrow under the same parent and returns it
				// inactive, waiting to be handed out.
				GameObject copy = Instantiate (gameObject, transform.parent);
				copy.SetActive (false);
				return copy.GetComponent<Arrow> ();
		}

		public void DestroyObject ()
		{
				Destroy (gameObject);
		}

		/// <summary>
		/// Runs every frame (yield return null) while the arrow is out of the quiver.
		/// </summary>
		public IEnumerator ArrowUpdate ()
		{
				// The loop never ends by itself; StopAllCoroutines in DeactiveArrow ends it.
				// Yielding first means steering starts on the frame after the throw impulse.
				while (true) {
						yield return null;
						updateRotation ();
						updateDirection ();
				}
		}

		public virtual void setOffsetY (float general, float shot)
		{
				this.offsetY_general = general;
				this.offsetY_shot = shot;
		}

		void updateDirection ()
		{
				if (flying == true && this.body != null) {
						// VelocityChange ignores mass. Because this runs once per rendered frame,
						// the speed lost each second grows with frame rate: at 60 fps and 0.0175
						// per frame it is 1.05 units/s.
						body.AddForce (new Vector3 (0, -offsetY_general - offsetY_shot, 0), ForceMode.VelocityChange);
				}
		}

		void updateRotation ()
		{
				if (flying == true && this.body != null) {
						// Points the forward axis along the velocity, so the arrow tilts down as
						// it drops.
						this.transform.LookAt (this.transform.position + body.velocity);
				}
		}

		public bool IsFlying ()
		{
				return this.flying;
		}

		/// <summary>
		/// Leaves the bow toward the aimed point with the bow's force. The drawn share of the bow
		/// shrinks the shot drop: 0.01 with an offset of 0.25 becomes 0.0075.
		/// </summary>
		public virtual void ThrowAction ()
		{
				CharacterController character = LevelSettings.instance.characterController;
				poolIndex = character.arrowIndex;
				// Detaches from the bow so the arrow moves in world space.
				transform.parent = null;
				setOffsetY (character.bowScript.offsetY_general, character.bowScript.offsetY_shot);
				Vector3 normalized = (character.GetPositionArrow () - this.transform.position).normalized;
				// Becomes a dynamic body without Unity gravity; all drop comes from
				// updateDirection.
				body.isKinematic = false;
				body.useGravity = false;
				trailRenderer.enabled = true;
				// As an impulse, the start speed equals the bow's force divided by the body's
				// mass.
				body.AddForce (normalized * character.GetForceThrowArrow (), ForceMode.Impulse);
				offsetY_shot *= (1f - character.GetOffsetThrowArrow ());
				flying = true;
				if (particleStatic != null) {
						particleStatic.gameObject.SetActive (false);
				}
				if (particleMove != null) {
						particleMove.gameObject.SetActive (true);
				}
				// Random.Range with ints excludes its maximum, so any clip can be chosen. An empty
				// throwSounds array makes the index 0 invalid.
				soundManager.PlayClip (throwSounds [Random.Range (0, throwSounds.Length)], false);
				arrowUpdateCoroutine = StartCoroutine (ArrowUpdate ());
				// An arrow that hits nothing goes back to its pool after timeToFinalDestroy seconds.
				deactiveArrowCoroutine = StartCoroutine (DeactiveArrowDelayed (timeToFinalDestroy));
		}

		public IEnumerator DeactiveArrowDelayed (float time)
		{
				yield return new WaitForSeconds (time);
				DeactiveArrow ();
		}

		private IEnumerator HitAction ()
		{
				// Damage lands 0.1 s after contact rather than in the trigger callback.
				yield return new WaitForSeconds (0.1f);
				EvaluateHitAction();
				yield return null;
				// Runs one frame after the damage. It also runs when no enemy was found, so
				// terrain hits still end and return to the pool.
				FinishArrow (hitType);
		}

		/// <summary>
		/// The arrow's damage with the bow's bonus, raised while the bracer's arrow skill runs; a
		/// skull shot doubles it, a limb halves it and a shield quarters it.
		/// </summary>
		private void EvaluateHitAction ()
		{
				// Terrain hits, and zones with no EnemyController above them, apply no damage and
				// count no hits.
				if (this.enemy == null) {
						return;
				}
				CharacterController character = LevelSettings.instance.characterController;
				// Integer math: with 12 points, a skull shot gives 24, a limb gives 6, and a
				// shield gives 3. With 10, the shield's 10/4 truncates to 2.
				int amount = DamageAmount ();
				bool critical = this.hitType == Arrow.HIT_TYPE.HIT_CRITICAL;
				if (critical) {
						amount *= 2;
						PlayCriticalSound ();
						PersistentDataObject.instance.SetInt (INT_PARAMS.missionSkullshots, ++character.skullshots);
						PersistentDataObject.instance.SetInt (INT_PARAMS.missionWaveSkullshots, ++character.waveSkullshots);
						// Skull shots fill the skull chest while it is unlocked.
						if (SkullsChestManager.instance.isActive) {
								SkullsChestManager.instance.AddSkulls (1);
						}
						LevelSettings.instance.messageManager.ShowMessage (MESSAGE_TYPE.SKULLSHOT, null, vectorHit);
				} else if (this.hitType == Arrow.HIT_TYPE.HIT_HALF) {
						PlayImpactSound ();
						amount /= 2;
				} else if (this.hitType == Arrow.HIT_TYPE.HIT_SHIELD) {
						PlayImpactSound ();
						amount /= 4;
				} else {
						PlayImpactSound ();
				}
				PersistentDataObject.instance.SetInt (INT_PARAMS.missionHits, ++character.hits);
				PersistentDataObject.instance.SetInt (INT_PARAMS.missionWaveHits, ++character.waveHits);
				HitEnemy (this.enemy, amount, critical);
		}

		int DamageAmount ()
		{
				// A new Damage is built, so the bow bonus added by addDamage goes to the new
				// object and not to this arrow's own damage field.
				Damage d = new Damage { damage = damage.damage, damageType = damage.damageType };
				LevelSettings.instance.characterController.bowScript.addDamage (d);
				SkillImproveArrowDamage skill = LevelSettings.instance.characterController.bracerScript.GetComponent<SkillImproveArrowDamage> ();
				// With 12 points and percentage 0.25, this gives 15. The result is rounded to the
				// nearest int.
				return skill != null && skill.active ? Mathf.RoundToInt (d.damage * (1f + skill.percentage)) : d.damage;
		}

		/// <summary>A kill counts for the arrow and bow quests.</summary>
		void HitEnemy (EnemyController target, int amount, bool critical)
		{
				// Quest counters advance only when GetDamage returns true.
				if (target.GetDamage (amount, critical, damage.damageType)) {
						QuestManager.instance.CastDeadArrow (type);
						QuestManager.instance.CastDeadBow (LevelSettings.instance.characterController.bowScript.type);
				}
		}

		/// <summary>
		/// A hit arrow stays where it struck for a moment, then goes back to its pool.
		/// </summary>
		public virtual void FinishArrow (Arrow.HIT_TYPE ht)
		{
				// A skull shot hides the trail and flight particles. NONE and terrain hits snap
				// the arrow to the saved hit point.
				if (ht == Arrow.HIT_TYPE.HIT_CRITICAL) {
						DestroyArrowEffects ();
				} else if (ht == Arrow.HIT_TYPE.NONE || ht == Arrow.HIT_TYPE.TERRAIN) {
						this.transform.position = this.vectorHit;
				}
				// Stops the throw-time timeout so that only the 0.5 s deactivation fires.
				if (deactiveArrowCoroutine != null) {
						StopCoroutine (deactiveArrowCoroutine);
				}
				deactiveArrowCoroutine = StartCoroutine (DeactiveArrowDelayed (0.5f));
		}

		public void DestroyArrowEffects ()
		{
				if (trailRenderer != null) {
						trailRenderer.enabled = false;
				}
				if (particleMove != null) {
						particleMove.gameObject.SetActive (false);
				}
		}

		private void PlayImpactSound ()
		{
				soundManager.PlayClip (impactSound, false);
		}

		public void PlayCriticalSound ()
		{
				soundManager.PlayClip (criticalSound, false);
		}

		/// <summary>
		/// Back to the pool it was taken from, ready to be put on the bow again.
		/// </summary>
		protected virtual void DeactiveArrow ()
		{
				// Ends ArrowUpdate and any pending timeout, so an arrow already back in the pool
				// is not deactivated again.
				StopAllCoroutines ();
				ResetArrow ();
				CharacterController character = LevelSettings.instance.characterController;
				character.arrowPools [poolIndex].Release (this);
				gameObject.transform.parent = character.arrowParent;
				gameObject.SetActive (false);
		}

		public void ResetArrow ()
		{
				flying = false;
				hitType = Arrow.HIT_TYPE.NONE;
				enemy = null;
				// Velocity is cleared before the body turns kinematic again, ready for the next
				// throw.
				body.velocity = Vector3.zero;
				body.isKinematic = true;
				// Restores the collider that OnTriggerEnter disabled on hit.
				GetComponent<Collider> ().enabled = true;
				trailRenderer.enabled = false;
				if (particleStatic != null) {
						particleStatic.gameObject.SetActive (true);
				}
				if (particleMove != null) {
						particleMove.gameObject.SetActive (false);
				}
		}

		//TRIGGERS
		protected virtual void OnTriggerEnter (Collider collider)
		{
				// Arrows on the bow, or arrows that have already hit, ignore triggers.
				if (!flying) {
						return;
				}
				// Only the first contact starts HitAction; the zone set below is the one HitAction
				// reads.
				if (this.hitType == Arrow.HIT_TYPE.NONE) {
						StartCoroutine (HitAction ());
				}
				if (collider.gameObject.layer == LayerMask.NameToLayer ("HitCritical")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_CRITICAL) {
								this.hitType = Arrow.HIT_TYPE.HIT_CRITICAL;
								// enemy is null when no EnemyController holds the collider.
								this.enemy = collider.GetComponentInParent<EnemyController> ();
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("HitNormal")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_NORMAL) {
								this.hitType = Arrow.HIT_TYPE.HIT_NORMAL;
								this.enemy = collider.GetComponentInParent<EnemyController> ();
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("HitHalf")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_HALF) {
								this.hitType = Arrow.HIT_TYPE.HIT_HALF;
								this.enemy = collider.GetComponentInParent<EnemyController> ();
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("HitShield")) {
						if (this.hitType < Arrow.HIT_TYPE.HIT_SHIELD) {
								this.hitType = Arrow.HIT_TYPE.HIT_SHIELD;
								this.enemy = collider.GetComponentInParent<EnemyController> ();
								this.vectorHit = transform.position;
						}
				} else if (collider.gameObject.layer == LayerMask.NameToLayer ("PotionTerrain")) {
						if (this.hitType < Arrow.HIT_TYPE.TERRAIN) {
								this.hitType = Arrow.HIT_TYPE.TERRAIN;
								vectorHit = transform.position;
						}
				} else {
						if (this.hitType < Arrow.HIT_TYPE.TERRAIN) {
								this.hitType = Arrow.HIT_TYPE.TERRAIN;
								vectorHit = transform.position;
						}
				}

				// Efecto de HIT
				Transform trasImpacto = transform.FindChild ("Impacto");
				// An optional "Impacto" child plays the hit flipbook. HitAnimation.Play detaches
				// that child's own first child.
				if (trasImpacto != null) {
						
						GameObject goImpacto = trasImpacto.gameObject;
						goImpacto.SetActive (true);
						goImpacto.GetComponent<HitAnimation> ().Init ();
						goImpacto.GetComponent<HitAnimation> ().Play ();
				}
        
				// Stops the body so the arrow stays where it struck.
				if (this.body != null) {
						this.body.velocity = Vector3.zero;
						this.body.isKinematic = true;
				}
				this.flying = false;
				// Together with flying = false, this ends trigger handling until ResetArrow turns
				// the collider back on.
				GetComponent<Collider> ().enabled = false;
				if (this.particleStatic != null) {
						particleStatic.gameObject.SetActive (false);
				}
				if (this.particleMove != null) {
						particleMove.gameObject.SetActive (false);
				}
		}

		/// <summary>
		/// Hurts every enemy within the radius once. The enemy hit directly is skipped, since it
		/// already took the hit's damage.
		/// </summary>
		public void ExplodeArrow (float radius)
		{
				// Each enemy in the sphere gets a fresh DamageAmount, with no zone multiplier and
				// never counted as critical.
				Collider[] overlapSphere = Physics.OverlapSphere (transform.position, radius);
				this.hittedEnemiesList.Clear ();
				foreach (Collider collider in overlapSphere) {
						EnemyController ai = collider.GetComponentInParent<EnemyController> ();
						if (ai != null && !this.hittedEnemiesList.Contains (ai)) {
								this.hittedEnemiesList.Add (ai);
								if (ai != this.enemy) {
										HitEnemy (ai, DamageAmount (), false);
								}
						}
				}
		}
}
