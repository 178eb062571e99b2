/*
 * Runs the front-end menus as a state machine over five menu states: it switches music, shows or
 * hides the start, player and book menus, and runs loading-screen transitions between them. Awake
 * stores the instance and fills two static callback tables indexed by [state left, state entered].
 * UpdateMenuState reads the static state as the origin and passes the entries for that pair to
 * LoadingScreen as a transition's begin and end callbacks. It writes the new state only after
 * dispatch. The first call after Init instead rebuilds the menus and uses the diagonal [entered,
 * entered] entries. Popup panels are built from prefabs on first request and reused afterwards.
 */
using UnityEngine;
using System;
using System.Collections;

public class ScreenControllerGUI : SGImage
{
	public enum State
	{
		INITMENU,
		MAINMENU,
		BOOKMENU,
		ARMORSELECTION,
		SHOP
	}
	
	private readonly string PRELOAD_SOUND = "Preload";
	private readonly string MUSIC_SOUND = "DefendingtheLand";
	private readonly string DARKBOOK_SOUND = "Dark Book";
	private readonly string MARKET_SOUND = "Market";
	
	private string currentMusic = string.Empty;
	
	/// <summary>
	/// Static, so it keeps its value when this controller is destroyed and recreated; Init passes
	/// it back into UpdateMenuState, which returns the menus to the last state entered.
	/// </summary>
	public static ScreenControllerGUI.State state = ScreenControllerGUI.State.INITMENU;
	/// <summary>
	/// Rows are the state being left and columns the state being entered, so with five states each
	/// table is 5x5. Pairs never assigned in ConfigureTransitions stay null, and UpdateMenuState
	/// passes that null on to LoadingScreen.
	/// </summary>
	private static Action[,] loadingActions = new Action[Enum.GetNames(typeof(State)).Length, Enum.GetNames(typeof(State)).Length];
	private static Action[,] endLoadingActions = new Action[Enum.GetNames(typeof(State)).Length, Enum.GetNames(typeof(State)).Length];
	
	/// <summary>
	/// -1 means no slot. Both are read and reset to -1 by the INITMENU-to-MAINMENU begin callback,
	/// where a set newGameSlot takes precedence over loadGameSlot.
	/// </summary>
	public static int newGameSlot = -1;
	public static int loadGameSlot = -1;
	
	#region Members
	// GUI elements
	public InitControllerGUI initMenu;
	public PlayerControllerGUI playerMenu;
	public BookControllerGUI bookMenu;
	
	public BankPanel bankPanel;
	public SandwichPanel sandwichPanel;
	public MessagePanel messagePanel;
	
	public BookItemPanel bookItemPanel;
	
	/// <summary>
	/// True from Init until the next UpdateMenuState, which then rebuilds all menus instead of
	/// animating away from the previous state.
	/// </summary>
	private bool startScene = false;
	/// <summary>
	/// Table indices for the call in progress, kept in fields: the MAINMENU-to-SHOP callback reads
	/// them later, when HideMenus calls back, not at the time UpdateMenuState runs.
	/// </summary>
	private int actualStateIndex;
	private int newStateIndex;
	
	private static ScreenControllerGUI instance = null;
	#endregion
	
	#region Init

	private void Awake()
	{
		base.useGUILayout = false;
		
		// The flag key is written last, so the volume and vibration defaults and the first-session
		// analytics event happen only while the key is absent, once per set of stored preferences.
		if (!PlayerPrefs.HasKey("ConfigurationInitialized"))
		{
			PlayerPrefs.SetFloat("MusicVolume", 0.5f);
			PlayerPrefs.SetFloat("EffectsVolume", 0.5f);
			PlayerPrefs.SetInt("Vibration", 0);
			PlayerPrefs.SetInt("ConfigurationInitialized", 1);
			
			SkullAnalytics.LogDesign(SkullAnalytics.DesignType.Session, SkullAnalytics.DesignTypeValue.First);
		}
		
		instance = this;
		// The tables are static but their delegates capture this instance's menus. Refilling them
		// here keeps a recreated controller from running callbacks bound to an older instance.
		ConfigureTransitions();
		GuiMeasures.initialize();		
	}
	
