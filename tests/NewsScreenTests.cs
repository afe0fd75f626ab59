using System.Collections.Generic;
using News;
using UnityEngine;
using Xunit;

public class NewsScreenTests : NewsTest
{
	[Fact]
	public void StartButton_OpensTheListAfterTheFade_ScrollsByDrag_OpensLinks_AndGoesBack()
	{
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		NewsRig(ServerUrl);
		List<string> calls = new List<string>();
		NewsSystem.Start(null, locked => calls.Add("lock " + locked), () => calls.Add("click"), "News", "For parents", "Grown-ups only", "OK");
		WaitForNews();
		Frames(1);

		Assert.Equal(new Rect(362, 668, 300, 100), Drawn("Button", "News").Rect);
		Assert.Equal(new Rect(612, 678, 40, 40), Drawn("Label", "3").Rect);	// new-news counter
		Click(974, 50);	// the start screen's Facebook button
		Assert.Equal(new[] { "https://facebook.example/dolphins" }, Application.OpenedURLs);

		Click(512, 718);
		Assert.Equal(GuiState.news, NewsGUI.state);
		Assert.Equal(0, NewsSystem.numNewNews);
		Assert.Equal(new[] { "lock False", "click", "lock True" }, calls);
		Frames(1);
		Assert.Null(GUI.Drawn.Find(r => r.Kind == "Button"));	// only the background while fading in
		Assert.Equal("bg", GUI.Drawn[0].Text);
		Frames(30);
		Assert.Equal(new Rect(128, 10, 768, 256), GUI.Drawn.FindAll(r => r.Style == "link")[0].Rect);

		// three banners (848 px) are higher than the screen: dragging up (beside the banners) scrolls by 80 px at most
		for (int y = 400; y >= 200; y -= 20)
		{
			Mouse(50, y, true);
		}
		Mouse(50, 200, false);
		Frames(5);
		Assert.Equal(new Rect(128, -70, 768, 256), GUI.Drawn.FindAll(r => r.Style == "link")[0].Rect);

		calls.Clear();
		Click(512, 300);	// second banner after scrolling
		Click(974, 718);	// Facebook
		Assert.Equal(new[] { "https://facebook.example/dolphins", "https://example.com/amazon/ponies", "https://facebook.example/dolphins" }, Application.OpenedURLs);
		Click(974, 50);	// back
		Assert.Equal(GuiState.start, NewsGUI.state);
		Assert.Equal(new[] { "click", "click", "lock False", "click" }, calls);
		Frames(1);
		Assert.NotNull(Drawn("Button", "News"));
		Assert.Null(Drawn("Label", "3"));
	}

	[Fact]
	public void ParentalPopup_OpensTheListOnlyAfterOkIsHeldForTheConfirmDuration_AndClosesToStart()
	{
		NewsRig(ServerUrl);
		StartNewsScreen();
		WaitForNews();
		NewsGUI.SetState(GuiState.popup);	// what the start button does in parental mode
		Frames(1);
		Assert.NotNull(Drawn("Group", "Grown-ups only"));
		Assert.Equal(new Rect(412, 434, 200, 80), Drawn("Button", "OK").Rect);

		for (int i = 0; i < 25; i++)
		{
			Mouse(512, 474, true);	// 0.5 s on OK
		}
		Assert.NotNull(Drawn("Label", "1"));	// countdown
		Mouse(512, 474, false);	// let go: the countdown starts over
		for (int i = 0; i < 45; i++)
		{
			Mouse(512, 474, true);
		}
		Assert.Equal(GuiState.popup, NewsGUI.state);
		for (int i = 0; i < 10; i++)
		{
			Mouse(512, 474, true);
		}
		Assert.Equal(GuiState.news, NewsGUI.state);
		Mouse(512, 474, false);

		NewsGUI.SetState(GuiState.popup);
		Frames(1);
		Click(782, 214);	// close
		Assert.Equal(GuiState.start, NewsGUI.state);
	}
}
