/*
 * Runs a two-step tutorial on level index 1 that teaches selecting an electric arrow and then
 * shooting with it. Each new wave calls CheckWave: on wave 1, with electric arrows in the quiver,
 * it arms the arrow zone, and on wave 2 it tears everything down. A collider named
 * CollisionDetector entering the arrow zone freezes time and points the hand at the electric arrow
 * button; picking that arrow moves the status to Shot and lets time run again. When the same enemy
 * reaches the shot zone, its health is zeroed and a reticle guide loops over its head until it is
 * hit, dies or freezes.
 */
using UnityEngine;
using System.Collections;

public class ElectricArrowTutorial : MonoBehaviour {
	
	public BoxCollider arrowTutorialZone;
	public BoxCollider enemyShotZone;
	
	/// <summary>
	/// The enemy collider that started the tutorial; only this collider may trigger the shot step.
	/// </summary>
	private Collider trackedEnemyCollider;
	
	private enum TutorialStatus { None, Arrow, Shot }
	/// <summary>
	/// None ignores triggers, Arrow waits for an enemy in the arrow zone, and Shot waits for the
	/// tracked enemy in the shot zone.
	/// </summary>
	private TutorialStatus status;

	private void OnEnable () {
		StageInfo.OnNewWaveEvent += CheckWave;
	}

	private void OnDisable () {
		StageInfo.OnNewWaveEvent -= CheckWave;
	}

	void Awake () {
        // Both zones start off and are switched on only by the tutorial steps.
        this.enemyShotZone.enabled = false;
        this.arrowTutorialZone.enabled = false;
    }

	private void CheckWave() {
	    // Reset on every wave, so a step left unfinished does not carry over.
	    status = TutorialStatus.None;
        if (LevelController.GetInstance().GetCurrentLevel() == 1)  
        {
            if (LevelController.GetInstance().Stage.currentWave == 1)
            {
                if(QuiverController.Instance.GetAmount(Item.TYPE.ELECTRIC) > 0) {
                    status = TutorialStatus.Arrow;
                    arrowTutorialZone.enabled = true;
                    QuiverController.Instance.OnItemClicked += ItemClicked;
                }
            }
            else if (LevelController.GetInstance().Stage.currentWave == 2)
            {
                // Also restores time and pause; because the status is already None, the relax and
                // log-stop calls are skipped.
                EndTutorial();
                status = TutorialStatus.None;
                arrowTutorialZone.enabled = false;
                enemyShotZone.enabled = false;
                QuiverController.Instance.OnItemClicked -= ItemClicked;
            }
        }
	    else
	    {
            Debug.Log("Esto no debería ocurrir nunca porque este objeto solo existe en la segunda fase... Tutorial Electrica - Fase incorrecta");
	    } 
    }
	
	private void InitTutorial() {
		Utils.TimeScale = 0;
		DisablePause(true);
	}

	private void EndTutorial() {
		// Relaxing the player and stopping the log happen only when a step was running; time and
		// pause are restored either way.
		if (status != TutorialStatus.None) {
			LevelController.GetInstance().RelaxPlayer();
			SkullAnalytics.StopLogTutorial ();
		}
		Utils.TimeScale = 1;
		DisablePause(false);
	}

	public void OnTriggerEnter(Collider other) {
		switch (status) {
            case TutorialStatus.Arrow: 
                this.ProcessArrowZoneTrigger (other); 
            break;
            case TutorialStatus.Shot: 
                this.ProcessShotZoneTrigger (other); 
            break;
            case TutorialStatus.None: 
            default:
            break;
		} 
	}

	private void ProcessShotZoneTrigger (Collider other) {
		if(other != trackedEnemyCollider)
			return;
		enemyShotZone.enabled = false;
		// Time is not frozen again in this step, but pause stays disabled.
		DisablePause(true);
		SkullAnalytics.StartLogTutorial (SkullAnalytics.TutorialId.InGameElectricArrowShot);
        var enemy = other.GetComponentInParent<EnemyIAController>();
        enemy.state = EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY;

        // Sets health, shield and visor to zero.
        SetEnemyWeak (true);
        StartCoroutine(this.ShotTutorialCoroutine());
	}

