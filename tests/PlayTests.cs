using UnityEngine;
using Xunit;

public class PlayTests : ChainTest
{
	// Tapping an unlocked place flies the camera there and selects its behaviours (the HUD follows), Leave flies
	// back; dragging pans the free camera within its bounds; the day info names day, place and progress.
	[Fact]
	public void TappingAPlaceFocusesItAndDraggingPansTheCamera()
	{
		NewGame();
		Transform camera = level.MainCamera.transform;
		Vector3 free = camera.position;
		Assert.Equal("Monday,03.06.2013\nVillage\n0%", DayInfo);
		Assert.Equal(true, Button("Options"));

		// the pool is locked: neither drawn nor focused
		Assert.Null(Drawn("Texture", "icon_pool"));
		session.Tap(715, 426);
		session.Wait(0.5f);
		Assert.Equal(free, camera.position);

		session.Tap(475, 571);	// home's house, beside its icon
		session.Wait(0.5f);
		Assert.NotEqual(free, camera.position);
		Assert.Equal(false, Button("End the day"));	// on the way, not selected yet
		session.Wait(1f);
		Assert.True((level.Home.GetComponent<InteractionArea>().GetWorldPoint().pos - camera.position).magnitude < 0.01f);
		Assert.Equal("Monday,03.06.2013\nHome\n0%", DayInfo);
		Assert.Equal(true, Button("End the day"));	// GameControl.OnSelect
		Assert.Equal(true, Button("Leave"));
		Assert.Equal(false, Button("Next"));
		Assert.Equal(false, Button("Options"));
		Assert.Contains("Sound: snd_swipe", Log);

		// a focused camera does not pan
		Vector3 home = camera.position;
		session.Drag(800, 400, 200, 400);
		session.Wait(0.5f);
		Assert.Equal(home, camera.position);

		session.Tap(964, 712);	// Leave
		session.Wait(1.5f);
		Assert.Equal(free, camera.position);
		Assert.Null(Button("End the day"));
		Assert.Equal(true, Button("Options"));
		Assert.Equal(false, Button("Leave"));

		// the camera moves against the finger, and stops at its bounds (CameraMin/CameraMax)
		session.Drag(600, 400, 500, 400);
		session.Wait(1f);
		Assert.InRange(camera.position.x, 1f, 29f);
		session.Drag(900, 400, 100, 400);
		session.Wait(1f);
		Assert.Equal(30f, camera.position.x);
		session.Drag(512, 100, 512, 700);
		session.Wait(1f);
		Assert.Equal(new Vector3(30f, 30f, 20f), camera.position);
		Assert.Equal("Monday,03.06.2013\nHarbour\n0%", DayInfo);
	}
}
