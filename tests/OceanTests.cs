using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The boat trip (ocean world, map, fuel, autopilot) and the puzzle of the boat quest.
public class OceanTests : FastForwardTest
{
	// the map (896, 0, 128 x 128) shows the ocean at one pixel per unit, north up, its centre at 960, 64
	Vector2 BoatOnMap()
	{
		Vector2 centre = Drawn("Texture", "ocean_boat_marker").Rect.center;
		return new Vector2(centre.x - 960, 64 - centre.y);
	}

	static OceanWorld Ocean()
	{
		return (OceanWorld)UnityEngine.Object.FindObjectOfType(typeof(OceanWorld));
	}

	// waits until a label shows, at most the given time
	void WaitForLabel(string text, float seconds)
	{
		for (float t = 0; t < seconds && Drawn("Label", text) == null; t += Session.FrameTime)
		{
			session.Frame();
		}
		Assert.NotNull(Drawn("Label", text));
	}

	void BoatButton()
	{
		session.Tap(585, 220);	// the boat
		session.Wait(1.5f);
		session.Tap(852, 712);
		session.Wait(2f);	// the fade: the ocean comes in when it is black (after 1 s)
	}

	[Fact]
	public void BoatButton_FadesToTheOcean_GearThreeReachesTheWreckOnTheMap_ThenTheBoatReturns()
	{
		PlayTo("Q4", 0);
		BoatButton();
		Assert.NotNull(Ocean());
		Assert.False(level.Pool.activeSelf);	// the town is hidden, the boat stays
		Assert.True(level.Boat.activeSelf);
		Assert.False(Holds("fuel"));	// the tank is filled from it
		Assert.Equal(Ocean().transform, level.Dolphins[0].transform.parent);	// the dolphins swim along
		Assert.Equal(new Rect(952, 16, 16, 16), Drawn("Texture", "ocean_marker_wreck").Rect);	// 40 units north
		Assert.Equal(Vector2.zero, BoatOnMap());
		Assert.True(GUI.Drawn.Find(r => r.Text == "0").Selected);
		float fullTank = Drawn("Texture", "fuel_needle").Rect.width;

		session.Tap(973, 742);	// gear 3
		Assert.True(GUI.Drawn.Find(r => r.Text == "3").Selected);
		session.Wait(7.5f);
		Assert.InRange(BoatOnMap().y, 20f, 30f);
		Assert.InRange(Drawn("Texture", "fuel_needle").Rect.width, 8f, fullTank - 10f);	// about half the tank: the needle upright
		Assert.Equal(DolfinControl.State.SwimFast, level.Dolphins[1].GetComponent<DolfinControl>().CurrentState);

		session.Wait(4f);
		Assert.NotNull(Drawn("Label", "You made it! Well done!"));
		Assert.Contains("Enable Autopilot: APPROACH_LOCATION", Log);
		session.Wait(3f);	// stopped: reported, then the fade back
		Assert.Equal(1, Current().activeState);
		Assert.Null(Ocean());
		Assert.True(level.Pool.activeSelf);
		Assert.Equal(level.Pool.transform, level.Dolphins[0].transform.parent);
		Assert.False(Holds("map"));
		Assert.True(level.Boat.GetComponent<InteractionArea>().IsLocked);
	}

	[Theory]
	[InlineData("map")]
	[InlineData("fuel")]
	[InlineData("whistle")]	// what the quest's ocean location asks for
	[InlineData(null)]	// no ocean quest
	public void BoatButton_NeedsFuel_Map_TheQuestsItem_AndAnOceanQuest(string missing)
	{
		if (missing == null)
		{
			PlayTo("Q3", 1);
			level.Boat.GetComponent<InteractionArea>().IsLocked = false;
			level.Npc.GetComponent<QuestActor>().GiveItemToPlayer(Item("map"));
			level.Npc.GetComponent<QuestActor>().GiveItemToPlayer(Item("fuel"));
		}
		else
		{
			PlayTo("Q4", 0);
			level.Player.GetComponent<PlayerInventory>().RemoveItem(Item(missing));
		}
		BoatButton();
		Assert.Equal(0.5f, Drawn("Texture", "btn_boat").Color.a);
		Assert.Null(Ocean());
	}

	[Fact]
	public void AutopilotTurnsBackAtTheEastBorder_ThenTheEmptyTankStopsTheBoat_AndItReturnsWithoutTheWreck()
	{
		PlayTo("Q4", 0);
		BoatButton();
		session.Tap(973, 742);
		session.Key("LeftArrow", 4);	// about a quarter turn clockwise: east
		Assert.InRange(BoatOnMap().x, 1f, 10f);
		session.Wait(11f);
		Assert.InRange(BoatOnMap().x, 45f, 54f);
		session.Wait(2f);
		Assert.NotNull(Drawn("Label", "The sea is too rough out here. Let's turn back!"));
		Assert.Null(Drawn("Texture", "ocean_map"));	// the bars are in, no controls

		session.Wait(9f);
		Assert.Contains("Disable Autopilot: AVOID_BORDER", Log);
		Assert.InRange(BoatOnMap().x, 40f, 50f);	// heading back west
		WaitForLabel("The boat is out of fuel!", 20f);	// the rest of the tank (the autopilot used none)
		session.Wait(0.5f);
		Assert.NotNull(Drawn("Label", "The boat is out of fuel!"));	// while it brakes
		session.Wait(3f);
		Assert.Null(Ocean());
		Assert.Equal(0, Current().activeState);
		Assert.Equal(0.5f, Drawn("Texture", "btn_boat").Color.a);	// no fuel left for another trip

		session.Wait(1f);	// the fade ends
		session.Tap(964, 712);	// leave; home hands out fuel (Donate), and the boat can go again
		session.Wait(1.5f);
		session.Tap(428, 571);
		session.Wait(1.5f);
		session.Tap(852, 712);
		session.Wait(0.5f);
		Assert.True(Holds("fuel"));
		session.Tap(964, 712);
		session.Wait(1.5f);
		session.Tap(585, 220);
		session.Wait(1.5f);
		Assert.Equal(1f, Drawn("Texture", "btn_boat").Color.a);
	}

	[Fact]
	public void Puzzle_StartsShuffled_ATapSlidesATileBesideTheGap_SolvedItReportsAndGoesAway()
	{
		PlayTo("Q4", 3);
		Func<List<GUIDrawRecord>> tiles = () => GUI.Drawn.FindAll(r => r.Text == "puzzle_picture");
		Assert.Equal(8, tiles().Count);
		Assert.Contains(tiles(), r => r.Rect.Contains(new Vector2(747, 561)));	// a tile moved into the gap's corner
		Assert.Null(Drawn("Button", "Leave"));
		Assert.True(level.Game.GetComponent<InteractionControl>().Freeze);

		session.Tap(271, 201);	// not beside the gap
		Assert.DoesNotContain("Switch : ", Log);
		session.Tap(747, 561);
		Assert.Contains("Switch : 2,2", Log);
		Assert.Equal(9, tiles().Count);	// solved: the last piece fades in
		Assert.Equal("Q4", Current().name);

		session.Wait(5.5f);
		Assert.Equal("Q5", Current().name);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(PuzzleGame)));
		Assert.False(level.Game.GetComponent<InteractionControl>().Freeze);
	}
}
