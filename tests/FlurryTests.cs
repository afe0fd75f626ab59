/*
 * Drives a FlurryHandler through one short session of plain, parameterised, timed and counted
 * session events, then checks the calls recorded in AndroidJavaObject.Calls. RunSession builds the
 * handler and fires the events. It then destroys the object and steps one frame, so the end of the
 * session is sent before the assertions read the recorded calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FlurryTests : UnityTest
{
	static void RunSession(bool active)
	{
		GameObject go = Build("Analytics", g =>
		{
			FlurryHandler flurry = g.AddComponent<FlurryHandler>();
			flurry.activeInAndroid = active;
			// The expected calls start the session with FREE, so this key is the one passed to
			// onStartSession and PAID does not appear.
			flurry.apiKeyAndroidFree = "FREE";
			flurry.apiKeyAndroid = "PAID";
		});
		FlurryHandler.LogEvent("Plain");
		FlurryHandler.LogEvent("StartGame", "Savegames", "2");
		FlurryHandler.StartTimedEvent("Dive");
		FlurryHandler.StartTimedEvent("Trip", new Dictionary<string, string> { { "boat", "big" } });
		// Only Dive is ended, so only Dive gets an endTimedEvent; Trip is started and never
		// closed.
		FlurryHandler.EndTimedEvent("Dive");
		// Counts passed with false are summed: Tricks 2 + 3 gives Tricks=5 in the closing Close
		// event. With true the last value replaces the earlier one, so Days 7 then 1 ends as
		// Days=1.
		FlurryHandler.AddSessionEvent("Tricks", 2, false);
		FlurryHandler.AddSessionEvent("Tricks", 3, false);
		FlurryHandler.AddSessionEvent("Days", 7, true);
		FlurryHandler.AddSessionEvent("Days", 1, true);
		// Destroying the object and stepping a frame is what sends Close and onEndSession, which
		// come last in the expected list.
		Object.Destroy(go);
		Frames(1);
	}

	[Fact]
	public void ActiveHandler_SendsSessionEventsTimedEventsAndCountedSessionEventsAtTheEnd()
	{
		RunSession(true);
		const string agent = "com.flurry.android.FlurryAgent.";
		Assert.Equal(new[]
		{
			agent + "onStartSession(android.app.Activity, \"FREE\")",
			agent + "logEvent(\"Plain\")",
			agent + "logEvent(\"StartGame\", {Savegames=2})",
			agent + "logEvent(\"Dive\", true)",
			agent + "logEvent(\"Trip\", {boat=big}, true)",
			agent + "endTimedEvent(\"Dive\")",
			agent + "logEvent(\"Close\", {Tricks=5, Days=1})",
			agent + "onEndSession(android.app.Activity)",
		}, AndroidJavaObject.Calls);
	}

	[Fact]
	public void InactiveHandler_SendsNothing()
	{
		RunSession(false);
		Assert.Empty(AndroidJavaObject.Calls);
	}
}
