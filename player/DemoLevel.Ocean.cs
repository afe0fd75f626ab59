// The demo level's boat with its ocean world, the ocean location of the boat quest and the puzzle (see DemoLevel.cs).
/*
 * The boat lies in the harbour at the back of the town. Its button (the HUD's Donate) needs fuel, the map
 * and an open OCEAN_LOCATION quest event; it fades into the ocean world, a prefab the boat instantiates.
 * The ocean is the 128 x 128 map at one unit per pixel (-64..64 on both axes), the autopilot turns back
 * within 10 units of its edge, a full tank lasts 30 seconds at full speed. The wreck is what the quest's
 * OCEAN_LOCATION event names: the quest manager puts it on the ocean, 40 units north of the start.
 * The puzzle is what a MINI_GAME event names: the quest manager starts it; with one shuffle from the
 * solved picture (bottom right tile empty), a tap on the bottom right tile solves it.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DemoLevel
{
	// sets Boat, OceanWorldPrefab, OceanLocationPrefab and PuzzlePrefab (declared in DemoLevel.cs)
	void BuildOcean(Transform town)
	{
		OceanWorldPrefab = BuildOceanWorld();
		OceanLocationPrefab = BuildWreck();
		Boat = BuildBoat(town);
		PuzzlePrefab = BuildPuzzle();
	}

	GameObject BuildBoat(Transform town)
	{
		GameObject boat = Obj("Boat", town, new Vector3(6f, 0f, 38f));
		boat.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Area(boat, "Location.Boat", new Vector3(0f, 1f, 0f), new Vector3(4f, 3f, 8f));

		BoatInteraction interaction = boat.AddComponent<BoatInteraction>();
		interaction.hiddenIsland = town.GetComponent<Island>();
		interaction.fuelItem = ItemRef("fuel");
		interaction.mapItem = ItemRef("map");
		interaction.OceanWorldPrefab = OceanWorldPrefab;
		interaction.dolfins = new DolfinControl[] { Dolphins[0].GetComponent<DolfinControl>(), Dolphins[1].GetComponent<DolfinControl>() };
		interaction.ButtonTexture = Tex("btn_boat", 64, 64);

		boat.AddComponent<QuestActor>().LocaPrefix = "Boat";
		Shape(boat, "boat", 4f, 8f);
		return boat;
	}

	GameObject BuildOceanWorld()
	{
		GameObject world = Host.CreatePrefab("OceanWorld");

		GameObject cameraPose = Host.CreatePrefab("OceanCameraTransform", world.transform);
		cameraPose.transform.localPosition = new Vector3(0f, 2.5f, -6f);
		cameraPose.transform.localRotation = Quaternion.Euler(12f, 0f, 0f);

		GameObject model = Host.CreatePrefab("BoatModel", world.transform);
		Shape(model, "ocean_boat", 2f, 4f);

		GameObject background = Host.CreatePrefab("Background", world.transform);
		background.transform.localPosition = new Vector3(0f, 0f, 30f);
		Shape(background, "ocean_sky", 120f, 20f);

		GameObject sun = Host.CreatePrefab("SunLight", world.transform);
		sun.transform.localRotation = Quaternion.Euler(50f, 30f, 0f);
		Light sunLight = sun.AddComponent<Light>();

		Host.CreatePrefab("OceanScenery", world.transform).AddComponent<OceanScenery>();

		OceanWorld ocean = world.AddComponent<OceanWorld>();
		ocean.MapToWorldScale = 1f;
		ocean.Map = Tex("ocean_map", 128, 128);
		ocean.BoatMarker = Tex("ocean_boat_marker", 16, 16);
		ocean.SunLight = sunLight;
		ocean.FogColor = new Color(0.6f, 0.75f, 0.85f, 1f);
		ocean.Border = 10f;
		ocean.dolfinOffset = new Vector2(1.5f, 1f);

		// six rows reach 25 units ahead: the camera's far plane and how far locations show
		OceanMesh mesh = world.AddComponent<OceanMesh>();
		mesh.OceanMaterial = ShapeMaterial("ocean_water");
		mesh.Background = background;
		mesh.Width = 8;
		mesh.Height = 6;

		OceanBoat boat = world.AddComponent<OceanBoat>();
		boat.BoatModel = model.transform;
		boat.MaxFwdSpeed = 4f;
		boat.MaxBackSpeed = 1f;
		boat.Acceleration = 2f;
		boat.motor = new AudioClip[] { Sound("boat_motor_low", 2f), Sound("boat_motor_mid", 2f), Sound("boat_motor_high", 2f) };
		boat.motorIdle = Sound("boat_motor_idle", 2f);
		boat.waveSounds = new List<AudioClip> { Sound("wave_splash1", 1f), Sound("wave_splash2", 1.5f) };

		FuelConsumption fuel = world.AddComponent<FuelConsumption>();
		fuel.background = Tex("fuel_gauge", 128, 64);
		fuel.indicator = Tex("fuel_needle", 8, 48);
		fuel.indicatorOffset = new Vector2(0f, 16f);
		fuel.indicatorDirOffset = -16f;
		fuel.Quantity = 30f;
		fuel.ConsumptionRate = 1f;
		fuel.NearEmptyValue = 5f;

		world.AddComponent<CinemaBars>();
		return world;
	}

	OceanLocation BuildWreck()
	{
		GameObject wreck = Host.CreatePrefab("Wreck");
		Shape(wreck, "wreck", 6f, 6f);
		OceanLocation location = wreck.AddComponent<OceanLocation>();
		location.Location = new Vector2(0f, 40f);
		location.MapMarker = Tex("ocean_marker_wreck", 16, 16);
		location.ReachedRadius = 5f;
		return location;
	}

	GameObject BuildPuzzle()
	{
		GameObject puzzle = Host.CreatePrefab("Puzzle");
		PuzzleGame game = puzzle.AddComponent<PuzzleGame>();
		game.picture = Tex("puzzle_picture", 400, 300);
		game.columns = 3;
		game.rows = 3;
		game.emptyTile = 8;
		game.numShuffles = 1;
		game.size = 0.7f;
		puzzle.GetComponent<QuestActor>().LocaPrefix = "Puzzle";
		return puzzle;
	}

	// a flat width x length rectangle on the object's ground, with its renderer
	static void Shape(GameObject go, string name, float width, float length)
	{
		float x = 0.5f * width;
		float z = 0.5f * length;
		Mesh mesh = AddMesh(go, name);
		mesh.vertices = new Vector3[] { new Vector3(-x, 0f, -z), new Vector3(x, 0f, -z), new Vector3(-x, 0f, z), new Vector3(x, 0f, z) };
		mesh.normals = new Vector3[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		mesh.SetTriangleStrip(new int[] { 0, 2, 1, 3 }, 0);
	}

	static Material ShapeMaterial(string name)
	{
		Material material = new Material(Shader.Find("Diffuse"));
		material.name = name;
		return material;
	}
}
