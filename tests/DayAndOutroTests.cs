/*
 * Drives whole game days through tap and wait scripts on a level with save files. It checks that
 * ending the day shows a sunset or storm screen and advances the date and the dolphins' values,
 * that the options menu asks before quitting, and that the last quest plays the outro and credits
 * and removes the save. TapIcon finds an area's icon where the town draws it, and the properties
 * read GUI draws and the scene's dolphin stats.
 */
using System.IO;
using Game;
using UnityEngine;
using Xunit;

public class DayAndOutroTests : SaveLevelTest
{
	/// <summary>
	/// Play scripts: steps separated by semicolons, each a tap at x y or a wait in seconds, so they
	/// can be joined with ";".
	/// </summary>
	const string Leave = "tap 964 712; wait 1.5", EndTheDay = "tap 88 728; wait 0.5", Options = "tap 936 32; wait 0.2";

	// taps an area's icon where the town shows it
	void TapIcon(string icon)
	{
		// Taps the centre of the icon's drawn rect, so the test follows wherever the town places
		// the icon.
		Rect rect = Drawn("Texture", icon).Rect;
		session.Tap(rect.center.x, rect.center.y);
		session.Wait(1.5f);
	}

	static bool DonatorOffers
	{
		// True while a fish icon is drawn at x 820; the first test expects it gone after the
		// fisher's exchange and back after the day ends.
		get { return GUI.Drawn.Exists(r => r.Text == "icon_fish" && r.Rect.x == 820f); }
	}

	static string Dolphins
	{
		get
		{
			string values = "";
			foreach (DolfinStats stats in (DolfinStats[])Object.FindObjectsOfType(typeof(DolfinStats)))
			{
				// Each dolphin adds its three values with no separator between them: "851 851" is
				// two dolphins reading 8, 5 and 1.
				values += " " + stats.GetValue(0) + stats.GetValue(1) + stats.GetValue(2);
			}
			return values.Trim();
		}
	}

	[Fact]
	public void EndTheDay_AdvancesTheDayBehindTheSunset_DolphinsChange_DonatorsRespawn_AndOptionsAskBeforeQuitting()
	{
		NewGame();
		Play("tap 279 390; wait 1.5; tap 964 608; wait 0.5; tap 852 712; wait 0.5");	// the fisher exchanges the bucket for fish
		Assert.False(DonatorOffers);
		Assert.Equal("851 851", Dolphins);
		Play(Leave + "; tap 428 571; wait 1.5;" + EndTheDay);
		// Half a second into the fade, the sunset is the first thing drawn, at a partial alpha,
		// while the date has not changed yet.
		Assert.Equal("sunset", GUI.Drawn[0].Text);
		Assert.InRange(GUI.Drawn[0].Color.a, 0.3f, 0.7f);
		Assert.Null(Drawn("Button", "Options"));
		Assert.Contains("Sound: music_sunset", Log);
		Assert.Equal("03.06.2013", Logic.GameData.CurrentDate);
		// After the sunset the date moves to the next day and the dolphins' values change from 851
		// to 540.
		session.Wait(4.5f);
		Assert.StartsWith("Tuesday,04.06.2013", DayInfo);
		Assert.Equal("540 540", Dolphins);
		Play(Leave + "; tap 279 390; wait 1.5");
		Assert.True(DonatorOffers);

		// options: Back, Quit game answered No, then Yes
		Play(Leave + ";" + Options);
		Assert.Equal(new[] { "Save", "Quit game", "Back" }, GUI.Drawn.FindAll(r => r.Kind == "Button").ConvertAll(r => r.Text));
		Play("tap 512 465; wait 0.2");
		Assert.NotNull(Drawn("Button", "Options"));
		Play(Options + "; tap 512 384; wait 0.2");
		Assert.NotNull(Drawn("Label", "Are you sure?"));
		Play("tap 544 400; wait 0.2; tap 279 390; wait 1.5");
		Assert.StartsWith("Tuesday,04.06.2013\nFisherman", DayInfo);
		Play(Leave + ";" + Options + "; tap 512 384; wait 0.2; tap 480 400; wait 1");
		Assert.Null(Logic.QuestManager);
		Assert.NotNull(Drawn("Button", "New game"));
		// The save in slot 42 holds the new day's date after quitting.
		Assert.Equal("04.06.2013", GameData.Load(42).CurrentDate);
	}

