/*
 * Chooses and plays the Samurai enemy's animation clips from the state held by its
 * EnemyIAController, building on the Legionario Romano animation base. Start gathers the sound,
 * Animation, event, AI and movement components, then registers the attack clip's events; the
 * shared PoolFX lookup is done once for all enemies. onceAnimation handles one-shot reactions
 * (death, hit, critical hit, deflect): each plays a clip through the base launchAnimation
 * coroutine and hands the AI its next state in a callback. changeState maps the pair of last shown
 * state (previousState) and current AI state to a clip. It updates previousState only when it
 * acts, so both methods rely on previousState as the record of what is on screen.
 */
using System;
using UnityEngine;

/// <summary>
/// Overrides initEventAnimation, onceAnimation and changeState of the base class. The fields read
/// here (animationController, enemy, previousState, offsetFrozen, percSpecialAnimation, typeOfDead
/// and others) are inherited; only soundController is declared in this class.
/// </summary>
public class AnimationSamuraiController : AnimationLegionarioRomanoController
{
	private void Awake()
	{
		// With useGUILayout off, Unity skips the GUILayout pass for this behaviour, which holds
		// only while its OnGUI code makes no GUILayout calls.
		base.useGUILayout = false;
	}

	private void Start()
	{
		// poolFX is static, so whichever enemy starts first looks it up and every later enemy
		// reuses it. At that moment an active object named PoolFX carrying a PoolFX component must
		// exist, because GameObject.Find returns null otherwise.
		if (AnimationEnemyController.poolFX == null)
		{
			AnimationEnemyController.poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		this.soundController = base.GetComponent<SoundController>();
		// The Animation and AnimationEventController sit on the child named Model, not on this
		// object. FindChild returns null when that child is missing, and these two lines then
		// throw.
		this.animationController = this.transform.FindChild("Model").GetComponent<Animation>();
		this.animationEventController = this.transform.FindChild("Model").GetComponent<AnimationEventController>();
		this.enemy = base.GetComponent<EnemyIAController>();
		this.moveController = base.GetComponent<MoveEnemyController>();
		// Must run after animationEventController is assigned above, because initEventAnimation
		// registers nothing while that field is null.
		this.initEventAnimation();
	}

	/// <summary>
	/// Registers three events on the Ataque_Samurai clip, passing 0.375, 0.55 and 1.5 to the base
	/// AddAnimationEvent. If the Model child has no AnimationEventController, no events are added
	/// and the attack clip plays without them.
	/// </summary>
	public override void initEventAnimation()
	{
		if (this.animationEventController != null)
		{
			base.AddAnimationEvent("Ataque_Samurai", 0.375f);
			base.AddAnimationEvent("Ataque_Samurai", 0.55f);
			base.AddAnimationEvent("Ataque_Samurai", 1.5f);
		}
	}

	/// <summary>
	/// Plays the one-shot reaction for the enemy's current condition. Death is checked first, so a
	/// dead enemy never gets a hit, critical or deflect clip, even when its state is one of those.
	/// Each branch writes previousState before starting its clip. While the AI stays in HIT,
	/// HIT_CRITICAL or DEFLECT, changeState has no entry for that state and leaves the clip alone
	/// until the callback moves the AI on.
	/// </summary>
	public override void onceAnimation()
	{
		if (this.enemy.IsDead)
		{
			// changeState has no DEAD table, so from here on only this method chooses clips for
			// this enemy.
			this.previousState = EnemyIAController.ENEMY_STATE.DEAD;
			string animation = string.Empty;
			// NORMAL, STUN and POISON share the plain death clip. For example, a poison kill plays
			// Muerte_01_General_Mediano and then, through the callback below, moves the AI to
			// DESTROY.
			if (this.typeOfDead == Damage.TYPE.NORMAL || this.typeOfDead == Damage.TYPE.STUN || this.typeOfDead == Damage.TYPE.POISON)
			{
				animation = "Muerte_01_General_Mediano";
			}
			else if (this.typeOfDead == Damage.TYPE.FIRE)
			{
				animation = "Fatality_Fire_Mediano";
				// The effect coroutine starts before the death clip's coroutine below, so the two
				// run side by side; 3.25f is the argument given to PlayEffectFire, as 1.6f is for
				// PlayEffectElectric.
				base.StartCoroutine(base.PlayEffectFire(3.25f));
			}
			else if (this.typeOfDead == Damage.TYPE.ELECTRIC)
			{
				animation = "Fatality_Electric_Mediano";
				base.StartCoroutine(base.PlayEffectElectric(1.6f));
			}
			else if (this.typeOfDead == Damage.TYPE.ICE)
			{
				animation = "Fatality_Ice_Mediano";
				// Ice skips launchAnimation. The frozen clip is cross-faded directly at
				// offsetFrozen speed and the AI goes to FROZEN_DEAD instead of DESTROY, so nothing
				// in this method schedules DESTROY for an ice kill.
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.FROZEN_DEAD);
			}
			else if (this.typeOfDead == Damage.TYPE.EXPLOSIVE)
			{
				// Spawns the SKULL_EXPLODE_SMALL effect from the shared pool at the enemy's
				// current position, with 2f as the last argument.
				AnimationEnemyController.poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, this.transform.position, 2f);
			}
			// For every type other than ICE, launchAnimation gets a 0.2 fade, and its callback
			// switches the AI to DESTROY.
			if (this.typeOfDead != Damage.TYPE.ICE)
			{
				base.StartCoroutine(base.launchAnimation(animation, delegate
				{
					this.enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY);
				}, 0.2f));
			}
		}
		else if (this.enemy.state == EnemyIAController.ENEMY_STATE.HIT)
		{
			// Coming out of SPECIAL_MOVE, COVER_MOVE, STUN or STOP calls ResetTimeMoving. The
			// HIT_CRITICAL branch below does this only for SPECIAL_MOVE.
			if (this.previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				this.enemy.ResetTimeMoving();
			}
			else if (this.previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE || this.previousState == EnemyIAController.ENEMY_STATE.STUN || this.previousState == EnemyIAController.ENEMY_STATE.STOP)
			{
				this.enemy.ResetTimeMoving();
			}
			this.previousState = EnemyIAController.ENEMY_STATE.HIT;
			string animation = "Danio_01_General_Mediano";
			// A tower hit takes precedence over a shield hit. hitFromTower is cleared, so the next
			// ordinary hit uses the default clip again; hitInShield is not cleared here.
			if (this.hitFromTower)
			{
				animation = "Danio_Torre_General_Mediano";
				this.hitFromTower = false;
			}
			else if (this.hitInShield)
			{
				animation = "Danio_05_Escudo_General_Mediano";
			}
			// Raised for the length of the hit clip and lowered in the callback, just before the
			// AI is sent to GetLastValidState, which receives STOP for both arguments.
			this.waitingReturnAnimation = true;
			base.StartCoroutine(base.launchAnimation(animation, delegate
			{
				this.waitingReturnAnimation = false;
				this.enemy.ChangeStateTo(this.enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
			}, 0.2f));
		}
		else if (this.enemy.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
		{
			if (this.previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				this.enemy.ResetTimeMoving();
			}
			this.previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;
			this.waitingReturnAnimation = true;
			// A critical hit always uses Danio_02_General_Mediano, with no tower or shield
			// variant, and returns to the AI's last valid state the same way as an ordinary hit.
			base.StartCoroutine(base.launchAnimation("Danio_02_General_Mediano", delegate
			{
				this.waitingReturnAnimation = false;
				this.enemy.ChangeStateTo(this.enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
			}, 0.2f));
		}
		else if (this.enemy.state == EnemyIAController.ENEMY_STATE.DEFLECT)
		{
			// A deflect calls PlayGroupRandom with group 3 and 1f, plays the deflect clip with a
			// zero fade and then hands the AI SPECIAL_MOVE. Unlike the hit branches, it does not
			// touch waitingReturnAnimation.
			this.previousState = EnemyIAController.ENEMY_STATE.DEFLECT;
			// Integer Random.Range excludes its upper bound, so roll is 1 to 9.
			int roll = UnityEngine.Random.Range(1, 10);
			this.soundController.PlayGroupRandom(3, 1f);
			string animationInEvent = "Rechazo_03_Samurai";
			if (roll >= 5)
			{
				animationInEvent = "Rechazo_03_Samurai";
			}
			base.StartCoroutine(base.launchAnimation(animationInEvent, delegate
			{
				// The DEFLECT table in changeState answers only SPECIAL_MOVE, with the idle or
				// special roll, so that choice is what follows every deflect.
				this.enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE);
			}, 0f));
		}
	}

	/// <summary>
	/// Chooses the clip for a transition by testing previousState first and the AI's current state
	/// second. Each handled pair sets the clip speed to offsetFrozen, cross-fades over 0.2, and
	/// records currentAnimation and previousState. A pair with no entry changes nothing, so the
	/// same test runs again on the next call with the old previousState. MOVING and STUN are
	/// examples of states that have a table; DEAD and IN_MINI_WALL have none.
	/// </summary>
	public override void changeState()
	{
		// From STOP, only the two moving states are handled, both with the run cycle; any other
		// state leaves the current clip and previousState untouched.
		if (this.previousState == EnemyIAController.ENEMY_STATE.STOP)
		{
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				// The speed is set on the clip before CrossFade, so the clip starts at
				// offsetFrozen rather than at whatever speed it last had.
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
		{
			// From WAIT_FRONT_ENEMY the enemy can resume moving, be stunned or begin its special
			// move.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING || this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				// Every table that handles STUN plays Danio_Stun_SIN_ESCUDO_Mediano.
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				// Iddle_Samurai is the default, and the roll below replaces it with
				// Especial_General_Mediano when it comes in under percSpecialAnimation.
				string animation = "Iddle_Samurai";
				// Integer Random.Range excludes its upper bound, so roll is 0 to 98. For example,
				// with percSpecialAnimation = 30 the special clip plays on 30 of 99 rolls, about
				// 30.3%. A value of 0 never picks it and 99 or more always does.
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < this.percSpecialAnimation)
				{
					animation = "Especial_General_Mediano";
				}
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
		{
			// From MOVING_IN_LINE, an obstacle starts Ataque_Samurai, the clip whose events
			// initEventAnimation registered.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				// setAction receives the inherited action before the attack clip starts; every
				// entry that plays Ataque_Samurai in this method does the same.
				this.setAction(this.action);
				this.animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Ataque_Samurai", 0.2f);
				this.currentAnimation = "Ataque_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				// Going from MOVING_IN_LINE to MOVING only updates previousState, and the clip
				// already playing carries on.
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				// Waiting behind another enemy plays Iddle_01_General_Mediano, not Iddle_Samurai,
				// in every table that handles WAIT_FRONT_ENEMY.
				this.animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				this.currentAnimation = "Iddle_01_General_Mediano";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				this.animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_Samurai", 0.2f);
				this.currentAnimation = "Iddle_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animation = "Iddle_Samurai";
				// Uses the same 0 to 98 roll against percSpecialAnimation as the WAIT_FRONT_ENEMY
				// table; all five SPECIAL_MOVE entries work this way.
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < this.percSpecialAnimation)
				{
					animation = "Especial_General_Mediano";
				}
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.MOVING)
		{
			// MOVING has the largest table, and it is the only table that handles IN_MINI_WALL.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animation = "Iddle_Samurai";
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < this.percSpecialAnimation)
				{
					animation = "Especial_General_Mediano";
				}
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
				this.animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Ataque_Samurai", 0.2f);
				this.currentAnimation = "Ataque_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
			{
				this.setAction(this.action);
				this.animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Ataque_Samurai", 0.2f);
				this.currentAnimation = "Ataque_Samurai";
				// Recorded as DESTROY_OBSTACLE rather than IN_MINI_WALL, so the next call uses the
				// DESTROY_OBSTACLE table, which answers MOVING, MOVING_IN_LINE, RUN and STUN.
				this.previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				// Facing an enemy wall, the samurai idles; the IN_ENEMY_WALL table later answers
				// MOVING, RUN, MOVING_IN_LINE and STUN.
				this.animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_Samurai", 0.2f);
				this.currentAnimation = "Iddle_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				// RUN, MOVING and MOVING_IN_LINE all share Ciclo_Correr_Samurai wherever a table
				// starts a run.
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				this.animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				this.currentAnimation = "Iddle_01_General_Mediano";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				this.animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_Samurai", 0.2f);
				this.currentAnimation = "Iddle_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				// Going from MOVING to MOVING_IN_LINE only updates previousState, so the running
				// clip keeps playing.
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
		{
			// After a special move, the samurai can move, be stunned, attack an obstacle or wait
			// behind another enemy. RUN has no entry in this table, so that transition changes
			// nothing.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
				this.animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Ataque_Samurai", 0.2f);
				this.currentAnimation = "Ataque_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				this.animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				this.currentAnimation = "Iddle_01_General_Mediano";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.DEFLECT)
		{
			// SPECIAL_MOVE is the only state handled after a deflect, which matches the state the
			// deflect callback in onceAnimation sets.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animation = "Iddle_Samurai";
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < this.percSpecialAnimation)
				{
					animation = "Especial_General_Mediano";
				}
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
		{
			// After an obstacle attack, MOVING, MOVING_IN_LINE and RUN all return to the run
			// cycle, and STUN plays the stun clip.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.HIT)
		{
			// HIT and HIT_CRITICAL have identical tables: the run cycle for MOVING, RUN and
			// MOVING_IN_LINE, the special roll, the obstacle attack, the stun clip and the
			// WAIT_FRONT_ENEMY idle.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animation = "Iddle_Samurai";
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < this.percSpecialAnimation)
				{
					animation = "Especial_General_Mediano";
				}
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
				this.animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Ataque_Samurai", 0.2f);
				this.currentAnimation = "Ataque_Samurai";
				// Writing the constant here gives the same value as the current state, because
				// this branch only runs when the state is DESTROY_OBSTACLE.
				this.previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				this.animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				this.currentAnimation = "Iddle_01_General_Mediano";
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
		{
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animation = "Iddle_Samurai";
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < this.percSpecialAnimation)
				{
					animation = "Especial_General_Mediano";
				}
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
				this.animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Ataque_Samurai", 0.2f);
				this.currentAnimation = "Ataque_Samurai";
				this.previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				this.animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				this.currentAnimation = "Iddle_01_General_Mediano";
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
		{
			// IN_ENEMY_WALL and COVER_MOVE share the same table: the run cycle for MOVING, RUN and
			// MOVING_IN_LINE, and the stun clip for STUN.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE)
		{
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animation = "Danio_Stun_SIN_ESCUDO_Mediano";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
		}
		else if (this.previousState == EnemyIAController.ENEMY_STATE.STUN)
		{
			// A stunned enemy can go straight to running, waiting, the special roll, an obstacle
			// attack, or the idle used for enemy walls and cover. RUN is not handled here.
			if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				this.animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				this.currentAnimation = "Iddle_01_General_Mediano";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animation = "Ciclo_Correr_Samurai";
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animation = "Iddle_Samurai";
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < this.percSpecialAnimation)
				{
					animation = "Especial_General_Mediano";
				}
				this.animationController[animation].speed = this.offsetFrozen;
				this.animationController.CrossFade(animation, 0.2f);
				this.currentAnimation = animation;
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
				this.animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Ataque_Samurai", 0.2f);
				this.currentAnimation = "Ataque_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				// Both IN_ENEMY_WALL and COVER_MOVE show Iddle_Samurai here, the same clip the
				// MOVING and MOVING_IN_LINE tables use for them.
				this.animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_Samurai", 0.2f);
				this.currentAnimation = "Iddle_Samurai";
				this.previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				this.animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				this.animationController.CrossFade("Iddle_Samurai", 0.2f);
				this.currentAnimation = "Iddle_Samurai";
				this.previousState = this.enemy.state;
			}
		}
	}

	/// <summary>
	/// Taken from this object in Start and used only by the deflect branch of onceAnimation.
	/// </summary>
	private SoundController soundController;
}
