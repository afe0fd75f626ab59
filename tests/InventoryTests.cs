using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests : ChainTest
{
	// At Q2's start with five items at the fisher: the arrows scroll the slots (also dragging an item onto one),
	// hook onto line combines them into a rod that grows in, the rod moves to an empty slot, an item dropped on
	// another that makes nothing stays, and the rod dragged onto the fisher (who expects it) is given.
	[Fact]
	public void ItemsScrollMoveCombineAndAreGiven()
	{
		ContinueAt("Q1:4 Q2:0", "whistle bucket medicine hook line", "Fisher", "Home", "Pool");
		session.Tap(279, 390);
		session.Wait(1.5f);
		Assert.Equal("whistle bucket medicine hook", Slots());
		Assert.Equal(false, Button("arrow_left"));
		Assert.Equal(true, Button("arrow_right"));
		session.Tap(696, 712);
		Assert.Equal("bucket medicine hook line", Slots());
		Assert.Equal(true, Button("arrow_left"));
		Assert.Equal(false, Button("arrow_right"));
		session.Tap(328, 712);
		Assert.Equal("whistle bucket medicine hook", Slots());
		session.Drag(392, 712, 696, 712);	// the whistle onto the right arrow, released there: it stays
		Assert.Equal("bucket medicine hook line", Slots());

		session.Drag(552, 712, 632, 712);	// hook onto line
		Assert.Equal("bucket medicine rod", Slots());
		Assert.InRange(Drawn("Texture", "icon_rod").Rect.width, 1f, 32f);
		Assert.Equal(Text("Mission.Q2Fisher_State2"), DialogText());
		Assert.Contains("Sound: snd_combine_item", Log);
		session.Wait(1f);
		Assert.Equal(new Rect(600, 680, 64, 64), Drawn("Texture", "icon_rod").Rect);

		session.Drag(632, 712, 552, 712);	// into the hole left by the hook: four items, no more scrolling
		Assert.Equal("whistle bucket medicine rod", Slots());
		Assert.Equal(false, Button("arrow_right"));
		session.Drag(392, 712, 472, 712);	// whistle onto bucket: no combination
		Assert.Equal("whistle bucket medicine rod", Slots());

		session.Drag(632, 712, 512, 100);	// the rod dropped beside the fisher stays
		Assert.Equal("whistle bucket medicine rod", Slots());
		session.Drag(632, 712, 512, 384);	// the rod onto the fisher
		Assert.Equal("whistle bucket medicine", Slots());
		Assert.Equal(Text("Mission.Q2Fisher_State3"), DialogText());
		Assert.Equal(new[] { "whistle", "bucket", "medicine" }, InventoryComponent.GetPlayerInventory().GetItemData().Select(i => i.name));
	}

	// where no quest actor listens, items combine all the same
	[Fact]
	public void ItemsCombineInAnAreaWithoutQuestActor()
	{
		DemoLevel game = ContinueAt("Q1:4 Q2:0", "whistle bucket hook line", "Fisher", "Home", "Pool");
		Object.Destroy(game.Pool.GetComponent<QuestActor>());
		session.Tap(715, 426);
		session.Wait(1.5f);
		session.Drag(552, 712, 632, 712);
		session.Wait(1f);
		Assert.Equal("whistle bucket rod", Slots());
	}
}
