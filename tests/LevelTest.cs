using System.Linq;
using Game;
using UnityEngine;

// Base of the game's job tests: the demo level (player/DemoLevel) driven through the player's Session,
// so input goes through Input as a mouse, the way a typed session plays it.
public abstract class LevelTest : UnityTest
{
	static readonly string[] Areas = { "Fisher", "Pool", "Home", "Boat" };

	protected readonly DemoLevel level;
	protected readonly Session session = new Session();

	protected LevelTest()
	{
		level = DemoLevel.Build();
		session.Wait(1f);	// Start, then the opening fade to the main menu
	}

	// main menu -> New game -> the town with the HUD
	protected void NewGame()
	{
		session.Tap(512, 292);
		session.Wait(2f);
	}

	// main menu -> Continue -> the game of the continue save
	protected void Continue()
	{
		session.Tap(512, 372);
		session.Wait(2f);
	}

	// the app started again on the same save folder (without quitting first, as when it is killed): the main menu
	protected DemoLevel Relaunch()
	{
		Restart();
		DemoLevel game = DemoLevel.Build();
		session.Wait(1f);
		return game;
	}

	// A new game's continue save moved to a point of the chain (quests "Q1:4 Q2:0"; if given, the inventory
	// "whistle bucket" and the unlocked places, with the fisher's donator unlocked), then the app started again
	// and Continue tapped.
	protected DemoLevel ContinueAt(string quests, string items = null, params string[] unlocked)
	{
		NewGame();
		GameData data = GameData.Load(42);
		data.UpdateAvailableQuests(quests.Split(' ').Select(q => new QuestData { name = q.Split(':')[0], activeState = int.Parse(q.Split(':')[1]) }).ToList());
		if (items != null)
		{
			data.UpdatePlayerInventory(items.Split(' ').Select(i => new ItemData { name = i }).ToList());
		}
		if (unlocked.Length > 0)
		{
			foreach (string area in Areas)
			{
				data.SetCustomData("InteractionArea_" + area + "_locked", unlocked.Contains(area) ? 0 : 1);
			}
			data.SetCustomData("ItemDonator_Fisher_locked", 0);
		}
		data.Save(42);
		DemoLevel game = Relaunch();
		Continue();
		return game;
	}

	// the running game's logic, also after a relaunch
	protected static GameLogic Logic
	{
		get { return (GameLogic)Object.FindObjectOfType(typeof(GameLogic)); }
	}

	protected static string DayInfo
	{
		get { return GUI.Drawn.Find(r => r.Style == "DayInfo").Text; }
	}

	// a button's state: null when hidden
	protected static bool? Button(string text)
	{
		GUIDrawRecord button = Drawn("Button", text);
		return (button != null) ? button.Enabled : (bool?)null;
	}
}
