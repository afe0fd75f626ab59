// The demo level's player, item prefabs and town (see DemoLevel.cs).
/*
 * The town lies on the ground plane (y = 0) north of the start camera: the fisherman (NPC) in the
 * west, the dolphin pool in the east, home and house in front, the harbour with the boat at the back
 * (DemoLevel.Ocean.cs). Every place is locked by a new game until the quest chain unlocks it.
 */
using System.Collections.Generic;
using UnityEngine;
using Dolfins;

public partial class DemoLevel
{
	static readonly string[] ItemNames = { "whistle", "fish", "medicine", "bucket", "fuel", "map", "hook", "line", "rod" };

	void BuildItems()
	{
		foreach (string name in ItemNames)
		{
			GameObject go = Host.CreatePrefab(name);
			ItemComponent item = go.AddComponent<ItemComponent>();
			item.Icon = Tex("icon_" + name, 64, 64);
			item.LocaID = "Item." + name;
			Items[name] = go;
		}
	}

	ItemComponent ItemRef(string name)
	{
		return Items[name].GetComponent<ItemComponent>();
	}

	void BuildPlayer()
	{
		Player = Obj("Player", null, Vector3.zero);
		Player.tag = "Player";
		Player.AddComponent<InventoryComponent>().NumVisibleSlots = 4;
		Player.AddComponent<PlayerInventory>();
		ItemCombo combo = new ItemCombo();
		combo.itemA = ItemRef("hook");
		combo.itemB = ItemRef("line");
		combo.result = ItemRef("rod");
		Player.AddComponent<ItemCombination>().List = new List<ItemCombo> { combo };
		Player.SetActive(true);
	}

	void BuildTown()
	{
		Town = Obj("Town", null, Vector3.zero);
		Town.AddComponent<Island>();
		Transform town = Town.transform;

		BuildNpc(town);
		BuildPool(town);

		Home = Obj("Home", town, new Vector3(-4f, 0f, 6f));
		Area(Home, "Location.Home", new Vector3(0f, 1.5f, 0f), new Vector3(6f, 4f, 6f));
		Home.AddComponent<GameControl>();
		// fuel for another boat trip, once a day, once Q4 unlocks it
		ItemDonator fuel = Home.AddComponent<ItemDonator>();
		fuel.item = new ItemDonation();
		fuel.item.giveItem = ItemRef("fuel");
		fuel.respawnOnNextDay = true;
		Home.AddComponent<QuestActor>().LocaPrefix = "Home";

		House = Obj("House", town, new Vector3(-10f, 0f, 4f));
		House.AddComponent<RoofSwitcher>();
		AddMesh(Obj("House_roof", House.transform, new Vector3(0f, 4f, 0f)), "house_roof");
		AddMesh(Obj("Interior", House.transform, new Vector3(0f, 1f, 0f)), "house_interior");

		Location("Harbour", town, new Vector3(0f, 0f, 36f));
		Location("Village", town, new Vector3(-8f, 0f, 8f));

		TouchMarker = Obj("TouchMarker", town, new Vector3(0f, 1f, 10f));
		AddMesh(TouchMarker, "touch_marker");
		TouchMarker.AddComponent<MoveToFinger>();

		BuildOcean(town);
		Town.SetActive(true);
	}

	// the fisherman: talks, takes and gives items, exchanges an empty bucket for fish once a day
	void BuildNpc(Transform town)
	{
		Npc = Obj("Fisher", town, new Vector3(-14f, 0f, 18f));
		Area(Npc, "Location.Fisher", new Vector3(0f, 1.5f, 0f), new Vector3(5f, 4f, 5f));
		QuestActor actor = Npc.AddComponent<QuestActor>();
		actor.LocaPrefix = "Fisher";
		actor.RandomTextCount = 2;
		Npc.AddComponent<Dialog>();
		Npc.AddComponent<Interaction>();
		ItemDonator donator = Npc.AddComponent<ItemDonator>();
		donator.item = new ItemDonation();
		donator.item.hasItem = ItemRef("bucket");
		donator.item.giveItem = ItemRef("fish");
		donator.respawnOnNextDay = true;
		AddAnimation(Npc, Clip("idle_off", 2f, WrapMode.Loop), Clip("look_at", 0.5f, WrapMode.Once),
			Clip("look_idle", 2f, WrapMode.Loop), Clip("idle_off_in", 0.5f, WrapMode.Once));
		Npc.AddComponent<AnimControl>();
	}

