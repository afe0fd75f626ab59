/*
 * Tests the cGUI menu system by putting a cGUISystem and a MenuHost on one scene object, showing
 * menus, running frames and checking the recorded draws in GUI.Drawn, the laid-out rects, how
 * state passes down to children, and the callbacks wired by component and method name. El, At and
 * MenuOf build menus and elements as ScriptableObjects. Entry wraps a menu in a system entry with
 * every callback unwired, and Scene builds the object from those entries. Each frame, MenuHost's
 * OnGUI renders the shown menus, and its callback methods append to calls in the order they run,
 * so tests can compare whole sequences.
 */
using System.Collections.Generic;
using cGUI;
using UnityEngine;
using Xunit;

public class CGuiTests : UnityTest
{
	// Plays the game logic's part: draws the menu system in its OnGUI and holds the callbacks wired by name.
	class MenuHost : MonoBehaviour
	{
		public readonly List<string> calls = new List<string>();
		/// <summary>
		/// ClickOk returns this value; when it is true the click is consumed and ClickAll no longer
		/// sees it.
		/// </summary>
		public bool consumeClick;

		void OnGUI()
		{
			// The system is found on the host's own object because Scene adds both components to
			// the same object.
			GetComponent<cGUISystem>().RenderGUI();
		}

		void Layout(IMenu menu) { calls.Add("layout " + menu.Name); }
		void MenuUpdate(IMenu menu) { calls.Add("update"); }
		void DrawAll(IMenu menu) { calls.Add("drawall"); }
		void ClickAll(IMenu menu, IElement element) { calls.Add("clickall " + element.Name); }
		void DrawOk(IElement element) { calls.Add("draw " + element.Name); }
		bool ClickOk(IElement element) { calls.Add("click " + element.Name); return consumeClick; }
		/// <summary>
		/// Calls ShowMenu from inside a callback, so a menu's update can switch to another menu
		/// while the system is running.
		/// </summary>
		void ShowB(IMenu menu) { GetComponent<cGUISystem>().ShowMenu("B"); }
	}

	/// <summary>
	/// Position mode and position keep their defaults unless At sets them; the children array is
	/// copied into a new list.
	/// </summary>
	static cGUIElement El(string name, Type type, string text, SizeMode sizeMode, float w, float h, TextAnchor anchor, params cGUIElement[] children)
	{
		cGUIElement e = ScriptableObject.CreateInstance<cGUIElement>();
		e.name = name;
		e.type = type;
		e.text = text;
		e.sizeMode = sizeMode;
		e.size = new Vector2(w, h);
		e.positionAnchor = anchor;
		e.children = new List<cGUIElement>(children);
		return e;
	}

	/// <summary>
	/// Returns the element it was given, so it can be nested directly inside El's children.
	/// </summary>
	static cGUIElement At(cGUIElement e, SizeMode positionMode, float x, float y)
	{
		e.positionMode = positionMode;
		e.position = new Vector2(x, y);
		return e;
	}

	static cGUIMenu MenuOf(string name, params cGUIElement[] elements)
	{
		cGUIMenu menu = ScriptableObject.CreateInstance<cGUIMenu>();
		menu.name = name;
		// Parent size 1 x 1 makes the menu fill its parent, the whole screen: 1024 x 768 here, or
		// 800 x 600 after the resolution change test.
		menu.sizeMode = SizeMode.Parent;
		menu.size = new Vector2(1f, 1f);
		menu.elements = new List<cGUIElement>(elements);
		return menu;
	}

	// Unity's serializer fills every serialized connection; unset ones have no component.
	static cGUISystem.CallbackConnection Cb(MonoBehaviour component, string method)
	{
		cGUISystem.CallbackConnection cb = new cGUISystem.CallbackConnection();
		cb.component = component;
		cb.method = method;
		return cb;
	}

	static cGUISystem.Menu Entry(cGUIMenu menu)
	{
		cGUISystem.Menu entry = new cGUISystem.Menu();
		entry.item = menu;
		// One connection with no component is shared by all four callbacks, which leaves them all
		// unwired until a test replaces one.
		entry.cbLayout = entry.cbUpdate = entry.cbDrawAll = entry.cbClickAll = Cb(null, null);
		return entry;
	}

