/*
 * Once per interval of action-phase time, damages every enemy within radius, and each hit for
 * which GetDamage returns true is reported to QuestManager under this object's StrategicObject
 * type.
 */
using UnityEngine;

/// <summary>Poisons the enemies within its radius at its pace during the action phase.</summary>
public class MushroomLogic : MonoBehaviour
{
    public Damage damage;
    public float radius = 3f;
    public float interval = 1f;

    private float timer;

    void Update()
    {
        if (!LevelSettings.instance.stageInfo.IsAction())
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer < interval)
        {
            return;
        }
        // The excess is dropped: at interval 1, a timer of 1.3 restarts at 0, not 0.3.
        timer = 0;
        foreach (EnemyController enemy in FindObjectsOfType<EnemyController>())
        {
            if (Vector3.Distance(enemy.transform.position, transform.position) <= radius && enemy.GetDamage(damage.damage, false, damage.damageType))
            {
                QuestManager.instance.CastDeadTower(GetComponent<StrategicObject>().type);
            }
        }
    }
}
