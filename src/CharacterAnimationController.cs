/*
 * ChangeState cancels any pending follow-up, then plays the new state's clip on the hero, and on
 * the bow too when the bow has a clip of the same name. Three states queue a follow-up through
 * AfterAnimation, which hands the next state back to CharacterController: DISTENSE leads to READY,
 * SHOT to PUT_DOWN_ARROW and PUT_DOWN_ARROW to IDLE_TENSE.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the hero's and the bow's animation for each state, and moves the shot on when its
/// animation ends: a shot puts down a new arrow, the new arrow brings the bow back up, and a
/// relaxed bow is ready again.
/// </summary>
public class CharacterAnimationController : MonoBehaviour
{
    public CharacterController characterController;
    public Animation characterAnim;
    [HideInInspector]
    public Animation bowAnim;

    public string idleAnim = "Idle";
    public string tenseAnim = "Tense";
    public string idleTenseAnim = "IdleTense";
    public string distenseAnim = "Distense";
    public string shotAnim = "Shot";
    public string reloadAnim = "Reload";
    public string deadAnim = "Dead";
    public string winAnim = "Win";

    private Coroutine nextState;

    public void ChangeState(CHARACTER_STATE state)
    {
        // A new state always cancels the queued follow-up, so a shot interrupted before its clip
        // ends never moves on to PUT_DOWN_ARROW.
        if (nextState != null)
        {
            StopCoroutine(nextState);
            nextState = null;
        }

        switch (state)
        {
            case CHARACTER_STATE.WAIT:
            case CHARACTER_STATE.READY:
                Play(idleAnim);
                break;
            case CHARACTER_STATE.TENSE:
                Play(tenseAnim);
                break;
            case CHARACTER_STATE.IDLE_TENSE:
            case CHARACTER_STATE.TENSING:
            case CHARACTER_STATE.SHOT_PREPARED:
                Play(idleTenseAnim);
                break;
            case CHARACTER_STATE.DISTENSE:
                Play(distenseAnim);
                nextState = StartCoroutine(AfterAnimation(distenseAnim, CHARACTER_STATE.READY));
                break;
            case CHARACTER_STATE.SHOT:
                Play(shotAnim);
                nextState = StartCoroutine(AfterAnimation(shotAnim, CHARACTER_STATE.PUT_DOWN_ARROW));
                break;
            case CHARACTER_STATE.PUT_DOWN_ARROW:
                Play(reloadAnim);
                nextState = StartCoroutine(AfterAnimation(reloadAnim, CHARACTER_STATE.IDLE_TENSE));
                break;
            case CHARACTER_STATE.DEAD:
                Play(deadAnim);
                break;
            case CHARACTER_STATE.WIN:
                Play(winAnim);
                break;
        }
    }

    private void Play(string animationName)
    {
        characterAnim.CrossFade(animationName);
        // bowAnim can be null, and the bow plays only clips it has; a state without a bow clip
        // leaves the bow's animation as it was.
        if (bowAnim != null && bowAnim[animationName] != null)
        {
            bowAnim.CrossFade(animationName);
        }
    }

    private IEnumerator AfterAnimation(string animationName, CHARACTER_STATE state)
    {
        // Waits at least one frame, so the follow-up never fires in the frame the clip was
        // started.
        yield return null;
        while (characterAnim.IsPlaying(animationName))
        {
            yield return null;
        }
        // Cleared before handing on, so that if the handoff leads back into ChangeState here, it
        // does not try to stop this coroutine as it finishes.
        nextState = null;
        characterController.ChangeState(state);
    }
}
