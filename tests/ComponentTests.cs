using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The small components of the scene, each where the demo level uses it.
public class ComponentTests : LevelTest
{
	Transform Cam
	{
		get { return Camera.main.transform; }
	}

	// RoofSwitcher on the house: the roof hides and the interior shows while the camera is within
	// RoofDistance (15) on the ground plane. At Home the camera is 6, 12.1 from the house on the ground
	// but 15.6 high: near only because the height is ignored.
	[Fact]
	public void RoofSwitcher_ShowsInteriorWhileCameraIsNear()
	{
		Renderer roof = level.House.transform.GetChild(0).renderer;
		Renderer interior = level.House.transform.GetChild(1).renderer;
		NewGame();
		Assert.True(roof.enabled && !interior.enabled, "far at the start pose");

		session.Tap(428, 571);	// Home
		session.Wait(1.5f);
		Assert.True(Cam.position.y > 15f);
		Assert.True(!roof.enabled && interior.enabled, "near at Home");

		session.Tap(964, 712);	// Leave
		session.Wait(1.5f);
		Assert.True(roof.enabled && !interior.enabled, "far again");
	}

	// AnimControl on the fisher: idle at the start; once the camera has arrived, the turn to the player
	// then the focus idle; on leaving, the turn back then idle.
	[Fact]
	public void AnimControl_PlaysFocusPosesWhileSelected()
	{
		Animation animation = level.Npc.animation;
		Assert.True(animation.IsPlaying("idle_off"));
		NewGame();

		session.Tap(279, 390);
		session.Wait(0.5f);
		Assert.True(animation.IsPlaying("idle_off"), "unchanged while the camera flies");
		session.Wait(0.7f);
		Assert.True(animation.IsPlaying("look_at") && !animation.IsPlaying("idle_off"));
		session.Wait(0.5f);
		Assert.True(animation.IsPlaying("look_idle") && !animation.IsPlaying("look_at"));

		session.Tap(964, 608);	// Next: the fisher's dialog holds the Leave button
		Assert.True(animation.IsPlaying("look_idle"));
		session.Tap(964, 712);	// Leave
		Assert.True(animation.IsPlaying("idle_off_in") && !animation.IsPlaying("look_idle"));
		session.Wait(0.5f);
		Assert.True(animation.IsPlaying("idle_off") && !animation.IsPlaying("idle_off_in"));
	}

	// CameraTargetControl on the game object (flights, panning and its bounds: PlayTests): the sea sounds
	// follow the camera's height while a game runs and go back to theirs after it; the free camera's pitch
	// follows its height (35..60 degrees from y 20 to 45).
	[Fact]
	public void CameraTargetControl_SeaSoundsFollowTheHeight_PitchFollowsTheHeight()
	{
		CameraTargetControl control = level.Game.GetComponent<CameraTargetControl>();
		Transform atmo = control.atmoSoundsFolder;
		NewGame();
		Assert.Equal(30f, atmo.position.y);

		session.Tap(428, 571);	// Home
		session.Wait(0.5f);
		Assert.True(control.IsBusy);
		Assert.InRange(Cam.position.y, 16f, 29f);
		Assert.Equal(Cam.position.y, atmo.position.y);
		session.Wait(1f);
		Assert.Equal(Cam.position.y, atmo.position.y);

		session.Tap(964, 712);	// Leave
		session.Wait(1.5f);
		Assert.Equal(30f, atmo.position.y);
		Assert.Equal(35f + (30f - 20f) / (45f - 20f) * (60f - 35f), Cam.eulerAngles.x, 1e-3);

		session.Tap(936, 32);	// Options, Quit game, Yes
		session.Tap(512, 384);
		session.Tap(480, 400);
		session.Wait(1f);
		Assert.Null(Logic.QuestManager);
		Assert.Equal(0f, atmo.position.y);
	}

