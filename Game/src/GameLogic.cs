/*
 * Drives the game's top-level state machine: main menu, save slot menu, launch, play, options and
 * outro. SwitchState stores the new state and calls FinishDay, which starts a fade coroutine. At
 * full cover that coroutine calls OnNewDay, which does the state's actual work, such as showing a
 * menu, launching a session or advancing the day. LaunchGame builds the quest manager and wires
 * InteractionControl with loaded or fresh GameData. OnGameSave copies the session into either a
 * numbered slot or the continue save kept under slot 42. Music fades run as separate coroutines on
 * one looping AudioSource.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class GameLogic : MonoBehaviour
{
	/*
		Klasse verwaltet das Spielgerüst wie GUI, Spielvorgang, Quests und InteractionControl.
		Klasse besitzt wenig technisches know-how und muss nur minimalst für Designer angepasst
		werden.
	*/
	//wenig wichtige stuff für designer
	public bool ignoreSavegame = true;
	/// <summary>
	/// Fade rate per second for the in-game day change; at 1.0 each fade direction takes about one
	/// second.
	/// </summary>
	public float DayChangeSpeed = 1.0f;
	/// <summary>
	/// Fade rate for menu transitions; at 3.0 each fade direction lasts about a third of a second.
	/// </summary>
	public float MenuChangeSpeed = 3.0f;	
	public Texture2D SunsetImage;
	public Texture2D StormImage;
	public QuestList QuestList;
	public QuestTemplate StartQuest;
	public bool skipMainMenu;		
	public Transform menuCamera;
	public Texture2D logo;
	public GUISkin guiSkin;
	public GUISkin guiSkinHD;
	
	//speicherplatz
	private Game.GameDataInfo gameDataInfo = null;	
	/// <summary>
	/// Chosen save slot, 0 to 2, or -1 for none; at -1 UpdateGameData writes nothing.
	/// </summary>
	private int selectedSaveSlot = -1; //slot auslesen
	
	//Zustaende siehe Update und State.xxx
	private State state = State.NONE;
	
	private Game.GameData gameData = null; //Main save data (slot determined by player selection)
	/// <summary>
	/// The continue save, always stored under slot 42, apart from the three menu slots; while it is
	/// null the main menu disables Continue.
	/// </summary>
	private Game.GameData currentGameData = null;  //Dispalied continiue savedata
	
	private cGUISystem guiSystem = null;
	private InteractionControl interactionControl;
	
	private Quest.QuestManager questManager = null;
	/// <summary>
	/// True while a fade coroutine runs; OnGUI then draws only the fade overlay and no menus or
	/// HUD.
	/// </summary>
	private bool bDayIsChanging = false;
	private float fadeAlpha = 0.0f;
	private bool useSunsetImageForFade = false;

	private static GUISkin globalSkin;

	public string urlFacebookApp;
	public string urlFacebookBrowser;
	
	public AudioClip menuMusic;
	public AudioClip sunsetMusic;
	public AudioClip stormMusic;
	public AudioClip outroMusic;
	public float musicVolume = 0.8f;
	
	/// <summary>
	/// Created in Start as a child AudioSource and reused for every clip; both the start and the
	/// stop fades drive its volume.
	/// </summary>
	private AudioSource musicObject; //wird in star gefunden
	private int newsID;
	private bool isStorm;
	
	private bool inputLocked;
	
	private Outro outroUI;
	
	/// <summary>
	/// Refreshed on each OnGUI call that is not input-locked, so it stays null until the first
	/// drawn frame.
	/// </summary>
	public static GUISkin GlobalSkin
	{
		get { return globalSkin; }
	}
	
	void Awake()
	{
		outroUI = GetComponent<Outro>();
	}
	
	// Use this for initialization
	void Start ()
	{
		FingerGestures.Instance.enabled = false;
		
		guiSystem = GetComponent<cGUISystem>();
		Debug.Log("Resolution: " + Screen.width + "x" + Screen.height);
		// Only screens wider than 1280 pixels get the HD skin; a width of exactly 1280 uses the
		// normal skin.
		if(Screen.width > 1280)
			guiSystem.guiSkin = guiSkinHD;
		else
			guiSystem.guiSkin = guiSkin;
		Debug.Log("Using Skin: " + guiSystem.guiSkin);
		cGUISystem.GetLocalizedText = GetLocalizedText;
		state = State.NONE;
		bDayIsChanging = false;
		useSunsetImageForFade = false;
		gameDataInfo = GameDataInfo.Load();
		// If no slot index can be loaded, a fresh one is seeded through Update with slot -1 and
		// the minimum date.
		if(gameDataInfo == null)
		{
			gameDataInfo = new GameDataInfo();
			gameDataInfo.Update (-1, System.DateTime.MinValue, -1);	
		}

		// There are three slots, so with one free slot this logs 2 used saves.
		int numFullSlots = 3 - gameDataInfo.NumFreeSlots();
		Debug.Log("numFullSlots: " + numFullSlots);
		FlurryHandler.LogEvent("StartGame", "Savegames", numFullSlots.ToString());
		
		// Loads the continue save; if it exists, OnMainMenuUpdate enables Continue.
		currentGameData = GameData.Load(42);
		string langID = SystemLocaleWrapper.GetPreferredLocale();
		Debug.Log("langID: " + langID + "  newsID: " + newsID );
		
		// Skipping the menu clears both the slot and the continue save, so LaunchGame always
		// starts a fresh game from the current camera pose, and no fade runs.
		if(skipMainMenu)
		{
			selectedSaveSlot = -1;
			currentGameData =  null;	
			LaunchGame(Camera.main.transform);
			state = State.GAME;
		}
		else
		{
			SwitchState( State.MAIN_MENU);
		}
		
		// This runs after SwitchState has already started the fade coroutine. Its fade-in loop
		// therefore ends on the next frame, and the first menu fades out from a fully covered
		// screen.
		fadeAlpha = 1.0f;
		isStorm = false;
		
		if(null == musicObject)
		{
			GameObject go = new GameObject("MenuMusic");
			go.transform.parent = transform;
			musicObject = go.AddComponent<AudioSource>();
			musicObject.loop = true;
			// The source starts silent and stopped; unless the game was launched without the menu,
			// StartMenuMusic then fades the menu clip in over one second.
			musicObject.volume = 0.0f;
			musicObject.Stop();
		}
		if(!skipMainMenu)
			StartCoroutine(StartMenuMusic(menuMusic, 1.0f));
	}
	
	void EnableAtmoSounds(bool enable)
	{
		// Toggles the atmosphere sound folder on the scene's CameraTargetControl; nothing happens
		// if either one is missing.
		CameraTargetControl cameraControl = (CameraTargetControl)FindObjectOfType (typeof(CameraTargetControl));
				
		if (cameraControl != null)
		if(cameraControl.atmoSoundsFolder != null) //hack..sollte in game logik verwendet werden
			cameraControl.atmoSoundsFolder.gameObject.SetActive (enable);
	}
		
	void OnApplicationQuit()
	{
		// Saves the continue slot only while a session is live, that is, after LaunchGame and
		// before StopGame clears the quest manager and interaction control.
		if( currentGameData != null &&
			null != questManager &&
			null != interactionControl ) //In case the player finished the game but did not revisit the town
		{
			OnGameSave(currentGameData);
			currentGameData.Save(42);
		}
	}
	
	// Callback system localization resolver
	string GetLocalizedText(string key)
	{
		return LocaMgr.GetLocaText(key);
	}
	
	// Launch Game m8
	public void LaunchGame( Transform startCamera)
	{	StartCoroutine (StopMenuMusic (1.0f));
		bool gameDataFileFound = true;
		if (currentGameData != null)
		{	gameData = GameData.Load(42);
		}
		else if( selectedSaveSlot != -1 && gameDataInfo.IsValid(selectedSaveSlot) )
		{	gameData = GameData.Load(selectedSaveSlot);	
			currentGameData = GameData.Load(selectedSaveSlot);
		}
		//Repare if gameData is still null
		if( null == gameData )
		{	gameData = new GameData();
			gameDataFileFound = false;
		}
		
		if(!gameDataFileFound)
		{
			if(null != startCamera)
			{
				Camera.main.transform.position = startCamera.position;
				Camera.main.transform.rotation = startCamera.rotation;
			}
		}
		
		isStorm = false;
		
		questManager = new Quest.QuestManager( QuestList );
		// Quest starts are logged to analytics, and every quest update autosaves the continue
		// slot.
		questManager.OnQuestStart += OnQuestStart;
		questManager.OnQuestUpdate += OnQuestUpdate;
		interactionControl = GetComponent<InteractionControl>();
		interactionControl.Init( guiSystem, gameData, questManager );
		interactionControl.Freeze = false;
	
		if (!gameDataFileFound)
		{	
			questManager.InitQuestLists(true);
			interactionControl.OnNewGame();
			DebugCreatePlayerItems();
		}
		else
		{
			//Reload game state
			questManager.OnQuestDataLoaded(gameData.GetQuestData());
			InventoryComponent playerInv = InventoryComponent.GetPlayerInventory();
			playerInv.OnItemDataLoaded(gameData.GetPlayerInventory());
			interactionControl.OnGameLoaded(gameData);
		}
		// Gesture input is turned on only once the session is fully set up.
		FingerGestures.Instance.enabled = true;
		
		if(currentGameData == null)
			currentGameData = new GameData();
		OnGameSave(currentGameData);
		currentGameData.Save(42);
	}
	
	private void OnQuestStart(string name)
	{	Debug.Log ("OnQuestStart " + name);
		FlurryHandler.LogEvent("OnQuestStart", "quest", name);
	}
	
	public void SetStormDay()
	{	isStorm = true;
	}
	
	/// <summary>
	/// Autosaves to the continue slot 42, creating it if needed; numbered slots are written only by
	/// UpdateGameData.
	/// </summary>
	private void OnQuestUpdate()
	{	if(currentGameData == null)
			currentGameData = new GameData();
		OnGameSave(currentGameData);
		currentGameData.Save(42);
	}
	
	/// <summary>
	/// In play, the fade uses the sunset or storm image with its music; in any other state it uses
	/// a plain fullscreen fade at menu speed. Both reset alpha to 0 and call OnNewDay at full
	/// cover.
	/// </summary>
	private void FinishDay()
	{
		fadeAlpha = 0.0f;
		
		if(state == State.GAME)
		{
			useSunsetImageForFade = true;
			StartCoroutine(UpdateDayChange());
		}
		else
		{
			useSunsetImageForFade = false;
			StartCoroutine(UpdateMenuChange());
		}
	}
	
	IEnumerator UpdateDayChange()
	{
		bDayIsChanging = true;
		AudioClip music = isStorm?stormMusic:sunsetMusic;
		// Holds the full-cover image for the clip length minus 3 seconds, so a 10 s clip holds for
		// 7 s after the fade-in.
		float duration = music.length-3.0f;
		StartCoroutine(StartMenuMusic(music, 2.5f));
		// With DayChangeSpeed 1 at 60 fps, each frame adds about 0.017, so the fade-in takes
		// roughly a second; Min clamps the last step.
		while(fadeAlpha < 1.0f)
		{
			fadeAlpha += Time.deltaTime * DayChangeSpeed;
			fadeAlpha = Mathf.Min(1.0f, fadeAlpha);
			yield return null;
		}
		yield return new WaitForSeconds(duration);

		OnNewDay();

		while(fadeAlpha > 0.0f)
		{
			fadeAlpha -= Time.deltaTime * DayChangeSpeed;
			fadeAlpha = Mathf.Max(0.0f, fadeAlpha);
			yield return null;
		}
		StartCoroutine(StopMenuMusic(0.5f));
		bDayIsChanging = false;
		// isStorm is cleared only after the fade-out, because until then OnGUI reads it to choose
		// the storm image.
		isStorm = false;
	}
	
	IEnumerator UpdateMenuChange()
	{
		// Gestures stay off for the whole menu transition and come back on when it ends.
		FingerGestures.Instance.enabled = false;
		bDayIsChanging = true;
		while(fadeAlpha < 1.0f)
		{
			fadeAlpha += Time.deltaTime * MenuChangeSpeed;
			fadeAlpha = Mathf.Min(1.0f, fadeAlpha);
			yield return null;
		}

		OnNewDay();

		while(fadeAlpha > 0.0f)
		{
			fadeAlpha -= Time.deltaTime * MenuChangeSpeed;
			fadeAlpha = Mathf.Max(0.0f, fadeAlpha);
			yield return null;
		}
		bDayIsChanging = false;
		FingerGestures.Instance.enabled = true;
	}
	
	//Change state functionality ...sowas wie function pointer
	void OnNewDay() 
	{
		if(state == State.LAUNCH_GAME)
		{
			//There was no game saved for the current state, so you need to select a save-slot
			if(currentGameData == null && selectedSaveSlot == -1) 
				state = State.SAVE_SLOTS;
		}
		
		switch(state)
		{
			case State.LAUNCH_GAME:
				guiSystem.ShowMenu(null);
				LaunchGame(menuCamera);
				state = State.GAME;				
				break;
			case State.MAIN_MENU:
				cGUI.IMenu menu;
				guiSystem.ShowMenu("MainMenu", true, out menu);
				SetCamera(menuCamera);
				OnMainMenuUpdate(menu);
				// LockInput is handed to the news system. While input is locked, OnGUI draws
				// nothing from this class and main menu clicks are ignored.
				News.NewsSystem.Start(null, LockInput, SoundPlayer.ButtonClick, LocaMgr.GetLocaText("Default.News"), LocaMgr.GetLocaText("Default.NewsParental"), LocaMgr.GetLocaText("Default.ParentalInfo"), LocaMgr.GetLocaText("Default.Continue"));
				break;
			case State.SAVE_SLOTS:
				guiSystem.ShowMenu("SaveMenu");
				SetCamera(menuCamera);
				break;
			case State.GAME:
				//Day is over, so the HUD needs to tell the other game components (barkeeper) that the day 
				//has been advanced. 
				gameData.AdvanceDay();
				if(currentGameData != null)
					currentGameData.AdvanceDay();
				//Send day finished event to quest Manger -> npcs will move / cashier will start queuing
				questManager.OnQuestEvent(null, QuestEvent.Type.FINISH_DAY );
				//"new day" for all NPCs
				interactionControl.OnChangeDay();  //for camera
			break;
			// Each outro fade steps one screen: Init first, then OnNextScreen each time DrawGUI
			// asks for the next screen. Once IsDone is set, the main menu returns with menu music.
			case State.OUTRO:
				if(outroUI.IsDone)
				{
					outroUI.Deinit();
					selectedSaveSlot = -1;
					state = State.MAIN_MENU;
					guiSystem.ShowMenu("MainMenu", true, out menu);
					SetCamera(menuCamera);
					OnMainMenuUpdate(menu);
					StartCoroutine(StartMenuMusic(menuMusic, 1.0f));
				}
				else if(!outroUI.IsActive)
				{
					guiSystem.ShowMenu(null);
					SetCamera(menuCamera);
					outroUI.Init();
				}
				else
				{
					outroUI.OnNextScreen();
				}
				break;
		}
	}
	
	public void LeaveGame()
	{
		// Interaction is frozen while the confirm dialog shows; OnConfirmLeaveGame unfreezes it
		// whatever the answer.
		interactionControl.Freeze = true;
		UI.ModalDialog.ShowDefault(OnConfirmLeaveGame);
	}
	
	void OnConfirmLeaveGame(UI.ModalDialog.Result result, int userData)
	{
		interactionControl.Freeze = false;
		
		// Any answer but Yes resumes play; setting GAME directly also closes the options screen
		// without a fade.
		if( result != UI.ModalDialog.Result.Yes ) 
		{  
			FingerGestures.Instance.enabled = true;
			state = State.GAME;
			return;
		}
		
		// The continue save is written before StopGame, because OnGameSave needs the quest manager
		// and interaction control that StopGame clears.
		if(currentGameData != null)
		{
			OnGameSave(currentGameData);
			currentGameData.Save(42);
		}
		
		if(null != gameData) //stop playing
		{
			StopGame(); 
		}
		// SwitchState turns the atmosphere sounds off and fades into the main menu.
		SwitchState(State.MAIN_MENU);
		StartCoroutine(StartMenuMusic(menuMusic, 1.0f));
	}
	
	public Game.GameData GameData
	{
		get { return gameData; }	
	}
	
	public Quest.QuestManager QuestManager
	{
		get {return questManager; }	
	}
	
	/// <summary>
	/// Fills free player inventory slots with ItemComponents found under this object, in hierarchy
	/// order, and deactivates each one. An index of -1 ends the loop, so items left over once the
	/// inventory is full are skipped.
	/// </summary>
	private void DebugCreatePlayerItems()
	{
		InventoryComponent playerInv = InventoryComponent.GetPlayerInventory();
		if(null == playerInv)
		{	return;
		}
		List<ItemComponent> list = ToolFunctions.CollectChildObjects<ItemComponent>(this.gameObject);
    	foreach (ItemComponent item in list)
        {	int index = playerInv.FindItem(null);
			if(index == -1)
			{	break;
			}
			item.Reference = item;
			item.gameObject.SetActive(false);
			playerInv.Set(index,item);
        }
	}
	
	/// <summary>
	/// Drops the session objects; after this, Update skips its session block and LateUpdate no
	/// longer starts quests.
	/// </summary>
	private void StopGame()
	{
		gameData = null;
		if(null != questManager)
		{
			questManager.OnQuestStart -= OnQuestStart;
			questManager = null;
		}
		if(null != interactionControl) 
		{	interactionControl.Deinit();
			interactionControl = null;
		}
		FingerGestures.Instance.enabled = false; //Disable inputs
	}
	
	void Update()
	{
		//Update game data
		if(null != interactionControl) 
		{
			interactionControl.DoUpdate();
			// When all quests are finished, the continue save is deleted, the session ends and the
			// outro starts with its music. StopGame nulls interactionControl, so this check fires
			// only once.
			if(questManager.IsFinished)
			{
				if(null != currentGameData)
				{
					GameData.Delete(42);
					currentGameData = null;
				}
				StopGame();
				StartCoroutine(StartMenuMusic(outroMusic, 1.0f));
				SwitchState(State.OUTRO);
				FlurryHandler.LogEvent("OnQuestStart", "quest", "ENDE");
			}
		}
		if(guiSystem != null)
			guiSystem.Update();
	}
	
	void LateUpdate()
	{
		// Starts StartQuest whenever a quest manager exists but is not running, so a new or loaded
		// session gets its first quest after the frame's updates.
		if(null != questManager &&!questManager.Running)
		{
			questManager.BeginQuest(StartQuest);	
		}
	}
	
	/// <summary>
	/// Draws the logo outside play. When no fade runs, it then draws the modal dialog if one exists
	/// (this takes priority over everything else), otherwise the HUD, the options screen or the
	/// menu GUI. During a fade it draws only the overlay.
	/// </summary>
	void OnGUI()
	{
		if(inputLocked)
			return;
		
		GUI.skin = guiSystem.guiSkin;
		GUI.color = Color.white;

		globalSkin = GUI.skin;

		if(state == State.OUTRO)
		{
			// When the outro's DrawGUI returns true, another fade starts, and its OnNewDay
			// advances the outro. A done outro returns true every frame: only one fade at a time.
			if(outroUI.IsActive && outroUI.DrawGUI(bDayIsChanging) && !bDayIsChanging)
				FinishDay();
		}
		else if(state != State.GAME)
		{
			ShowLogo();
		}


		if(!bDayIsChanging)
		{
			if(UI.ModalDialog.Instance != null)
			{	UI.ModalDialog.Instance.Draw();
			}
			else if(state == State.GAME)
			{
				bool hideUI = false;
				if(null != interactionControl)
					hideUI = interactionControl.HideUI;
				
				if(!hideUI)
				{
					if(null != interactionControl)
						interactionControl.DrawNames();
					
					guiSystem.RenderGUI();
			
					if(null != interactionControl)
						interactionControl.DrawGUI(gameData, bDayIsChanging);
				}
			}
			else if(state == State.OPTIONS)
			{
				ShowOptionsMenu();
			}
			else
			{
				guiSystem.RenderGUI();
			}
		}
		else
		{
			if(useSunsetImageForFade)
			{
				Rect textureRect = new Rect(0, 0, Screen.width, Screen.height);
				GUI.color = new Color(1.0f, 1.0f, 1.0f, fadeAlpha);
				GUI.DrawTexture(  textureRect, isStorm?StormImage:SunsetImage );
			}
			else
			{
				CinemaBars.RenderFullscreenQuad(fadeAlpha);
			}
		}
	}
	
	/// <summary>
	/// NewGame needs a free slot, Continue needs the continue save, and LoadGame needs at least one
	/// used slot.
	/// </summary>
	private void OnMainMenuUpdate( cGUI.IMenu menu )
	{
		if(gameDataInfo.FindFreeSlot() == -1)
			menu["NewGame"].State = cGUI.State.Disabled;
		else
			menu["NewGame"].State = cGUI.State.Normal;
		
		if(currentGameData == null)
			menu["Continue"].State = cGUI.State.Disabled;
		else
			menu["Continue"].State = cGUI.State.Normal;

		if(!gameDataInfo.HasSaveGames())
			menu["LoadGame"].State = cGUI.State.Disabled;
		else
			menu["LoadGame"].State = cGUI.State.Normal;
	}
	
	private void OnMainMenuClicked( cGUI.IMenu menu, cGUI.IElement element )
	{
		if(inputLocked)
			return;
		
		News.NewsSystem.Deactivate();
		
		SoundPlayer.ButtonClick();
		
		if( element.Name.CompareTo("NewGame") == 0 )
		{
			// NewGame claims the first free slot and drops the in-memory continue save, so
			// LaunchGame starts fresh.
			selectedSaveSlot = gameDataInfo.FindFreeSlot();
			currentGameData =  null;
			SwitchState(State.LAUNCH_GAME);
		}
		else if( element.Name.CompareTo("Continue") == 0 )
		{
			SwitchState(State.LAUNCH_GAME);
		}
		else if( element.Name.CompareTo("LoadGame") == 0 )
		{
			SwitchState(State.SAVE_SLOTS);
		}
	}
	
	void OnSaveMenuLayoutDone(cGUI.IMenu menu)
	{
		string slotName;
		string slotInfoName;
		
		// Fills each of the three slot buttons. A used slot shows its day.month.year date on one
		// line and its completion below, for example 45 gives "45%". An empty slot is disabled
		// with blank text.
		for( int i = 0; i < 3; i++ )
		{
			slotName = string.Format("Slot{0}",i);
			slotInfoName = string.Format("{0}.Info",slotName);
			if(gameDataInfo.IsValid(i))
			{	
				menu[slotName].State = cGUI.State.Normal;
				System.DateTime date = gameDataInfo.GetGameDate(i);
				int completion = gameDataInfo.GetCompletion(i);
				menu[slotInfoName].Text = string.Format("{0}\n{1}%", date.ToString("dd.MM.yyyy"), completion);
			}	
			else
			{
				menu[slotName].State = cGUI.State.Disabled;
				menu[slotInfoName].Text = string.Empty;
			}
		}
	}
	
	void OnSaveMenuClicked( cGUI.IMenu menu, cGUI.IElement element )
	{	SoundPlayer.ButtonClick();
		if(element.Name == "Back")
		{
			SwitchState(State.MAIN_MENU);
		}
		else
		{
			string loadCmd;
			string deleteCmd;
			// Only valid slots are matched, as SlotN.Load or SlotN.Delete. Delete asks for
			// confirmation first and passes the slot index to OnConfirmDeletion as userData.
			for( int i = 0; i < 3; i++ )
			{
				if(gameDataInfo.IsValid(i))
				{
					loadCmd = string.Format("Slot{0}.Load",i);
					deleteCmd = string.Format("Slot{0}.Delete",i);
					if(element.Name == loadCmd)
					{
						selectedSaveSlot = i;
						currentGameData =  null;
						SwitchState(State.LAUNCH_GAME);
						break;
					}	
					if(element.Name == deleteCmd)
					{
						UI.ModalDialog.Show(LocaMgr.GetLocaText("Menu.SAVEGAME_DELETE"), UI.ModalDialog.Type.YesNo, OnConfirmDeletion, i);
						break;
					}
				}
			}
		}
	}
	
	void ShowOptionsMenu()
	{
		// Centers a box 30 percent of the screen in size, holding three buttons 80 percent of its
		// width and 30 percent of its height, placed at the top, middle and bottom. On a 1000x600
		// screen the box is 300x180 at (350, 210), and each button is 240x54 at x 380.
		Rect rootRect = new Rect(0,0, 0.3f * Screen.width, 0.3f * Screen.height);
		rootRect.x = 0.5f * (Screen.width - rootRect.width);
		rootRect.y = 0.5f * (Screen.height - rootRect.height);
		
		Rect btnRect = new Rect(0,0, 0.8f * rootRect.width, 0.3f * rootRect.height);
		btnRect.x = rootRect.x + 0.5f * (rootRect.width - btnRect.width);
		btnRect.y = rootRect.y;
		
		if(GUI.Button(btnRect, LocaMgr.GetLocaText("Default.Save")))
		{
			// Save writes the selected slot and the continue save, then resumes play.
			UpdateGameData();
			FingerGestures.Instance.enabled = true;
			state = State.GAME;
			SoundPlayer.ButtonClick();
		}
		
		btnRect.y = rootRect.y + 0.5f * (rootRect.height - btnRect.height);
		
		if(GUI.Button(btnRect, LocaMgr.GetLocaText("Default.ExitGame")))
		{	LeaveGame(); 	
			SoundPlayer.ButtonClick();
		}
		
		btnRect.y = rootRect.y + rootRect.height - btnRect.height;

		if(GUI.Button(btnRect, LocaMgr.GetLocaText("Default.Back")))
		{
			FingerGestures.Instance.enabled = true;
			state = State.GAME;
			SoundPlayer.ButtonClick();
		}
	}
	
	void ShowLogo()
	{
		// Draws the logo at its native size, centered horizontally and 32 pixels from the top.
		Rect logoRect = new Rect(0f, 0f, logo.width, logo.height);
		logoRect.x = 0.5f*(Screen.width - logoRect.width);
		logoRect.y = 32.0f;
		GUI.DrawTexture( logoRect, logo, ScaleMode.ScaleToFit, true );
	}
	
	private bool OnFinishDayClicked( cGUI.IElement element )
	{
		SoundPlayer.ButtonClick();
		FinishDay();
		return true;
	}
	
	/// <summary>
	/// Opens the options screen by changing state only, with no fade, and blocks gestures until a
	/// button resumes play.
	/// </summary>
	private bool OnExitGameClicked( cGUI.IElement element)
	{
		SoundPlayer.ButtonClick();
		FingerGestures.Instance.enabled = false;
		state = State.OPTIONS;
		return true;
	}
	
	private void OnConfirmDeletion(UI.ModalDialog.Result result, int userData)
	{
		SoundPlayer.ButtonClick();
		if(result == UI.ModalDialog.Result.Yes)
		{
			gameDataInfo.DeleteSlot(userData);
			// Deleting the selected slot clears the selection; once no saves remain, the view
			// returns to the main menu.
			if(selectedSaveSlot == userData)
			    selectedSaveSlot = -1;
			
			if(!gameDataInfo.HasSaveGames())
			{
				SwitchState(State.MAIN_MENU);
			}
		}
	}
	
	void SwitchState(State newState)
    {
        // Switching to the current state does nothing. Atmosphere sounds are on only for
        // LAUNCH_GAME. FinishDay then fades, and OnNewDay acts on the new state.
        if (state == newState)
            return;
		if (newState == State.LAUNCH_GAME) {
			EnableAtmoSounds (true);
		} else {
			EnableAtmoSounds(false);
		}

        state = newState;

        FinishDay();
		Debug.Log("Switch State: " + state);
    }
	
	void SetCamera(Transform transform)
	{
		if(transform != null)
		{
			Camera.main.transform.position = transform.position;
			Camera.main.transform.rotation = transform.rotation;
		}	
	}
	
	private void UpdateGameData()
	{
        // Only a session started from a numbered slot is saved there; with slot -1 neither save is
        // written.
        if ( gameData == null || selectedSaveSlot == -1 )
			return;
		
		OnGameSave(gameData);
		
		gameData.Save(selectedSaveSlot);
		
		if(currentGameData == null)
			currentGameData = new GameData();
		OnGameSave(currentGameData);
		currentGameData.Save(42);
		
		// The slot index records the date from gameData.Current and the quest completion, which
		// the save menu shows.
		gameDataInfo.Update(selectedSaveSlot, gameData.Current, questManager.GetCompletion());
	}
	
	private void OnGameSave(GameData data)
	{
		// Uses questManager and interactionControl directly, so it needs a live session; the
		// player inventory is skipped if none is found.
		data.UpdateAvailableQuests(questManager.CollectQuestData());
		InventoryComponent playerInv = InventoryComponent.GetPlayerInventory();
		if(null != playerInv)
		{
			data.UpdatePlayerInventory(playerInv.GetItemData());
		}
		interactionControl.OnGameSave(data);
	}
	
	private void LockInput(bool _lock)
	{
		inputLocked = _lock;
		if(null != interactionControl) 
			interactionControl.Freeze = _lock;
	}
	
	/// <summary>
	/// Restarts the source with clip from silence and raises the volume linearly to musicVolume.
	/// With fadeDuration 2.5, at time 1.0 the volume is 0.8 × 0.4 = 0.32.
	/// </summary>
	private IEnumerator StartMenuMusic(AudioClip clip, float fadeDuration)
	{
		if(null != musicObject)
		{
			float time = 0.0f;
			musicObject.clip = clip;
			musicObject.volume = 0.0f;
			musicObject.loop = true;
			musicObject.Play();

			while(true)
			{
				if(time < fadeDuration)
				{
					musicObject.volume = musicVolume * Mathf.Min(1.0f, time / fadeDuration);
					time += Time.deltaTime;
					yield return null;
				}
				else
				{
					musicObject.volume = musicVolume;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Lowers the volume linearly from musicVolume to zero, then stops the source. With
	/// fadeDuration 0.5, at time 0.25 the volume is 0.8 × 0.5 = 0.4.
	/// </summary>
	private IEnumerator StopMenuMusic(float fadeDuration)
	{
		if(null != musicObject)
		{
			float time = fadeDuration;

			while(true)
			{
				if(time > 0.0f)
				{
					musicObject.volume = musicVolume * Mathf.Max(0.0f, time / fadeDuration);	
					time -= Time.deltaTime;
					yield return null;
				}
				else
				{
					musicObject.volume = 0.0f;
					musicObject.Stop();
					break;
				}
			}
		}
	}	
	
	/// <summary>
	/// OnNewDay handles only LAUNCH_GAME, MAIN_MENU, SAVE_SLOTS, GAME and OUTRO; reaching it in
	/// NONE, OPTIONS or NEWS does nothing.
	/// </summary>
	private enum State
    {
    	NONE = 0,
        MAIN_MENU,
		SAVE_SLOTS,
        LAUNCH_GAME,
        GAME,
		OPTIONS,
		OUTRO,
		NEWS
    }
}
