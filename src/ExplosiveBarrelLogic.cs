/*
 * Each frame of the action phase it checks for a living enemy within triggerDistance. Once one is
 * found, every enemy within radius takes the damage, each kill is reported to the quests, and the
 * StrategicObject on the same object breaks.
 */
using UnityEngine;

/// <summary>Explodes when an enemy comes near, hurting every enemy within its radius; then it is gone.</summary>
public class ExplosiveBarrelLogic : MonoBehaviour
{
    public Damage damage;
    public float triggerDistance = 1.5f;
    public float radius = 4f;

    void Update()
    {
        if (!LevelSettings.instance.stageInfo.IsAction())
        {
            return;
        }
        EnemyController[] enemies = FindObjectsOfType<EnemyController>();
        if (!System.Array.Exists(enemies, e => !e.IsDead() && Vector3.Distance(e.transform.position, transform.position) <= triggerDistance))
        {
            return;
        }
        foreach (EnemyController enemy in enemies)
        {
            // Dead enemies are not skipped here, but GetDamage answers false for them, so only
            // kills made by this blast reach the quests.
            if (Vector3.Distance(enemy.transform.position, transform.position) <= radius && enemy.GetDamage(damage.damage, false, damage.damageType))
            {
                QuestManager.instance.CastDeadTower(GetComponent<StrategicObject>().type);
            }
        }
        GetComponent<StrategicObject>().Break();
    }
}
