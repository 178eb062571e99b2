/*
 * When executed, this skill turns on the character's particles, and after ten seconds it ends
 * itself and turns them off.
 */
using UnityEngine;
using System.Collections;

public class SkillImproveArrowDamage : Skill
{
    public float percentage = 0;

    public override void ExecuteSkill()
    {
        base.ExecuteSkill();

        LevelSettings.instance.characterController.ActivateParticles();

        // The end timer is fixed at 10 seconds, and the percentage field plays no part in it.
        StartCoroutine(WaitForEndSkill());
    }

    public override void End()
    {
        base.End();

        LevelSettings.instance.characterController.DeactivateParticles();
    }

    private IEnumerator WaitForEndSkill()
    {
        yield return new WaitForSeconds(10);
        End();
    }
}
