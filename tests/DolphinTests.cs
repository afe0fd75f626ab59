using Game;
using UnityEngine;
using Xunit;

// A level test that starts a new game and reaches a later point of the quest chain fast: the events the
// player's input would raise go straight to the quest manager (with the inventory changes that input makes:
// bucket for fish and back, hook and line used up), so the job itself begins there and is played through input.
public abstract class FastForwardTest : LevelTest
{
	protected FastForwardTest()
	{
		NewGame();
	}

	// plays on until the quest is in the state (index)
	protected void PlayTo(string quest, int state)
	{
		Quest.QuestManager quests = Logic.QuestManager;
		for (int steps = 0; Current().name != quest || Current().activeState != state; steps++)
		{
			Assert.True(steps < 20, "not reached: " + quest + " " + state);
			QuestData now = Current();
			foreach (QuestEvent qe in level.Quests.FindByName(now.name).GetState(now.activeState).complete)
			{
				PlayerInventory inventory = level.Player.GetComponent<PlayerInventory>();
				if (qe.type == QuestEvent.Type.DOLFINS_FEED)
				{
					foreach (GameObject dolphin in level.Dolphins)
					{
						quests.OnQuestEvent(null, QuestEvent.Type.DOLFIN_USE, Item("fish"), dolphin.GetComponent<DolfinStats>());
					}
					inventory.ExchangeItem(Item("fish"), Item("bucket"));
				}
				else if (qe.type == QuestEvent.Type.HAS_ITEM && qe.target == null)
				{
					inventory.ExchangeItem(Item("bucket"), (ItemComponent)qe.reference);
				}
				else if (qe.type == QuestEvent.Type.COMBINE_ITEM)
				{
					inventory.RemoveItem((ItemComponent)qe.reference);
					inventory.RemoveItem((ItemComponent)qe.target);
				}
				quests.OnQuestEvent(null, qe.type, qe.reference, qe.target);
				if (Current().activeState != now.activeState || Current().name != now.name)
				{
					break;
				}
			}
		}
		session.Wait(0.5f);
	}

	// the first quest of the list not done
	protected QuestData Current()
	{
		return Logic.QuestManager.CollectQuestData().Find(q => q.activeState < level.Quests.FindByName(q.name).NumStates);
	}

	protected ItemComponent Item(string name)
	{
		return level.Items[name].GetComponent<ItemComponent>();
	}

	protected bool Holds(string name)
	{
		return InventoryComponent.GetPlayerInventory().HasItem(Item(name));
	}
}

public class DolphinTests : FastForwardTest
{
	// a called dolphin swims in from its place (LeftX or RightX, DolphinY) to the pool's edge (NearX, NearY)
	const float PoolX = 715, PoolY = 426, LeftX = 379, RightX = 645, DolphinY = 384, NearX = 512, NearY = 435;

	DolfinStats Stats(int dolphin)
	{
		return level.Dolphins[dolphin].GetComponent<DolfinStats>();
	}

	DolfinControl Control(int dolphin)
	{
		return level.Dolphins[dolphin].GetComponent<DolfinControl>();
	}

	bool Plays(int dolphin, string clip)
	{
		return level.Dolphins[dolphin].GetComponent<Animation>().IsPlaying(clip);
	}

	void Select(float x)
	{
		session.Tap(x, DolphinY);
		session.Wait(1f);
	}

	void FeedFrom(float slotX, float x = NearX, float y = NearY)
	{
		session.Drag(slotX, 712, x, y);
		session.Wait(0.5f);
	}

	void Train()
	{
		session.Tap(852, 712);
		session.Wait(1f);	// it swims out to show the trick
		session.Tap(460, 712);	// the jump
		session.Wait(0.5f);
	}

	GUIDrawRecord Bars(float x)
	{
		return GUI.Drawn.Find(r => r.Text == "dolphin_bars" && r.Rect.x == x);
	}

