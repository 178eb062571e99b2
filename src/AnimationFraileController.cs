/*
 * Drives the animations of an enemy whose AI component is a FraileIAController, mapping AI states
 * to looping clips and to one-shot hit and death clips. Start caches the sound, animation, event,
 * AI and movement components and then registers the clip events. changeState compares the state
 * recorded in previousState with enemy.state and crossfades the matching clip. onceAnimation plays
 * the death and hit clips and leaves the follow-up state change to launchAnimation callbacks.
 * Before the magic clip, setAction receives HealthEffect, which heals other enemies found in a
 * sphere around this one. previousState links the two methods: onceAnimation writes DEAD, HIT or
 * HIT_CRITICAL into it, and changeState uses it to choose its outer branch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Supplies the clip names, event times and state table for this enemy type. The fields enemy,
/// poolFX, previousState, currentAnimation, animationController and offsetFrozen are inherited from
/// AnimationEnemyController.
/// </summary>
public class AnimationFraileController : AnimationEnemyController
{

    /// <summary>
    /// Heals each other enemy root within radiousHealtRestore of this one by a third of
    /// percHealthRestore, counts the call for the heal sound and plays the healing effect. Example:
    /// with percHealthRestore 30, each neighbour gets RestoreHealt(10) per call. Magia_Fraile has
    /// three events registered in initEventAnimation, so three calls would add up to 30.
    /// </summary>
    public virtual void HealthEffect()
    {
        // The sphere is centred on this transform. The cast assumes the AI component is a
        // FraileIAController; any other EnemyIAController type throws InvalidCastException here.
        Collider[] colliders = Physics.OverlapSphere(transform.position, ((FraileIAController)enemy).radiousHealtRestore);

        // Holds every enemy already handled in this call, so each enemy is healed at most once per
        // call.
        List<EnemyIAController> excludeEnemyList = new List<EnemyIAController>();

        // Seeding the list with this enemy keeps the caster from healing itself, even though its
        // own colliders fall inside the sphere.
        excludeEnemyList.Add( enemy );

        foreach (Collider collider in colliders)
        {
            // The lookup goes through the collider's root, so colliders on child objects count for
            // the enemy that owns them.
            EnemyIAController enemyTarget = collider.transform.root.GetComponent<EnemyIAController>();

            // Roots with any other tag are skipped. An enemy with several colliders in range
            // passes this test only for its first collider, because it is added to the list below.
            if (Utils.SafeCompare(collider.transform.root.tag, "enemy") && !excludeEnemyList.Contains( enemyTarget ))
            {
                excludeEnemyList.Add( enemyTarget );

                // Each healed enemy gets a third of percHealthRestore on each call.
                enemyTarget.RestoreHealt( ((FraileIAController)enemy).percHealthRestore / 3.0f );
            }
        }

        // The counter makes the heal sound play on every second call: the first call raises it to
        // 1, the second to 2, which triggers Play(3, 0) and resets it to 0.
        healthCounter++;

        if (healthCounter >= 2)
        {
            soundController.Play( 3, 0 );
            healthCounter = 0;
        }

        // Unlike the sound, the pooled effect plays on every call. Its type is read from the
        // FraileIAController.
        poolFX.Play( ((FraileIAController)enemy).healthFX, transform.position, true );
    }

    void  Awake ()
    {
        // Stops Unity from running its automatic GUILayout pass for this behaviour.
        useGUILayout = false;
    }

    // Use this for initialization
    void Start()
    {
        // An already assigned poolFX is kept. Only a null field falls back to the scene object
        // named PoolFX; if no such object exists, GameObject.Find returns null and GetComponent
        // throws NullReferenceException.
        if( poolFX == null )
        {
            poolFX = GameObject.Find( "PoolFX" ).GetComponent<PoolFX>(); 
        }
        
        // Cached here and read only by HealthEffect.
        soundController = GetComponent<SoundController>();

        // The clips and the animation event component live on the child named Model, not on this
        // object, and both lookups assume that child exists.
        animationController = transform.FindChild("Model").GetComponent<Animation>();
        animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();

        // enemy is read by every other method in this class. HealthEffect also casts it to
        // FraileIAController.
        enemy = GetComponent<EnemyIAController>();

        moveController = GetComponent<MoveEnemyController>();

        // Must run after animationEventController is assigned two steps above, because
        // initEventAnimation checks that field and would otherwise register nothing.
        initEventAnimation();
    }

    /// <summary>
    /// Registers five events: three on Magia_Fraile at 2.5, 3.5 and 4.5, and two on Ataque_Fraile
    /// at 1.0 and 2.25. If Model has no AnimationEventController, no event is registered.
    /// </summary>
    public override void initEventAnimation()
    {
        if (animationEventController != null)
        {
            AddAnimationEvent( "Magia_Fraile", 2.5f );
            AddAnimationEvent( "Magia_Fraile", 3.5f );
            AddAnimationEvent( "Magia_Fraile", 4.5f );

            AddAnimationEvent( "Ataque_Fraile", 1.0f );
            AddAnimationEvent( "Ataque_Fraile", 2.25f );
        }
    }

    /// <summary>
    /// Plays the one-shot clips that interrupt changeState's loops: the death clip when
    /// enemy.IsDead, and otherwise the hit clips for HIT and HIT_CRITICAL. In any other living
    /// state it does nothing.
    /// </summary>
    public override void onceAnimation()
    {
        if (enemy.IsDead)
        {
            // Recording DEAD means no outer branch in changeState matches afterwards, so no
            // looping clip can replace the death clip.
            previousState = EnemyIAController.ENEMY_STATE.DEAD;
            // The name stays empty for EXPLOSIVE and for any death type not listed below, and in
            // those cases the empty name is still passed to launchAnimation.
            string animation = string.Empty;
        
            // NORMAL, STUN and POISON deaths share the plain death clip and start no extra effect.
            if(typeOfDead == Damage.TYPE.NORMAL || typeOfDead == Damage.TYPE.STUN || typeOfDead == Damage.TYPE.POISON)
            {
                animation = "Muerte_Fraile";
            }
            else if(typeOfDead == Damage.TYPE.FIRE)
            {
                animation = "Fatality_Fire_Fraile";

                // PlayEffectFire runs as a coroutine next to the clip with the value 2.75. The
                // electric branch does the same with PlayEffectElectric and 1.6.
                StartCoroutine( PlayEffectFire( 2.75f ) );
            }
            else if( typeOfDead == Damage.TYPE.ELECTRIC )
            {
                animation = "Fatality_Electric_Fraile";

                StartCoroutine( PlayEffectElectric( 1.6f ) );
            }
            else if( typeOfDead == Damage.TYPE.ICE )
            {
                // ICE is the only death branch that plays its clip directly. It sets the speed,
                // crossfades and records currentAnimation here, then moves the enemy to
                // FROZEN_DEAD instead of DESTROY, because the launchAnimation call below is
                // skipped for ICE.
                animation = "Fatality_Ice_Fraile";

                animationController[ animation ].speed = offsetFrozen;

                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;

                enemy.ChangeStateTo( EnemyIAController.ENEMY_STATE.FROZEN_DEAD );
            }
            else if( typeOfDead == Damage.TYPE.EXPLOSIVE )
            {
                // An EXPLOSIVE death plays the pooled SKULL_EXPLODE_SMALL effect and leaves the
                // animation name empty.
                poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, transform.position, 2);
            }

            // Every death type except ICE ends in launchAnimation, whose callback moves the enemy
            // to DESTROY.
            if( typeOfDead != Damage.TYPE.ICE )
            {
                StartCoroutine( launchAnimation( animation, ()=>{ enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY); }, 0.2f ) );
            }
        }
        else
        {
            // A HIT that interrupts SPECIAL_MOVE, COVER_MOVE, STUN or STOP resets the enemy's
            // moving time. A hit that interrupts MOVING, RUN or any other state leaves it
            // unchanged.
            if (enemy.state == EnemyIAController.ENEMY_STATE.HIT)
            {
                if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    enemy.ResetTimeMoving();
                }
                else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE || previousState == EnemyIAController.ENEMY_STATE.STUN || previousState == EnemyIAController.ENEMY_STATE.STOP)
                {
                    enemy.ResetTimeMoving();
                }

                // Recorded before the clip starts, so changeState uses its HIT branch once the AI
                // leaves the hit state.
                previousState = EnemyIAController.ENEMY_STATE.HIT;

                string animation = "Danio_01_Fraile";
                
                // hitFromTower is consumed here. Clearing the flag means only this one hit uses
                // the tower clip, and the next plain hit goes back to Danio_01_Fraile.
                if( hitFromTower )
                {
                    animation = "Danio_Torre_Fraile";
                    hitFromTower = false;
                }
                
                // waitingReturnAnimation stays true until the clip's callback runs. The callback
                // clears it and returns the enemy to GetLastValidState, with STOP passed as both
                // arguments.
                waitingReturnAnimation = true;
                
                StartCoroutine( launchAnimation( animation, ()=>{ waitingReturnAnimation = false; enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP)); }, 0.2f ) );
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
            {
                // Unlike a plain hit, a critical hit resets moving time only when it interrupts
                // SPECIAL_MOVE, and it has no tower variant.
                if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    enemy.ResetTimeMoving();
                }

                previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;

                string animation = "Danio_Critico_Fraile";
                
                // Uses the same return path as the plain hit: the flag is cleared and the state is
                // restored through GetLastValidState in the callback.
                waitingReturnAnimation = true;
                
                StartCoroutine( launchAnimation( animation, ()=>{ waitingReturnAnimation = false; enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP)); }, 0.2f ) );
            }
        }
    }

    /// <summary>
    /// Transition table for the looping and action clips. The outer test is on the last recorded
    /// state and the inner test on the AI's current state. A matched pair sets the clip speed from
    /// offsetFrozen, crossfades over 0.2, and records currentAnimation and previousState. A pair
    /// with no branch changes nothing, so previousState keeps its old value and the same outer
    /// branch is tested again on the next call.
    /// </summary>
    public override void changeState()
    {
        // From STOP only the three moving states are handled. STOP to WAIT_FRONT_ENEMY, STUN or
        // any action state keeps the current clip and leaves previousState at STOP.
        if (previousState == EnemyIAController.ENEMY_STATE.STOP)
        {
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                // The speed is set on the clip's state before CrossFade, so the blend already runs
                // at offsetFrozen. Every branch below follows the same set-speed, crossfade,
                // record order.
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                // RUN has no clip of its own and reuses Ciclo_Caminar_Fraile, as do MOVING and
                // MOVING_IN_LINE throughout this method.
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
        {
            // On leaving WAIT_FRONT_ENEMY, the enemy can walk, be stunned or start the magic clip.
            // DESTROY_OBSTACLE, RUN and the wall states have no branch here.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                // Only MOVING reaches this branch, because MOVING_IN_LINE is taken by the branch
                // above.
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                // Stun_Fraile is the clip for STUN in every outer branch that handles it.
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                // Every branch that plays Magia_Fraile first passes HealthEffect to setAction.
                // Every Ataque_Fraile branch passes the inherited action field instead.
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
        {
            // From MOVING_IN_LINE, reaching DESTROY_OBSTACLE switches to the attack clip.
            if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                // MOVING and MOVING_IN_LINE are entered only through walk-cycle branches or
                // through each other, so the walk cycle is already playing. Only previousState
                // changes here, and the clip is not restarted.
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                // Iddle_Fraile is the clip for WAIT_FRONT_ENEMY in every outer branch that handles
                // it.
                string animation = "Iddle_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
            {
                // COVER_MOVE plays the magic clip with HealthEffect, the same as SPECIAL_MOVE.
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.MOVING)
        {
            // MOVING has the widest set of exits: the special move, obstacle, both walls, run,
            // wait, cover, stun and line states.
            if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
            {
                // IN_MINI_WALL uses the same attack clip and action as DESTROY_OBSTACLE.
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                // IN_MINI_WALL is recorded as DESTROY_OBSTACLE, because there is no IN_MINI_WALL
                // outer branch. The next call is therefore routed through the DESTROY_OBSTACLE
                // branch, with its exits to walking, running and stun.
                previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
            {
                // IN_ENEMY_WALL is handled like a special move: the magic clip with HealthEffect.
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                // MOVING to RUN crossfades the same walk clip again instead of only recording the
                // state, as the MOVING and MOVING_IN_LINE pair does.
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                string animation = "Iddle_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                // As in the MOVING_IN_LINE to MOVING case, the walk cycle keeps running and only
                // the recorded state changes.
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.RUN)
        {
            // From RUN only the obstacle, wall and MOVING exits exist. RUN to STUN,
            // WAIT_FRONT_ENEMY or MOVING_IN_LINE keeps the walk cycle and leaves previousState at
            // RUN.
            if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                // Written out as DESTROY_OBSTACLE, which equals enemy.state in this branch. The
                // IN_MINI_WALL branch below needs the explicit value.
                previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
            {
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
            {
                // From RUN, hitting an enemy wall starts the magic clip with HealthEffect, as it
                // does from MOVING.
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
        {
            // After the magic clip, SPECIAL_MOVE can return to walking, running, stun, attacking,
            // waiting or moving in line. COVER_MOVE and the wall states have no branch here.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                // The attack clip's action is set before the crossfade, as in every Ataque_Fraile
                // branch.
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                string animation = "Iddle_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
        {
            // IN_MINI_WALL also ends up in this branch, because it is recorded as
            // DESTROY_OBSTACLE. The only exits are the three walking states and stun.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.HIT)
        {
            // HIT is recorded only by onceAnimation, so these branches choose the loop once the AI
            // leaves the hit. HIT to STOP, COVER_MOVE or IN_ENEMY_WALL has no branch and leaves
            // previousState at HIT.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                // Written out as DESTROY_OBSTACLE, which matches enemy.state here.
                previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                string animation = "Iddle_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
        {
            // HIT_CRITICAL has the same exit table and clips as HIT, so a change to one branch
            // usually needs the same change in the other.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                string animation = "Iddle_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
        {
            // From IN_ENEMY_WALL the only exits are the three walking states and stun. Any other
            // state keeps the magic clip running.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE)
        {
            // COVER_MOVE has the same four exits as IN_ENEMY_WALL.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string animation = "Stun_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
        else if (previousState == EnemyIAController.ENEMY_STATE.STUN)
        {
            // STUN has the widest recovery set: walking, waiting, the attack clip for
            // DESTROY_OBSTACLE, and the magic clip for SPECIAL_MOVE, COVER_MOVE and IN_ENEMY_WALL.
            // RUN and IN_MINI_WALL have no branch from STUN.
            if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                string animation = "Iddle_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string animation = "Ciclo_Caminar_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;

                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                setAction( action );

                string animation = "Ataque_Fraile";

                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
            {
                setAction( HealthEffect );

                string animation = "Magia_Fraile";
                
                animationController[ animation ].speed = offsetFrozen;
            
                animationController.CrossFade( animation, 0.2f );

                currentAnimation = animation;
                
                previousState = enemy.state;
            }
        }
    }

    /// <summary>
    /// Counts HealthEffect calls since the last heal sound, cycling from 0 to 2 and back to 0.
    /// </summary>
    private int healthCounter;

    /// <summary>
    /// Assigned in Start from the same GameObject.
    /// </summary>
    private SoundController soundController;
}
