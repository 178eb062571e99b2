using UnityEngine;

/// <summary>During the action phase the tower hits the nearest enemy in range at its pace, harder while the bracer's tower skill runs; its kills count for the tower quests.</summary>
public class TowerAttack : MonoBehaviour
{
    public Damage damage;
    public float range = 10f;
    public float attackInterval = 1f;

    private float timer;

    void Update()
    {
        if (!LevelSettings.instance.stageInfo.IsAction())
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer < attackInterval)
        {
            return;
        }
        EnemyController target = null;
        float best = range;
        foreach (EnemyController enemy in FindObjectsOfType<EnemyController>())
        {
            float distance = Vector3.Distance(enemy.transform.position, transform.position);
            if (!enemy.IsDead() && distance <= best)
            {
                best = distance;
                target = enemy;
            }
        }
        if (target == null)
        {
            return;
        }
        timer = 0;
        SkillImproveTowerDamage skill = LevelSettings.instance.characterController.bracerScript.GetComponent<SkillImproveTowerDamage>();
        int amount = skill != null && skill.active ? Mathf.RoundToInt(damage.damage * (1f + skill.percentage)) : damage.damage;
        if (target.GetDamage(amount, false, damage.damageType))
        {
            QuestManager.instance.CastDeadTower(GetComponent<Towers>().type);
        }
    }
}
