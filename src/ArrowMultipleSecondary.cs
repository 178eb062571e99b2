/*
 * Controls one secondary arrow in a multiple shot. ThrowAction detaches it, aims it at the
 * character's target point and lowers its vertical shot offset by the parent's multipleOffset.
 * DeactiveArrow hands it back to the parent's pool and parks it, inactive, under the character's
 * arrow holder.
 */
using UnityEngine;

public class ArrowMultipleSecondary : Arrow
{
    [HideInInspector] public ArrowMultiple arrowParent;

    protected override void DeactiveArrow()
    {
        StopAllCoroutines();
        ResetArrow();
        // The parent's multipleArrows pool takes this object back for a later shot, so arrowParent
        // must be set before this runs.
        arrowParent.multipleArrows.Release(this);
        gameObject.transform.parent = LevelSettings.instance.characterController.arrowParent;
        gameObject.SetActive(false);
    }

    public override void ThrowAction()
    {
        Utils.Log("Objetivo: " + LevelSettings.instance.characterController.GetPositionArrow());
        Utils.Log("OffsetThrowArrow: " + arrowParent.multipleOffset);
        // Unparenting lets the freed physics body move in world space instead of following its
        // holder.
        transform.parent = null;
        setOffsetY(LevelSettings.instance.characterController.bowScript.offsetY_general, LevelSettings.instance.characterController.bowScript.offsetY_shot);
        Vector3 dir = (LevelSettings.instance.characterController.GetPositionArrow() - transform.position).normalized;
        body.isKinematic = false;
        trailRenderer.enabled = true;
        body.AddForce(dir * LevelSettings.instance.characterController.GetForceThrowArrow(), ForceMode.Impulse);
        // This scales the offset set just above by one minus multipleOffset, so an offset of 0.2
        // leaves 80% of it.
        offsetY_shot = offsetY_shot * (1 - arrowParent.multipleOffset);
        flying = true;

        soundManager.PlayClip(throwSounds[Random.Range(0, throwSounds.Length)], false);

        arrowUpdateCoroutine = StartCoroutine(ArrowUpdate());
        // DeactiveArrow calls StopAllCoroutines, which also ends this timer and the update loop if
        // it runs first.
        deactiveArrowCoroutine = StartCoroutine(DeactiveArrowDelayed(2.5f));
    }
}
