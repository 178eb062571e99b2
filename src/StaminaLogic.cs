/*
 * Keeps a stamina pool that starts full with spending ignored until StartGeneratingStamina
 * switches to normal play and starts a refill loop every 0.1 seconds. Refill speed is scaled by a
 * per-level factor from PlayerPrefs, and the bow improvement lowers the cost checked by CanUse and
 * refunds that amount in SpendStamina. Power-ups either refill and block spending for a time or
 * add a fixed amount, and each change is reported to the GameGUI found in Start.
 */
using UnityEngine;
using System.Collections;

public class StaminaLogic : MonoBehaviour {

	public float staminaPerSeconds = 1f;
	public float totalStamina = 100f;
	public float currentStamina;
	private float difficultImproveRecharge = 1f;
	private GameGUI gameGUI;
	private int improveRechargeStamina;
	private int improveCostStamina;
	private bool infinityStaminaFlag;
	private Coroutine infinityStaminaRoutine;
	// Use this for initialization
	void Awake()
	{
		useGUILayout = false;
	}
	void Start () {
		currentStamina = totalStamina;
		gameGUI = (GameGUI)FindObjectOfType(typeof(GameGUI));
		
		float difficultImproveRechargeAux = 0;

		difficultImproveRechargeAux = PlayerPrefs.GetFloat (ValuesManager.RECHARGESTAMINA_PREFIX + LevelController.GetInstance ().getLevelName());

		// A missing key reads as 0, so an unset level falls back to a factor of 1 instead of
		// stopping recharge.
		if (difficultImproveRechargeAux == 0)
			difficultImproveRechargeAux = 1;

		difficultImproveRecharge = difficultImproveRechargeAux;

		infinityStaminaFlag = true;
	}

	public void StartGeneratingStamina()
	{
		infinityStaminaFlag = false;
		currentStamina = totalStamina;
		StartCoroutine (StaminaGeneratorCoroutine ());
	}
	IEnumerator StaminaGeneratorCoroutine()
	{
		while (true) {
			GenerateStamina();
			yield return new WaitForSeconds(0.1f);
		}
	
	}
	public bool CanUse(int staminaCost)
	{
		// The improvement is subtracted from the cost, and the comparison is strict, so stamina
		// exactly equal to the net cost is not enough.
		if ((staminaCost - improveCostStamina) < currentStamina) {
			return true;
		}
		else{
			return false;
		}
	}
	public void SpendStamina(float f)
	{
		if (!infinityStaminaFlag) {
			currentStamina -= f;
			currentStamina += improveCostStamina;
			if (currentStamina <= 0)
			{
				currentStamina=0f;
			}
			gameGUI.NotifyStaminaUpdated(totalStamina, currentStamina);
		}
	}
	public int GetTotalStamina()
	{
		return (int)totalStamina;
	}
	public int GetImprovedStamina()
	{
		return improveCostStamina;
	}
	public void SetBowImprove(int recharge, int cost)
	{
		improveCostStamina = cost;
		improveRechargeStamina = recharge;
	}
	//recarga regenerarStamina
	void GenerateStamina()
	{

		// This runs every 0.1 seconds, so dividing by 10 makes the rate per second: with
		// staminaPerSeconds 1, recharge improve 2 and factor 1.5, each tick adds 0.45, or 4.5 per
		// second.
		currentStamina += (staminaPerSeconds + improveRechargeStamina)*difficultImproveRecharge/10;
		if (currentStamina > totalStamina)
		{
			currentStamina = totalStamina;
		}
		gameGUI.NotifyStaminaUpdated(totalStamina, currentStamina);
	}

	public void ActiveInfinityStamina(float t)
	{
		if (infinityStaminaRoutine != null) {
			StopCoroutine (infinityStaminaRoutine);
		}
		infinityStaminaRoutine = StartCoroutine (InfinityStamina (t));

	}
	public void ActiveMinSkillStamina(float f)
	{
	
		StartCoroutine (MinStamina (f));
	}
	IEnumerator MinStamina(float f)
	{
		currentStamina += f;
		if (currentStamina > totalStamina) {
						currentStamina = totalStamina;
				}
		gameGUI.NotifyStaminaInfinity (true);
		gameGUI.NotifyStaminaUpdated (totalStamina, currentStamina);
		yield return new WaitForSeconds (0.25f);
		gameGUI.NotifyStaminaInfinity (false);

	}
	IEnumerator InfinityStamina(float t)
	{
		infinityStaminaFlag = true;
		currentStamina = totalStamina;
		gameGUI.NotifyStaminaInfinity (true);
		gameGUI.NotifyStaminaUpdated (totalStamina, currentStamina);
		yield return new WaitForSeconds (t);
		gameGUI.NotifyStaminaInfinity (false);
		infinityStaminaFlag = false;
	}
}
