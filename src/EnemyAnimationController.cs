/*
 * ChangeState saves the outgoing state in previousState and plays the clip for the new one. States
 * that end on their own start WaitForAnimationEnd, which calls back into EnemyController once the
 * Animation component stops. A hit remembers the state to return to. Death cancels every pending
 * callback before starting its own. ChooseSpecialMove can be overridden to change what follows the
 * special clip.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an enemy's animation for each state and, when a one-shot animation ends, moves the enemy
/// on: a special move walks on, a throw animation throws, a hit returns to what it was doing and
/// a death removes the enemy.
/// </summary>
public class EnemyAnimationController : MonoBehaviour
{
    public Animation enemyAnim;
    public EnemyController enemyController;

    [Header("Animations")]
    public string idleAnim = "Idle";
    public string walkAnim = "Walk";
    public string stunAnim = "Stun";
    public string specialAnim = "Special";
    public string attackAnim = "Attack";
    public string throwAnim = "Throw";
    public string hitAnim = "Hit";
    public string deadAnim = "Dead";

    [HideInInspector]
    public ENEMY_STATE previousState;
    [HideInInspector]
    public ENEMY_STATE currentState;
    [HideInInspector]
    public ENEMY_STATE previousHitState;

    protected void Awake()
    {
        // References left empty fall back to components on the same GameObject.
        if (enemyAnim == null)
        {
            enemyAnim = GetComponent<Animation>();
        }
        if (enemyController == null)
        {
            enemyController = GetComponent<EnemyController>();
        }
    }

    public virtual void ChangeState(ENEMY_STATE state)
    {
        previousState = currentState;
        currentState = state;

        switch (state)
        {
            case ENEMY_STATE.IDDLE:
            case ENEMY_STATE.IN_BARRICADE:
                LaunchAnimation(idleAnim, 0.3f, 1f);
                break;
            case ENEMY_STATE.STOP:
                LaunchAnimation(idleAnim, 0.3f, 1f);
                // The idle cross-fade is replaced at once by the special clip that
                // ChooseSpecialMove starts, so the special clip is the one that plays, and when it
                // ends the enemy walks on.
                ChooseSpecialMove();
                break;
            case ENEMY_STATE.MOVING:
                LaunchAnimation(walkAnim, 0.3f, 1f);
                break;
            case ENEMY_STATE.SPECIAL_MOVE:
                ChooseSpecialMove();
                break;
            case ENEMY_STATE.THROW:
                LaunchAnimation(idleAnim, 0.3f, 1f);
                // This state only idles and leaves the throw to EnemyController; THROWING_ATTACK
                // is the state that plays the throw clip and throws when it ends.
                enemyController.PrepareToThrowAttack();
                break;
            case ENEMY_STATE.THROWING_ATTACK:
                LaunchAnimation(throwAnim, 0.3f, 1f);
                StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate () {
                    enemyController.ThrowAttack();
                }));
                break;
            case ENEMY_STATE.HIT:
                LaunchDamageAnimation();
                // Only the first hit of a run records the state to return to and starts a waiter.
                // For MOVING, HIT, HIT, previousHitState stays MOVING; the second hit only rewinds
                // the clip, the one waiter keeps waiting while it plays, and the enemy then
                // returns to MOVING.
                if (!previousState.Equals(ENEMY_STATE.HIT))
                {
                    previousHitState = previousState;
                    StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate () {
                        enemyController.ChangeState(previousHitState);
                    }));
                }
                break;
            case ENEMY_STATE.STUN:
                LaunchAnimation(stunAnim, 0.3f, 1f);
                break;
            case ENEMY_STATE.DEAD:
                // Stops pending callbacks, such as a hit's return or a throw, so KillEnemy is the
                // last callback this component makes.
                StopAllCoroutines();
                LaunchDeadAnimation();
                StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate () {
                    enemyController.KillEnemy();
                }));
                break;
            case ENEMY_STATE.EXIT_BARRICADE:
                // Waiters are stopped only when leaving straight from ATTACK_BARRICADE; no clip is
                // played for this state.
                if (previousState.Equals(ENEMY_STATE.ATTACK_BARRICADE))
                {
                    StopAllCoroutines();
                }
                break;
            case ENEMY_STATE.ATTACK_BARRICADE:
                LaunchAnimation(attackAnim, 0.3f, 1f);
                break;
        }
    }

    /// <summary>After its special animation the enemy walks on.</summary>
    protected virtual void ChooseSpecialMove()
    {
        LaunchAnimation(specialAnim, 0.3f, 1f);
        StartCoroutine(WaitForAnimationEnd(enemyAnim, delegate () {
            enemyController.ChangeState(ENEMY_STATE.MOVING);
        }));
    }

    public void LaunchAnimation(string animationName, float fadeLength, float speed)
    {
        if (enemyAnim[animationName] != null)
        {
            // The speed is set only when the clip exists; CrossFade is called either way.
            enemyAnim[animationName].speed = speed;
        }
        enemyAnim.CrossFade(animationName, fadeLength);
    }

    public void LaunchDamageAnimation()
    {
        // Rewinding first restarts the hit clip when it is already playing, so each new hit plays
        // from the start.
        enemyAnim.Rewind(hitAnim);
        enemyAnim.Play(hitAnim);
    }

    public void LaunchDeadAnimation()
    {
        enemyAnim.Play(deadAnim);
    }

    /// <summary>Waits until the animation stops playing, then calls back.</summary>
    public IEnumerator WaitForAnimationEnd(Animation animation, Action callback)
    {
        yield return null;
        // Polls isPlaying for the whole component, so the callback waits until no clip at all is
        // playing. The first yield means the callback never runs in the frame the wait starts.
        while (animation.isPlaying)
        {
            yield return null;
        }
        callback();
    }
}