	static MenuHost Scene(params cGUIMenu[] menus)
	{
		MenuHost host = null;
		// The host is captured from the build callback so it can be returned once the object
		// exists.
		Build("Logic", go =>
		{
			cGUISystem system = go.AddComponent<cGUISystem>();
			system.menuList = new List<cGUISystem.Menu>();
			foreach (cGUIMenu menu in menus)
			{
				system.menuList.Add(Entry(menu));
			}
			host = go.AddComponent<MenuHost>();
		});
		return host;
	}

	// Panel (a box in the middle, half the screen) holding Title (label) and Ok (button, lower right); Logo top left.
	static cGUIMenu MainMenu()
	{
		return MenuOf("Main",
			El("Panel", Type.Box, "Menu.Options", SizeMode.Parent, 0.5f, 0.5f, TextAnchor.MiddleCenter,
				At(El("Title", Type.Label, "Menu.NewGame", SizeMode.Content, 200f, 1f, TextAnchor.UpperCenter), SizeMode.Pixel, 0f, 10f),
				At(El("Ok", Type.Button, "Yes", SizeMode.ParentWidth, 0.25f, 0.125f, TextAnchor.LowerRight), SizeMode.Parent, -0.05f, -0.05f)),
			El("Logo", Type.Button, "Logo.None", SizeMode.Pixel, 100f, 50f, TextAnchor.UpperLeft));
	}

	[Fact]
	public void ShowMenu_LaysOutLocalizesAndDraws()
	{
		cGUISystem.GetLocalizedText = LocaMgr.GetLocaText;
		MenuHost host = Scene(MainMenu());
		Assert.True(host.GetComponent<cGUISystem>().ShowMenu("Main"));
		Frames(1);

		// Panel is Parent 0.5 of 1024 x 768, giving 512 x 384, centred at (256, 192). Title is 200
		// wide and centred at x 256 + (512 - 200) / 2 = 412, 10 px down at y 202. Ok is 0.25 and
		// 0.125 of the panel's width, giving 128 x 64, placed at the lower right and offset by
		// -0.05 of the panel: x 640 - 25.6 and y 512 - 19.2, which round to 614 and 493.
		Assert.Equal(new Rect(256, 192, 512, 384), Drawn("Box", "Options").Rect);
		Assert.Equal(new Rect(412, 202, 200, 24), Drawn("Label", "New game").Rect);
		Assert.Equal(new Rect(614, 493, 128, 64), Drawn("Button", "Yes").Rect);
		Assert.Equal(new Rect(0, 0, 100, 50), Drawn("Button", "").Rect);	// a key without text stays empty
		Assert.Equal(4, GUI.Drawn.Count);
	}

	[Theory]
	[InlineData(Type.Box, SizeMode.Pixel, 40, 20, SizeMode.Pixel, 5, 6, TextAnchor.UpperLeft, 105, 56, 40, 20)]
	[InlineData(Type.Box, SizeMode.Parent, 0.5, 0.25, SizeMode.Parent, 0.1, 0.1, TextAnchor.MiddleCenter, 240, 145, 200, 50)]
	[InlineData(Type.Box, SizeMode.ParentWidth, 0.1, 0.1, SizeMode.ParentWidth, 0.1, 0.1, TextAnchor.LowerRight, 500, 250, 40, 40)]
	[InlineData(Type.Box, SizeMode.ParentHeight, 0.5, 0.25, SizeMode.ParentHeight, 0.1, 0.2, TextAnchor.UpperRight, 420, 90, 100, 50)]
	[InlineData(Type.Button, SizeMode.Self, 2, 1, SizeMode.Self, 0.5, 0.5, TextAnchor.LowerCenter, 300, 242, 32, 16)]
	[InlineData(Type.Button, SizeMode.Content, 1, 1, SizeMode.Content, 3, 4, TextAnchor.MiddleLeft, 103, 142, 32, 24)]
	[InlineData(Type.Label, SizeMode.Content, 150, 1, SizeMode.Pixel, 0, 0, TextAnchor.LowerLeft, 100, 226, 150, 24)]
	public void Layout_SizeAndPositionModesAndAnchors(Type type, SizeMode sizeMode, float w, float h, SizeMode positionMode, float px, float py,
		TextAnchor anchor, float x, float y, float width, float height)
	{
		// the menu is a 400 x 200 window at (100, 50); the default skin's button has a 16 x 16 background
		cGUISystem.GetLocalizedText = key => key;
		cGUIMenu menu = MenuOf("M", At(El("E", type, "Yes", sizeMode, w, h, anchor), positionMode, px, py));
		menu.sizeMode = SizeMode.Pixel;
		menu.size = new Vector2(400, 200);
		menu.position = new Vector2(100, 50);
		Scene(menu).GetComponent<cGUISystem>().ShowMenu("M");
		Frames(1);
		// The menu's indexer finds the element by name and exposes the rect from the last layout.
		Assert.Equal(new Rect(x, y, width, height), menu["E"].Rect);
	}