	[Fact]
	public void LastQuest_EndsInTheOutroAndCredits_ThenTheMainMenu()
	{
		ContinueAt("Q1:4 Q2:3 Q3:2 Q4:4 Q5:2 Daily:1");	// the last state: visit the fisher
		TapIcon("icon_fisher");
		Play("tap 964 712; wait 0.2");
		// Finishing the last quest deletes the save file before the outro starts.
		Assert.False(File.Exists(SavePath("savegame42.dat")));
		Assert.Contains("Sound: music_outro", Log);

		session.Wait(1f);
		Assert.Equal(LocaMgr.GetLocaText("Outro.Screen1"), GUI.Drawn.Find(r => r.Style == "Credits").Text);
		Assert.Equal("btn_next", GUI.Drawn.FindLast(r => r.Kind == "Button").Text);
		Assert.Equal(new Vector3(12f, 10f, 0f), Camera.main.transform.position);
		Play("tap 972 720; wait 1");
		Assert.Equal(LocaMgr.GetLocaText("Outro.Screen2"), GUI.Drawn.Find(r => r.Style == "Credits").Text);
		Play("tap 972 720; wait 4");
		Assert.NotNull(Drawn("Label", "Projektleitung"));
		Assert.Null(GUI.Drawn.Find(r => r.Style == "Credits"));
		Play("tap 972 720; wait 2");
		// After the credits only New game is enabled, as no save is left to continue or load.
		Assert.Equal(new bool?[] { true, false, false }, new[] { Button("New game"), Button("Continue"), Button("Load game") });
		Host.Quit();
		Assert.False(File.Exists(SavePath("savegame42.dat")));

		Relaunch();
		// The relaunched game starts again at the first quest's first state and the first date.
		Play("tap 512 292; wait 2");
		Assert.Equal("Q1:0", Quests(Logic.QuestManager.CollectQuestData()));
		Assert.StartsWith("Monday,03.06.2013", DayInfo);
	}

	[Fact]
	public void StormDay_OfAContinuedGame_EndsBehindTheStorm()
	{
		// Q5 in state 0 makes the day end behind the storm, and Q5 moves to state 1 with the daily
		// quest at 0.
		ContinueAt("Q1:4 Q2:3 Q3:2 Q4:4 Q5:0");
		TapIcon("icon_home");
		Play(EndTheDay);
		Assert.Equal("storm", GUI.Drawn[0].Text);
		Assert.Contains("Sound: music_storm", Log);
		session.Wait(4.5f);
		Assert.Equal("Q1:4 Q2:3 Q3:2 Q4:4 Q5:1 Daily:0", Quests(Logic.QuestManager.CollectQuestData()));
		Play(Leave);
		TapIcon("icon_fisher");	// the main quest's text stands, not the daily quest's it began
		Assert.NotNull(Drawn("Label", LocaMgr.GetLocaText("Mission.Q5Fisher_State2")));
	}

	// The day's end advances Q5 and begins the daily quest again: the fisher keeps Q5's text.
	[Fact]
	public void DayEnd_KeepsTheMainQuestsTextOverTheDailyQuests()
	{
		ContinueAt("Q1:4 Q2:3 Q3:2 Q4:4 Q5:1 Daily:1", "medicine");
		TapIcon("icon_home");
		Play(EndTheDay + "; wait 4.5;" + Leave);
		Assert.Equal("Q1:4 Q2:3 Q3:2 Q4:4 Q5:2 Daily:0", Quests(Logic.QuestManager.CollectQuestData()));
		TapIcon("icon_fisher");
		Assert.NotNull(Drawn("Label", LocaMgr.GetLocaText("Mission.Q5Fisher_State3")));
	}
}
