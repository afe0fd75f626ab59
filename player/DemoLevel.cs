// The demo level: the scene the Unity player would load, built in code with the project's real components.
/*
 * Build() makes the whole level; every object gets its fields before it is activated, so Awake sees a
 * finished scene and the first Host.Step runs Start. Set Screen's resolution before building.
 * This file: camera, the game object (GameLogic and its companions), menus and skin.
 * DemoLevel.Town.cs: player, items and the town; DemoLevel.Quests.cs: the quest chain;
 * DemoLevel.Ocean.cs: the boat, the ocean world and the puzzle.
 * Textures, sounds and meshes are blank placeholders; animation clips have a name and a length.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DemoLevel
{
	/// <summary>
	/// Root that holds GameLogic and its companion components; Obj builds it inactive, and
	/// BuildGame activates it only after every field and menu is set.
	/// </summary>
	public GameObject Game;
	public Camera MainCamera;
	public Transform MenuCamera;
	public GameObject Player;
	/// <summary>
	/// Keyed by the names in ItemNames. ItemRef reads from it, so BuildItems has to run before the
	/// player, the town, the quests and the item manager.
	/// </summary>
	public Dictionary<string, GameObject> Items = new Dictionary<string, GameObject>();
	public GameObject Town;
	public GameObject Npc;
	public GameObject Pool;
	/// <summary>
	/// Left dolphin first, then right. BuildBoat reads indices 0 and 1, so BuildPool has to run
	/// before BuildOcean, which is the order BuildTown calls them in.
	/// </summary>
	public GameObject[] Dolphins;
	public GameObject Home;
	public GameObject House;
	public GameObject TouchMarker;
	/// <summary>
	/// Set by BuildQuests. BuildGame reads the list and its first entry, so the quests have to
	/// exist before the game object is built.
	/// </summary>
	public QuestList Quests;

	// the ocean part (DemoLevel.Ocean.cs)
	public GameObject Boat;
	/// <summary>
	/// BuildOcean makes the world and the wreck before the boat, because BuildBoat stores this
	/// prefab and BuildQuests needs the wreck and puzzle prefabs.
	/// </summary>
	public GameObject OceanWorldPrefab;
	public OceanLocation OceanLocationPrefab;
	public GameObject PuzzlePrefab;

	/// <summary>
	/// The order carries dependencies: items before anything that uses ItemRef; player and town
	/// before the quests, which read Npc, Home, Pool and Boat; quests before the game, which needs
	/// Quests[0]. A null newsUrl leaves NewsSystem's own default in place.
	/// </summary>
	public static DemoLevel Build(string newsUrl = null)
	{
		DemoLevel level = new DemoLevel();
		level.BuildCamera();
		level.BuildItems();
		level.BuildPlayer();
		level.BuildTown();
		level.BuildQuests();
		level.BuildGame(newsUrl);
		return level;
	}

	// the start pose looks at the town from the south; the menu pose looks out to sea
	void BuildCamera()
	{
		// Made with new GameObject rather than Obj, so it is active at once. The MainCamera tag is
		// what Camera.main looks for.
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		// Pitched 45 degrees from 30 units up, its view axis meets the ground 30 units further
		// north, at z = 20.
		cam.transform.position = new Vector3(0f, 30f, -10f);
		cam.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		MainCamera = cam.AddComponent<Camera>();

		// Only a transform with no Camera component; it is handed to GameLogic as menuCamera. Pose
		// activates it because it has no parent.
		MenuCamera = Pose("MenuCamera", null, new Vector3(0f, 8f, 60f), 5f);
	}

	void BuildGame(string newsUrl)
	{
		// Inactive while its components are added and filled, so none of their Awake methods run
		// until SetActive at the end of this method.
		Game = Obj("Game", null, Vector3.zero);
		// GuiScaling before NewsGUI: NewsGUI's Awake lays out with the scaled screen
		Game.AddComponent<GuiScaling>();
		GameLogic logic = Game.AddComponent<GameLogic>();
		cGUISystem gui = Game.AddComponent<cGUISystem>();
		InteractionControl control = Game.AddComponent<InteractionControl>();
		CameraTargetControl cameraControl = Game.AddComponent<CameraTargetControl>();
		Outro outro = Game.AddComponent<Outro>();
		SoundPlayer sounds = Game.AddComponent<SoundPlayer>();
		Game.AddComponent<GameConstants>();
		News.NewsSystem news = Game.AddComponent<News.NewsSystem>();
		ParentalPopup popup = Game.AddComponent<ParentalPopup>();
		NewsGUI newsGui = Game.AddComponent<NewsGUI>();
		FlurryHandler flurry = Game.AddComponent<FlurryHandler>();
		Game.AddComponent<MouseGestures>();
		ItemManager itemManager = Game.AddComponent<ItemManager>();

		// Two skins. The standard one uses font size 0, which IMGUI reads as the font's default
		// size; the HD one uses 24. Only the standard skin goes to cGUISystem.
		GUISkin skin = MakeSkin("Skin", 0);
		logic.guiSkin = skin;
		logic.guiSkinHD = MakeSkin("SkinHD", 24);
		gui.guiSkin = skin;
		logic.QuestList = Quests;
		// QuestList's indexer returns q1 here, the first of the five set in BuildQuests. The daily
		// quest is not in the list; Q5 activates it.
		logic.StartQuest = Quests[0];
		logic.menuCamera = MenuCamera;
		logic.logo = Tex("logo", 512, 160);
		logic.SunsetImage = Tex("sunset", 1024, 768);
		logic.StormImage = Tex("storm", 1024, 768);
		logic.menuMusic = Sound("music_menu", 60f);
		logic.sunsetMusic = Sound("music_sunset", 5f);
		logic.stormMusic = Sound("music_storm", 5f);
		logic.outroMusic = Sound("music_outro", 60f);
		logic.urlFacebookApp = "fb://page/demo";
		logic.urlFacebookBrowser = "https://www.facebook.com/demo";

		// The start camera at (0, 30, -10) lies inside these bounds: x 0 is within -30..30, y 30
		// within 20..45, and z -10 within -30..20.
		cameraControl.CameraMin = new Vector3(-30f, 20f, -30f);
		cameraControl.CameraMax = new Vector3(30f, 45f, 20f);
		cameraControl.Acceleration = 1.5f;
		cameraControl.BrakeTime = 0.8f;
		// the sea sounds follow the camera's height while a game runs
		GameObject atmo = Obj("AtmoSounds", null, new Vector3(0f, 0f, 30f));
		AudioSource sea = atmo.AddComponent<AudioSource>();
		sea.clip = Sound("atmo_sea", 20f);
		sea.loop = true;
		atmo.SetActive(true);
		cameraControl.atmoSoundsFolder = atmo.transform;

		outro.nextButton = Tex("btn_next", 96, 96);
		outro.exitButton = Tex("btn_exit", 96, 96);
		outro.showCredits = true;
		outro.ScrollSpeed = 60f;
		// Each screen pairs a loca id with a camera pose; Pose activates the poses because they
		// are roots.
		outro.creditScreens = new Outro.CreditScreen[]
		{
			CreditScreen("Outro.Screen1", Pose("OutroCamera1", null, new Vector3(12f, 10f, 0f), 30f)),
			CreditScreen("Outro.Screen2", Pose("OutroCamera2", null, new Vector3(0f, 12f, 10f), 20f)),
		};

		List<AudioClip> clips = new List<AudioClip>();
		// Enum.GetNames returns names sorted by value, so index i holds the clip for the i-th
		// value. Each name becomes lower case after the prefix snd_.
		foreach (string type in System.Enum.GetNames(typeof(SoundPlayer.Type)))
		{
			clips.Add(Sound("snd_" + type.ToLowerInvariant(), 0.5f));
		}
		sounds.clips = clips.ToArray();

		news.appid = "app.dolphins";
		// Only overrides when a URL is given; otherwise the component keeps its own value.
		if (newsUrl != null)
		{
			news.newsUrl = newsUrl;
		}
		// RectOffset takes left, right, top, bottom. For example, the counter's margin is 220 left
		// and -8 top.
		newsGui.styleBtnStart = Style("NewsStart", "btn_news", 256, 64, new RectOffset());
		newsGui.styleCounterStart = Style("NewsCounter", "news_counter", 32, 32, new RectOffset(220, 0, -8, 0));
		newsGui.styleBtnStartFacebook = Style("NewsFacebookStart", "btn_facebook", 64, 64, new RectOffset(0, 8, 8, 0));
		newsGui.styleBtnBack = Style("NewsBack", "btn_back", 64, 64, new RectOffset(0, 8, 8, 0));
		newsGui.styleBtnFacebook = Style("NewsFacebook", "btn_facebook", 64, 64, new RectOffset(0, 8, 0, 8));
		// A size of 0 leaves the style's width and height unfixed in IMGUI, so the link button
		// takes its size from its content.
		newsGui.styleBtnLink = Style("NewsLink", null, 0, 0, new RectOffset(8, 8, 8, 8));
		newsGui.texBG = Tex("news_bg", 4, 4);
		newsGui.texBannerEmpty = Tex("banner_empty", 768, 256);
		// Copied from GameLogic so that both components open the same Facebook page.
		newsGui.urlFbApp = logic.urlFacebookApp;
		newsGui.urlFbBrowser = logic.urlFacebookBrowser;
		popup.stylePopup = Style("ParentalPopup", "popup_bg", 600, 320, new RectOffset());
		popup.stylePopupClose = Style("ParentalClose", "btn_close", 48, 48, new RectOffset(0, 8, 8, 0));
		popup.stylePopupCounter = Style("ParentalCounter", null, 64, 64, new RectOffset(0, 0, 160, 0));
		popup.stylePopupOk = Style("ParentalOk", "button_bg", 240, 64, new RectOffset(0, 0, 232, 0));
		popup.enabled = false;	// NewsGUI turns it on for its popup state only

		flurry.activeInAndroid = true;
		flurry.apiKeyAndroidFree = "DEMO-KEY";

		// Each of the item prefabs is added once. The order follows the dictionary's enumeration.
		itemManager.gameItems = new List<ItemComponent>();
		foreach (GameObject item in Items.Values)
		{
			itemManager.gameItems.Add(item.GetComponent<ItemComponent>());
		}

		// Needs Player's PlayerInventory, so BuildPlayer must have run. Activation comes last so
		// Awake sees the finished menus.
		BuildMenus(gui, logic, control);
		Game.SetActive(true);
	}

	static Outro.CreditScreen CreditScreen(string locaId, Transform camera)
	{
		Outro.CreditScreen screen = new Outro.CreditScreen();
		screen.locaId = locaId;
		screen.camera = camera;
		return screen;
	}

	#region Menus

	/// <summary>
	/// Each menu gets one Wire entry, and chosen elements get WireElement entries. A connection
	/// names a component and a method by string, so each name must match a method on that
	/// component.
	/// </summary>
	void BuildMenus(cGUISystem gui, GameLogic logic, InteractionControl control)
	{
		PlayerInventory inventory = Player.GetComponent<PlayerInventory>();
		gui.menuList = new List<cGUISystem.Menu>();
		gui.elementList = new List<cGUISystem.Element>();

		// Buttons sit at y 260, 340 and 420: each is 64 high, leaving 16 px between them.
		cGUIMenu main = Menu("MainMenu",
			Element("NewGame", cGUI.Type.Button, "MenuButton", "Menu.NewGame", TextAnchor.UpperCenter, 0, 260, 320, 64),
			Element("Continue", cGUI.Type.Button, "MenuButton", "Menu.Continue", TextAnchor.UpperCenter, 0, 340, 320, 64),
			Element("LoadGame", cGUI.Type.Button, "MenuButton", "Menu.LoadGame", TextAnchor.UpperCenter, 0, 420, 320, 64));
		Wire(gui, main, null, Conn(logic, "OnMainMenuUpdate"), Conn(logic, "OnMainMenuClicked"));

		List<cGUIElement> slots = new List<cGUIElement>();
		slots.Add(Element("Title", cGUI.Type.Label, "Title", "Menu.LoadGame", TextAnchor.UpperCenter, 0, 196, 320, 40));
		// Slots sit at y 240, 360 and 480 (240 + i * 120) and are 104 high, so the last ends at
		// 584 and Back starts at 616.
		for (int i = 0; i < 3; i++)
		{
			// Load and Delete are 150 wide and anchored to the right edge at -176 and -16, which
			// leaves 10 px between them (176 - 16 - 150).
			slots.Add(Element("Slot" + i, cGUI.Type.Box, "SaveSlot", null, TextAnchor.UpperCenter, 0, 240 + i * 120, 640, 104,
				Element("Info", cGUI.Type.Label, "SlotInfo", null, TextAnchor.MiddleLeft, 16, 0, 240, 72),
				Element("Load", cGUI.Type.Button, "MenuButton", "Menu.Load", TextAnchor.MiddleRight, -176, 0, 150, 64),
				Element("Delete", cGUI.Type.Button, "MenuButton", "Menu.Delete", TextAnchor.MiddleRight, -16, 0, 150, 64)));
		}
		slots.Add(Element("Back", cGUI.Type.Button, "MenuButton", "Menu.Back", TextAnchor.UpperCenter, 0, 616, 320, 64));
		cGUIMenu save = Menu("SaveMenu", slots.ToArray());
		Wire(gui, save, Conn(logic, "OnSaveMenuLayoutDone"), null, Conn(logic, "OnSaveMenuClicked"));

		List<cGUIElement> inventorySlots = new List<cGUIElement>();
		inventorySlots.Add(Element("InvLeft", cGUI.Type.Button, "HudButton", null, TextAnchor.MiddleLeft, 4, 0, 40, 80));
		// Four slots, matching NumVisibleSlots = 4 in BuildPlayer. They start at x 48, 128, 208
		// and 288, so the last ends at 368. The right arrow, 4 px inside the 416-wide box and 40
		// wide, starts at 372.
		for (int i = 0; i < 4; i++)
		{
			inventorySlots.Add(Element("Slot" + i, cGUI.Type.Box, "Slot", null, TextAnchor.MiddleLeft, 48 + i * 80, 0, 80, 80));
		}
		inventorySlots.Add(Element("InvRight", cGUI.Type.Button, "HudButton", null, TextAnchor.MiddleRight, -4, 0, 40, 80));
		// Index 0 is the left arrow and index 5 the right one: one arrow, four slots, then the
		// other arrow.
		inventorySlots[0].image = Tex("arrow_left", 32, 64);
		inventorySlots[5].image = Tex("arrow_right", 32, 64);

		// Next sits 112 px up from Exit's bottom edge. With both 96 high, that leaves 8 px between
		// them.
		cGUIElement next = Element("Next", cGUI.Type.Button, "HudButton", "Menu.Next", TextAnchor.LowerRight, -8, -112, 104, 96);
		cGUIElement exit = Element("Exit", cGUI.Type.Button, "HudButton", "Menu.Exit", TextAnchor.LowerRight, -8, -8, 104, 96);
		// To Exit's left: -120 = -8 - 104 - 8, so there is an 8 px gap.
		cGUIElement donate = Element("Donate", cGUI.Type.Button, "HudButton", null, TextAnchor.LowerRight, -120, -8, 104, 96);
		cGUIElement dialog = Element("Dialog", cGUI.Type.Box, "Dialog", null, TextAnchor.UpperLeft, 8, 72, 440, 480);
		cGUIElement finishDay = Element("FinishDay", cGUI.Type.Button, "HudButton", "Menu.FinishDay", TextAnchor.LowerLeft, 8, -8, 160, 64);
		cGUIElement exitGame = Element("ExitGame", cGUI.Type.Button, "HudButton", "Menu.Options", TextAnchor.UpperRight, -8, 8, 160, 48);
		cGUIElement invLeft = inventorySlots[0];
		cGUIElement invRight = inventorySlots[5];
		// These three start hidden; Next, Exit and ExitGame start in their default state.
		donate.initialState = cGUI.State.Hidden;
		dialog.initialState = cGUI.State.Hidden;
		finishDay.initialState = cGUI.State.Hidden;
		cGUIMenu hud = Menu("MainHUD",
			Element("DayInfo", cGUI.Type.Label, "DayInfo", null, TextAnchor.UpperCenter, 0, 8, 360, 56),
			Element("Inventory", cGUI.Type.Box, "Inventory", null, TextAnchor.LowerCenter, 0, -8, 416, 96, inventorySlots.ToArray()),
			dialog, donate, next, exit, finishDay, exitGame);
		// The HUD has no click-all callback; clicks reach their handlers only through the
		// per-element entries below. Donate and Dialog also get a draw callback.
		Wire(gui, hud, Conn(control, "OnHUDLayoutDone"), Conn(control, "OnHUDUpdate"), null);
		WireElement(gui, hud, next, null, Conn(control, "OnNextClicked"));
		WireElement(gui, hud, exit, null, Conn(control, "OnExitClicked"));
		WireElement(gui, hud, donate, Conn(control, "OnGUIElementDraw"), Conn(control, "OnContextButtonClick"));
		WireElement(gui, hud, dialog, Conn(control, "OnGUIElementDraw"), null);
		WireElement(gui, hud, finishDay, null, Conn(logic, "OnFinishDayClicked"));
		WireElement(gui, hud, exitGame, null, Conn(logic, "OnExitGameClicked"));
		WireElement(gui, hud, invLeft, null, Conn(inventory, "OnPrevSlotClicked"));
		WireElement(gui, hud, invRight, null, Conn(inventory, "OnNextSlotClicked"));
	}

	// a menu covers the screen; its elements are placed in pixels from their anchor
	static cGUIMenu Menu(string name, params cGUIElement[] elements)
	{
		cGUIMenu menu = ScriptableObject.CreateInstance<cGUIMenu>();
		menu.name = name;
		menu.sizeMode = cGUI.SizeMode.Parent;
		menu.size = new Vector2(1f, 1f);
		menu.elements = new List<cGUIElement>(elements);
		return menu;
	}

	/// <summary>
	/// Position is in pixels from the anchor; right and lower anchors use negative values to move
	/// inward. Children are copied into a new list.
	/// </summary>
	static cGUIElement Element(string name, cGUI.Type type, string style, string text, TextAnchor anchor, float x, float y, float width, float height, params cGUIElement[] children)
	{
		cGUIElement element = ScriptableObject.CreateInstance<cGUIElement>();
		element.name = name;
		element.type = type;
		element.style = style;
		element.text = text;
		element.positionAnchor = anchor;
		element.position = new Vector2(x, y);
		element.size = new Vector2(width, height);
		element.children = new List<cGUIElement>(children);
		return element;
	}

	static cGUISystem.CallbackConnection Conn(MonoBehaviour component, string method)
	{
		cGUISystem.CallbackConnection connection = new cGUISystem.CallbackConnection();
		connection.component = component;
		connection.method = method;
		return connection;
	}

	static void Wire(cGUISystem gui, cGUIMenu menu, cGUISystem.CallbackConnection layout, cGUISystem.CallbackConnection update, cGUISystem.CallbackConnection clickAll)
	{
		cGUISystem.Menu entry = new cGUISystem.Menu();
		entry.item = menu;
		// Each unused slot gets an empty connection instead of null. The draw-all slot is always
		// empty.
		entry.cbLayout = layout ?? new cGUISystem.CallbackConnection();
		entry.cbUpdate = update ?? new cGUISystem.CallbackConnection();
		entry.cbDrawAll = new cGUISystem.CallbackConnection();
		entry.cbClickAll = clickAll ?? new cGUISystem.CallbackConnection();
		gui.menuList.Add(entry);
	}

	static void WireElement(cGUISystem gui, cGUIMenu menu, cGUIElement element, cGUISystem.CallbackConnection draw, cGUISystem.CallbackConnection click)
	{
		cGUISystem.Element entry = new cGUISystem.Element();
		entry.menu = menu;
		entry.element = element;
		// Same rule as Wire: a missing draw or click handler becomes an empty connection.
		entry.cbDraw = draw ?? new cGUISystem.CallbackConnection();
		entry.cbClick = click ?? new cGUISystem.CallbackConnection();
		gui.elementList.Add(entry);
	}

	#endregion

	#region Skin

	// the built-in styles and every style the code and the menus ask for by name
	static GUISkin MakeSkin(string name, int fontSize)
	{
		GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
		skin.name = name;
		skin.label = Style("label", null, 0, 0, null);
		skin.label.fontSize = fontSize;
		skin.box = Style("box", "box_bg", 0, 0, null);
		skin.button = Style("button", "button_bg", 0, 0, null);
		skin.customStyles = new GUIStyle[]
		{
			Style("Frame", "frame", 0, 0, null),
			Style("Credits", null, 0, 0, null),
			Style("Dialog", "dialog_bg", 0, 0, null),
			Style("DayInfo", null, 0, 0, null),
			Style("Title", null, 0, 0, null),
			Style("MenuButton", "button_bg", 0, 0, null),
			Style("HudButton", "hud_button", 0, 0, null),
			Style("Inventory", "inventory_bg", 0, 0, null),
			Style("Slot", "slot_bg", 0, 0, null),
			Style("SaveSlot", "box_bg", 0, 0, null),
			Style("SlotInfo", null, 0, 0, null),
		};
		// Every custom style plus box and button, but not label; the label keeps its default
		// padding and border.
		List<GUIStyle> framed = new List<GUIStyle>(skin.customStyles);
		framed.Add(skin.box);
		framed.Add(skin.button);
		foreach (GUIStyle style in framed)
		{
			style.fontSize = fontSize;
			style.padding = new RectOffset(8, 8, 8, 8);
			style.border = new RectOffset(8, 8, 8, 8);
			// For example, MenuButton has a background and is centred, while DayInfo has none and
			// aligns to the upper left.
			style.alignment = (style.normal.background != null) ? TextAnchor.MiddleCenter : TextAnchor.UpperLeft;
		}
		// These two are set after the loop, so Dialog wraps and stays upper-left even though it
		// has a background.
		foreach (string wrapped in new string[] { "Credits", "Dialog" })
		{
			skin.GetStyle(wrapped).wordWrap = true;
			skin.GetStyle(wrapped).alignment = TextAnchor.UpperLeft;
		}
		skin.GetStyle("Dialog").normal.textColor = Color.white;
		return skin;
	}

	/// <summary>
	/// A width or height of 0 leaves that side unfixed. A null margin keeps GUIStyle's default
	/// margin.
	/// </summary>
	static GUIStyle Style(string name, string background, float width, float height, RectOffset margin)
	{
		GUIStyle style = new GUIStyle();
		style.name = name;
		if (background != null)
		{
			// Every background texture is 64 x 64, whatever size the style is fixed to.
			style.normal.background = Tex(background, 64, 64);
		}
		style.fixedWidth = width;
		style.fixedHeight = height;
		if (margin != null)
		{
			style.margin = margin;
		}
		return style;
	}

	#endregion

	#region Placeholders and objects

	static Texture2D Tex(string name, int width, int height)
	{
		Texture2D texture = new Texture2D(width, height);
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// Only the name and length are set; components that pick a clip by name or time read these.
	/// </summary>
	static AudioClip Sound(string name, float length)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	static AnimationClip Clip(string name, float length, WrapMode wrapMode)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		clip.wrapMode = wrapMode;
		return clip;
	}

	// a scene object: roots are built inactive (activated once finished), children under their parent
	static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent == null)
		{
			// A new GameObject starts active, so roots are switched off at once and their
			// components' Awake waits for SetActive.
			go.SetActive(false);
		}
		else
		{
			// Setting the parent first makes the next line place the child relative to its parent.
			// A child stays inactive in the hierarchy until its root is activated.
			go.transform.parent = parent;
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	// a camera pose: at position, looking north and down by pitch degrees
	static Transform Pose(string name, Transform parent, Vector3 position, float pitch)
	{
		GameObject go = Obj(name, parent, position);
		// Sets the world rotation, which for a root is the same as its local rotation.
		go.transform.rotation = Quaternion.Euler(pitch, 0f, 0f);
		if (parent == null)
		{
			go.SetActive(true);
		}
		return go.transform;
	}

	/// <summary>
	/// Needs at least one clip: each clip is added under its own name, and clips[0] becomes the
	/// default clip.
	/// </summary>
	static Animation AddAnimation(GameObject go, params AnimationClip[] clips)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (AnimationClip clip in clips)
		{
			animation.AddClip(clip, clip.name);
		}
		animation.clip = clips[0];
		return animation;
	}

	#endregion
}
