/*
 * Checks that MouseGestures turns mouse button presses into FingerGestures events, with the button
 * number as the finger index. Mouse sets the pointer position and button state, then steps the
 * host by 0.02 s, so each call is one frame. Lambdas record every event in a list, which is
 * compared in order at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GestureTests : UnityTest
{
	static void Mouse(int button, float x, float y, bool held)
	{
		Input.SetMousePosition(new Vector3(x, y, 0f));
		Input.SetMouseButton(button, held);
		Host.Step(0.02f);
	}

	static string At(Vector2 p)
	{
		return p.x + "," + p.y;
	}

	[Fact]
	public void MouseButtons_BecomeFingers_WhichThePluginTurnsIntoItsEvents()
	{
		Build("Input", go => go.AddComponent<MouseGestures>());
		List<string> events = new List<string>();
		FingerGestures.OnFingerDown += (i, p) => events.Add("down " + i + " " + At(p));
		FingerGestures.OnFingerStationary += (i, p, t) => events.Add("stationary " + i);
		FingerGestures.OnFingerDragBegin += (i, p, start) => events.Add("dragbegin " + i + " " + At(p) + " from " + At(start));
		FingerGestures.OnFingerDragMove += (i, p, delta) => events.Add("dragmove " + i + " " + At(delta));
		FingerGestures.OnFingerDragEnd += (i, p) => events.Add("dragend " + i + " " + At(p));
		FingerGestures.OnFingerUp += (i, p, t) => events.Add("up " + i + " " + At(p));
		FingerGestures.OnFingerTap += (i, p) => events.Add("tap " + i + " " + At(p));
		FingerGestures.OnTap += p => events.Add("tap " + At(p));

		Mouse(0, 100, 100, true);
		// A second frame at the same spot with the button still held yields the stationary event.
		Mouse(0, 100, 100, true);
		// Moving 30 px starts a drag: dragbegin reports the current position 100,130 and the start
		// 100,100.
		Mouse(0, 100, 130, true);
		// The next move reports only the change since the last frame: 150 - 130 gives a delta of
		// 0,20.
		Mouse(0, 100, 150, true);
		Mouse(0, 100, 150, false);
		// Button 1 is pressed and released without moving, which gives finger 1 a down, an up, a
		// finger tap and a plain tap. The dragged finger 0 got no tap.
		Mouse(1, 300, 300, true);
		Mouse(1, 300, 300, false);

		Assert.Equal(new[]
		{
			"down 0 100,100", "stationary 0", "dragbegin 0 100,130 from 100,100", "dragmove 0 0,20", "dragend 0 100,150", "up 0 100,150",
			"down 1 300,300", "up 1 300,300", "tap 1 300,300", "tap 300,300"
		}, events);
	}
}