    private IEnumerator ShotTutorialCoroutine() {
        var theEnemy = trackedEnemyCollider.GetComponentInParent<EnemyIAController>();
        // The reticle aims at the "CriticalHead" under the tracked enemy, at any depth.
        var head = System.Array.Find(theEnemy.GetComponentsInChildren<Transform>(), t => t.name == "CriticalHead");
        Vector2 enemyScreenPosition = Camera.main.WorldToViewportPoint(head.position);
        // Flips y so it is measured from the top: a head at viewport y 0.3 becomes 0.7.
        enemyScreenPosition.y = 1f - enemyScreenPosition.y;
        float timer = 0;
        // Runs until the enemy is gone, dead, destroyed, frozen or hit, either normally or
        // critically.
        while (theEnemy != null && !theEnemy.IsDeadDestroyedOrFrozen && !theEnemy.IsHitted && !theEnemy.IsCriticalHitted)
        {
            Vector2 pos;
            TouchPhase phase;
            Vector2 delta;
            // With no touch, the reticle guide is driven by a timer that wraps after 2 unscaled
            // seconds; a touch resets the timer, and lifting the finger hides the reticle for one
            // unscaled second.
            if (!Utils.GetFirstTouch(out pos, out phase, out delta)) {
                PlayerReticleController.Instance.UpdatePosition(true, timer, 1f, enemyScreenPosition);
                timer += Time.unscaledDeltaTime;
                if (timer > 2f) {
                    timer = 0;
                }
            } else {
                timer = 0;
                if (phase == TouchPhase.Canceled || phase == TouchPhase.Ended) {
                    PlayerReticleController.Instance.DisableReticle();
                    yield return new WaitForUnscaledSeconds(1f);
                }
            }
            yield return null;
        }
    }

    private void ProcessArrowZoneTrigger(Collider other)
    {
        // Only the collider named CollisionDetector counts; any other collider is ignored.
        if (other.name != "CollisionDetector")
            return;

        arrowTutorialZone.enabled = false;
        enemyShotZone.enabled = true;
        trackedEnemyCollider = other;
        StartArrowSelectionTutorial();
    }

    private void StartArrowSelectionTutorial() {
    	InitTutorial();
        // Runs at once rather than as a coroutine: it points the hand at the electric arrow slot,
        // or ends the tutorial when GetRectTransformFor returns null.
        this.ArrowSelectionTutorialCoroutine ();
    }

    private void ArrowSelectionTutorialCoroutine() {
        var elec = QuiverController.Instance.GetRectTransformFor(Item.TYPE.ELECTRIC);
        if (elec == null) {
            Debug.Log ("Error: No hay flechas eléctricas!");
            EndTutorial ();
        } else { 
            HandTutorialController.Instance.Follow (elec);
	        SkullAnalytics.StartLogTutorial (SkullAnalytics.TutorialId.InGameElectricArrowSelect);
        }
    }
	
	private void ItemClicked(ConsumableItemButton i) {
		if (status == TutorialStatus.Arrow && IsElectricArrow (i)) {
            Debug.Log ("Electric Arrow Selected!");
            HandTutorialController.Instance.StopFollow (null);
            // The status is set before EndTutorial, so its relax and log-stop branch runs and time
            // resumes for the shot step.
            status = TutorialStatus.Shot;
            EndTutorial();
		}
	}

	private bool IsElectricArrow(ConsumableItemButton i) {
		// Matches only arrow prizes whose Arrow component is of the electric type.
		return i.Info.prizeType == PrizeType.Arrow && i.Info.gameObject.GetComponent<Arrow>().type == Item.TYPE.ELECTRIC;		
	}

	private void DisablePause(bool disablePause) {
		// Disable pause options
		if (FindObjectOfType<GameGUI> () != null) {
			FindObjectOfType<GameGUI> ().PauseDisabled = disablePause;
		}

		var bracerButton = GameObject.FindObjectOfType<BracerSkillButton> ();
		if (bracerButton != null) {
			bracerButton.SetDisabled (disablePause);
			bracerButton.UpdateSGObject ();
		}
		// True leaves only electric arrows usable; false enables the whole quiver again.
		if (disablePause) {
			QuiverController.Instance.DisableAllBut (Item.TYPE.ELECTRIC);
		} else {
			QuiverController.Instance.EnableAll ();
		}
	}

	private void SetEnemyWeak(bool isWeak) {
	    if (trackedEnemyCollider == null)
	        return;
        var enemy = trackedEnemyCollider.GetComponentInParent<EnemyIAController>();
        // Weak gives 0 to all three pools; otherwise each one is set to 10000.
        var damage = isWeak ? 0 : 10000;
	    enemy.health = damage;
	    enemy.healthShield = damage;
	    enemy.healthVisor = damage;

	}
}
