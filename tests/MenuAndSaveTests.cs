/*
 * Plays the demo level through typed session commands and checks the main menu buttons, the
 * continue save, the three save slots with their index file, and a save written under another
 * assembly name. SaveLevelTest adds three helpers: running commands separated by ';', building
 * save paths, and writing quest lists as name:state text. MenuAndSaveTests joins command constants
 * into longer plays. It compares snapshots of the running game before a save and after a load, and
 * reads the GameData and GameDataInfo files directly. The waits inside each command string let a
 * fade or screen change finish before the next tap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Game;
using UnityEngine;
using Xunit;

// Base of the menu, save, day and outro tests: typed commands, save files and quest states as text.
public abstract class SaveLevelTest : LevelTest
{
	// commands as typed in a session, separated by ';'
	protected void Play(string commands)
	{
		// Joining constants such as Fisher + ";" + Next leaves a leading space on some pieces, and
		// Run receives each piece as it is.
		foreach (string line in commands.Split(';'))
		{
			session.Run(line, TextWriter.Null);
		}
	}

	protected string SavePath(string file)
	{
		return Path.Combine(saveDir, file);
	}

	protected static string Quests(IList<QuestData> quests)
	{
		StringBuilder text = new StringBuilder();
		foreach (QuestData quest in quests)
		{
			// Each quest becomes name:state followed by a space. Trim drops the last space, so a
			// single quest Q1 at state 0 gives "Q1:0" and an empty list gives "".
			text.Append(quest.name).Append(':').Append(quest.activeState).Append(' ');
		}
		return text.ToString().Trim();
	}
}

public class MenuAndSaveTests : SaveLevelTest
{
	/// <summary>
	/// These are reusable command strings, each a tap at a screen position followed by a wait; they
	/// are joined with ';' into longer plays.
	/// </summary>
	const string Fisher = "tap 279 390; wait 1.5", Next = "tap 964 608; wait 0.5", Leave = "tap 964 712; wait 1.5";
	/// <summary>
	/// The second tap of QuitGame, at 480 400, is the same confirming position the delete dialog
	/// uses further down.
	/// </summary>
	const string Options = "tap 936 32; wait 0.2", QuitGame = "tap 512 384; wait 0.2; tap 480 400; wait 1";

	void AssertMainMenu(bool newGame, bool continueGame, bool loadGame)
	{
		// Button returns null for a hidden button, so false here means the button is drawn but
		// disabled.
		Assert.Equal(new bool?[] { newGame, continueGame, loadGame }, new[] { Button("New game"), Button("Continue"), Button("Load game") });
	}

	[Fact]
	public void MainMenu_NewGameNeedsAFreeSlot_ContinueTheContinueSave_LoadGameAUsedSlot()
	{
		AssertMainMenu(true, false, false);
		Play("hold 512 488 6");	// where the parental popup's OK would be: the popup is off
		Assert.Equal(News.GuiState.start, NewsGUI.state);
		// Continue and Load game are disabled at this point, so tapping 512 372 and 512 452 leaves
		// the menu unchanged.
		Play("tap 512 372; wait 1; tap 512 452; wait 1");
		AssertMainMenu(true, false, false);

		NewGame();
		// A new game starts at Q1 state 0, and the dialog played next moves it to 1, which the
		// continue save then holds.
		Assert.Equal("Q1:0", Quests(Logic.QuestManager.CollectQuestData()));
		Assert.StartsWith("Monday,03.06.2013", DayInfo);
		Play(Fisher + ";" + Next + ";" + Leave + ";" + Options + ";" + QuitGame);
		AssertMainMenu(true, true, false);

		Continue();
		Assert.Equal("Q1:1", Quests(Logic.QuestManager.CollectQuestData()));
		Assert.NotNull(Drawn("Button", "Options"));
		Play(Options + ";" + QuitGame);
		NewGame();	// a second new game in this run starts with the whistle too
		Assert.NotNull(Drawn("Texture", "icon_whistle"));

		// all three slots used (and the continue save from the quit): no new game
		GameDataInfo info = GameDataInfo.Load();
		// Marking slots 0 to 2 as used leaves no free slot. After the relaunch New game is
		// disabled while Load game is enabled.
		for (int slot = 0; slot < 3; slot++)
		{
			info.Update(slot, new DateTime(2013, 6, 4 + slot), 20 * slot);
		}
		Host.Quit();
		Relaunch();
		AssertMainMenu(false, true, true);
		Play("tap 512 292; wait 1; tap 512 452; wait 1");
		// New game is disabled, so the first tap does nothing, and the Load game screen shows one
		// Load button per used slot.
		Assert.Equal(3, GUI.Drawn.FindAll(r => r.Text == "Load").Count);
	}

	// a position as the screen printer writes rects
	static string Pos(Vector3 p)
	{
		// InvariantCulture with the 0.# format keeps a decimal point and at most one decimal on
		// any culture, so a camera at 12, 30, -16 prints as (12, 30, -16).
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#})", p.x, p.y, p.z);
	}

	// what a save game holds, as the running game shows it
	static string Snapshot()
	{
		// The snapshot is read from the live scene, not from the file. Equal snapshots before a
		// save and after a load show that the date, quests, items, area locks, donator lock,
		// dolphin values and camera all came back.
		GameLogic game = Logic;
		StringBuilder text = new StringBuilder(game.GameData.CurrentDate).Append(' ').Append(Quests(game.QuestManager.CollectQuestData()));
		foreach (ItemData item in InventoryComponent.GetPlayerInventory().GetItemData())
		{
			text.Append(' ').Append(item.name);
		}
		foreach (InteractionArea area in (InteractionArea[])UnityEngine.Object.FindObjectsOfType(typeof(InteractionArea)))
		{
			text.Append(' ').Append(area.name).Append(area.IsLocked ? "-locked" : "");
		}
		text.Append(" donator-locked:").Append(((ItemDonator)UnityEngine.Object.FindObjectOfType(typeof(ItemDonator))).Lock);
		foreach (DolfinStats stats in (DolfinStats[])UnityEngine.Object.FindObjectsOfType(typeof(DolfinStats)))
		{
			text.Append(" dolphin:").Append(stats.GetValue(0)).Append(stats.GetValue(1)).Append(stats.GetValue(2));
		}
		return text.Append(' ').Append(Pos(Camera.main.transform.position)).ToString();
	}

	[Fact]
	public void SaveSlot_ShowsDateAndCompletion_LoadsTheGameWhole_AndDeleteAsksFirst()
	{
		// Q1 played through (20%), a day ended at home, the camera panned; saved into the slot New game took
		NewGame();
		Play(Fisher + ";" + Next + "; tap 852 712; wait 0.5;" + Leave + "; tap 715 426; wait 1.5;" +
			"tap 379 384; wait 1; drag 472 712 512 435; wait 0.5; tap 964 608; wait 1;" +
			"tap 645 384; wait 1; drag 472 712 512 435; wait 0.5; tap 964 608; wait 1;" + Leave +
			"; tap 428 571; wait 1.5; tap 88 728; wait 5;" + Leave + "; drag 700 300 500 200; wait 2;" + Options + "; tap 512 303; wait 0.2");
		string saved = Snapshot();
		Assert.Equal("04.06.2013 Q1:4 Q2:0 whistle bucket hook line Fisher Pool DolphinLeft-locked DolphinRight-locked Home Boat-locked" +
			" donator-locked:False dolphin:740 dolphin:740 (12, 30, -16)", saved);

		Relaunch();
		Play("tap 512 452; wait 1");
		// The used slot shows its date and completion on two lines; the unused slots show empty
		// text and are disabled.
		Assert.Equal(new[] { "04.06.2013\n20%", "", "" }, GUI.Drawn.FindAll(r => r.Style == "SlotInfo").ConvertAll(r => r.Text));
		Assert.Equal(new[] { true, false, false }, GUI.Drawn.FindAll(r => r.Style == "SaveSlot").ConvertAll(r => r.Enabled));
		// Tapping the first slot loads it, and the snapshot must then match the one taken before
		// the relaunch.
		Play("tap 581 292; wait 2");
		Assert.Equal(saved, Snapshot());

		Play(Options + ";" + QuitGame + "; tap 512 452; wait 1; tap 741 292; wait 0.2");
		Assert.NotNull(Drawn("Label", "Do you really want to delete this saved game?"));
		// The first answer keeps the file. Tapping 480 400 confirms the delete and removes both
		// the file and the index entry.
		Play("tap 544 400; wait 0.2");
		Assert.True(File.Exists(SavePath("savegame0.dat")));
		Play("tap 741 292; wait 0.2; tap 480 400; wait 1");
		Assert.False(File.Exists(SavePath("savegame0.dat")));
		Assert.False(GameDataInfo.Load().IsValid(0));
		AssertMainMenu(true, true, false);
	}

	[Fact]
	public void ContinueSave_IsWrittenOnQuestUpdates_AndOnQuit()
	{
		NewGame();
		Play(Fisher + ";" + Next);
		// Load(42) reads the continue save, which already holds Q1:1 after the quest update, with
		// no quit in between.
		Assert.Equal("Q1:1", Quests(GameData.Load(42).GetQuestData()));
		Play(Leave + "; drag 700 300 500 200; wait 2");
		string camera = Pos(Camera.main.transform.position);
		// The camera pan alone does not write the save; after Host.Quit the stored position
		// matches the camera.
		Assert.NotEqual(camera, Pos(GameData.Load(42).Position));
		Host.Quit();
		Assert.Equal(camera, Pos(GameData.Load(42).Position));
	}

	[Fact]
	public void SlotIndex_SeededBySlotMinusOne_FullAtThreeSlots_DeleteSlotDeletesTheGame_AndMissingOrBadFilesLoadNull()
	{
		GameDataInfo info = GameDataInfo.Load();	// the start seeded it with slot -1
		// A fresh index has three free slots and 0 as its first free slot. It holds no games, and
		// the seeding slot -1 does not count as valid.
		Assert.Equal(new object[] { 3, 0, false, false }, new object[] { info.NumFreeSlots(), info.FindFreeSlot(), info.HasSaveGames(), info.IsValid(-1) });
		for (int slot = 0; slot < 3; slot++)
		{
			new GameData().Save(slot);
			info.Update(slot, new DateTime(2013, 6, 10 + slot), 20 * slot);
			// FindFreeSlot gives the next unused slot: 1 after slot 0, 2 after slot 1, and -1 once
			// all three are taken.
			Assert.Equal(slot < 2 ? slot + 1 : -1, info.FindFreeSlot());
		}

		info = GameDataInfo.Load();
		// These values are read back after reloading the index: slot 1 was given the 11th and a
		// completion of 20 * 1 = 20.
		Assert.Equal(new object[] { 0, true, new DateTime(2013, 6, 11), 20 }, new object[] { info.NumFreeSlots(), info.IsValid(1), info.GetGameDate(1), info.GetCompletion(1) });
		// DeleteSlot also removes the save file, so slot 1 loads null while slot 2 stays and slot
		// 1 becomes the first free slot again.
		info.DeleteSlot(1);
		Assert.Null(GameData.Load(1));
		Assert.NotNull(GameData.Load(2));
		Assert.Equal(1, GameDataInfo.Load().FindFreeSlot());

		// A missing index or save file loads as null. A save file holding plain text also loads as
		// null and logs "Can't read".
		File.Delete(SavePath("savegames.dat"));
		Assert.Null(GameDataInfo.Load());
		Assert.Null(GameData.Load(7));
		File.WriteAllText(SavePath("savegame2.dat"), "no save game");
		Assert.Null(GameData.Load(2));
		Assert.Contains("Can't read", Log);
	}

	// writes the types of the game under the name of the script assembly of an older build
	class OtherAssemblyName : SerializationBinder
	{
		public override void BindToName(Type type, out string assemblyName, out string typeName)
		{
			// Only the game's own types get the replaced assembly name. A null typeName keeps each
			// type's own name, and a null assemblyName leaves other types as the formatter would
			// write them.
			assemblyName = (type.Assembly == typeof(GameData).Assembly) ? "Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null" : null;
			typeName = null;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Returning null leaves type resolution to the formatter; this binder is only used for
			// writing.
			return null;
		}
	}

	[Fact]
	public void SaveGame_OfAnotherBuild_IsReadBackWholeThroughTheBinder()
	{
		GameData game = new GameData();
		// Two AdvanceDay calls from the start date 03.06.2013 give 05.06.2013, which reads back as
		// Wednesday.
		game.AdvanceDay();
		game.AdvanceDay();
		game.Position = new Vector3(1f, 2f, 3f);
		game.DolfinR[2] = 7;
		game.SuccesfulTricks = new[] { 3, 1 };
		game.DolfinTricksUnlocked = true;
		game.HasOceanDolphins = true;
		game.SetCustomData("InteractionArea_Boat_locked", 1);
		game.UpdateAvailableQuests(new List<QuestData> { new QuestData { name = "Q2", activeState = 1 } });
		// The ItemData without a name reads back as an empty entry, hence the trailing comma in
		// "fish,".
		game.UpdatePlayerInventory(new List<ItemData> { new ItemData { name = "fish" }, new ItemData() });
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new OtherAssemblyName();
		using (FileStream file = File.Create(SavePath("savegame1.dat")))
		{
			formatter.Serialize(file, game);
		}

		GameData loaded = GameData.Load(1);
		int locked;
		// Only keys that were set are found: Pool was never set, so GetCustomData returns false,
		// while Boat returns true with locked set to 1.
		Assert.False(loaded.GetCustomData("InteractionArea_Pool_locked", out locked));
		Assert.True(loaded.GetCustomData("InteractionArea_Boat_locked", out locked));
		Assert.Equal("Default.Wednesday 05.06.2013 (1, 2, 3) 0,0,0 0,0,7 3,1 True True 1 Q2:1 fish,",
			string.Join(" ", loaded.CurrentWeekDay, loaded.CurrentDate, Pos(loaded.Position), string.Join(",", loaded.DolfinL), string.Join(",", loaded.DolfinR),
				string.Join(",", loaded.SuccesfulTricks), loaded.DolfinTricksUnlocked, loaded.HasOceanDolphins, locked, Quests(loaded.GetQuestData()),
				string.Join(",", Array.ConvertAll(loaded.GetPlayerInventory(), item => item.name))));
	}
}
