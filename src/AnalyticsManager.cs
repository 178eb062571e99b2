/*
 * Builds analytics events for game actions and sends them through the DeltaDNA SDK, which this
 * component starts once and keeps alive across scene loads. Each public event method creates a
 * GameEvent, adds a shared block of player and economy fields, then adds the fields for its own
 * group (mission, wave, tower or ad) and, for transactions, lists of products spent and received.
 * Nearly every value is read from PersistentDataObject.instance at the moment the event is built,
 * so callers must store the relevant values there before calling. Reward contents come from
 * GachaManager state, and item rewards go through AddProduct, which names each item by its
 * component type. Every event passes through RecordEvent, which logs the event name and hands it
 * to the SDK.
 */
using UnityEngine;
using DeltaDNA;

public class AnalyticsManager : MonoBehaviour {

	/// <summary>
	/// Passed to StartSDK together with the two endpoints below, so these three values decide where
	/// every event recorded by this class is delivered.
	/// </summary>
	public const string ENVIRONMENT_KEY = "YOUR_ENVIRONMENT_KEY";

	public const string COLLECT_URL = "https://collectYOUR_ACCOUNT.deltadna.net/collect/api";		
	public const string ENGAGE_URL = "https://engageYOUR_ACCOUNT.deltadna.net";
	
	/// <summary>
	/// Other scripts reach the event methods through this shared reference. It stays null until the
	/// first Awake runs, so an event call made before then fails.
	/// </summary>
	public static AnalyticsManager instance;

