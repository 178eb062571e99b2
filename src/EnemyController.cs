using System.Collections;
using UnityEngine;

/// <summary>
/// An enemy: it walks toward the hero, stops once on its way for its special move (when it has
/// one), attacks a barricade in its way until it breaks, and at its throwing distance keeps
/// throwing its projectile at the hero. It is hit, stunned and killed by the damage it takes.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public enum ENEMY_LEVEL { LVL1, LVL2, LVL3 }

    public ELEMENT_TYPE type;
    public ENEMY_LEVEL level;
    public EnemyAnimationController animationController;

    [Header("Stats")]
    /// <summary>Health at LVL1; each level above adds as much again.</summary>
    public int health = 100;
    public float speed = 1.5f;
    public int ectoplasm = 10;
    public int barricadeDamage = 20;
    public float barricadeAttackInterval = 1f;
    public float stunTime = 2f;

    [Header("Path")]
    /// <summary>Distance to the hero where it stops for its special move; 0 for none.</summary>
    public float stopDistance;
    /// <summary>Distance to the hero where it stops and throws.</summary>
    public float throwDistance = 8f;
    public float prepareThrowTime = 1f;
    public ThrowableObject projectile;
    public Transform throwPoint;

    [HideInInspector]
    public ENEMY_STATE state;

    private int currentHealth;
    private bool dead;
    private bool specialMoveDone;
    private BarricadeLogic barricade;
    private float attackTimer;

    void Awake()
    {
        currentHealth = health;
    }

    void OnEnable()
    {
        CharacterController.OnCharacterDead += OnCharacterDead;
    }

    void OnDisable()
    {
        CharacterController.OnCharacterDead -= OnCharacterDead;
    }

    void Start()
    {
        ChangeState(ENEMY_STATE.MOVING);
    }

    public void SetLevel(ENEMY_LEVEL enemyLevel)
    {
        level = enemyLevel;
        currentHealth = health * (1 + (int)level);
    }

    public bool IsDead()
    {
        return dead;
    }

    public int GetHealth()
    {
        return currentHealth;
    }

    void Update()
    {
        if (dead)
        {
            return;
        }
        switch (state)
        {
            case ENEMY_STATE.MOVING:
                if (barricade != null)
                {
                    ChangeState(ENEMY_STATE.IN_BARRICADE);
                    ChangeState(ENEMY_STATE.ATTACK_BARRICADE);
                    break;
                }
                transform.position += Vector3.back * speed * Time.deltaTime;
                float distance = transform.position.z - LevelSettings.instance.characterController.transform.position.z;
                if (distance <= throwDistance)
                {
                    ChangeState(ENEMY_STATE.THROW);
                }
                else if (!specialMoveDone && distance <= stopDistance)
                {
                    specialMoveDone = true;
                    ChangeState(ENEMY_STATE.STOP);
                }
                break;
            case ENEMY_STATE.ATTACK_BARRICADE:
                attackTimer += Time.deltaTime;
                if (attackTimer >= barricadeAttackInterval)
                {
                    attackTimer = 0;
                    if (barricade == null || barricade.GetDamage(barricadeDamage))
                    {
                        barricade = null;
                        ChangeState(ENEMY_STATE.EXIT_BARRICADE);
                        ChangeState(ENEMY_STATE.MOVING);
                    }
                }
                break;
        }
    }

    /// <summary>A barricade it walks into stops it.</summary>
    void OnTriggerEnter(Collider other)
    {
        BarricadeLogic b = other.GetComponentInParent<BarricadeLogic>();
        if (b != null && !dead)
        {
            barricade = b;
        }
    }

    public void ChangeState(ENEMY_STATE newState)
    {
        if (dead && newState != ENEMY_STATE.DEAD)
        {
            return;
        }
        state = newState;
        animationController.ChangeState(newState);
    }

    public void PrepareToThrowAttack()
    {
        StartCoroutine(PrepareThrow());
    }

    IEnumerator PrepareThrow()
    {
        yield return new WaitForSeconds(prepareThrowTime);
        if (state == ENEMY_STATE.THROW)
        {
            ChangeState(ENEMY_STATE.THROWING_ATTACK);
        }
    }

    /// <summary>Throws the projectile at the hero, then gets ready to throw again.</summary>
    public void ThrowAttack()
    {
        if (dead || state != ENEMY_STATE.THROWING_ATTACK || LevelSettings.instance.characterController.IsDead())
        {
            return;
        }
        ThrowableObject thrown = Instantiate(projectile, throwPoint.position, Quaternion.identity);
        thrown.thrower = type.ToString();
        ChangeState(ENEMY_STATE.THROW);
    }

    /// <summary>
    /// Takes the damage and shows it; answers whether this killed it. Stun damage stuns it for a
    /// while, any other damage that does not kill plays its hit.
    /// </summary>
    public bool GetDamage(int amount, bool critical = false, Damage.DAMAGE_TYPE damageType = Damage.DAMAGE_TYPE.NORMAL)
    {
        if (dead)
        {
            return false;
        }
        currentHealth -= amount;
        LevelSettings.instance.messageManager.ShowMessage(MESSAGE_TYPE.DAMAGE, null, transform.position + Vector3.up * 2f, amount, critical);
        if (currentHealth <= 0)
        {
            dead = true;
            StopAllCoroutines();
            ChangeState(ENEMY_STATE.DEAD);
            return true;
        }
        if (damageType == Damage.DAMAGE_TYPE.STUN)
        {
            StartCoroutine(Stun());
        }
        else if (state != ENEMY_STATE.STUN)
        {
            ChangeState(ENEMY_STATE.HIT);
        }
        return false;
    }

    IEnumerator Stun()
    {
        ENEMY_STATE before = state == ENEMY_STATE.STUN ? ENEMY_STATE.MOVING : state;
        ChangeState(ENEMY_STATE.STUN);
        yield return new WaitForSeconds(stunTime);
        ChangeState(before);
    }

    /// <summary>Called when the death animation ends: the enemy leaves the battle.</summary>
    public void KillEnemy()
    {
        LevelSettings.instance.stageInfo.EnemyKilled(this);
        Destroy(gameObject);
    }

    /// <summary>Once the hero is dead the enemies stop where they are.</summary>
    void OnCharacterDead()
    {
        if (!dead)
        {
            StopAllCoroutines();
            ChangeState(ENEMY_STATE.IDDLE);
        }
    }
}
