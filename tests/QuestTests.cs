using System.IO;
using System.Linq;
using Game;
using Quest;
using UnityEngine;
using Xunit;

// Base of the play, inventory and quest tests: what the HUD shows.
public abstract class ChainTest : LevelTest
{
	protected static string Text(string key)
	{
		return LocaMgr.GetLocaText(key);
	}

	// the text in the dialog box, null when it is not shown
	protected static string DialogText()
	{
		int box = GUI.Drawn.FindIndex(r => r.Style == "Dialog" && r.Enabled);
		return (box >= 0 && GUI.Drawn[box + 1].Kind == "Label") ? GUI.Drawn[box + 1].Text : null;
	}

	// the item icons drawn in the inventory's slots, left to right
	protected static string Slots()
	{
		return string.Join(" ", GUI.Drawn.Where(r => r.Kind == "Texture" && r.Rect.y >= 664 && r.Rect.x > 348 && r.Rect.xMax < 676)
			.Select(r => r.Text.Replace("icon_", "")));
	}
}

public class QuestTests : ChainTest
{
	// Q1 through input: each state's dialog, Next ends a follow-up dialog, an unwanted item is denied, the fisher's
	// donator exchanges bucket for fish once it is unlocked and again the next day; Q2 follows with its orders.
	[Fact]
	public void TheFirstQuestRunsThroughItsStatesAndTheNextFollows()
	{
		NewGame();
		session.Tap(279, 390);	// the fisher
		session.Wait(1.5f);
		Assert.Equal(Text("Mission.Q1Fisher_State1"), DialogText());
		Assert.Equal(true, Button("Next"));
		Assert.Null(Button(""));	// the donator is locked

		session.Tap(964, 608);	// Next: state 2 gives the bucket and unlocks the donator
		session.Wait(0.5f);
		Assert.Equal(Text("Mission.Q1Fisher_State2"), DialogText());
		Assert.Equal("whistle bucket", Slots());
		Assert.Equal(true, Button(""));
		Assert.NotNull(Drawn("Texture", "icon_fish"));
		session.Tap(472, 56);	// at the top, above the bucket: nothing is picked up
		Assert.DoesNotContain("Sound: snd_pickup_item", Log);

		session.Drag(392, 712, 512, 384);	// the whistle is not wanted
		session.Wait(0.5f);
		Assert.Contains(DialogText(), new[] { 1, 2, 3 }.Select(i => Text("Menu.NPC_INVENTORY_RAND" + i)));
		Assert.Equal("whistle bucket", Slots());
		session.Tap(964, 608);	// Next brings the mission text back
		session.Wait(0.5f);
		Assert.Equal(Text("Mission.Q1Fisher_State2"), DialogText());

		session.Tap(852, 712);	// Donate
		session.Wait(0.5f);
		Assert.Equal("whistle fish", Slots());
		Assert.Equal(Text("Mission.Q1Fisher_State3"), DialogText());
		Assert.Equal(false, Button(""));
		session.Tap(964, 712);
		session.Wait(1.5f);

		// state 3 unlocked the pool: feed both dolphins, then leave the pool
		Assert.NotNull(Drawn("Texture", "icon_pool"));
		session.Tap(715, 426);
		session.Wait(1.5f);
		foreach (int x in new[] { 379, 645 })
		{
			session.Tap(x, 384);
			session.Wait(1f);
			session.Drag(472, 712, 512, 435);	// where it has swum in to
			session.Wait(0.5f);
			session.Tap(964, 608);	// Next lets it swim back
			session.Wait(1f);
		}
		Assert.Equal("whistle bucket", Slots());	// the fish used up
		session.Tap(964, 712);
		session.Wait(1.5f);

		// Q1 done, Q2 begun by its PREQUEST: the fisher gave the hook, home the line
		Assert.Equal("Monday,03.06.2013\nVillage\n20%", DayInfo);
		Assert.Equal("whistle bucket hook line", Slots());
		session.Tap(279, 390);
		session.Wait(1.5f);
		Assert.Equal(Text("Mission.Q2Fisher_State1"), DialogText());
		Assert.Equal(false, Button(""));	// fish taken today

		session.Tap(964, 712);
		session.Wait(1.5f);
		session.Tap(428, 571);	// home: end the day
		session.Wait(1.5f);
		session.Tap(88, 728);
		session.Wait(5f);
		Assert.StartsWith("Tuesday,04.06.2013\n", DayInfo);
		session.Tap(964, 712);
		session.Wait(1.5f);
		session.Tap(279, 390);
		session.Wait(1.5f);
		Assert.Equal(true, Button(""));
		session.Tap(852, 712);
		session.Wait(0.5f);
		Assert.Equal("whistle fish hook line", Slots());
	}

	// An item denied while the fisher waits for Next disables Next until he is tapped again; left and continued
	// (his state's text set once more) he shows his mission text again.
	[Fact]
	public void ADeniedItemsAnswerGivesWayToTheMissionText_AlsoAfterLeavingAndContinuing()
	{
		NewGame();
		session.Tap(279, 390);
		session.Wait(1.5f);
		session.Drag(392, 712, 512, 384);
		session.Wait(0.5f);
		Assert.Equal(false, Button("Next"));
		session.Tap(964, 712);	// Leave, Options, Quit game, Yes
		session.Wait(1.5f);
		session.Tap(936, 32);
		session.Wait(0.2f);
		session.Tap(512, 384);
		session.Wait(0.2f);
		session.Tap(480, 400);
		session.Wait(1f);
		Continue();
		session.Tap(279, 390);
		session.Wait(1.5f);
		Assert.Equal(Text("Mission.Q1Fisher_State1"), DialogText());
		Assert.Equal(true, Button("Next"));
	}

