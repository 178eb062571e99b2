/*
 * When executed, this skill shows the character's particles, and after ten seconds End runs,
 * calling base cleanup and turning the particles off.
 */
using System.Collections;
using UnityEngine;

public class SkillImproveTowerDamage : Skill
{
    public float percentage = 0;

    public override void Init()
    {
        base.Init();
    }
    public override void ExecuteSkill()
    {
        base.ExecuteSkill();

        LevelSettings.instance.characterController.ActivateParticles();

        StartCoroutine(WaitForEndSkill());
    }

    public override void End()
    {
        base.End();

        LevelSettings.instance.characterController.DeactivateParticles();
    }
    /// <summary>
    /// The delay is hardcoded at 10 seconds, with no field to adjust it.
    /// </summary>
    private IEnumerator WaitForEndSkill()
    {
        yield return new WaitForSeconds(10);
        End();
    }
}