	[Fact]
	public void State_IsHandedToChildren_AndDisabledButtonsDoNotClick()
	{
		cGUISystem.GetLocalizedText = key => key;
		MenuHost host = Scene(MainMenu());
		cGUISystem system = host.GetComponent<cGUISystem>();
		system.menuList[0].cbClickAll = Cb(host, "ClickAll");
		IMenu menu;
		// This overload also hands back the shown menu, so tests can change state on it and its
		// elements.
		system.ShowMenu("Main", true, out menu);
		Frames(1);

		// Children are addressed by dotted paths; Disabled on Panel reaches Panel.Ok. The click at
		// (678, 525) lies inside Ok's rect (614..742, 493..557) but calls nothing.
		menu["Panel"].State = State.Disabled;
		Click(678, 525);
		Assert.Equal(State.Disabled, menu["Panel.Ok"].State);
		Assert.True(Drawn("Button", "Logo.None").Enabled);
		Assert.All(GUI.Drawn.FindAll(r => r.Text != "Logo.None"), r => Assert.False(r.Enabled));
		Assert.Empty(host.calls);

		// Hidden drops the panel and all its children from drawing, so only Logo is left.
		menu["Panel"].State = State.Hidden;
		Frames(1);
		Assert.Single(GUI.Drawn);	// only Logo

		menu["Panel"].State = State.Normal;
		Click(678, 525);
		Assert.Equal(4, GUI.Drawn.Count);
		Assert.All(GUI.Drawn, r => Assert.True(r.Enabled));
		Assert.Equal(new[] { "clickall Panel.Ok" }, host.calls);

		// State on the menu itself covers every element: Disabled draws them all disabled, and
		// Hidden draws nothing.
		menu.State = State.Disabled;
		Frames(1);
		Assert.All(GUI.Drawn, r => Assert.False(r.Enabled));
		menu.State = State.Hidden;
		Frames(1);
		Assert.Empty(GUI.Drawn);
	}

	[Fact]
	public void ScreenSizeChange_ReLaysOutTheMenu()
	{
		MenuHost host = Scene(MainMenu());
		IMenu menu;
		host.GetComponent<cGUISystem>().ShowMenu("Main", true, out menu);
		Frames(1);
		// The next frame sees the new screen size and lays the menu out again, so the half-size
		// panel becomes 400 x 300 at (200, 150).
		Screen.SetResolution(800, 600, false);
		Frames(1);
		Assert.Equal(new Rect(0, 0, 800, 600), menu.Rect);
		Assert.Equal(new Rect(200, 150, 400, 300), Drawn("Box", "").Rect);
	}