	public override void Init()
	{
		// Sends the next UpdateMenuState down the rebuild branch, re-entering whatever static
		// state was stored.
		startScene = true;
		UpdateMenuState(ScreenControllerGUI.state);
	}
	
	private State _currentState;
	public State currentstate { get{ return _currentState; } }
	
	public static ScreenControllerGUI GetInstance()
	{
		return instance;
	}

	#endregion
	
	/**
	 * Method for change the current game menu state
	 * @param newState the new state
	 */
	public void UpdateMenuState(State newState)
	{
		#region Load Methods
		newStateIndex = (int)newState;
		actualStateIndex = (int)ScreenControllerGUI.state;
		// _currentState takes the new value at once, while the static state still holds the origin
		// until the end of this method.
		_currentState = newState; 
		
		// Rebuild path: every menu is shown and initialized, and the menus the target does not use
		// are then hidden. There is no previous screen, so transitions use the diagonal [new,new]
		// table entries.
		if(startScene)
		{
			playerMenu.Show();
			initMenu.Show();
			bookMenu.Show();
			
			playerMenu.Init();
			initMenu.Init();
			bookMenu.Init();
			
			// The base image initializes only once, guarded by its own properties flag.
			if(!properties.initialized) base.Init();
			
			switch(newState)
			{
			case State.INITMENU:
			{
				// Each music change is skipped when that track is already current, so re-entering
				// a state does not restart it. Otherwise the current track is stopped with
				// StopOneSound(0.2f) before the new one plays and is recorded.
				if (currentMusic != PRELOAD_SOUND)
				{
					SoundPool.StopOneSound(0.2f, currentMusic);
					SoundPool.PlaySound(PRELOAD_SOUND, SoundPool.SoundType.MUSIC_ONE);

					currentMusic = PRELOAD_SOUND;
				}
				
				playerMenu.Hide();
				bookMenu.Hide();
				initMenu.AnimateMenu();
				break;
			}
			case State.MAINMENU:
			{
				initMenu.Hide();
				bookMenu.Hide();
				LoadingScreen.GetInstance().ShowChangeLevelScreenNotInitFading(loadingActions[newStateIndex,newStateIndex],endLoadingActions[newStateIndex,newStateIndex],0,9,0f);
				break;
			}
			// On the rebuild path, BOOKMENU just leaves all three menus shown and initialized; no
			// music change or transition runs.
			case State.BOOKMENU:
			{
				break;
			}
			case State.ARMORSELECTION:
			{
				if (currentMusic != MUSIC_SOUND)
				{	
					SoundPool.StopOneSound(0.2f, currentMusic);
					SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);
	
					currentMusic = MUSIC_SOUND;
				}
				
				playerMenu.Hide();
				initMenu.Hide();
				bookMenu.Hide();
				LoadingScreen.GetInstance().ShowChangeLevelScreenNotInitFading(loadingActions[newStateIndex,newStateIndex],endLoadingActions[newStateIndex,newStateIndex],0,9,0f);
				break;
			}
			case State.SHOP:
			{
				//show the fade screen
				playerMenu.Hide();
				initMenu.Hide();
				bookMenu.Hide();
				LoadingScreen.GetInstance().ShowChangeLevelScreenNotInitFading(loadingActions[newStateIndex,newStateIndex],endLoadingActions[newStateIndex,newStateIndex],0,9,0f);
				break;
			}
			default:
			{
				break;
			}
			}
			startScene = false;
		}
		else
		{
			// Animated path: the branch depends on both the target and the origin still held in
			// state. Under MAINMENU, ARMORSELECTION and SHOP, an origin that has no branch gets
			// only the music change.
			switch(newState)
			{
			case State.INITMENU:
			{
				if (currentMusic != PRELOAD_SOUND)
				{
					SoundPool.StopOneSound(0.2f, currentMusic);
					SoundPool.PlaySound(PRELOAD_SOUND, SoundPool.SoundType.MUSIC_ONE);

					currentMusic = PRELOAD_SOUND;
				}
				
				// Any origin can reach this transition, but only [MAINMENU, INITMENU] has a begin
				// callback; initMenu.ShowFBGUI is passed as the end callback.
				LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[actualStateIndex,newStateIndex],initMenu.ShowFBGUI);
				break;
			}
			case State.MAINMENU:
			{
				if (currentMusic != MUSIC_SOUND)
				{
					SoundPool.StopOneSound(0.2f, currentMusic);
					SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);
	
					currentMusic = MUSIC_SOUND;
				}

				// Runs on every animated entry to MAINMENU, before the origin-specific transition.
				SimpleFBProcessRequests.Instance.ProcessRequests();

				if (ScreenControllerGUI.state == State.INITMENU)
				{						
					StartCoroutine(UnloadUnusedAssets());
					
					Action beginAction = loadingActions[actualStateIndex,newStateIndex];
					Action endAction = endLoadingActions[actualStateIndex,newStateIndex];

					LoadingScreen.GetInstance().ShowBasicTransitionScreen(beginAction, endAction);
				}
				else if (ScreenControllerGUI.state == State.BOOKMENU)
				{
					// No loading screen when coming from the book. The player menu is shown and
					// its "showM" animation plays alongside the book's "hideM". Both animations
					// are prepared before either plays. Each end action runs the
					// tutorial/server-message check and ShowMenus, and the book's end action also
					// hides the book.
					playerMenu.Show();

					SGAnimation anim = SGAnimation.GetAnimation(bookMenu.gameObject, "hideM");
					SGAnimation anim2 = SGAnimation.GetAnimation(playerMenu.gameObject, "showM");
					
					anim2.endAnimationAction = delegate
					{
						// CHECK TUTORIALS / SERVER MESSAGES
						if (!TryMainMenuTutorial())
							TryMenuMessageServer();
						
						playerMenu.ShowMenus();
					};
					
					anim.endAnimationAction = delegate
					{
						bookMenu.Hide();

						// CHECK TUTORIALS / SERVER MESSAGES
						if (!TryMainMenuTutorial())
							TryMenuMessageServer();
						
						playerMenu.ShowMenus();
					};
					
					anim.PrepareAnimation();
					anim2.PrepareAnimation();
					
					anim.PlayAnimation();
					anim2.PlayAnimation();
				}
				else if(ScreenControllerGUI.state == State.ARMORSELECTION)
				{
					LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[actualStateIndex,newStateIndex],endLoadingActions[actualStateIndex,newStateIndex]);
				}
				else if(ScreenControllerGUI.state == State.SHOP)
				{						
					StartCoroutine(UnloadUnusedAssets());
					LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[actualStateIndex,newStateIndex],endLoadingActions[actualStateIndex,newStateIndex]);
				}
				break;
			}
			case State.BOOKMENU:
			{
				if (currentMusic != DARKBOOK_SOUND)
				{
					SoundPool.StopOneSound(0.2f, currentMusic);
					SoundPool.PlaySound(DARKBOOK_SOUND, SoundPool.SoundType.LOOP);

					currentMusic = DARKBOOK_SOUND;
				}
				
				// This reverses the book-to-main animation. The book is shown first so its "showM"
				// animation is visible, and the player menu object is deactivated only when its
				// "hideM" finishes.
				bookMenu.Show();
				playerMenu.HideMenus();
				
				SGAnimation anim3		= SGAnimation.GetAnimation(playerMenu.gameObject, "hideM");
				SGAnimation anim4	= SGAnimation.GetAnimation(bookMenu.gameObject, "showM");
				
				anim3.endAnimationAction = delegate(){
					playerMenu.gameObject.SetActive(false);
				};
				
				anim3.PrepareAnimation();
				anim4.PrepareAnimation();
				
				anim3.PlayAnimation();
				anim4.PlayAnimation();
				
				break;
			}
			case State.ARMORSELECTION:
			{

				if (currentMusic != MUSIC_SOUND)
				{
					SoundPool.StopOneSound(0.2f, currentMusic);
					SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);

					currentMusic = MUSIC_SOUND;
				}
				
				// ARMORSELECTION is entered through a transition only from MAINMENU or SHOP.
				if(ScreenControllerGUI.state == State.MAINMENU)
				{
					LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[actualStateIndex,newStateIndex],endLoadingActions[actualStateIndex,newStateIndex]);
				}
				else if(ScreenControllerGUI.state == State.SHOP)
				{
					StartCoroutine(UnloadUnusedAssets());
					LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[actualStateIndex,newStateIndex],endLoadingActions[actualStateIndex,newStateIndex]);
				}
				break;
			}
			case State.SHOP:
			{
				if (currentMusic != MARKET_SOUND)
				{
					SoundPool.StopOneSound(0.2f, currentMusic);
					SoundPool.PlaySound(MARKET_SOUND, SoundPool.SoundType.LOOP);

					currentMusic = MARKET_SOUND;
				}
				
				if(ScreenControllerGUI.state == State.ARMORSELECTION)
				{
					// Leaving the armory for the shop passes null as the end callback.
					LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[actualStateIndex,newStateIndex],null);
				}
				else if(ScreenControllerGUI.state == State.MAINMENU)
				{
					// From the main menu, the player menus hide first and the transition starts
					// only in HideMenus' callback. Its end callback opens GachaPanelController's
					// panel with 99.
					playerMenu.HideMenus(delegate {
						LoadingScreen.GetInstance().ShowBasicTransitionScreen(
							loadingActions[actualStateIndex,newStateIndex],
							delegate {
								GachaPanelController.Instance.ShowPanel(99);
							}
						);
					});
				}
				break;
			}
			default:
			{
				break;
			}
			}
		}
		// Written last so that every branch above still sees the state being left.
		ScreenControllerGUI.state = newState;
		#endregion		
	}
	
	/**
	 * Method that initializes all possible transitions in the game, starts with 
	 * a action float and ends with other
	 */
	private void ConfigureTransitions()
	{
		// mainIndex is the target column and fromIndex the origin row. Both are reassigned as the
		// method fills targets in the order MAINMENU, ARMORSELECTION, SHOP, INITMENU.
		int mainIndex = (int)State.MAINMENU;
		
		// Used by the rebuild path into the main menu: it ensures the main track, refreshes the
		// player GUI and logs progression analytics from the played levels and stars.
		loadingActions[mainIndex,mainIndex] = delegate {
			if (currentMusic != MUSIC_SOUND)
			{
				SoundPool.StopOneSound(0.2f, currentMusic);
				SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);

				currentMusic = MUSIC_SOUND;
			}
			
			playerMenu.UpdateGUI();

			GameProgression progression = GameInfoController.Instance.GetPlayedLevels();
			SkullAnalytics.LogProgression(progression, GameInfoController.Instance.GetStars(), "GAProgressionStatusComplete");
		};
		
		endLoadingActions[mainIndex,mainIndex] = delegate {
			playerMenu.ShowMenus();

			// CHECK TUTORIALS / SERVER MESSAGES
			if (!TryMainMenuTutorial())
				TryMenuMessageServer();
			
			// Invoke locates the method by its name string, so renaming TryToShowFBRequests breaks
			// this one-second delayed call without any compile error.
			Invoke("TryToShowFBRequests", 1.0f);
		};
		
		int fromIndex = (int)State.INITMENU;
		// From INITMENU to MAINMENU
		loadingActions[fromIndex,mainIndex] = delegate
		{
			// Example: with newGameSlot 2, a game named "Game2" starts in slot 2 with new
			// achievements for that slot. With newGameSlot -1 and loadGameSlot 1, slot 1's game
			// and achievements are loaded.
			if (newGameSlot != -1)
			{
				
				int slot = newGameSlot;
				
				GameController.GetInstance().NewGame("Game" + slot, slot);
				AchievementController.GetInstance().NewAchievements(slot);
			}
			else
			{
				int slot = loadGameSlot;
				
				GameController.GetInstance().LoadGame(slot);
				AchievementController.GetInstance().Load(slot);
			}
			
			// Both are reset so that a later INITMENU-to-MAINMENU transition cannot reuse this
			// choice.
			newGameSlot = -1;
			loadGameSlot = -1;
			
			initMenu.Hide();
			playerMenu.Show();

			playerMenu.UpdateGUI();
			playerMenu.PrepareMenusShow();
		};
		
		endLoadingActions[fromIndex,mainIndex] = delegate
		{		
			// CHECK TUTORIALS / SERVER MESSAGES
			if (!TryMainMenuTutorial())
				TryMenuMessageServer();
			
			playerMenu.ShowMenus();

			// Until the map tutorial is recorded, the map scroll stays locked. The hand pointer
			// follows a new empty object placed at (0, 9.5, 0), and the tutorial start is logged.
			if (!TutorialsController.Instance.Get(TutorialType.Map))
			{
				playerMenu.LockMapScroll();
				
				GameObject handTarget = new GameObject("Hand Target");
				handTarget.transform.position = new Vector3(0.0f, 9.5f, 0.0f);
				
				if (handTarget != null)
				{
					HandTutorialController.Instance.Follow(handTarget, 1.0f);
					SkullAnalytics.LogTutorial(SkullAnalytics.TutorialId.Map, SkullAnalytics.TutorialStatus.Start);
				}
			}			
		};
		
		fromIndex = (int)State.ARMORSELECTION;
		
		loadingActions[fromIndex,mainIndex] = delegate
		{	
			playerMenu.Show();
		
			playerMenu.UpdateGUI();
			playerMenu.PrepareMenusShow();

			playerMenu.ShowMenus();
		};
		
		endLoadingActions[fromIndex,mainIndex] = delegate
		{
			// CHECK TUTORIALS / SERVER MESSAGES
			if (!TryMainMenuTutorial())
				TryMenuMessageServer();
			
			playerMenu.ShowMenus();
		};
		
		fromIndex = (int)State.SHOP;
		
		loadingActions[fromIndex,mainIndex] = delegate {
			playerMenu.Show();
		
			playerMenu.UpdateGUI();
			playerMenu.PrepareMenusShow();

			playerMenu.ShowMenus();
		};
		
		// Coming back from the shop also opens the review popup once the menus are shown.
		endLoadingActions[fromIndex,mainIndex] = delegate {			
			// CHECK TUTORIALS / SERVER MESSAGES
			if (!TryMainMenuTutorial())
				TryMenuMessageServer();
			
			playerMenu.ShowMenus();

			playerMenu.Show();
			ReviewPopupController.Instance.Show();
		};

		mainIndex = (int)State.ARMORSELECTION;
		
		// The ARMORSELECTION diagonal entries serve only the rebuild path and just log.
		loadingActions[mainIndex,mainIndex] = delegate
		{
			Debug.Log("Aquí empieza :D");
		};

		endLoadingActions[mainIndex,mainIndex] = delegate
		{
			Debug.LogWarning("Aquí se enseña");
		};

		fromIndex = (int)State.MAINMENU;

		// From the main menu, the begin callback hides the player menu and the end callback opens
		// the armory.
		loadingActions[fromIndex,mainIndex] = delegate
		{
			playerMenu.Hide();
		};

		endLoadingActions[fromIndex,mainIndex] = delegate
		{
			ArmoryController.Instance.Show();
		};

		fromIndex = (int)State.SHOP;
		
		loadingActions[fromIndex,mainIndex] = delegate
		{
		};
		
		endLoadingActions[fromIndex,mainIndex] = delegate
		{
		};
		
		mainIndex = (int)State.SHOP;
		
		loadingActions[mainIndex,mainIndex] = delegate
		{
			if (currentMusic != MARKET_SOUND)
			{
				SoundPool.StopOneSound(0.2f, currentMusic);
				SoundPool.PlaySound(MARKET_SOUND, SoundPool.SoundType.LOOP);

				currentMusic = MARKET_SOUND;
			}
		};
		
		endLoadingActions[mainIndex,mainIndex] = delegate
		{
		};
		
		fromIndex = (int)State.ARMORSELECTION;
		
		// No end callback is set for ARMORSELECTION-to-SHOP; UpdateMenuState passes null there in
		// any case. MAINMENU-to-SHOP builds its own end callback in UpdateMenuState.
		loadingActions[fromIndex,mainIndex] = delegate
		{
		};

		fromIndex = (int)State.MAINMENU;
		
		loadingActions[fromIndex,mainIndex] = delegate
		{
			playerMenu.Hide();
		};

		mainIndex = (int)State.INITMENU;
		fromIndex = (int)State.MAINMENU;

		// Returning to the start menu hides the player menu and shows the start menu without its
		// init button.
		loadingActions[fromIndex,mainIndex] = delegate
		{
			playerMenu.Hide();
			initMenu.Show();
			initMenu.HideInitButton();
		};

	}
	
	public void StopCurrentMusic()
	{
		SoundPool.StopOneSound(0.2f, currentMusic);
	}
	
	/// <summary>
	/// Always replays as LOOP, so the preload track, first started as MUSIC_ONE, comes back as a
	/// loop.
	/// </summary>
	public void PlayCurrentMusic()
	{
		SoundPool.PlaySound(currentMusic, SoundPool.SoundType.LOOP);
	}
	
	private bool TryMainMenuTutorial()
	{
		return false;
	}
	
	/// <summary>
	/// Shows a server message once per distinct text. It requires a non-null, non-empty message
	/// that differs from the text stored under "ServerMessage", and it stores the new text before
	/// showing it. Example: stored "A" and server "A" shows nothing; server "B" stores "B" and
	/// shows it.
	/// </summary>
	private void TryMenuMessageServer()
	{
		string serverMessage = ValuesManager.GetServerMessage();
		
		if (serverMessage != null && !Utils.SafeCompare(serverMessage, string.Empty))
		{	
			// first check is the server message is show.
			
			if (PlayerPrefs.HasKey("ServerMessage"))
			{
				if (!Utils.SafeCompare(PlayerPrefs.GetString("ServerMessage"), serverMessage))
				{
					PlayerPrefs.SetString("ServerMessage", serverMessage);
					
					CreateServerMessage(serverMessage);
				}
			}
			else
			{
				PlayerPrefs.SetString("ServerMessage", serverMessage);
				
				CreateServerMessage(serverMessage);
			}
		}
	}
	
	private void CreateServerMessage(string s)
	{
		// Start and end positions are set per screen layout. Within each layout x stays fixed and
		// only y changes, e.g. from 1536 to 850 on the IPadFull layout.
		GUIMessageData guiMessageData = GUIMessageData.Create(0.6f, 0.8f, false);
		
		guiMessageData.forceText = s;
		
		guiMessageData.initPos.guiPosition_IPadFull	= new Vector2(330.0f, 1536.0f);
		guiMessageData.initPos.guiPosition_IPhone4s	= new Vector2(150.0f, 640.0f);
		guiMessageData.initPos.guiPosition_IPhone5	= new Vector2(250.0f, 640.0f);
		
		guiMessageData.endPos.guiPosition_IPadFull = new Vector2(330.0f, 850.0f);
		guiMessageData.endPos.guiPosition_IPhone4s = new Vector2(150.0f, 345.0f);
		guiMessageData.endPos.guiPosition_IPhone5 = new Vector2(250.0f, 345.0f);
		
		TutorialGUIFactory.ShowMessagePanelTutorial(guiMessageData, null);
	}

	IEnumerator UnloadUnusedAssets()
	{
		yield return null;
	}

	#region Get Panels
	
	#region BankPanel
	/// <summary>
	/// Panels load lazily: the first request builds the prefab, and later requests reuse the field.
	/// Each Load method parents the panel under this object, initializes it once, hides it and
	/// clears canShow, so it stays hidden until its own ShowPanel call.
	/// </summary>
	public void ShowBankPanel(Action endAction, Vector2 backPosition)
	{
		if (bankPanel == null) 
		{
			LoadBankPanel();
		}
		
		bankPanel.ShowPanel(endAction, backPosition);
	}
	
	private void LoadBankPanel()
	{
		
		bankPanel = SGUtils.CreateSGObject<BankPanel>("BankPanel", "Prefabs/GUI/scenes/Bank/BankPanel");
		bankPanel.transform.parent = transform;
		
		if(!bankPanel.properties.initialized)
			bankPanel.Init();
		
		bankPanel.Hide();
		bankPanel.properties.canShow = false;
	}
	#endregion
	
	#region SandwichPanel
	
	public void ShowSandwichPanel(Action endAction, string[] text)
	{
		if (sandwichPanel == null) 
		{
			LoadSandwichPanel();
		}
		
		sandwichPanel.ShowPanel(endAction, text);
	}
	
	public void ShowSandwichPanel(Action endAction, string[] text, Vector2 inPosition, Vector2 outPosition, float time)
	{
		if (sandwichPanel == null) 
		{
			LoadSandwichPanel();
		}
		
		sandwichPanel.ShowPanel(endAction, text, inPosition, outPosition, time);
	}
	
	private void LoadSandwichPanel()
	{
		
		sandwichPanel = SGUtils.CreateSGObject<SandwichPanel>("SandwichPanel", "Prefabs/GUI/scenes/Sandwich/SandwichPanel");
		sandwichPanel.transform.parent = transform;
		
		if(!sandwichPanel.properties.initialized)
			sandwichPanel.Init();
		
		sandwichPanel.Hide();
		sandwichPanel.properties.canShow = false;
	}
	
	#endregion
	
	#region MessagePanel
	
	public void ShowMessagePanel(Action endAction, string[] text)
	{
		if (messagePanel == null) 
		{
			LoadMessagePanel();
		}
		
		messagePanel.ShowPanel(endAction, text);
	}
	
	public void ShowMessagePanel(Action endAction, string[] text, Vector2 inPosition, Vector2 outPosition, float time)
	{
		if (messagePanel == null) 
		{
			LoadMessagePanel();
		}
		
		messagePanel.ShowPanel(endAction, text, inPosition, outPosition, time);
	}
	
	private void LoadMessagePanel()
	{
		
		messagePanel = SGUtils.CreateSGObject<MessagePanel>("MessagePanel", "Prefabs/GUI/basic/Message/MessagePanel");
		// Unlike the other lazily loaded panels, this one has layer and priority set to 15 before
		// it is parented.
		messagePanel.properties.layersOnParent = 15;
		messagePanel.properties.priority = 15;
		messagePanel.transform.parent = transform;
		
		if(!messagePanel.properties.initialized)
			messagePanel.Init();
		
		messagePanel.Hide();
		messagePanel.properties.canShow = false;
	}
	
	#endregion
	
	public void ShowBookItem(GameObject item, Vector2 position)
	{
		if (bookItemPanel == null) 
		{
			LoadBookItem();
		}
		
		((SGMoveAnimation)SGAnimation.GetAnimation(bookItemPanel.gameObject, "showM")).endAnimationAction = delegate {
			bookItemPanel.Set3DObjectActive(true);
		};
		
		// The "showM" end action is reassigned on each call, so the 3D item stays off while the
		// panel moves in and turns on only when that animation ends.
		bookItemPanel.backButton.SetPosition(position);
		bookItemPanel.Set3DObjectActive(false);

		bookItemPanel.ShowItemPanel(item, delegate
		{
			// Closing turns the 3D item off first, then plays "hideM" and hides the panel when it
			// finishes.
			bookItemPanel.Set3DObjectActive(false);
			SGMoveAnimation anim = (SGMoveAnimation)SGAnimation.GetAnimation(bookItemPanel.gameObject, "hideM");

			
			anim.endAnimationAction = delegate
			{
				bookItemPanel.Hide();
			};
			
			anim.PrepareAnimation();
			anim.PlayAnimation();
		}, true);
	}
	
	private void LoadBookItem()
	{
		bookItemPanel = SGUtils.CreateSGObject<BookItemPanel>("BookItemPanel", "Prefabs/GUI/scenes/InitMenu/Book/BookItemPanel");
		bookItemPanel.transform.parent = transform;
		
		if(!bookItemPanel.properties.initialized)
			bookItemPanel.Init();
		
		bookItemPanel.Hide();
		bookItemPanel.properties.canShow = false;
	}
	
	#endregion

	private void TryToShowFBRequests()
	{
		RequestOrSendLifesIfNeed.Instance.TryToSendOrRequest();
	}

	private void Update()
	{
		// Escape quits the application only while the start menu is active.
		if (state == State.INITMENU)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}
}
