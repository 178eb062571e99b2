/*
 * A plain singleton, not a component, that holds the state of the level being played: level info,
 * difficulty, saved score record, stage and character references, chosen bow and bracer, and
 * music. initTravelingToLevel stores the chosen level and moves the menus to armor selection.
 * LoadLevel then starts LoadLevelCoroutine, which fills default gear, preloads the level's sounds,
 * destroys leftover menu and shop objects and loads the level scene. Stage and Character are
 * assigned from outside, and many methods use stageInfo or character without a null check, so
 * those must be set first. ResetStageController replaces the instance and drops all of this state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LevelController 
{
	/// <summary>
	/// Created on first GetInstance call and kept until ResetStageController replaces it.
	/// </summary>
	static LevelController instance = null;
	private CharacterIAController character;
	private LevelDetail levelDetail;
	private LevelDetail.LevelDetailInfo levelInfo;
	private StageInfo stageInfo;
	private GameController.ScoreInfo scoreInfo;

    public AudioSource BackgroundMusicAudiosource { get; private set; }

	private string chapterName;
	private string stageName;

	public AudioClip backgroundMusic;
	public AudioClip effectsMusic;

	private GameController.DIFFICULT levelDifficult;
    private GameObject bowSelected;
    private GameObject bracerSelected;

    public bool fromTheBeginning = true;

	private GameController gameController;
    public int currentEctoPlasm = 0;

	public CharacterIAController Character
	{
		get
		{
			// Returns the stored character unchanged in both branches.
			return character = character != null ? character : null;
		}
		set
		{
			character = value;
		}
	}

	public StageInfo Stage
	{
		get
		{
			return stageInfo;
		}
		set
		{
			stageInfo = value;
		}
	}

    public LevelDetail GetLevelDetail
    {
        get { return levelDetail; }
    }
    
    public float MusicPosition
    {
        get
        {
            // Playback position of the level music in seconds, or 0 when no music source has been
            // started.
            return (BackgroundMusicAudiosource == null) ? 0 : BackgroundMusicAudiosource.time;
        }
    }

	public static LevelController GetInstance()
	{
		if(instance == null)
		{
			instance = new LevelController();
		}
		return instance;
	}

	public static LevelController ResetStageController()
	{
		// Always builds a fresh instance, unlike GetInstance.
		instance = new LevelController();
		return instance;
	}

	/// <summary>
	/// The score lookup uses the same logic name and difficulty that are stored here, and the menu
	/// change runs last.
	/// </summary>
	public void initTravelingToLevel(LevelDetail.LevelDetailInfo levelInfo, GameController.DIFFICULT difficult)
	{

		levelDifficult = difficult;
		setLevelName(levelInfo.logicName);
		setStageDetail(levelInfo);
		setStageScoreInfo(GameController.GetInstance().GetScoreOf(levelInfo.logicName, difficult));
		initPreviewLevel();
	}

	public void initPreviewLevel()
	{
		ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.ARMORSELECTION);
	}

    internal int GetCurrentLevel()
    {
        // 0 when no level has been chosen yet.
        if (this.levelInfo == null)
            return 0;

        return Utils.GetLevelIndex(this.levelInfo.logicName);
    }

	public Hashtable getEnemyInStage()
	{
		return stageInfo.getEnemies();
	}

	public void setLevelName(string newName)
	{
		this.stageName = newName;
	}

	public string getLevelName()
	{
		// Falls back to "TEST_LEVEL" when no level name is set.
		return (stageName != null) ? stageName : "TEST_LEVEL";
	}

	public int GetLevelMoney()
	{
		if(stageInfo != null){
			return stageInfo.stageMoney;
		}
		return 0;
	}

	public int GetLevelPoints()
	{
		return  stageInfo.stagePoints;
	}

	/// <summary>
	/// Health and enemy scores each earn 3 points at 0.8 or more, 2 points at 0.4 or more, and 1
	/// point below that. A total of 6 gives 3 stars, 4 or 5 gives 2, and 2 or 3 gives 1. Example:
	/// health 0.9 (3) with enemy 0.5 (2) totals 5, giving 2 stars.
	/// </summary>
	public int GetStageStars()
	{
		var healthScore = character.GetFinalHealth();
		var enemyScore =  stageInfo.GetEnemiesLost();
		var points = 0;
		if(healthScore>= 0.8f){
			points += 3;
		}else if(healthScore < 0.8f && healthScore >= 0.4f){
			points += 2;
		}else{
			points += 1;
		}
		if(enemyScore>= 0.8f){
			points += 3;
		}else if(enemyScore < 0.8f && enemyScore >= 0.4f){
			points += 2;
		}else{
			points += 1;
		}
		if(points == 6){
			return 3;
		}else if(points > 3){
			return 2;
		}else{
			return 1;
		}
	}



	public GameController.DIFFICULT GetDifficult()
	{
		return levelDifficult;
	}

	public bool IsLevelComplete()
	{
		return scoreInfo.complete;
	}

	public void AddPoints(int expPoints)
	{
		// Ignored without a stage; AddMoney and AddStars below have no such check.
		if(stageInfo == null) return;

		stageInfo.stagePoints += expPoints;
	}

	public int getMaxLostEnemys()
	{
        // Taken from PlayerLevelInfoController by logic name, not from levelInfo.maxLostEnemies.
        return PlayerLevelInfoController.Instance.GetShieldsForLevel(levelInfo.logicName);
    }

	public int getActualLostEnemys()
	{
		return stageInfo.stageLostEnemy;
	}

	public void AddMoney(int n)
	{
		stageInfo.stageMoney += n;
	}

	public void AddStars(int n)
	{
		stageInfo.stageStars += n;
	}

	public void setStageDetail(LevelDetail.LevelDetailInfo levelInfo)
	{
		this.levelInfo = levelInfo;
		// Stores the clips so that LoadLevelCoroutine and PlayLevelMusic can use them.
		this.backgroundMusic = levelInfo.backgroundMusic;
		this.effectsMusic = levelInfo.effectsMusic;
	}

	public LevelDetail.LevelDetailInfo GetLevelInfoDetail()
	{
		return levelInfo;
	}

	public void setStageScoreInfo(GameController.ScoreInfo newScoreInfo)
	{
		scoreInfo = newScoreInfo;
	}

	public GameController.ScoreInfo getStageScoreInfo()
	{
		return scoreInfo;
	}

    public void SetBow(GameObject o)
    {
        this.bowSelected = o;
    }

    public void SetBracer(GameObject o)
    {
        this.bracerSelected = o;
    }

	public void LoadLevel()
	{
        CoroutineController.LaunchCoroutine(LoadLevelCoroutine);
    }

	public IEnumerator LoadLevelCoroutine()
	{
		// Must be assigned before InitLevel, because SetUpDefaultBracerAndBow reads
		// gameController.
		gameController = GameController.GetInstance();

		InitLevel ();

		if(backgroundMusic!=null){
            SoundPool.LoadSoundForLevel(backgroundMusic.name);
		}
		if(effectsMusic!=null){
            SoundPool.LoadSoundForLevel(effectsMusic.name);
		}

		SGMaterials.ClearMaterials();

		// Removes objects left over from menu and shop screens by name. GameObject.Find sees only
		// active objects, and Destroy takes effect at the end of the frame.
		GameObject archerCameraGO = GameObject.Find("ArcherCamera");
		if(archerCameraGO != null)
		{
			GameObject.Destroy(archerCameraGO);
		}

		GameObject levelsGO = GameObject.Find ("Levels");
		if(levelsGO!=null)
		{
			GameObject.Destroy(levelsGO);
		}

		GameObject shopRootGO = GameObject.Find("Levels");
		if(shopRootGO != null)
		{
			GameObject.Destroy(shopRootGO);
		}

		GameObject Object3DGO = GameObject.Find("3DObject(Clone)");
		if(Object3DGO!=null)
		{
			GameObject.Destroy(Object3DGO);
        }

        GameObject Object3DiPadGO = GameObject.Find("3DObjectIpad(Clone)");
        if(Object3DiPadGO!=null)
        {
            GameObject.Destroy(Object3DiPadGO);
        }

        GameObject Object3DiPadPreviewGO = GameObject.Find("3DObjectPreviewIPad(Clone)");
        if(Object3DiPadPreviewGO!=null)
        {
            GameObject.Destroy(Object3DiPadPreviewGO);
        }

        GameObject Object3DShopGO = GameObject.Find ("3DShop(Clone)");
		if(Object3DShopGO != null)
		{
			GameObject.Destroy(Object3DShopGO);
		}

        GameObject Object3DShopIpadGO = GameObject.Find("3DShopIpad(Clone)");
        if(Object3DShopIpadGO != null)
		{
            GameObject.Destroy(Object3DShopIpadGO);
        }
        // Removes the menu GUI object before the level scene loads.
        if (ScreenControllerGUI.GetInstance() != null)
		{
			GameObject.Destroy(ScreenControllerGUI.GetInstance().gameObject);
		}
		// Scene name is "Cap01_" plus stageName; yielding the operation resumes the coroutine once
		// loading finishes.
		var loading = SceneManager.LoadSceneAsync("Cap01_" + stageName);
		yield return loading;
	}
	
	/// <summary>
	/// Only "Level02" is remapped: an even idMobileNumber keeps "Level02" and an odd one, such as
	/// 7, gives "Level02B". Other names come back unchanged.
	/// </summary>
	private string LoadLevelAB(string stageName){
		GameObject mobileIdentifierController = GameObject.Find ("MobileIdentifierController");
		MobileIdentifierController id = mobileIdentifierController.GetComponent<MobileIdentifierController>();
		if(id != null)
		{
			bool evenId = id.idMobileNumber%2 == 0?true:false;
			if(stageName == "Level02")
			{
				if(evenId)
				{
					stageName = "Level02";
				}else{
					stageName = "Level02B";
				}
			}
		}
		return stageName;
	}

	private void InitLevel()
	{
		SetUpDefaultBracerAndBow();
	}

	public void destroyedEnemy(GameObject e)
	{
		if(stageInfo != null){
			stageInfo.destroyEnemy(e);
		}

	}

	public bool IsLastLevel()
	{
		if(levelInfo == null) return false;

		// Level24 is the level that counts as last, and it also gets the separate music branch
		// below.
		return Utils.SafeCompare(levelInfo.logicName, "Level24");
	}

	public void PlayLevelMusic()
	{
		if(levelInfo == null) return;

		if (!Utils.SafeCompare(levelInfo.logicName, "Level24"))
		{
			if (backgroundMusic != null)
			{
				BackgroundMusicAudiosource = SoundPool.PlaySound(backgroundMusic.name, SoundPool.SoundType.LOOP);

                if (BackgroundMusicAudiosource != null)
                {
                    // Resumes the music from the time saved in the last game status.
                    BackgroundMusicAudiosource.time = GameController.GetInstance().GetLastGameStatus().musicTime;
				}
			}

			if (effectsMusic != null)
				SoundPool.PlaySound(effectsMusic.name, SoundPool.SoundType.LOOP);
		}
		else 
		{
			// For Level24 only the background clip plays, from its start, with no effects loop.
			if (backgroundMusic != null)
				SoundPool.PlaySound(backgroundMusic.name, SoundPool.SoundType.LOOP);
		}
	}

	public void PlayLevelMusicIntro()
	{
		// Plays the effects clip as MUSIC_ONE sound type rather than as a loop.
		SoundPool.PlaySound(effectsMusic.name, SoundPool.SoundType.MUSIC_ONE);
	}

    private void SetUpDefaultBracerAndBow()
	{
        // Defaults only fill slots not already chosen through SetBow or SetBracer.
        if (bowSelected == null)
        {
            bowSelected = gameController.GetPrefab(PrefabManager.GameElement.BOW, Item.TYPE.BONE_BOW);
        }

        if (bracerSelected == null)
        {
            bracerSelected = gameController.GetPrefab(PrefabManager.GameElement.BRACER, Item.TYPE.HARD_LEATHER_BRACER);
        }
	}

	public void SetUpCharacter()
	{
		// Bow and bracer are assigned before initWeapons runs.
		character.changeBow(bowSelected);
		character.changeBracer(bracerSelected);
		character.initWeapons();
	}

	public void QuitLevel()
	{
        SoundPool.UnloadSoundForLevel(backgroundMusic.name);
	}

	public void LosedLevel()
	{
		// Both the losing and winning paths stop the character before notifying the stage.
		character.FinishGame();
		stageInfo.NotifyLostGame();
    }

	public void WinLevel()
	{
		Debug.Log ("Nivel acabado. GANAS");
		character.FinishGame();
		stageInfo.NotifyWinGame();
	}

	internal void RelaxPlayer()
	{
		character.Relax();
	}
}
