using UnityEngine;

/// <summary>A bracer's skill: it runs from ExecuteSkill until End.</summary>
public class Skill : MonoBehaviour
{
    [HideInInspector]
    public bool active;

    public virtual void Init()
    {
        active = false;
    }

    public virtual void ExecuteSkill()
    {
        active = true;
    }

    public virtual void End()
    {
        active = false;
    }
}