	[Fact]
	public void Whistle_CallsTheTappedDolphin_StrokingRaisesMood_FishFeedsBoth_ThenTheBucketIsLeft()
	{
		PlayTo("Q1", 2);
		session.Tap(PoolX, PoolY);
		session.Wait(1.5f);
		Assert.False(Bars(0).Enabled);
		Assert.False(Bars(824).Enabled);

		session.Tap(LeftX, 337);	// just above the left one (it shows from y 338 to 431)
		session.Wait(1f);
		Assert.DoesNotContain("Sound: snd_whistle", Log);
		Select(LeftX);
		Assert.Contains("Sound: snd_whistle", Log);
		Assert.Equal(DolfinControl.State.IdleNear, Control(0).CurrentState);
		Assert.Equal(new Vector3(12f, 0f, 14f), level.Dolphins[0].transform.position);	// swum in
		Assert.Equal(DolfinControl.State.IdleWater, Control(1).CurrentState);
		Assert.True(Bars(0).Enabled);
		Assert.False(Bars(824).Enabled);
		Assert.Null(Drawn("Texture", "icon_train"));	// no training before the tricks are unlocked

		session.Drag(470, NearY, 560, NearY, 2f);	// one stroke period (1.5 s) on it
		Assert.Equal(2, Stats(0).GetValue(DolfinStats.Attribute.Mood));
		Assert.Equal(DolfinControl.State.IdleNear, Control(0).CurrentState);

		Assert.NotNull(Drawn("Label", "2x"));
		FeedFrom(472);
		Assert.Equal(10, Stats(0).GetValue(DolfinStats.Attribute.Saturation));
		Assert.NotNull(Drawn("Label", "1x"));
		Assert.NotNull(Drawn("Texture", "icon_bucket_half"));	// the fish's icon shows the uses left
		Assert.Equal(2, Current().activeState);	// the other one is still hungry

		session.Tap(964, 608);	// Next lets the left one go: it swims back
		session.Wait(1f);
		Assert.Equal(new Vector3(8f, 0f, 16f), level.Dolphins[0].transform.position);
		Select(RightX);
		FeedFrom(472);
		Assert.Equal(10, Stats(1).GetValue(DolfinStats.Attribute.Saturation));
		Assert.False(Holds("fish"));
		Assert.True(Holds("bucket"));
		Assert.Equal(3, Current().activeState);

		session.Wait(2f);	// the bars follow the values (saturation, health, mood of 10)
		Assert.Equal(new float[] { 150, 75, 30 }, GUI.Drawn.FindAll(r => r.Text == "bar_dot" && r.Rect.x == 40).ConvertAll(r => r.Rect.width));
		Assert.Equal(new float[] { 150, 75, 15 }, GUI.Drawn.FindAll(r => r.Text == "bar_dot" && r.Rect.x == 864).ConvertAll(r => r.Rect.width));
	}

	[Fact]
	public void Tricks_UnlockOneAfterAnother_AndATracedArrowSucceeds_WhereAnyOtherDragFails()
	{
		PlayTo("Q3", 0);
		session.Tap(PoolX, PoolY);
		session.Wait(1.5f);
		Select(LeftX);
		Assert.NotNull(Drawn("Texture", "icon_train"));
		session.Tap(852, 712);	// Train
		session.Wait(1f);
		Assert.True(Drawn("Button", "btn_trick_jump").Enabled);
		Assert.False(Drawn("Button", "btn_trick_spin").Enabled);
		Assert.Equal(448, Drawn("Label", "0/1").Rect.x);	// tries of the trick in training

		session.Tap(460, 712);
		session.Wait(0.5f);
		// the jump's arrow to trace: its three points (big dots) with small dots between them
		Assert.Equal(new float[] { 307, 512, 717 }, GUI.Drawn.FindAll(r => r.Text == "white" && r.Rect.width > 30).ConvertAll(r => Mathf.Round(r.Rect.center.x)));
		Assert.Null(Drawn("Texture", "icon_whistle"));	// no inventory while training
		session.Drag(512, 200, 512, 600);	// across the arrow, not along it
		Assert.Contains("Sound: snd_negative", Log);
		Assert.True(Plays(0, "trick_failed"));
		session.Wait(2f);
		Assert.NotNull(Drawn("Button", "btn_trick_jump"));

		session.Tap(460, 712);
		session.Wait(0.5f);
		session.Drag(290, DolphinY, 730, DolphinY);
		session.Wait(0.2f);
		Assert.True(Plays(0, "trick_jump"));
		session.Wait(2.5f);
		Assert.Equal(9, Stats(0).GetValue(DolfinStats.Attribute.Saturation));
		Assert.Equal(2, Stats(0).GetValue(DolfinStats.Attribute.Mood));
		Assert.True(Drawn("Button", "btn_trick_spin").Enabled);
		Assert.Equal(552, Drawn("Label", "0/1").Rect.x);
		Assert.Equal(0, Current().activeState);	// the other one does not know the jump yet

		session.Tap(964, 608);
		session.Wait(0.5f);
		session.Tap(964, 608);
		session.Wait(0.5f);
		Select(RightX);
		Train();
		session.Drag(290, DolphinY, 730, DolphinY);
		session.Wait(3f);
		Assert.Equal(1, Current().activeState);
	}

