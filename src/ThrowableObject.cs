using UnityEngine;

/// <summary>
/// An enemy's projectile: it flies at the hero and kills him when it arrives, unless the player
/// taps it first.
/// </summary>
public class ThrowableObject : MonoBehaviour
{
    public int projectile;
    public float speed = 6f;
    public AudioClip breakSound;
    [HideInInspector]
    public string thrower;

    void Update()
    {
        CharacterController character = LevelSettings.instance.characterController;
        if (character.IsDead())
        {
            return;
        }
        Vector3 target = character.transform.position;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if ((transform.position - target).magnitude < 0.01f)
        {
            character.GetDamage(projectile, thrower);
            Destroy(gameObject);
        }
    }

    public void Touched()
    {
        SoundManager.instance.PlayClip(breakSound, false);
        Destroy(gameObject);
    }
}
