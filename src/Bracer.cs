using UnityEngine;

/// <summary>
/// Bracer item. Its skill can be used when reloaded; using it starts the reload again.
/// </summary>
public class Bracer : MonoBehaviour
{
		public ELEMENT_TYPE type;
		public int performanceArmor = 1;
		public bool hasSkill;
		public float reloadTimeSkill;
		private float currentTimeReload;
		private bool reloadingSkill;
		private Skill bracerSkill;

		void Awake ()
		{
				useGUILayout = false;
		}
		// Use this for initialization
		void Start ()
		{
				// Starting at the full reload time makes the skill ready from the start.
				currentTimeReload = reloadTimeSkill;
				bracerSkill = GetComponent<Skill>();
				if (bracerSkill != null) {
						bracerSkill.Init ();
				}
		}

		/// <summary>
		/// The level's power, set by BracerUpgrade.
		/// </summary>
		public void UpdatePower (int power)
		{
				this.performanceArmor = power;
		}

		/// <summary>
		/// Runs the skill when it has one and is reloaded; a use counts for the bracer quests.
		/// </summary>
		public virtual bool ActiveSkills ()
		{
				if (!hasSkill || reloadingSkill) {
						return false;
				}
				reloadingSkill = true;
				currentTimeReload = 0f;

				EffectSkill ();
				QuestManager.instance.CastUseBracer (type);
				return true;
		}

		public void SetImproveByBow (float f)
		{
				// Scales up the elapsed reload time, so the skill is ready sooner, never past the
				// full reload. For example, f = 0.2 with 5 s elapsed gives 6 s.
				this.currentTimeReload = Mathf.Min (this.currentTimeReload * (1f + f), this.reloadTimeSkill);
		}

		public void Update ()
		{
				if (this.reloadingSkill) {
						this.currentTimeReload += Time.deltaTime;
						if (this.currentTimeReload >= this.reloadTimeSkill) {
								// Clamped so the reload fraction never goes above 1.
								this.currentTimeReload = this.reloadTimeSkill;
								this.reloadingSkill = false;
						}
				}
		}

		public float GetPercReloadSkill ()
		{
				// Fraction of the reload done: 0 right after use, 1 when ready.
				return this.currentTimeReload / this.reloadTimeSkill;
		}

		public virtual void EffectSkill ()
		{
				if (this.bracerSkill != null) {
						this.bracerSkill.ExecuteSkill();
				}
		}
}