	[Fact]
	public void FoodCountsOnlyOnTheCalledDolphin_ALeftOverFishBecomesTheBucket_AndMedicineHeals()
	{
		PlayTo("Q1", 2);
		session.Tap(PoolX, PoolY);
		session.Wait(1.5f);
		Select(LeftX);
		FeedFrom(472, RightX, DolphinY);
		Assert.Equal(8, Stats(0).GetValue(DolfinStats.Attribute.Saturation));
		Assert.Equal(8, Stats(1).GetValue(DolfinStats.Attribute.Saturation));
		Assert.NotNull(Drawn("Label", "2x"));
		FeedFrom(472);
		Assert.NotNull(Drawn("Label", "1x"));

		session.Tap(964, 608);	// Next, then Leave
		session.Wait(0.5f);
		session.Tap(964, 712);
		session.Wait(1.5f);
		Assert.False(Holds("fish"));
		Assert.True(Holds("bucket"));

		level.Npc.GetComponent<QuestActor>().GiveItemToPlayer(Item("medicine"));
		session.Tap(PoolX, PoolY);
		session.Wait(1.5f);
		Select(RightX);
		FeedFrom(552);
		Assert.Equal(9, Stats(1).GetValue(DolfinStats.Attribute.Saturation));
		Assert.Equal(8, Stats(1).GetValue(DolfinStats.Attribute.Health));
		Assert.Equal(3, Current().activeState);	// both fed, the left one earlier
	}

	[Fact]
	public void MedicineHeldBesideTheFish_HasItsOwnUsesOnceTheFishIsUsedUp()
	{
		PlayTo("Q1", 2);
		level.Npc.GetComponent<QuestActor>().GiveItemToPlayer(Item("medicine"));
		session.Tap(PoolX, PoolY);
		session.Wait(1.5f);
		Select(LeftX);
		FeedFrom(472);
		FeedFrom(472);
		Assert.True(Holds("bucket"));
		session.Tap(964, 608);	// Next, then Leave
		session.Wait(1f);
		Assert.NotNull(Drawn("Label", "2x"));
		session.Tap(964, 712);
		session.Wait(1.5f);
		Assert.True(Holds("medicine"));	// unused, it stays
	}

	[Fact]
	public void AnIdleOfSeveralClips_GoesOnAfterTheTownWasHiddenAndShown()
	{
		AnimationClip second = new AnimationClip { name = "dolphin_idlewater2", length = 1f };
		level.Dolphins[0].GetComponent<Animation>().AddClip(second, second.name);
		Control(0).states[0].anims.Add(second);	// IdleWater
		Island town = level.Town.GetComponent<Island>();
		town.SetActive(false, level.Boat);	// as while the boat is out
		session.Wait(0.5f);
		town.SetActive(true, null);
		session.Wait(5f);
		Assert.True(level.Dolphins[0].GetComponent<Animation>().isPlaying);
	}

	[Fact]
	public void WithoutTheWhistleNoDolphinComes_AndAHungryDolphinFailsEveryTrick()
	{
		PlayTo("Q3", 0);
		PlayerInventory inventory = level.Player.GetComponent<PlayerInventory>();
		inventory.RemoveItem(Item("whistle"));
		session.Tap(PoolX, PoolY);
		session.Wait(1.5f);
		Select(LeftX);
		Assert.DoesNotContain("Select Dolfin", Log);
		Assert.Equal(DolfinControl.State.IdleWater, Control(0).CurrentState);

		session.Tap(964, 712);
		session.Wait(1.5f);
		level.Npc.GetComponent<QuestActor>().GiveItemToPlayer(Item("whistle"));
		Stats(0).SetValue(DolfinStats.Attribute.Saturation, 0);
		session.Tap(PoolX, PoolY);
		session.Wait(1.5f);
		Select(LeftX);
		Train();
		Assert.True(Plays(0, "trick_failed"));
		Assert.Null(GUI.Drawn.Find(r => r.Text == "white"));	// no arrow to trace
		session.Wait(2f);
		Assert.Equal(448, Drawn("Label", "0/1").Rect.x);
	}
}