	// MoveToFinger on the touch marker: a finger down puts it on the world point under the finger at
	// its own distance along z from the camera; hidden with the town (the boat's trip) it stays put.
	[Fact]
	public void MoveToFinger_JumpsToFingerWhileShown()
	{
		Transform marker = level.TouchMarker.transform;
		NewGame();
		foreach (Vector2 finger in new Vector2[] { new Vector2(150, 150), new Vector2(800, 250) })
		{
			float depth = Mathf.Abs(marker.position.z - Cam.position.z);
			Vector3 expected = Camera.main.ScreenToWorldPoint(new Vector3(finger.x, 768 - finger.y, depth));
			session.Tap(finger.x, finger.y);
			Assert.True((expected - marker.position).magnitude < 1e-3f, expected + " " + marker.position);
		}

		Island island = level.Town.GetComponent<Island>();
		Vector3 last = marker.position;
		island.SetActive(false, level.Boat);
		session.Tap(500, 150);
		Assert.Equal(last, marker.position);
		island.SetActive(true, null);
		session.Tap(500, 150);
		Assert.NotEqual(last, marker.position);
	}

	// ToolFunctions.CollectChildObjects gives a new game the items below the game object, depth first.
	[Fact]
	public void ToolFunctions_NewGameItemsInHierarchyOrder()
	{
		Transform hook = ((GameObject)Object.Instantiate(level.Items["hook"])).transform;
		hook.parent = level.Game.transform;
		((GameObject)Object.Instantiate(level.Items["fuel"])).transform.parent = level.Game.transform;
		((GameObject)Object.Instantiate(level.Items["map"])).transform.parent = hook;
		NewGame();
		string[] icons = { "icon_hook", "icon_map", "icon_fuel" };
		for (int i = 0; i < icons.Length; i++)
		{
			Assert.Equal(360 + 80 * i, Drawn("Texture", icons[i]).Rect.x);
		}
	}

	// The ocean world's clone: OceanMesh builds the water mesh and moves its waves and texture with the
	// boat, WaterShader scrolls the wave UVs within -1..1, FuelConsumption drains the tank by gear and
	// turns the needle from To (full) to From (empty), where it stops.
	[Fact]
	public void OceanWorld_MeshWavesAndFuelGauge()
	{
		level.OceanWorldPrefab.GetComponent<FuelConsumption>().Quantity = 3f;	// runs dry within the test
		NewGame();
		Logic.QuestManager.BeginQuest(level.Quests[3]);	// its orders unlock the boat, give fuel and map
		session.Wait(0.5f);
		session.Tap(585, 220);	// the boat
		session.Wait(1.5f);
		session.Tap(852, 712);	// boat button
		session.Wait(2.5f);
		GameObject world = GameObject.Find("OceanWorld(Clone)");
		OceanMesh ocean = world.GetComponent<OceanMesh>();

		Vector3[] v = world.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(9 * 7, v.Length);
		for (int row = 0; row < 7; row++)
		{
			Assert.Equal(-v[row * 9].x, v[row * 9 + 8].x, 1e-3);
			Assert.True(row == 0 || v[row * 9].z > v[row * 9 - 9].z && v[row * 9].x < v[row * 9 - 9].x, "rows widen away");
		}
		Assert.Equal(v[62].z, ocean.ZDepth);
		Assert.Equal(ocean.ZDepth, Camera.main.farClipPlane);
		Assert.Equal("ocean_water (Instance)", world.renderer.sharedMaterial.name);
		Assert.Equal(30f, NeedleAngle(), 0.1);	// full, and idle uses nothing

		WaterShader water = world.GetComponent<WaterShader>();
		water.WaveSpeed1 = new Vector2(0.5f, -0.5f);
		water.WaveSpeed2 = new Vector2(-0.5f, 0.5f);
		float[] uv = WaveUV(world);
		float start = Time.time;
		session.Tap(973, 640);	// gear 1: a third of the full rate
		session.Key("LeftArrow", 3f);
		float seconds = Time.time - start;
		float[] moved = WaveUV(world);
		for (int i = 0; i < 4; i++)
		{
			float expected = uv[i] + ((i == 0 || i == 3) ? 0.5f : -0.5f) * seconds;	// past +-1 once
			Assert.Equal(expected - Mathf.Sign(expected), moved[i], 1e-3);
		}
		Assert.Equal(30f - 60f * (seconds / 3f) / 3f, NeedleAngle(), 1.0);

		Assert.True(ocean.Heading > 5f);
		Assert.Equal(ocean.Heading / 360f, ((Vector2)MaterialValue(ocean.Background.renderer, "_MainTex_Offset")).x, 1e-4);
		v = world.GetComponent<MeshFilter>().mesh.vertices;
		foreach (Vector3 p in v)
		{
			Assert.Equal(0.1f * (Mathf.Sin(5f * p.x + 5f * Time.time) + Mathf.Cos(5f * p.z + 5f * Time.time)), p.y, 1e-4);
		}

		// gear 3 runs the rest dry: in that frame the needle stands at From and the message shows
		// (then the brake autopilot takes over and the gauge is switched off)
		session.Tap(973, 742);
		for (int i = 0; i < 120 && Drawn("Label", "The boat is out of fuel!") == null; i++)
		{
			session.Frame();
		}
		Assert.Equal(-30f, NeedleAngle(), 0.01);
	}

