/*
 * Keeps the player's profile in one instance that survives scene loads: level and stars, gold,
 * gems, energy with timed regeneration, the equipped bow and bracer, owned arrow amounts, and the
 * mission's ectoplasm and quiver. Awake fills the inspector item lists from saved user info held
 * by GameManager or from defaults, then restores level, stars and energy. Setters persist the
 * value through PersistentDataObject and refresh the GUI. Energy regains one point per 600
 * seconds, tracked through GameManager.lastEnergyCheck, the CheckTime coroutine and a rescheduled
 * notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Enums;

public class UserManager : MonoBehaviour
{
	/// <summary>
	/// An arrow paired with how many shots of it are available.
	/// </summary>
	[System.Serializable]
	public class ArrowAmount{
		public Arrow arrow;
		public int amount;
	}

	[System.Serializable]
	public class ItemUnlock{
		public int stars;
		public ELEMENT_TYPE type;
	}

	/// <summary>
	/// Indexed by level: the star total at which the player leaves that level, also shown as the
	/// progress target.
	/// </summary>
	public int[] starLevels;

	[System.Serializable]
	public class PlayerLevelInfo{
		public int energy;
		public int extraDamage;
		public List<ItemUnlock> items;
	}
	
	/// <summary>
	/// Per level energy cap and bonus damage applied to arrows[0]; the last index is the highest
	/// reachable level.
	/// </summary>
	public PlayerLevelInfo[] playerLevels;
	
	/// <summary>
	/// Exchange rate used by GetGoldPerGem and GetGemsPerGold.
	/// </summary>
	public int goldPerGem = 20;
	public int gemsPerEnergy = 1; 

	/// <summary>
	/// Gems charged by RecoverArrows.
	/// </summary>
	public int recoverArrowsCost = 10;

	[Header("")]
	public int level;
	public int currentStars;
	int gold;
	int gems;
	int energy = 999;

	int ectoplasm;

	[Header("Construction")]
	public List<Towers> towers;
	public List<StrategicObject> strategics;
	
	[Header("Action")]
	public List<Bracer> bracers;
	int selectedBracer;
	public List<Bow> bows;
	int selectedBow;
	public List<ArrowAmount> arrows;
	
	/// <summary>
	/// Arrows taken into the current mission; indices 1 to 5 map to the saved quiver slots, and
	/// index 0 is never written to a slot.
	/// </summary>
	[HideInInspector]
	public List<ArrowAmount> selectedArrows;
	/// <summary>
	/// Snapshot of selectedArrows taken by UpdateSelectedArrowsWave so RecoverSelectedArrowsWave
	/// can restore it.
	/// </summary>
	List<ArrowAmount> selectedArrowsWave;

	/// <summary>
	/// Ectoplasm earned in the current wave, held apart until RecoverEctoplasmWave adds it.
	/// </summary>
	int ectoplasmWave;

	GameData.UserInfo userInfo;
	
	public static UserManager instance;

	/// <summary>
	/// When the next energy point is due; CheckTime counts down to it.
	/// </summary>
	public System.DateTime nextEnergyPoint;
	Coroutine checkTimeRoutine;

	/// <summary>
	/// Id of the scheduled energy notification, mirrored in PlayerPrefsX so it can be cancelled
	/// after a restart.
	/// </summary>
	int energyNotificationID = -1;
	
	void Awake(){
		
		// Only the first instance survives scene loads; later copies destroy their own GameObject.
		if (instance == null){
			
			instance = this;
			DontDestroyOnLoad(this.gameObject);
			
			// Level is set before stars and energy because both read starLevels and playerLevels
			// at the current level; SetEnergy with loadData true also credits energy regained
			// while the game was closed.
			if(GameManager.instance.canLoadData){
				LoadData();
				SetLevel(GameManager.instance.level);
				SetStars(GameManager.instance.stars);
				SetEnergy(GameManager.instance.energy, true);
			}else{
				LoadDefaultData();
			}
			

			selectedArrows = new List<ArrowAmount>();
			selectedArrowsWave = new List<ArrowAmount>();


			// In the tutorial the quiver is preset to arrows[0] and electric arrows. The same
			// ArrowAmount object goes into both lists, so a change to one entry shows in the other
			// until UpdateSelectedArrowsWave replaces the snapshot.
			if(!GameManager.instance.tutorialDone){

				for(int i=0; i < arrows.Count;i ++){
					if(i == 0 || arrows[i].arrow.type.Equals(ELEMENT_TYPE.ARROW_ELECTRIC)){
						ArrowAmount item = new ArrowAmount();
						item.arrow = arrows[i].arrow;
						item.amount = arrows[i].amount;
						
						selectedArrows.Add (item);
						selectedArrowsWave.Add (item);
					}
				}
			}
		}  else   {
			
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Fresh profile: items get level 1 card progress, then level, stars, gold and gems start at
	/// zero and energy starts at the level 0 cap.
	/// </summary>
	void LoadDefaultData(){

		for(int i=0; i < towers.Count;i ++){

			GachaManager.CardAmountInfo card = new GachaManager.CardAmountInfo();

			// The fire tower starts with one of the five cards needed; every other tower starts
			// with none.
			if(towers[i].type.Equals(ELEMENT_TYPE.TOWER_FIRE1)){
				card.amount = 1;
			}else{
				card.amount = 0;
			}

			card.amountNeeded = 5;

			GameData.ItemGacha item = new GameData.ItemGacha(towers[i].type, GachaManager.LEVELS.LVL1, card);

			towers[i].GetComponent<GachaItem>().SetValues(item);
		}

		for(int i=0; i < strategics.Count;i ++){

			GachaManager.CardAmountInfo card = new GachaManager.CardAmountInfo();

			card.amount = 0;

			card.amountNeeded = 5;

			GameData.ItemGacha item = new GameData.ItemGacha(strategics[i].type, GachaManager.LEVELS.LVL1, card);

			strategics[i].GetComponent<GachaItem>().SetValues(item);
		}

		// Bows, bracers and arrows start at index 1, so the entry at index 0 gets no gacha values.
		for(int i=1; i < bows.Count;i ++){

			GachaManager.CardAmountInfo card = new GachaManager.CardAmountInfo();

			card.amount = 0;

			card.amountNeeded = 2;

			GameData.ItemGacha item = new GameData.ItemGacha(bows[i].type, GachaManager.LEVELS.LVL1, card);

			bows[i].GetComponent<GachaItem>().SetValues(item);
		}

		for(int i=1; i < bracers.Count;i ++){

			GachaManager.CardAmountInfo card = new GachaManager.CardAmountInfo();

			card.amount = 0;

			card.amountNeeded = 2;

			GameData.ItemGacha item = new GameData.ItemGacha(bracers[i].type, GachaManager.LEVELS.LVL1, card);

			bracers[i].GetComponent<GachaItem>().SetValues(item);
		}

		for(int i=1; i < arrows.Count;i ++){

			GachaManager.CardAmountInfo card = new GachaManager.CardAmountInfo();

			// Electric arrows start with one of ten cards.
			if(arrows[i].arrow.type.Equals(ELEMENT_TYPE.ARROW_ELECTRIC)){
				card.amount = 1;
			}else{
				card.amount = 0;
			}

			card.amountNeeded = 10;

			GameData.ItemGacha item = new GameData.ItemGacha(arrows[i].arrow.type, GachaManager.LEVELS.LVL1, card);

			arrows[i].arrow.GetComponent<GachaItem>().SetValues(item);
		}

		SetLevel(0);
		SetStars(0);
		SetGold(0);
		SetGems(0);
		
		// Energy set to the cap takes the full branch of SetEnergy, so no regeneration countdown
		// starts.
		SetEnergy(playerLevels[0].energy);


		SetSelectedBow(0);
		SetSelectedBracer(0);

	}

	/// <summary>
	/// Saved items are matched to inspector entries by position, so no saved list may be longer
	/// than its inspector list; as in the defaults, index 0 of bows, bracers and arrows is skipped.
	/// </summary>
	void LoadData(){

		userInfo = GameManager.instance.GetUserInfo();

		for(int i=0; i < userInfo.towers.Count;i ++){
			towers[i].GetComponent<GachaItem>().SetValues(userInfo.towers[i]);
		}

		for(int i=0; i < userInfo.strategics.Count;i ++){
			strategics[i].GetComponent<GachaItem>().SetValues(userInfo.strategics[i]);
		}
		
		for(int i=0; i < userInfo.bows.Count;i ++){
			if(i>0){
				bows[i].GetComponent<GachaItem>().SetValues(userInfo.bows[i]);
			}
		}
		
		for(int i=0; i < userInfo.bracers.Count;i ++){
			if(i>0){
				bracers[i].GetComponent<GachaItem>().SetValues(userInfo.bracers[i]);
			}
		}
		
		for(int i=0; i < userInfo.arrows.Count;i ++){

			if(i>0){
				arrows[i].arrow.GetComponent<GachaItem>().SetValues(userInfo.arrows[i]);
			}
		}

		SetGold(userInfo.gold);
		SetGems(userInfo.gems);

		SetSelectedBow(userInfo.selectedBow);
		SetSelectedBracer(userInfo.selectedBracer);

	}

	public void AddStar(int stars){
		SetStars (currentStars + stars);
	}

	/// <summary>
	/// With starLevels {10, 25}, 12 stars at level 0 reach the threshold and trigger AddLevel. Only
	/// one level is gained per call, even if the next threshold is also passed. At the last player
	/// level the threshold is ignored and only the GUI is refreshed.
	/// </summary>
	void SetStars(int amount){
		currentStars = amount;

		if(currentStars >= starLevels[level] && level < playerLevels.Length-1){
			AddLevel();
		}else{
			GUIManagerMenu.instance.UpdatePlayerLevel(level,currentStars,starLevels[level]);
		}
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.userXP, currentStars);
		Utils.Log ("Stars: " + currentStars);
		GameManager.instance.UpdateStars(currentStars);
	}

	/// <summary>
	/// The current level's bonus is removed from arrows[0] before SetLevel adds the next one, so
	/// the arrow carries one level's bonus. Energy is then refilled to the new level's cap.
	/// </summary>
	public void AddLevel(){

		arrows[0].arrow.damage.damage -= playerLevels[level].extraDamage;

		SetLevel (level+1);
		SetEnergy(playerLevels[level].energy);
		AnalyticsManager.instance.LevelUp();
	}

	/// <summary>
	/// The stored level name is one-based: level 0 is saved as level_1. The new extraDamage is
	/// added without removing any earlier bonus; AddLevel subtracts the old one first.
	/// </summary>
	public void SetLevel (int lvl){
		level = lvl;
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.userLevel, level);
		
		PersistentDataObject.instance.SetString(STRING_PARAMS.levelUpName, "level_"+(level+1));
		
		arrows[0].arrow.damage.damage += playerLevels[level].extraDamage;
		
		GUIManagerMenu.instance.UpdatePlayerLevel(level,currentStars,starLevels[level]);
		Utils.Log ("Level: " + level);
		GameManager.instance.UpdateLevel(level);
	}

	public int GetLevel(){
		return level;
	}


	/// <summary>
	/// Sets, rather than adds to, the owned amount of each matching arrow, using the level 1 amount
	/// reported by GachaManager.
	/// </summary>
	public void AddArrow(Arrow newArrow){

		for(int i=0; i<arrows.Count;i ++){
			if(arrows[i].arrow.type.Equals(newArrow.type)){
				arrows[i].amount = GachaManager.instance.GetArrowUpgrade(GachaManager.LEVELS.LVL1, arrows[i].arrow.arrowType).amount;
			}
		}

		GameManager.instance.UpdateGameInfo();
	}
	

	public void AddBow(Bow newBow){
		
	}
	
	public void AddBracer(Bracer newBracer){
		
	}
	
	/// <summary>
	/// The index selects from bows; the bow's type name is stored for mission tracking.
	/// </summary>
	public void SetSelectedBow(int index){
		Utils.Log ("Set Selected Bow: " + index);
		selectedBow = index;
		PersistentDataObject.instance.SetString(STRING_PARAMS.missionEquippedBow, bows[selectedBow].type.ToString());
	}

	public int GetSelectedBow(){
		Utils.Log ("Get Selected Bow: " + selectedBow);
		return selectedBow;
	}
	
	public void SetSelectedBracer(int index){
		selectedBracer = index;
		PersistentDataObject.instance.SetString(STRING_PARAMS.missionEquippedBracer, bracers[selectedBracer].type.ToString());
	}

	public int GetSelectedBracer(){
		return selectedBracer;
	}

	public void ModifyEctoplasm(int amount){
		SetEctoplasm(ectoplasm + amount);
	}
	
	/// <summary>
	/// Negative results are clamped to 0, so overspending empties the balance.
	/// </summary>
	public void SetEctoplasm(int amount){
		ectoplasm = amount;
		
		if(ectoplasm < 0){
			ectoplasm = 0;
		}
		
		LevelSettings.instance.guiManager.UpdateEctoplasm(ectoplasm);
	}

	public int GetEctoplasm(){
		return ectoplasm;
	}

	/// <summary>
	/// The Modify methods also ask GameManager to refresh its saved info; the Set methods alone
	/// only persist the value and update the GUI, which is what the load methods use.
	/// </summary>
	public void ModifyGold(int amount){
		SetGold(gold + amount);
		GameManager.instance.UpdateGameInfo();
	}
	
	public void SetGold(int amount){
		gold = amount;
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.resourceBalanceGold, gold);
		
		GUIManagerMenu.instance.playerInfoPanelScript.UpdateGoldAmount(gold);
	}

	public int GetGold(){
		return gold;
	}

	public void ModifyGems(int amount){
		SetGems(gems + amount);
		GameManager.instance.UpdateGameInfo();
	}
	
	public void SetGems(int amount){
		gems = amount;
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.resourceBalanceGems, gems);
		
		GUIManagerMenu.instance.playerInfoPanelScript.UpdateGemsAmount(gems);
	}
	
	public int GetGems(){
		return gems;
	}

	/// <summary>
	/// firstLoad stops SetEnergy from starting a countdown; CheckIfAddEnergy uses it because it
	/// sets up the timer itself.
	/// </summary>
	public void ModifyEnergy(int amount, bool firstLoad = false){
		SetEnergy(energy + amount, false, firstLoad);
	}

	/// <summary>
	/// Each call first cancels the pending notification. Values at or above the cap are clamped to
	/// it and stop the countdown; below the cap a notification is scheduled for when the cap would
	/// be reached.
	/// </summary>
	public void SetEnergy(int amount, bool loadData = false, bool firstLoad = false){
		energy = amount;


		energyNotificationID = PlayerPrefsX.GetInt ("ENERGY_NOTIFICATION_ID", -1);
		
		if (energyNotificationID != -1){
			NotificationManager.Cancel (energyNotificationID);
			PlayerPrefsX.SetInt("ENERGY_NOTIFICATION_ID", -1);
		}

		if(energy >= playerLevels[level].energy){
			energy = playerLevels[level].energy;
			GUIManagerMenu.instance.playerInfoPanelScript.DeactivateEnergyTimer();

			if(checkTimeRoutine != null){
				StopCoroutine(checkTimeRoutine);
				checkTimeRoutine = null;
			}
		}else{
			string energyNotificationText = LanguageManager.Instance.GetTextValue("NOTIFICATION_ENERGY").Replace("\\n","\n");

			// One point takes 600 seconds: cap 20 with 17 energy schedules the notification 1800
			// seconds (30 minutes) ahead.
			System.TimeSpan timeNotification = new System.TimeSpan(0,0,(playerLevels[level].energy-energy)*600);

			energyNotificationID = NotificationManager.SendWithAppIcon(timeNotification, "Skull Towers", energyNotificationText, Color.white, NotificationIcon.IconBlack, true);

			PlayerPrefsX.SetInt("ENERGY_NOTIFICATION_ID", energyNotificationID);

			GUIManagerMenu.instance.playerInfoPanelScript.ActivateEnergyTimer();

			// loadData credits the time the game was closed. Otherwise a new 10 minute countdown
			// starts only if none is running, so spending energy mid-countdown keeps the current
			// timer.
			if(loadData){
				CheckIfAddEnergy();
			}else if(!firstLoad && checkTimeRoutine == null){

				Utils.Log("ENERGY 9");
				GameManager.instance.lastEnergyCheck = System.DateTime.Now;
				GameManager.instance.UpdateEnergyInfo();

				nextEnergyPoint = System.DateTime.Now.AddMinutes(10);
				checkTimeRoutine = StartCoroutine(CheckTime());
			}	
		}

		PersistentDataObject.instance.SetInt(INT_PARAMS.resourceBalanceEnergy, energy);
		PersistentDataObject.instance.SetInt(INT_PARAMS.resourceBalanceEnergyCap, playerLevels[level].energy);
		
		GUIManagerMenu.instance.playerInfoPanelScript.UpdateEnergyAmount(energy, playerLevels[level].energy);
		Utils.Log ("Energy: " + energy);
		GameManager.instance.UpdateEnergy(energy);
	}

	public bool IsFullEnergy(){
		return energy >= playerLevels[level].energy;
	}

	public int GetEnergy(){
		return energy;
	}

	/// <summary>
	/// Converts time since lastEnergyCheck into whole points: 1500 seconds gives 2 points with 300
	/// seconds left over, so the next point is due in 300 seconds.
	/// </summary>
	void CheckIfAddEnergy(){

		if(!IsFullEnergy()){

			System.TimeSpan timeDifference = System.DateTime.Now - GameManager.instance.lastEnergyCheck;

			Utils.Log("Difference: " + timeDifference.TotalSeconds);
			
			int energyDiference = (int)System.Math.Floor(timeDifference.TotalSeconds/600);
			
			int extraTime = (int)System.Math.Floor(timeDifference.TotalSeconds%600);

			Utils.Log("EnergyToAdd: " + energyDiference);
			Utils.Log("ExtraTime: " + extraTime);

			// With firstLoad true, SetEnergy runs without loadData, so this method is not
			// re-entered and no countdown starts there.
			ModifyEnergy(energyDiference, true);
			// The credited points' time is counted from now on, so the next start does not credit it again.
			GameManager.instance.lastEnergyCheck = GameManager.instance.lastEnergyCheck.AddSeconds(energyDiference * 600);
			GameManager.instance.UpdateEnergyInfo();

			// TimeSpan.ToString shows hh:mm:ss, e.g. 00:05:00; CheckTime replaces it with the
			// mm:ss form.
			System.TimeSpan nextEnergy = System.TimeSpan.FromSeconds(600 - extraTime);
			
			GUIManagerMenu.instance.playerInfoPanelScript.timerText.text = nextEnergy.ToString();


			nextEnergyPoint = System.DateTime.Now + nextEnergy;
			
			if(checkTimeRoutine == null){
				checkTimeRoutine = StartCoroutine(CheckTime());
			}
			
		}else{

			if(checkTimeRoutine != null){
				StopCoroutine(checkTimeRoutine);
				checkTimeRoutine = null;
			}
			GUIManagerMenu.instance.playerInfoPanelScript.DeactivateEnergyTimer();
		}


	}

	/// <summary>
	/// Ticks once per second until stopped. Before nextEnergyPoint it shows the remaining time,
	/// e.g. 4 minutes 7 seconds as 04:07. Once that moment has passed it adds one point and starts
	/// a new 10 minute wait.
	/// </summary>
	IEnumerator CheckTime(){

		while(true){

			if(System.DateTime.Compare(System.DateTime.Now, nextEnergyPoint) < 0) {

				System.TimeSpan timeToPoint = nextEnergyPoint - System.DateTime.Now;

				string minutes = "";

				if(timeToPoint.Minutes < 10){
					minutes = "0"+(timeToPoint.Minutes).ToString();
				}else{
					minutes = (timeToPoint.Minutes).ToString();
				}

				string seconds = "";

				if(timeToPoint.Seconds < 10){
					seconds = "0"+(timeToPoint.Seconds).ToString();
				}else{
					seconds = (timeToPoint.Seconds).ToString();
				}
				
				GUIManagerMenu.instance.playerInfoPanelScript.timerText.text = minutes+":"+seconds;

			}else{
				
				GUIManagerMenu.instance.playerInfoPanelScript.timerText.text = "10:00";
				
				// checkTimeRoutine is still set here, so ModifyEnergy neither starts another
				// coroutine nor resets nextEnergyPoint.
				ModifyEnergy(1);
				Utils.Log("ENERGY 8");
				GameManager.instance.lastEnergyCheck = System.DateTime.Now;
				GameManager.instance.UpdateEnergyInfo();

				// At the cap, ModifyEnergy has already hidden the timer and stopped this countdown.
				if(!IsFullEnergy()){
					nextEnergyPoint = System.DateTime.Now.AddMinutes(10);
				}
			}
			
			yield return new WaitForSeconds(1);
		}

	}
	
	/// <summary>
	/// Shakes the camera and reports the failed mission. After the death message it shows the video
	/// panel when a network is reachable, otherwise the game over panel.
	/// </summary>
	public void KillPlayer(){

		Utils.ShakeCamera(1f, 200, 90, 1);
		AnalyticsManager.instance.MissionFailed();

		LevelSettings.instance.messageManager.ShowMessage(MESSAGE_TYPE.DEATHS, delegate()
		                                                  {
			CountdownVideo();
		});
		

	}

	void CountdownVideo()
	{
		if(!Application.internetReachability.Equals(NetworkReachability.NotReachable))
		{
			LevelSettings.instance.guiManager.ActivateVideoPanel();
		}
		else
		{
			LevelSettings.instance.guiManager.ActivateGameOverPanel();
		}
	}
	
	/// <summary>
	/// The amount is decremented with no lower bound, then shown in the GUI slot with the same
	/// index.
	/// </summary>
	public void DecreaseArrowAmount(int index){
		selectedArrows[index].amount--;
		LevelSettings.instance.guiManager.UpdateArrowAmount(index, selectedArrows[index].amount);
	}

	/// <summary>
	/// True as soon as one unlocked tower, or for any other type one unlocked strategic, has a
	/// prize no higher than the current ectoplasm.
	/// </summary>
	public bool CheckPrizes(BaseElementPanel.BASE_TYPE type){
		if(type.Equals(BaseElementPanel.BASE_TYPE.TOWER)){
			for(int i = 0; i < towers.Count; i++){
				if(ElementsStore.instance.GetTower(towers[i].type).state.Equals(ELEMENT_STATE.UNLOCKED) && towers[i].prize <= ectoplasm){
					return true;
				}
			}
		}else{
			for(int i = 0; i < strategics.Count; i++){
				if(ElementsStore.instance.GetStrategic(strategics[i].type).state.Equals(ELEMENT_STATE.UNLOCKED) && strategics[i].prize <= ectoplasm){
					return true;
				}
			}
		}

		return false;
	}

	public void UpgradeArrowAmount(Arrow arrowUpgrade, int amount){
		for(int i=0; i<arrows.Count;i ++){
			if(arrows[i].arrow.type.Equals(arrowUpgrade.type)){
				arrows[i].amount = amount;
			}
		}
	}

	/// <summary>
	/// -1 means no arrow of that type is in arrows.
	/// </summary>
	public int GetArrowAmount(ELEMENT_TYPE arrowType){
		for(int i=0; i<arrows.Count;i ++){
			if(arrows[i].arrow.type.Equals(arrowType)){
				return arrows[i].amount;
			}
		}

		return -1;
	}

	public int GetGoldPerGem(int gems){
		return gems*goldPerGem;
	}

	/// <summary>
	/// Gems needed for a gold amount, rounded up with a minimum of one. With goldPerGem 20, 45 gold
	/// gives 2 with a remainder of 5, so 3 gems; 10 gold gives 1.
	/// </summary>
	public int GetGemsPerGold(int gold){


		int res = gold/goldPerGem;

		float leftOver = gold%goldPerGem;

		if(res == 0){
			return 1;
		}else{
			if(leftOver > 0){
				res++;
			}

			return res;
		}
	}

	public void UpdateEctoplasmWave(int ect){
		ectoplasmWave += ect;
	}

	/// <summary>
	/// The effect plays only when something was earned; the wave total is then added and reset for
	/// the next wave.
	/// </summary>
	public void RecoverEctoplasmWave(){
		if(ectoplasmWave > 0){
			LevelSettings.instance.guiManager.EctoplasmFX.Play();
		}
		ModifyEctoplasm(ectoplasmWave);
		ectoplasmWave = 0;
	}

	/// <summary>
	/// Copies each entry into a new ArrowAmount, so later decrements of selectedArrows leave the
	/// snapshot unchanged.
	/// </summary>
	public void UpdateSelectedArrowsWave(){

		selectedArrowsWave.Clear ();
		
		for(int i=0; i < selectedArrows.Count;i ++){
			ArrowAmount item = new ArrowAmount();
			item.arrow = selectedArrows[i].arrow;
			item.amount = selectedArrows[i].amount;
			
			selectedArrowsWave.Add (item);
		}
	}

	/// <summary>
	/// Puts the snapshot's own objects back, not copies, so both lists share entries until the next
	/// UpdateSelectedArrowsWave; every GUI slot except index 0 is refreshed.
	/// </summary>
	public void RecoverSelectedArrowsWave(){
		
		selectedArrows.Clear ();
		
		for(int i=0; i < selectedArrowsWave.Count;i ++){
			
			selectedArrows.Add (selectedArrowsWave[i]);
			
			if(i>0){
				LevelSettings.instance.guiManager.UpdateArrowAmount(i,selectedArrows[i].amount);
			}
		}
	}

	/// <summary>
	/// Clears the five quiver slots and the per-mission and per-wave counters; the last wave
	/// counter restarts at 1, not 0.
	/// </summary>
	private void ResetLevelPersistentData (){

		PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot1Name, string.Empty);
		PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot2Name, string.Empty);
		PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot3Name, string.Empty);
		PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot4Name, string.Empty);
		PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot5Name, string.Empty);
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot1Amount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot2Amount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot3Amount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot4Amount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot5Amount, 0);
		

		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot1StartAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot2StartAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot3StartAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot4StartAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot5StartAmount, 0);
		
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot1StartWaveAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot2StartWaveAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot3StartWaveAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot4StartWaveAmount, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot5StartWaveAmount, 0);
		
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionShots, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionSkullshots, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveSkullshots, 0);
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveShots, 0);
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionBracer, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveBracer, 0);
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionHits, 0);
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveHits, 0);
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionLastWave, 1);
		
		
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionBasicArrows, 0);
		PersistentDataObject.instance.SetInt(INT_PARAMS.missionWaveBasicArrows, 0);

	}

	/// <summary>
	/// Saves the start amount and a level-arrowType-damageType name for selected arrows at indices
	/// 1 to 5; index 0 and any index above 5 are not saved.
	/// </summary>
	public void UpdateMissionQuiverSlot(){

		ResetLevelPersistentData ();
		
		for(int i=0; i < selectedArrows.Count;i ++){

			switch(i) {

			case 1:
					PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot1StartAmount, selectedArrows[i].amount);
					PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot1Name, selectedArrows[i].arrow.GetComponent<GachaItem>().level+"-"+selectedArrows[i].arrow.arrowType+"-"+selectedArrows[i].arrow.damage.damageType);
				break;
			case 2:
				PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot2StartAmount, selectedArrows[i].amount);
				PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot2Name, selectedArrows[i].arrow.GetComponent<GachaItem>().level+"-"+selectedArrows[i].arrow.arrowType+"-"+selectedArrows[i].arrow.damage.damageType);
				break;
			case 3:
				PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot3StartAmount, selectedArrows[i].amount);
				PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot3Name, selectedArrows[i].arrow.GetComponent<GachaItem>().level+"-"+selectedArrows[i].arrow.arrowType+"-"+selectedArrows[i].arrow.damage.damageType);
				break;
			case 4:
				PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot4StartAmount, selectedArrows[i].amount);
				PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot4Name, selectedArrows[i].arrow.GetComponent<GachaItem>().level+"-"+selectedArrows[i].arrow.arrowType+"-"+selectedArrows[i].arrow.damage.damageType);
				break;
			case 5:
				PersistentDataObject.instance.SetInt(INT_PARAMS.missionQuiverSlot5StartAmount, selectedArrows[i].amount);
				PersistentDataObject.instance.SetString(STRING_PARAMS.missionQuiverSlot5Name, selectedArrows[i].arrow.GetComponent<GachaItem>().level+"-"+selectedArrows[i].arrow.arrowType+"-"+selectedArrows[i].arrow.damage.damageType);
				break;
			}
		}
	}

	/// <summary>
	/// Refills every selected arrow except index 0 to its owned amount and charges
	/// recoverArrowsCost gems; the balance check lives in CanRecoverArrows.
	/// </summary>
	public void RecoverArrows(){
		
		for(int i=1; i < selectedArrows.Count;i ++){
			
			for(int j = 0; j < arrows.Count; j++){

				if(selectedArrows[i].arrow.type.Equals(arrows[j].arrow.type)){
					selectedArrows[i].amount = arrows[j].amount;
				}
			}
			
			LevelSettings.instance.guiManager.UpdateArrowAmount(i,selectedArrows[i].amount);
		}

		ModifyGems(-recoverArrowsCost);
		AnalyticsManager.instance.ArrowsRecovered();
	}

	/// <summary>
	/// False with fewer gems than the cost or with only one arrow selected; otherwise true if any
	/// selected arrow is below its owned amount.
	/// </summary>
	public bool CanRecoverArrows(){
		bool canRecover = false;

		if(GetGems() < recoverArrowsCost || selectedArrows.Count == 1){
			return false;
		}

		for(int i=0; i < selectedArrows.Count;i ++){
			
			for(int j = 0; j < arrows.Count; j++){
				
				if(selectedArrows[i].arrow.type.Equals(arrows[j].arrow.type) && arrows[j].amount > selectedArrows[i].amount){
					canRecover = true;
				}
			}
		}

		return canRecover;
	}


	/// <summary>
	/// Draws random indices from 1 up (Random.Range excludes the upper bound) until the element
	/// store reports one unlocked; at least one such entry must exist or the loop does not end.
	/// </summary>
	public ELEMENT_TYPE GetUnlockedArrow(){
		int i = 1;
		do {
			i = Random.Range(1,arrows.Count);
		}while(ElementsStore.instance.GetArrow(arrows[i].arrow.type).state != ELEMENT_STATE.UNLOCKED);
		
		return arrows[i].arrow.type;
	}

	/// <summary>
	/// Same sampling over all towers, index 0 included.
	/// </summary>
	public ELEMENT_TYPE GetUnlockedTower(){
		int i = 0;
		do {
			i = Random.Range(0,towers.Count);
		}while(ElementsStore.instance.GetTower(towers[i].type).state != ELEMENT_STATE.UNLOCKED);
		
		return towers[i].type;
	}
	
	public ELEMENT_TYPE GetUnlockedBow(){
		int i = 1;
		do {
			i = Random.Range(1,bows.Count);
		}while(ElementsStore.instance.GetBow(bows[i].type).state != ELEMENT_STATE.UNLOCKED);
		
		return bows[i].type;
	}
	
	public ELEMENT_TYPE GetUnlockedBracer(){
		int i = 1;
		do {
			i = Random.Range(1,bracers.Count);
		}while(ElementsStore.instance.GetBracer(bracers[i].type).state != ELEMENT_STATE.UNLOCKED);
		
		return bracers[i].type;
	}
}