	/// <summary>
	/// Keeps one live copy of this component. The first copy to wake claims the shared reference
	/// and starts the SDK, and any later copy removes itself.
	/// </summary>
	void Awake () {
		// A copy created by loading a scene again finds instance already set and takes the else
		// branch, so the SDK is started once per run.
		if (instance == null)
		{
			instance = this;
			// Keeps the object alive across scene changes so the SDK session and this reference
			// survive them.
			DontDestroyOnLoad(gameObject);

			// Sets the SDK to debug-level logging, which makes the SDK log verbosely in every
			// build that runs this code.
			DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);
			// Assign a build number or client version that will be included in event data
			DDNA.Instance.ClientVersion = Application.version;					
			// ClientVersion is assigned just above, so the version is already set when the SDK
			// starts.
			DDNA.Instance.StartSDK(ENVIRONMENT_KEY, COLLECT_URL, ENGAGE_URL);

		}
		else
		{
			// Destroying the whole GameObject also removes any other components on the duplicate,
			// while instance keeps pointing to the original.
			Destroy(gameObject);
		}
	}

	//QUICK ACCESSORS
	bool GetBool (BOOL_PARAMS boolParams){
		// These wrappers read straight from PersistentDataObject.instance, so that object must
		// exist before any event is built.
		return PersistentDataObject.instance.GetBool(boolParams);
	}

	int GetInt(INT_PARAMS intParams){
		return PersistentDataObject.instance.GetInt(intParams);
	}

	string GetString(STRING_PARAMS stringParams){
		return PersistentDataObject.instance.GetString(stringParams);
	}

	//EVENTS UTILS
	void AddDefaultParams(ref GameEvent gameEvent){
		// Each parameter name is the enum member's name from ToString, so renaming an enum member
		// renames that field in every event that uses this block. Every event method calls this,
		// except FtueStepEvent.
		gameEvent.AddParam(INT_PARAMS.progressLevelsCompleted.ToString(), GetInt(INT_PARAMS.progressLevelsCompleted));
		gameEvent.AddParam(INT_PARAMS.resourceBalanceEnergy.ToString(), GetInt(INT_PARAMS.resourceBalanceEnergy));
		gameEvent.AddParam(INT_PARAMS.resourceBalanceEnergyCap.ToString(), GetInt(INT_PARAMS.resourceBalanceEnergyCap));
		gameEvent.AddParam(INT_PARAMS.resourceBalanceGems.ToString(), GetInt(INT_PARAMS.resourceBalanceGems));
		gameEvent.AddParam(INT_PARAMS.resourceBalanceGold.ToString(), GetInt(INT_PARAMS.resourceBalanceGold));
		gameEvent.AddParam(STRING_PARAMS.commonScreen.ToString(), GetString(STRING_PARAMS.commonScreen));
		gameEvent.AddParam(BOOL_PARAMS.commonFirstSession.ToString(), GetBool(BOOL_PARAMS.commonFirstSession));
		gameEvent.AddParam(BOOL_PARAMS.commonJustPaid.ToString(), GetBool(BOOL_PARAMS.commonJustPaid));
		gameEvent.AddParam(INT_PARAMS.commonTotalVideos.ToString(), GetInt(INT_PARAMS.commonTotalVideos));
		gameEvent.AddParam(INT_PARAMS.commonABTesting.ToString(), GetInt(INT_PARAMS.commonABTesting));
		gameEvent.AddParam(INT_PARAMS.userLevel.ToString(), GetInt(INT_PARAMS.userLevel));
		gameEvent.AddParam(INT_PARAMS.userXP.ToString(), GetInt(INT_PARAMS.userXP));
		gameEvent.AddParam(STRING_PARAMS.clientVersion.ToString(), GetString(STRING_PARAMS.clientVersion));
	}
	/// <summary>
	/// Adds the fields that describe the current mission. It also writes a composite mission name
	/// back to persistent data, so a call to this method changes stored state.
	/// </summary>
	void AddMissionParams(ref GameEvent gameEvent){
		// These four values are kept in locals because each one is both sent as a field and used
		// to build the composite name below.
		bool missionContinue = GetBool(BOOL_PARAMS.missionContinue);
		gameEvent.AddParam(BOOL_PARAMS.missionContinue.ToString(), missionContinue);
		int missionDifficulty = GetInt(INT_PARAMS.missionDifficulty);
		gameEvent.AddParam(INT_PARAMS.missionDifficulty.ToString(), missionDifficulty);
		bool missionClear = GetBool(BOOL_PARAMS.missionClear);
		gameEvent.AddParam(BOOL_PARAMS.missionClear.ToString(), missionClear);
		int missionLabel = GetInt(INT_PARAMS.missionLabel);
		gameEvent.AddParam(INT_PARAMS.missionLabel.ToString(), missionLabel);
		// The parts are joined with hyphens. For example, clear true, continue false, difficulty 2
		// and label 5 give "True-False-2-5", because bool.ToString returns "True" or "False".
		PersistentDataObject.instance.SetString(STRING_PARAMS.missionName, missionClear.ToString()+"-"+missionContinue.ToString()+"-"+missionDifficulty.ToString()+"-"+missionLabel.ToString());
		// Read back from persistent data right after the write above, so the value sent is the
		// freshly built composite name.
		gameEvent.AddParam(STRING_PARAMS.missionName.ToString(), GetString(STRING_PARAMS.missionName));
		gameEvent.AddParam(STRING_PARAMS.missionID.ToString(), GetString(STRING_PARAMS.missionID));
		gameEvent.AddParam(INT_PARAMS.missionTotalWaves.ToString(), GetInt(INT_PARAMS.missionTotalWaves));
		gameEvent.AddParam(INT_PARAMS.missionWaveStart.ToString(), GetInt(INT_PARAMS.missionWaveStart));	
		gameEvent.AddParam(BOOL_PARAMS.missionEnemiesWeakFire.ToString(), GetBool(BOOL_PARAMS.missionEnemiesWeakFire));
		gameEvent.AddParam(BOOL_PARAMS.missionEnemiesWeakElectric.ToString(), GetBool(BOOL_PARAMS.missionEnemiesWeakElectric));
		gameEvent.AddParam(BOOL_PARAMS.missionEnemiesWeakIce.ToString(), GetBool(BOOL_PARAMS.missionEnemiesWeakIce));
		gameEvent.AddParam(BOOL_PARAMS.missionEnemiesWeakPoison.ToString(), GetBool(BOOL_PARAMS.missionEnemiesWeakPoison));
		gameEvent.AddParam(BOOL_PARAMS.missionEnemiesWeakExplosion.ToString(), GetBool(BOOL_PARAMS.missionEnemiesWeakExplosion));
		gameEvent.AddParam(BOOL_PARAMS.missionEnemiesWeakStun.ToString(), GetBool(BOOL_PARAMS.missionEnemiesWeakStun));
		// There are five fixed quiver slots. Each slot sends its name here and its starting amount
		// in the next group of fields.
		gameEvent.AddParam(STRING_PARAMS.missionQuiverSlot1Name.ToString(), GetString(STRING_PARAMS.missionQuiverSlot1Name));
		gameEvent.AddParam(STRING_PARAMS.missionQuiverSlot2Name.ToString(), GetString(STRING_PARAMS.missionQuiverSlot2Name));
		gameEvent.AddParam(STRING_PARAMS.missionQuiverSlot3Name.ToString(), GetString(STRING_PARAMS.missionQuiverSlot3Name));
		gameEvent.AddParam(STRING_PARAMS.missionQuiverSlot4Name.ToString(), GetString(STRING_PARAMS.missionQuiverSlot4Name));
		gameEvent.AddParam(STRING_PARAMS.missionQuiverSlot5Name.ToString(), GetString(STRING_PARAMS.missionQuiverSlot5Name));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot1StartAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot1StartAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot2StartAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot2StartAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot3StartAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot3StartAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot4StartAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot4StartAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot5StartAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot5StartAmount));
		gameEvent.AddParam(STRING_PARAMS.missionEquippedBow.ToString(), GetString(STRING_PARAMS.missionEquippedBow));
		gameEvent.AddParam(STRING_PARAMS.missionEquippedBracer.ToString(), GetString(STRING_PARAMS.missionEquippedBracer));
	}
	/// <summary>
	/// Adds counters that are meaningful once play has happened: current quiver amounts, shots,
	/// hits and similar totals. Completed, failed and abandoned missions add these fields, but
	/// missionStarted does not.
	/// </summary>
	void AddMissionSpecialParams(ref GameEvent gameEvent){			
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot1Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot1Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot2Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot2Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot3Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot3Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot4Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot4Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot5Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot5Amount));
		gameEvent.AddParam(INT_PARAMS.missionShots.ToString(), GetInt(INT_PARAMS.missionShots));
		gameEvent.AddParam(INT_PARAMS.missionBasicArrows.ToString(), GetInt(INT_PARAMS.missionBasicArrows));
		gameEvent.AddParam(INT_PARAMS.missionBracer.ToString(), GetInt(INT_PARAMS.missionBracer));
		gameEvent.AddParam(INT_PARAMS.missionHits.ToString(), GetInt(INT_PARAMS.missionHits));
		gameEvent.AddParam(INT_PARAMS.missionSkullshots.ToString(), GetInt(INT_PARAMS.missionSkullshots));
	}
	/// <summary>
	/// Used only by MissionFailed. It adds the wave reached and the reason play ended.
	/// </summary>
	void AddMissionFailedParams(ref GameEvent gameEvent){
		gameEvent.AddParam(INT_PARAMS.missionLastWave.ToString(), GetInt(INT_PARAMS.missionLastWave));
		gameEvent.AddParam(STRING_PARAMS.terminationReason.ToString(), GetString(STRING_PARAMS.terminationReason));	
	}
	/// <summary>
	/// Builds the same composite mission name as AddMissionParams, but only puts it in the event.
	/// It does not store the name, so wave events leave the persisted missionName as it was.
	/// </summary>
	void AddWavesParams(ref GameEvent gameEvent){				
		bool missionContinue = GetBool(BOOL_PARAMS.missionContinue);
		int missionDifficulty = GetInt(INT_PARAMS.missionDifficulty);
		bool missionClear = GetBool(BOOL_PARAMS.missionClear);
		int missionLabel = GetInt(INT_PARAMS.missionLabel);
		gameEvent.AddParam(STRING_PARAMS.missionName.ToString(), missionClear.ToString()+"-"+missionContinue.ToString()+"-"+missionDifficulty.ToString()+"-"+missionLabel.ToString());
		// These are the per-slot amounts at the start of the current wave. The mission-level start
		// amounts are separate fields.
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot1StartWaveAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot1StartWaveAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot2StartWaveAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot2StartWaveAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot3StartWaveAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot3StartWaveAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot4StartWaveAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot4StartWaveAmount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot5StartWaveAmount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot5StartWaveAmount));
		gameEvent.AddParam(INT_PARAMS.missionWave.ToString(), GetInt(INT_PARAMS.missionWave));
		gameEvent.AddParam(INT_PARAMS.missionWaveEnemyArmySize.ToString(), GetInt(INT_PARAMS.missionWaveEnemyArmySize));
		gameEvent.AddParam(INT_PARAMS.missionWaveBuildingMaterialsAvailable.ToString(), GetInt(INT_PARAMS.missionWaveBuildingMaterialsAvailable));
		gameEvent.AddParam(INT_PARAMS.missionWaveBuildingMaterialsSpare.ToString(), GetInt(INT_PARAMS.missionWaveBuildingMaterialsSpare));
	}
	/// <summary>
	/// Adds the quiver amounts and per-wave shot and material counts at the moment the event is
	/// sent. Wave success and wave failure add these; wave start and arrow recovery do not.
	/// </summary>
	void AddWavesSpecialParams(ref GameEvent gameEvent){
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot1Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot1Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot2Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot2Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot3Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot3Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot4Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot4Amount));
		gameEvent.AddParam(INT_PARAMS.missionQuiverSlot5Amount.ToString(), GetInt(INT_PARAMS.missionQuiverSlot5Amount));
		gameEvent.AddParam(INT_PARAMS.missionWaveShots.ToString(), GetInt(INT_PARAMS.missionWaveShots));
		gameEvent.AddParam(INT_PARAMS.missionWaveBuildingMaterials.ToString(), GetInt(INT_PARAMS.missionWaveBuildingMaterials));
	}
	/// <summary>
	/// The tower events share this block, so the caller must store the tower's name, power and cost
	/// before calling any of them.
	/// </summary>
	void AddTowerParams(ref GameEvent gameEvent){
		gameEvent.AddParam(STRING_PARAMS.towerName.ToString(), GetString(STRING_PARAMS.towerName));
		gameEvent.AddParam(INT_PARAMS.towerPower.ToString(), GetInt(INT_PARAMS.towerPower));
		gameEvent.AddParam(INT_PARAMS.towerCost.ToString(), GetInt(INT_PARAMS.towerCost));
	}
	/// <summary>
	/// The ad events read type, screen and name from persistent data, so these must be stored
	/// before the event call.
	/// </summary>
	void AddAdsParams(ref GameEvent gameEvent){
		gameEvent.AddParam(STRING_PARAMS.customADType.ToString(), GetString(STRING_PARAMS.customADType));
		gameEvent.AddParam(STRING_PARAMS.customADScreen.ToString(), GetString(STRING_PARAMS.customADScreen));
		gameEvent.AddParam(STRING_PARAMS.customADName.ToString(), GetString(STRING_PARAMS.customADName));
	}

	//EVENTS
	public void MissionCompleted(){
		// Nothing is added to productsSpent, so it goes out empty and marks a reward that cost
		// nothing.
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("missionCompleted");
		AddDefaultParams(ref gameEvent);
		AddMissionParams(ref gameEvent);
		AddMissionSpecialParams(ref gameEvent);
		// This relies on AddMissionParams having just rewritten missionName in persistent data. If
		// this line moves above that call, it sends whatever name the previous mission left behind.
		gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.missionName));		
		// Lists whatever GachaManager holds at call time. The rewards for this mission must
		// already be set there, or the rewards from an earlier roll are reported.
		for (int i = 0; i < GachaManager.instance.currentRewards.Count; i++)			
			AddProduct(GachaManager.instance.currentRewards[i], ref productsReceived);
		// Gold is added as one virtual-currency entry after the item entries, using goldReward as
		// it stands when this runs.
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.goldReward);
		gameEvent.AddParam("transactionType", "REWARD");
		gameEvent.AddParam("productsSpent", productsSpent);
		gameEvent.AddParam("productsReceived", productsReceived);
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// Sends only the fields known when a mission begins, plus the tutorial flag. The
	/// end-of-mission counters are not added.
	/// </summary>
	public void MissionStarted(){
		GameEvent gameEvent = new GameEvent("missionStarted");
		AddDefaultParams(ref gameEvent);
		AddMissionParams(ref gameEvent);
		gameEvent.AddParam(BOOL_PARAMS.isTutorial.ToString(), GetBool(BOOL_PARAMS.isTutorial));
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// Same fields as missionAbandoned, plus the last wave and the reason play ended.
	/// </summary>
	public void MissionFailed(){
		GameEvent gameEvent = new GameEvent ("missionFailed");
		AddDefaultParams(ref gameEvent);
		AddMissionParams(ref gameEvent);
		AddMissionSpecialParams(ref gameEvent);
		AddMissionFailedParams(ref gameEvent);
		gameEvent.AddParam(BOOL_PARAMS.isTutorial.ToString(), GetBool(BOOL_PARAMS.isTutorial));
		RecordEvent(gameEvent);
	}
	public void MissionAbandoned(){
		GameEvent gameEvent = new GameEvent ("missionAbandoned");
		AddDefaultParams(ref gameEvent);
		AddMissionParams(ref gameEvent);
		AddMissionSpecialParams(ref gameEvent);
		gameEvent.AddParam(BOOL_PARAMS.isTutorial.ToString(), GetBool(BOOL_PARAMS.isTutorial));
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// screenNext must be stored before this call. The shared block also sends commonScreen, which
	/// is the screen read at the same moment.
	/// </summary>
	public void ScreenChange(){
		GameEvent gameEvent = new GameEvent("screenChange");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam(STRING_PARAMS.screenNext.ToString(), GetString(STRING_PARAMS.screenNext));
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// Sends the stored guiInteractor value, so the caller sets it before the call.
	/// </summary>
	public void UseGUI(){
		GameEvent gameEvent = new GameEvent("useGUI");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam(STRING_PARAMS.guiInteractor.ToString(), GetString(STRING_PARAMS.guiInteractor));
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// Sends an ftueLandmark event only when the stored step number is higher than the last step
	/// GameManager has recorded, so each step is sent at most once and steps go only forward. This
	/// event does not add the shared default fields.
	/// </summary>
	public void FtueStepEvent(bool withTries = false, bool withReward = false, bool isWave = false){
		int ftueStepNumber = GetInt(INT_PARAMS.ftueStepNumber);
		GameEvent gameEvent = new GameEvent ("ftueLandmark");
		gameEvent.AddParam(STRING_PARAMS.clientVersion.ToString(), GetString(STRING_PARAMS.clientVersion));
		gameEvent.AddParam(INT_PARAMS.ftueStepNumber.ToString(), ftueStepNumber);
		gameEvent.AddParam(STRING_PARAMS.ftueStepName.ToString(), GetString(STRING_PARAMS.ftueStepName));
		// For example, with GameManager.instance.ftueStep at 4, a stored step of 5 is sent and
		// becomes the new mark. Calling again with step 5, or with step 3, only writes a failure
		// line to the log.
		if(ftueStepNumber > GameManager.instance.ftueStep){
			Utils.Log("FTUE-STEP-SENT: "+GetString(STRING_PARAMS.ftueStepName));
			RecordEvent(gameEvent);
			// The mark is raised only after the event is recorded, and UpdateGameStepInfo then
			// runs with the new value.
			GameManager.instance.ftueStep = ftueStepNumber;
			GameManager.instance.UpdateGameStepInfo();			
		}
		else
			Utils.Log("FTUE_STEP-FAILED: "+GetString(STRING_PARAMS.ftueStepName));			
	}
	/// <summary>
	/// The ad events from here on send the same fields and differ only in the event name.
	/// customADSuccess also adds transaction fields.
	/// </summary>
	public void OptionAd(){
		GameEvent gameEvent = new GameEvent ("optionAD");
		AddDefaultParams(ref gameEvent);	
		AddAdsParams(ref gameEvent);
		RecordEvent(gameEvent);
	}
	public void CustomADRequest(){
		GameEvent gameEvent = new GameEvent ("customADRequest");
		AddDefaultParams(ref gameEvent);	
		AddAdsParams(ref gameEvent);
		RecordEvent(gameEvent);
	}
	public void CustomADFail(){
		GameEvent gameEvent = new GameEvent ("customADFail");
		AddDefaultParams(ref gameEvent);	
		AddAdsParams(ref gameEvent);
		RecordEvent(gameEvent);
	}
	public void CustomADServed(){
		GameEvent gameEvent = new GameEvent ("customADServed");
		AddDefaultParams(ref gameEvent);
		AddAdsParams(ref gameEvent);	
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// The ad type decides what goes in productsReceived and whether the transaction type is REWARD
	/// or OTHER. An AD_TYPES value with no case here still records the event, but without
	/// transactionType or product lists.
	/// </summary>
	public void CustomADSuccess(AD_TYPES adType){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("customADSuccess");
		AddDefaultParams(ref gameEvent);	
		AddAdsParams(ref gameEvent);
		gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.customADName));
		switch(adType){
			// Continuing a level grants no product, so both lists go out empty and the type is
			// OTHER.
			case AD_TYPES.CONTINUE_LEVEL:
				gameEvent.AddParam("transactionType", "OTHER");
				gameEvent.AddParam("productsSpent", productsSpent);
				gameEvent.AddParam("productsReceived", productsReceived);
			break;
			case AD_TYPES.ITEM_EXTRA:
				// Reports GachaManager.extraReward as an item, so that reward must be set before
				// this call.
				AddProduct(GachaManager.instance.extraReward, ref productsReceived);
				gameEvent.AddParam("transactionType", "REWARD");
				gameEvent.AddParam("productsSpent", productsSpent);
				gameEvent.AddParam("productsReceived", productsReceived);
			break;
			case AD_TYPES.MULTIPLY_GOLD:
				// Reports only the extra gold given by the ad, taken from
				// GachaManager.extraGoldReward.
				productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.extraGoldReward);
				gameEvent.AddParam("transactionType", "REWARD");
				gameEvent.AddParam("productsSpent", productsSpent);
				gameEvent.AddParam("productsReceived", productsReceived);
			break;
			// Marked as a reward, but no energy entry is added, so productsReceived goes out
			// empty.
			case AD_TYPES.REFILL_ENERGY:
				gameEvent.AddParam("transactionType", "REWARD");
				gameEvent.AddParam("productsSpent", productsSpent);
				gameEvent.AddParam("productsReceived", productsReceived);
			break;
			case AD_TYPES.CHANGE_QUEST:
				gameEvent.AddParam("transactionType", "OTHER");
				gameEvent.AddParam("productsSpent", productsSpent);
				gameEvent.AddParam("productsReceived", productsReceived);
			break;
		}
		RecordEvent(gameEvent);
	}
	public void CustomADInterrupt(){
		GameEvent gameEvent = new GameEvent ("customADInterrupt");
		AddDefaultParams(ref gameEvent);
		AddAdsParams(ref gameEvent);	
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// Sends only the shared fields, read before any deletion the caller goes on to make.
	/// </summary>
	public void DeleteProgress(){
		GameEvent gameEvent = new GameEvent ("deleteProgress");
		AddDefaultParams(ref gameEvent);	
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// levelUpName must be stored before the call. userLevel is read from persistent data, so the
	/// new level must already be saved there.
	/// </summary>
	public void LevelUp(){
		GameEvent gameEvent = new GameEvent ("levelUp");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam(INT_PARAMS.userLevel.ToString(), GetInt(INT_PARAMS.userLevel));
		gameEvent.AddParam(STRING_PARAMS.levelUpName.ToString(), GetString(STRING_PARAMS.levelUpName));
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// The event is named "buy" and swaps gems for energy. With itemType "ENERGY", itemName "small"
	/// and productAmount 10, transactionName becomes "ENERGY_small_10", energy received is 10 and
	/// gems spent is productCost.
	/// </summary>
	public void BuyEnergy(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("buy");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.itemType)+"_"+GetString(STRING_PARAMS.itemName)+"_"+GetInt(INT_PARAMS.productAmount));
		productsReceived.AddVirtualCurrency("ENERGY", "ENERGY", GetInt(INT_PARAMS.productAmount));
		// The cost is always listed as gems with the PREMIUM type, whatever the item.
		productsSpent.AddVirtualCurrency("GEM", "PREMIUM", GetInt(INT_PARAMS.productCost));
		gameEvent.AddParam ("transactionType", "BUY");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// Same shape as BuyEnergy, but productAmount is received as gold instead of energy.
	/// </summary>
	public void BuyGold(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("buy");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.itemType)+"_"+GetString(STRING_PARAMS.itemName)+"_"+GetInt(INT_PARAMS.productAmount));
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GetInt(INT_PARAMS.productAmount));
		productsSpent.AddVirtualCurrency("GEM", "PREMIUM", GetInt(INT_PARAMS.productCost));
		gameEvent.AddParam ("transactionType", "BUY");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// Reports a chest bought with gems. The contents come from GachaManager's current rewards and
	/// gold, so the chest must be opened and its rewards set before this call.
	/// </summary>
	public void BuyChest(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("buy");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam("transactionName", "PACKAGE_"+GetString(STRING_PARAMS.itemName));
		for (int i = 0; i < GachaManager.instance.currentRewards.Count; i++)
			AddProduct(GachaManager.instance.currentRewards[i], ref productsReceived);
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.goldReward);
		productsSpent.AddVirtualCurrency("GEM", "PREMIUM", GetInt(INT_PARAMS.productCost));
		gameEvent.AddParam ("transactionType", "BUY");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// Reports a real-money purchase under the event name "transaction". The receipt fields, the
	/// product ID and the amounts are all read from persistent data, so the purchase flow must
	/// store them before calling.
	/// </summary>
	public void BuyGems(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("transaction");
		AddDefaultParams(ref gameEvent);
		gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.itemType)+"_"+GetString(STRING_PARAMS.itemName)+"_"+GetInt(INT_PARAMS.productAmount));
		gameEvent.AddParam("transactionServer", GetString(STRING_PARAMS.transactionServer));
		gameEvent.AddParam("transactionReceiptSignature", GetString(STRING_PARAMS.transactionReceiptSignature));
		gameEvent.AddParam("transactionID", GetString(STRING_PARAMS.transactionID));
		gameEvent.AddParam("productID", GetString(STRING_PARAMS.productID));
		gameEvent.AddParam("transactionReceipt", GetString(STRING_PARAMS.transactionReceipt));
		productsReceived.AddVirtualCurrency("GEM", "PREMIUM", GetInt(INT_PARAMS.productAmount));
		// Adds one abstract item whose name carries the completed-level count. For example, 12
		// completed levels give "IAP-GEMS-12".
		productsReceived.AddItem("IAP-"+"GEMS-" + GetInt(INT_PARAMS.progressLevelsCompleted), "ABSTRACT", 1);
		// Real money spent uses the currency code from PurchasesManager, and the stored
		// realCurrencyAmount is passed through the SDK's ConvertCurrency for that code before it
		// is set.
		productsSpent.SetRealCurrency(PurchasesManager.instance.currencyCode, Product<Product>.ConvertCurrency(PurchasesManager.instance.currencyCode, GetInt(INT_PARAMS.realCurrencyAmount)));
		gameEvent.AddParam ("transactionType", "PURCHASE");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// Like BuyGems, but the content is the starter pack. It needs GUIManagerMenu.instance and its
	/// shop panel to exist, so it is meant to be called from the menu.
	/// </summary>
	public void BuyStarterPack(){	
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("transaction");
		AddDefaultParams(ref gameEvent);
		gameEvent.AddParam("transactionName", "PACKAGE_"+GetString(STRING_PARAMS.itemName));
		gameEvent.AddParam("transactionServer", GetString(STRING_PARAMS.transactionServer));
		gameEvent.AddParam("transactionReceiptSignature", GetString(STRING_PARAMS.transactionReceiptSignature));
		gameEvent.AddParam("transactionID", GetString(STRING_PARAMS.transactionID));
		gameEvent.AddParam("productID", GetString(STRING_PARAMS.productID));
		gameEvent.AddParam("transactionReceipt", GetString(STRING_PARAMS.transactionReceipt));
		for (int i = 0; i < GachaManager.instance.currentRewards.Count; i++)
			AddProduct(GachaManager.instance.currentRewards[i], ref productsReceived);
		// Gems and gold are each added twice: once from the shop panel's starter pack reward and
		// once from GachaManager. Each call adds its own entry to the list.
		productsReceived.AddVirtualCurrency("GEM", "PREMIUM", GUIManagerMenu.instance.shopPanelScript.starterPackReward.gemsReward);
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GUIManagerMenu.instance.shopPanelScript.starterPackReward.goldReward);
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.goldReward);
		productsReceived.AddVirtualCurrency("GEM", "PREMIUM", GachaManager.instance.gemsReward);
		productsReceived.AddItem("IAP-"+"STARTER_PACK-" + GetInt(INT_PARAMS.progressLevelsCompleted), "ABSTRACT", 1);
		productsSpent.SetRealCurrency(PurchasesManager.instance.currencyCode, Product<Product>.ConvertCurrency(PurchasesManager.instance.currencyCode, GetInt(INT_PARAMS.realCurrencyAmount)));
		gameEvent.AddParam ("transactionType", "PURCHASE");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// The free, skull, map and quest chests all report GachaManager's current rewards as a REWARD
	/// with nothing spent. The free and skull chests also add gems, while the map and quest chests
	/// add only gold.
	/// </summary>
	public void FreeChest(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		// The event name and transactionName here are the same fixed string.
		GameEvent gameEvent = new GameEvent ("cofre_gratis");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam("transactionName", "cofre_gratis");
		for (int i = 0; i < GachaManager.instance.currentRewards.Count; i++)
			AddProduct(GachaManager.instance.currentRewards[i], ref productsReceived);
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.goldReward);
		productsReceived.AddVirtualCurrency("GEM", "PREMIUM", GachaManager.instance.gemsReward);
		gameEvent.AddParam ("transactionType", "REWARD");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent(gameEvent);
	}
	public void SkullChest(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("cofre_skull");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam("transactionName", "cofre_skull");
		for (int i = 0; i < GachaManager.instance.currentRewards.Count; i++)
			AddProduct(GachaManager.instance.currentRewards[i], ref productsReceived);
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.goldReward);
		productsReceived.AddVirtualCurrency("GEM", "PREMIUM", GachaManager.instance.gemsReward);
		gameEvent.AddParam ("transactionType", "REWARD");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// No gems entry is added here, even if gemsReward holds a value.
	/// </summary>
	public void MapChest(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("cofre_mapa");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam("transactionName", "cofre_mapa");
		for (int i = 0; i < GachaManager.instance.currentRewards.Count; i++)
			AddProduct(GachaManager.instance.currentRewards[i], ref productsReceived);
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.goldReward);
		gameEvent.AddParam ("transactionType", "REWARD");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// Like MapChest, this sends only items and gold.
	/// </summary>
	public void QuestChest(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("cofre_quest");
		AddDefaultParams(ref gameEvent);	
		gameEvent.AddParam("transactionName", "cofre_quest");
		for (int i = 0; i < GachaManager.instance.currentRewards.Count; i++)
			AddProduct(GachaManager.instance.currentRewards[i], ref productsReceived);
		productsReceived.AddVirtualCurrency("GOLD", "GRIND", GachaManager.instance.goldReward);
		gameEvent.AddParam ("transactionType", "REWARD");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// The item is listed with amount 0 and nothing spent. The transaction is typed OTHER because
	/// it only records which item became available.
	/// </summary>
	public void ItemUnlocked(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("desbloqueo");
		AddDefaultParams(ref gameEvent);
		gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.itemType)+"_"+GetString(STRING_PARAMS.itemName));
		// AddItem takes the item's name first and its type second, which is the reverse of the
		// order used to build transactionName above.
		productsReceived.AddItem(GetString(STRING_PARAMS.itemName), GetString(STRING_PARAMS.itemType), 0);
		gameEvent.AddParam ("transactionType", "OTHER");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// Spent gold is fixed at 0, so the event records which item was upgraded but not what the
	/// upgrade cost.
	/// </summary>
	public void ItemUpgraded(){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("upgrade");
		AddDefaultParams(ref gameEvent);
		gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.itemType)+"_"+GetString(STRING_PARAMS.itemName));
		productsReceived.AddItem(GetString(STRING_PARAMS.itemName), GetString(STRING_PARAMS.itemType), 0);
		productsSpent.AddVirtualCurrency("GOLD", "GRIND", 0);
		gameEvent.AddParam ("transactionType", "OTHER");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent (gameEvent);
	}
	/// <summary>
	/// The wave events add the wave block on top of the shared fields. Start sends only the
	/// starting state, while success and failure also add the current counters.
	/// </summary>
	public void WaveStarted(){
		GameEvent gameEvent = new GameEvent("oleada_empieza");
		AddDefaultParams(ref gameEvent);				
		AddWavesParams(ref gameEvent);		
		RecordEvent (gameEvent);
	}
	public void WaveSuccess(){
		GameEvent gameEvent = new GameEvent("oleada_victoria");
		AddDefaultParams(ref gameEvent);						
		AddWavesParams(ref gameEvent);
		AddWavesSpecialParams(ref gameEvent);	
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// terminationReason is added directly here because AddMissionFailedParams would also add
	/// missionLastWave.
	/// </summary>
	public void WaveFailed(){
		GameEvent gameEvent = new GameEvent("oleada_derrota");
		AddDefaultParams(ref gameEvent);		
		AddWavesParams(ref gameEvent);
		AddWavesSpecialParams(ref gameEvent);
		gameEvent.AddParam(STRING_PARAMS.terminationReason.ToString(), GetString(STRING_PARAMS.terminationReason));	
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// The three tower events send identical fields and differ only in the event name.
	/// </summary>
	public void TowerConstructed(){
		GameEvent gameEvent = new GameEvent("torre_construye");
		AddDefaultParams(ref gameEvent);		
		AddTowerParams(ref gameEvent);
		RecordEvent(gameEvent);
	}
	public void TowerUpgraded(){
		GameEvent gameEvent = new GameEvent("torre_upgrade");
		AddDefaultParams(ref gameEvent);		
		AddTowerParams(ref gameEvent);		
		RecordEvent(gameEvent);
	}
	public void TowerDestroyed(){
		GameEvent gameEvent = new GameEvent("torre_destruye");
		AddDefaultParams(ref gameEvent);				
		AddTowerParams(ref gameEvent);		
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// Reuses the wave block, so the values reported are those of the wave in progress when arrows
	/// are recovered.
	/// </summary>
	public void ArrowsRecovered(){
		GameEvent gameEvent = new GameEvent("recarga_flechas");
		AddDefaultParams(ref gameEvent);				
		AddWavesParams(ref gameEvent);
		RecordEvent(gameEvent);
	}	
	/// <summary>
	/// questKey must be stored before this call. The same applies to QuestClaimed and QuestChange.
	/// </summary>
	public void QuestCompleted(){
		GameEvent gameEvent = new GameEvent ("questCompleted");
		AddDefaultParams(ref gameEvent);
		gameEvent.AddParam(STRING_PARAMS.questKey.ToString(), GetString(STRING_PARAMS.questKey));
		RecordEvent(gameEvent);
	}
	/// <summary>
	/// The gems flag only decides whether the stored productAmount is reported as gems or as gold.
	/// The amount itself comes from persistent data either way.
	/// </summary>
	public void QuestClaimed(bool gems = false){
		Product productsReceived = new Product();
		Product productsSpent = new Product();
		GameEvent gameEvent = new GameEvent ("questClaim");
		AddDefaultParams(ref gameEvent);
		gameEvent.AddParam(STRING_PARAMS.questKey.ToString(), GetString(STRING_PARAMS.questKey));
		gameEvent.AddParam("transactionName", "questClaim");
		if(gems)
			productsReceived.AddVirtualCurrency("GEM", "PREMIUM", PersistentDataObject.instance.GetInt(INT_PARAMS.productAmount));
		else
			productsReceived.AddVirtualCurrency("GOLD", "GRIND", PersistentDataObject.instance.GetInt(INT_PARAMS.productAmount));
		gameEvent.AddParam ("transactionType", "REWARD");
		gameEvent.AddParam ("productsSpent", productsSpent);
		gameEvent.AddParam ("productsReceived", productsReceived);
		RecordEvent (gameEvent);
	}
	public void QuestChange(){
		GameEvent gameEvent = new GameEvent ("questChange");
		AddDefaultParams(ref gameEvent);
		gameEvent.AddParam(STRING_PARAMS.questKey.ToString(), GetString(STRING_PARAMS.questKey));
		RecordEvent(gameEvent);
	}

	//UTILS
	void RecordEvent(GameEvent gameEvent){
		// Logs before sending, so every event built by this class leaves a log line with its name.
		Utils.Log("ANALYTICS: "+gameEvent.Name);
		// All event methods end here, so this is the one place where events reach the SDK.
		DDNA.Instance.RecordEvent<GameEvent>(gameEvent);
	}
	/// <summary>
	/// Turns one gacha reward into a product entry, with a type label and a name built from the
	/// reward's components. The element must carry ItemInfo and a GachaItem, plus the component
	/// that matches its kind.
	/// </summary>
	void AddProduct(GachaManager.ItemReward itemReward, ref Product products){
		string itemName = string.Empty;
		string itemType = string.Empty;
		int itemAmount = 0;		
		// previewElementType is the value ElementsStore uses to decide which kind of element this
		// is.
		ItemInfo itemInfo = itemReward.element.GetComponent<ItemInfo>();
		// The checks run in order and the first match wins. An element that matches none of them
		// is still added, with the empty name and type it started with.
		if(ElementsStore.instance.IsArrow(itemInfo.previewElementType)){			
			itemType = "MUNICION";
			Arrow arrow = itemReward.element.GetComponent<Arrow>();
			// The name is level, arrow type and damage type joined by underscores. For example, a
			// level 3 arrow gives "3_<arrowType>_<damageType>".
			itemName = arrow.GetComponent<GachaItem>().level+"_"+arrow.arrowType+"_"+arrow.damage.damageType;
		}		
		else if(ElementsStore.instance.IsTower(itemInfo.previewElementType)){			
			itemType = "TORRE";
			TowerAttack towerAttack = itemReward.element.GetComponent<TowerAttack>();
			// Towers have no type of their own here, so the name is only the level and the damage
			// type.
			itemName = towerAttack.GetComponent<GachaItem>().level+"_"+towerAttack.damage.damageType;
		}		
		else if(ElementsStore.instance.IsStrategic(itemInfo.previewElementType)){
			itemType = "ESTRATEGICO";
			StrategicObject strategicObject = itemReward.element.GetComponent<StrategicObject>();
			// Strategic objects, bows and bracers all use the same level_type pattern.
			itemName = strategicObject.GetComponent<GachaItem>().level+"_"+strategicObject.type.ToString();
		}		
		else if(ElementsStore.instance.IsBow(itemInfo.previewElementType)){				
			itemType = "ARCO";
			Bow bow = itemReward.element.GetComponent<Bow>();
			itemName = bow.GetComponent<GachaItem>().level+"_"+bow.type.ToString();
		}		
		else if(ElementsStore.instance.IsBracer(itemInfo.previewElementType)){			
			itemType = "BRAZAL";
			Bracer bracer = itemReward.element.GetComponent<Bracer>();
			itemName = bracer.GetComponent<GachaItem>().level+"_"+bracer.type.ToString();
		}		
		// The amount comes from the reward record and not from the component, so it is the same
		// for every kind of item.
		itemAmount = itemReward.amount;
		products.AddItem(itemName, itemType, itemAmount);
	}	

}