	// the pool with its two dolphins: call (whistle), feed, stroke and train them
	void BuildPool(Transform town)
	{
		Pool = Obj("Pool", town, new Vector3(12f, 0f, 16f));
		Area(Pool, "Location.Pool", new Vector3(0f, 0.5f, 0f), new Vector3(12f, 3f, 8f));
		Obj("StrokeParticles", Pool.transform, new Vector3(0f, 1f, 0f)).AddComponent<ParticleSystem>();

		DolfinTrick jump = Trick("trick_jump", new Vector3(0.3f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.7f, 0.5f, 0f));
		DolfinTrick spin = Trick("trick_spin", new Vector3(0.5f, 0.25f, 0f), new Vector3(0.5f, 0.45f, 0f), new Vector3(0.5f, 0.65f, 0f));
		AnimationClip failed = Clip("trick_failed", 1.5f, WrapMode.Once);
		Dolphins = new GameObject[]
		{
			Dolphin("DolphinLeft", new Vector3(-4f, 0f, 0f), jump.clip, spin.clip, failed),
			Dolphin("DolphinRight", new Vector3(4f, 0f, 0f), jump.clip, spin.clip, failed),
		};

		// Interaction first: both set the inventory's render callback on select, the dolphins' must stand
		Pool.AddComponent<Interaction>();
		DolfinInteraction dolfins = Pool.AddComponent<DolfinInteraction>();
		dolfins.DolfinLeft = Dolphins[0];
		dolfins.DolfinRight = Dolphins[1];
		dolfins.DolfinNearPos = new Vector3(0f, 0f, -2f);
		dolfins.DolfinTrickPos = new Vector3(0f, 0f, 2f);
		dolfins.whistleItem = ItemRef("whistle");
		dolfins.fishItem = ItemRef("fish");
		dolfins.medicineItem = ItemRef("medicine");
		dolfins.bucketItem = ItemRef("bucket");
		dolfins.fishIcon = Tex("icon_fish_drag", 64, 64);
		dolfins.StrokeTime = 1.5f;
		dolfins.NumUsesForFish = 2;
		dolfins.fishBucketIcons = new Texture2D[] { Tex("icon_bucket_half", 64, 64), Tex("icon_bucket_empty", 64, 64) };
		dolfins.TrickButton = Tex("icon_train", 64, 64);
		dolfins.TriesPerTrick = 1;
		dolfins.trickFailedAnim = failed;
		Pool.AddComponent<DolfinTricks>().trickList = new List<DolfinTrick> { jump, spin };
		Pool.AddComponent<QuestActor>().LocaPrefix = "Pool";
	}

	// arrow points in parts of the screen (GUI coordinates)
	static DolfinTrick Trick(string name, params Vector3[] arrow)
	{
		DolfinTrick trick = new DolfinTrick();
		trick.button = Tex("btn_" + name, 96, 96);
		trick.arrow = new List<Vector3>(arrow);
		trick.clip = Clip(name, 2f, WrapMode.Once);
		return trick;
	}

	GameObject Dolphin(string name, Vector3 position, params AnimationClip[] extraClips)
	{
		GameObject dolphin = Obj(name, Pool.transform, position);
		Area(dolphin, "Location." + name, new Vector3(0f, 0.5f, 0f), new Vector3(3.5f, 1.5f, 2.5f)).icon = null;

		List<AnimationClip> clips = new List<AnimationClip>();
		List<DolfinState> states = new List<DolfinState>();
		foreach (DolfinControl.State state in new DolfinControl.State[] { DolfinControl.State.IdleWater, DolfinControl.State.IdleNear,
			DolfinControl.State.Stroke, DolfinControl.State.Begging, DolfinControl.State.Swim, DolfinControl.State.SwimFast,
			DolfinControl.State.SwimL, DolfinControl.State.SwimR })
		{
			DolfinState dolfinState = new DolfinState();
			dolfinState.state = state;
			dolfinState.anims = new List<AnimationClip> { Clip("dolphin_" + state.ToString().ToLowerInvariant(), 2f, WrapMode.Loop) };
			states.Add(dolfinState);
			clips.AddRange(dolfinState.anims);
		}
		// called, it swims in to the pool's edge; let go, back out
		List<DolfinStateTransition> transitions = new List<DolfinStateTransition>
		{
			Transition(DolfinControl.State.IdleWater, DolfinControl.State.IdleNear, Clip("dolphin_swim_in", 1f, WrapMode.Once)),
			Transition(DolfinControl.State.IdleNear, DolfinControl.State.IdleWater, Clip("dolphin_swim_back", 1f, WrapMode.Once)),
		};
		foreach (DolfinStateTransition transition in transitions)
		{
			clips.AddRange(transition.anims);
		}
		clips.AddRange(extraClips);
		AddAnimation(dolphin, clips.ToArray());

		DolfinControl control = dolphin.AddComponent<DolfinControl>();
		control.states = states;
		control.transitions = transitions;
		control.HeadBone = Obj("Head", dolphin.transform, new Vector3(0f, 0.8f, 1f)).transform;
		control.targetBone = Obj("Body", dolphin.transform, new Vector3(0f, 0.5f, 0f)).transform;

		DolfinStats stats = dolphin.AddComponent<DolfinStats>();
		stats.dolfinBars = new UI.DolfinBars();
		stats.dolfinBars.Background = Tex("dolphin_bars", 200, 72);
		stats.dolfinBars.Dot = Tex("bar_dot", 150, 16);
		stats.dolfinBars.BarX = 40f;
		stats.dolfinBars.BarY = new float[] { 4f, 28f, 52f };
		return dolphin;
	}

	static DolfinStateTransition Transition(DolfinControl.State source, DolfinControl.State target, AnimationClip clip)
	{
		DolfinStateTransition transition = new DolfinStateTransition();
		transition.source = source;
		transition.target = target;
		transition.anims = new List<AnimationClip> { clip };
		return transition;
	}

	// a place to tap: its box (local to the object), its icon and name at the box centre on screen
	static InteractionArea Area(GameObject go, string locaId, Vector3 boxCenter, Vector3 boxSize)
	{
		InteractionArea area = go.AddComponent<InteractionArea>();
		area.LocaID = locaId;
		area.icon = Tex("icon_" + go.name.ToLowerInvariant(), 64, 64);
		area.boxCenter = boxCenter;
		area.boxSize = boxSize;
		return area;
	}

	static void Location(string name, Transform town, Vector3 position)
	{
		Obj(name, town, position).AddComponent<LocationName>().LocaID = "Location." + name;
	}

	// a named (empty) mesh with its renderer
	static Mesh AddMesh(GameObject go, string name)
	{
		Mesh mesh = new Mesh();
		mesh.name = name;
		go.AddComponent<MeshFilter>().mesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = ShapeMaterial(name);
		return mesh;
	}
}
