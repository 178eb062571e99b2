/*
 * Plays the assassin enemy's animations for each state given to ChangeState and, for some states,
 * hands control back to the enemy controller once an animation ends. Awake renames the attack
 * animation key to the assigned clip and hooks ThrowAttack onto that clip. ChangeState records the
 * previous state and starts the matching animation. For HIT, DEAD and special moves it then
 * schedules the next state through WaitForAnimationEnd coroutines, which DEAD and EXIT_BARRICADE
 * can cancel.
 */
using UnityEngine;
using SmartLocalization;


public class AsesinoAnimationController : EnemyAnimationController
{
	[Header("Asesino Animations")]
	public AnimationClip ataqueAsesino;

	private string ataqueAsesinoAnim = "Ataque_Galo";
	
	void Awake(){
		base.Awake ();
		
		GetAnimations ();
		
		// The clip calls ThrowAttack 3 s into the assassin attack. The clip may be shared between
		// instances, so the event is added only if no instance has added it yet.
		AnimationEvent attackGalo = new AnimationEvent();
		attackGalo.functionName = "ThrowAttack";
		attackGalo.time = 3.0f;
		
		if (System.Array.Find(enemyAnim [ataqueAsesinoAnim].clip.events, e => e.functionName == attackGalo.functionName) == null)
			enemyAnim [ataqueAsesinoAnim].clip.AddEvent(attackGalo);
	}

	/// <summary>
	/// The attack state is looked up in enemyAnim by the clip's name, so ataqueAsesino must be
	/// assigned; the field's initial string is replaced here before any lookup.
	/// </summary>
	protected void GetAnimations(){
		
		ataqueAsesinoAnim = ataqueAsesino.name;
	}
	
	public override void ChangeState(ENEMY_STATE state){
		
		previousState = currentState;
		
		currentState = state;
		
		switch(state){
			
		case ENEMY_STATE.IDDLE:
			LaunchAnimation(idleAnim, 0.3f, 1f);
			break;
			
		case ENEMY_STATE.STOP:
			LaunchAnimation(idleAnim, 0.3f, 1f);
			// Recursing sets previousState to STOP and currentState to SPECIAL_MOVE.
			ChangeState(ENEMY_STATE.SPECIAL_MOVE);
			break;
			
		case ENEMY_STATE.MOVING:
			LaunchAnimation(walkAnim, 0.3f, 1f);
			break;
			
		case ENEMY_STATE.SPECIAL_MOVE:
			ChooseSpecialMove();
			
			break;
			
		case ENEMY_STATE.THROW:
			LaunchAnimation(idleAnim, 0.3f, 1f);
			enemyController.PrepareToThrowAttack();
			break;
			
		case ENEMY_STATE.THROWING_ATTACK:
			LaunchAnimation(ataqueAsesinoAnim, 0.3f, 1f);
			break;
			
		case ENEMY_STATE.HIT:
			LaunchDamageAnimation();
			
			// Only the first hit of a series remembers the state to return to and schedules the
			// return, so repeated hits start no extra coroutines.
			if(!previousState.Equals(ENEMY_STATE.HIT)){
				previousHitState = previousState;
				StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate(){
					enemyController.ChangeState(previousHitState);
				}));
			}
			
			
			break;
			
		case ENEMY_STATE.STUN:
			LaunchAnimation(stunAnim, 0.3f, 1f);
			
			break;
			
		case ENEMY_STATE.DEAD:
			
			// Cancels returns still pending from hits or special moves before the death callback
			// is scheduled.
			StopAllCoroutines();
			
			LaunchDeadAnimation();
			
			StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate(){
				enemyController.KillEnemy();
			}));
			
			break;
			
		case ENEMY_STATE.IN_BARRICADE:
			LaunchAnimation(idleAnim, 0.3f, 1f);
			break;
			
		case ENEMY_STATE.EXIT_BARRICADE:
			if(previousState.Equals(ENEMY_STATE.ATTACK_BARRICADE)){
				StopAllCoroutines();
			}
			break;
			
		case ENEMY_STATE.ATTACK_BARRICADE:
			Utils.Log ("Animation State ATTACK_BARRICADE");
			LaunchAnimation(attackAnim, 0.3f, 1f);
			break;
		}
	}
	
	/// <summary>
	/// While the player is alive the enemy starts moving after the special animation; while the
	/// player is dead the special move repeats each time it ends.
	/// </summary>
	protected override void ChooseSpecialMove(){
	
		LaunchAnimation(specialAnim, 0.3f, 1f);
		
		if(!LevelSettings.instance.characterController.IsDead()){
			StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate(){
				enemyController.ChangeState(ENEMY_STATE.MOVING);
			}));
		}else{
			StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate(){
				enemyController.ChangeState(ENEMY_STATE.SPECIAL_MOVE);
			}));
		}
	}
}