	static float[] WaveUV(GameObject world)
	{
		Vector4 uv = (Vector4)MaterialValue(world.renderer, "_WaveUV");
		return new float[] { uv.x, uv.y, uv.z, uv.w };
	}

	// the needle (8 x 48) turns about a pivot 16 px below its centre on the gauge at the bottom left
	static float NeedleAngle()
	{
		Rect needle = Drawn("Texture", "fuel_needle").Rect;
		return (float)(System.Math.Asin((needle.center.x - 64f) / 16f) * 180 / System.Math.PI);
	}

	// the stand-in's material keeps its values without getters (the game only sets them)
	static object MaterialValue(Renderer renderer, string name)
	{
		FieldInfo values = typeof(Material).GetField("values", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((Dictionary<string, object>)values.GetValue(renderer.sharedMaterial))[name];
	}
}

// The toolbox gestures tell their subscribers, then send their message (to the target, or their own object).
public class GestureMessageTests : UnityTest
{
	class Receiver : MonoBehaviour
	{
		public List<string> Got = new List<string>();

		void OnTap(TBTap tap)
		{
			Got.Add("tap " + tap.FingerIndex);
		}

		void OnLongPress(TBLongPress press)
		{
			Got.Add("press " + press.FingerIndex);
		}
	}

	[Fact]
	public void RaiseTapAndLongPress_TellSubscribersThenSendMessage()
	{
		GameObject go = Build("Gesture", g => { g.AddComponent<TBTap>(); g.AddComponent<TBLongPress>(); g.AddComponent<Receiver>(); });
		GameObject other = Build("Target", g => g.AddComponent<Receiver>());
		List<string> own = go.GetComponent<Receiver>().Got;
		List<string> target = other.GetComponent<Receiver>().Got;
		TBTap tap = go.GetComponent<TBTap>();
		TBLongPress press = go.GetComponent<TBLongPress>();
		tap.OnTap += t => own.Add("event " + t.FingerIndex + " " + t.FingerPos.x + "," + t.FingerPos.y);
		press.OnLongPress += p => own.Add("event " + p.FingerIndex + " " + p.FingerPos.x + "," + p.FingerPos.y);

		Assert.True(tap.RaiseTap(1, new Vector2(10f, 20f)));
		Assert.True(press.RaiseLongPress(2, new Vector2(30f, 40f)));
		Assert.Equal(new[] { "event 1 10,20", "tap 1", "event 2 30,40", "press 2" }, own);

		own.Clear();
		tap.message.target = other;
		press.message.enabled = false;
		Assert.True(tap.RaiseTap(3, Vector2.zero));
		Assert.True(press.RaiseLongPress(4, Vector2.zero));
		Assert.Equal(new[] { "event 3 0,0", "event 4 0,0" }, own);
		Assert.Equal(new[] { "tap 3" }, target);
	}
}