	// Ending Q3 begins Q4 (PREQUEST), whose first state's orders run at once: the boat unlocked, map, fuel and
	// medicine given by the fisher, the dolphins allowed to the ocean, the ocean quest open; the location reached
	// ends that state, and the next one's orders lock the boat again (it can't be focused) and take the map.
	[Fact]
	public void OrdersAreCarriedOutOnEnteringAState()
	{
		DemoLevel game = ContinueAt("Q1:4 Q2:3 Q3:1", "whistle bucket", "Fisher", "Home", "Pool");
		QuestManager quests = Logic.QuestManager;
		Assert.Null(Drawn("Texture", "icon_boat"));
		Assert.False(quests.HasOceanQuestEvent());
		session.Tap(279, 390);
		session.Wait(1.5f);
		session.Tap(964, 608);	// Next ends Q3
		session.Wait(0.5f);
		Assert.Equal(Text("Mission.Q4Fisher_State1"), DialogText());
		Assert.Equal("bucket map fuel medicine", Slots());	// scrolled to the last new item
		Assert.True(Logic.GameData.HasOceanDolphins);
		Assert.True(quests.HasOceanQuestEvent());
		Assert.Equal("whistle", quests.GetCurrentRequiredItems().Single().name);
		session.Tap(964, 712);
		session.Wait(1.5f);
		Assert.NotNull(Drawn("Texture", "icon_boat"));
		Assert.EndsWith("\n60%", DayInfo);

		// the boat reports the reached location (an instance named like the quest's prefab)
		OceanLocation reached = (OceanLocation)Object.Instantiate(game.OceanLocationPrefab);
		reached.name = game.OceanLocationPrefab.name;
		quests.OnQuestEvent(game.Boat.GetComponent<QuestActor>(), QuestEvent.Type.OCEAN_LOCATION, reached);
		session.Wait(0.2f);
		Assert.False(quests.HasOceanQuestEvent());
		Assert.True(game.Boat.GetComponent<InteractionArea>().IsLocked);
		Assert.Equal(new[] { "whistle", "bucket", null, "fuel", "medicine" }, InventoryComponent.GetPlayerInventory().GetItemData().Select(i => i.name));
		Assert.Null(Drawn("Texture", "icon_boat"));
		Vector3 camera = game.MainCamera.transform.position;
		session.Tap(585, 220);
		session.Wait(1f);
		Assert.Equal(camera, game.MainCamera.transform.position);
	}

	// Loaded at Q5's last state with the daily quest open (and a quest the list no longer has): the daily quest
	// counts for neither completion nor the end, but holds the day; visiting the fisher ends the last quest and
	// with it the game (continue save deleted, outro).
	[Fact]
	public void DailyQuestsDontCountAndTheLastQuestEndsTheGame()
	{
		ContinueAt("Q1:4 Q2:3 Q3:2 Q4:4 Q5:2 Daily:0 Gone:0", "whistle bucket fuel medicine", "Fisher", "Home", "Pool");
		QuestManager quests = Logic.QuestManager;
		Assert.Contains("Quest not found: Gone", Log);
		Assert.EndsWith("80%", DayInfo);
		session.Tap(428, 571);
		session.Wait(1.5f);
		Assert.Equal(false, Button("End the day"));
		session.Tap(964, 712);
		session.Wait(1.5f);
		Assert.False(quests.IsFinished);

		session.Tap(279, 390);
		session.Wait(1.5f);
		session.Tap(964, 712);	// leaving the fisher is the visit
		session.Wait(0.5f);
		Assert.True(quests.IsFinished);
		Assert.False(quests.AreDailyQuestsDone());
		Assert.Equal(100, quests.GetCompletion());
		Assert.Null(Logic.QuestManager);
		Assert.False(File.Exists(Path.Combine(saveDir, "savegame42.dat")));
	}

	// The continue save written on a state change holds what the state's orders did, so a game killed right after
	// it goes on: the places Q1 unlocks, then the bucket and the donator of its second state.
	[Fact]
	public void TheSaveOfAStateChangeHoldsItsOrders()
	{
		NewGame();
		Relaunch();
		Continue();
		Assert.NotNull(Drawn("Texture", "icon_fisher"));
		Assert.NotNull(Drawn("Texture", "icon_home"));
		session.Tap(279, 390);
		session.Wait(1.5f);
		session.Tap(964, 608);
		session.Wait(0.5f);
		Relaunch();
		Continue();
		Rect fisher = Drawn("Texture", "icon_fisher").Rect;	// the camera is back where it was saved
		session.Tap(fisher.center.x, fisher.center.y);
		session.Wait(1.5f);
		Assert.Equal("whistle bucket", Slots());
		Assert.Equal(true, Button(""));
	}
}
