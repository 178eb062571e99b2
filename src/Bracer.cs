using UnityEngine;

public class Bracer : Item
{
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
		}

		public virtual void powerUp (CharacterIAController c)
		{
				c.armor = this.performanceArmor;
		}

		public virtual void powerDown (CharacterIAController c)
		{
				// Clears armour to 0 whatever it was before powerUp.
				c.armor = 0f;
		}

		public virtual void ActiveSkills ()
		{
				reloadingSkill = true;
				currentTimeReload = 0f;

				EffectSkill ();
		}

		public void SetImproveByBow (float f)
		{
				// Scales the elapsed reload time. For example, f = 0.2 with 5 s elapsed leaves 4
				// s.
				this.currentTimeReload = this.currentTimeReload * (1f - f);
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