	[Fact]
	public void Callbacks_WiredByComponentAndMethodName_RunWhenShownUpdatedDrawnAndClicked()
	{
		cGUIMenu main = MainMenu();
		MenuHost host = Scene(main);
		cGUISystem system = host.GetComponent<cGUISystem>();
		cGUISystem.Menu entry = system.menuList[0];
		entry.cbLayout = Cb(host, "Layout");
		entry.cbUpdate = Cb(host, "MenuUpdate");
		entry.cbDrawAll = Cb(host, "DrawAll");
		entry.cbClickAll = Cb(host, "ClickAll");
		cGUISystem.Element ok = new cGUISystem.Element();
		ok.menu = main;
		// The second child of the first element is Panel.Ok, which ties DrawOk and ClickOk to that
		// element only.
		ok.element = main.elements[0].children[1];
		ok.cbDraw = Cb(host, "DrawOk");
		ok.cbClick = Cb(host, "ClickOk");
		system.elementList = new List<cGUISystem.Element> { ok };

		IMenu menu;
		Assert.True(system.ShowMenu("Main", true, out menu));
		Frames(2);
		// Layout runs once before the first draw. In each frame DrawAll comes before the element's
		// own draw, and in the second frame the update precedes both.
		Assert.Equal(new[] { "layout Main", "drawall", "draw Panel.Ok", "update", "drawall", "draw Panel.Ok" }, host.calls);

		host.calls.Clear();
		Click(678, 525);
		Assert.Contains("click Panel.Ok", host.calls);
		Assert.Contains("clickall Panel.Ok", host.calls);
		host.consumeClick = true;	// a click callback returning true consumes the click
		host.calls.Clear();
		Click(678, 525);
		Assert.Contains("click Panel.Ok", host.calls);
		Assert.DoesNotContain("clickall Panel.Ok", host.calls);

		// Picking tests element rects only: (10, 10) lies in Logo's 0..100 x 0..50, while (1000,
		// 10) hits nothing even though the menu covers the screen.
		Assert.Equal("Logo", system.PickElement(new Vector2(10, 10)).Name);
		Assert.Null(system.PickElement(new Vector2(1000, 10)));
		Assert.Equal("Panel.Title", menu["Panel.Title"].Name);
		// An unknown path still returns an element, with a null name, an empty rect and a Normal
		// state that setting does not change.
		IElement unknown = menu["Panel.Nope"];
		unknown.State = State.Hidden;
		Assert.Null(unknown.Name);
		Assert.Equal(State.Normal, unknown.State);
		Assert.Equal(new Rect(0, 0, 0, 0), unknown.Rect);

		menu["Panel.Title"].Text = "Hello";	// set text is shown as is and kept over the re-layout
		Frames(1);
		Assert.NotNull(Drawn("Label", "Hello"));
	}

	[Fact]
	public void ShowMenu_ReplacesOrAddsMenus_AndUnknownOrNullShowsNothing_EvenFromAnUpdateCallback()
	{
		cGUISystem.GetLocalizedText = key => key;
		MenuHost host = Scene(MenuOf("A", El("a", Type.Label, "A", SizeMode.Pixel, 10, 10, TextAnchor.UpperLeft)),
			MenuOf("B", El("b", Type.Label, "B", SizeMode.Pixel, 10, 10, TextAnchor.UpperLeft)));
		cGUISystem system = host.GetComponent<cGUISystem>();

		system.ShowMenu("A");
		// Passing false adds B beside A instead of replacing it, and the menus draw in the order
		// they were shown.
		system.ShowMenu("B", false);
		Frames(1);
		Assert.Equal(new[] { "A", "B" }, GUI.Drawn.ConvertAll(r => r.Text));

		Assert.False(system.ShowMenu("C"));	// unknown: the shown menus stay
		system.ShowMenu("B");
		Frames(1);
		Assert.Equal(new[] { "B" }, GUI.Drawn.ConvertAll(r => r.Text));

		// Null is refused like an unknown name, yet the next frame draws nothing, unlike the
		// unknown "C" above.
		Assert.False(system.ShowMenu(null));
		Frames(1);
		Assert.Empty(GUI.Drawn);

		// menuList[0] is A, the first menu passed to Scene. Its update runs in the second frame
		// and replaces A with B.
		system.menuList[0].cbUpdate = Cb(host, "ShowB");	// A's update switches to B
		system.menuList[1].cbLayout = Cb(host, "");	// a connection without a method is not wired
		system.ShowMenu("A");
		Frames(2);
		Assert.Equal(new[] { "B" }, GUI.Drawn.ConvertAll(r => r.Text));
	}
}
