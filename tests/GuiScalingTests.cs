/*
 * Checks how GuiScaling fits a 1024 x 768 layout to the screen: the factor, the scaled size, where
 * the news start button is drawn and hit, and finger hit testing in scaled rects. It also checks
 * that a second GuiScaling is removed while the values of the first stay in force.
 */
using News;
using UnityEngine;
using Xunit;

public class GuiScalingTests : NewsTest
{
	[Fact]
	public void NewsStartButton_IsDrawnAndHitInTheLayoutScaledToTheScreen()
	{
		Screen.SetResolution(1280, 720, false);
		NewsRig(ServerUrl);
		StartNewsScreen();
		Frames(1);

		Assert.Equal(0.9375f, GuiScaling.factor);	// the 1024 x 768 layout fits the height
		// The scaled width follows from the factor: 1280 / 0.9375 gives 1365.33, while the height
		// stays at the layout's 768.
		Assert.Equal(1365.33, GuiScaling.scaledWidth, 2);
		Assert.Equal(768f, GuiScaling.scaledHeight);
		Rect button = Drawn("Button", "News").Rect;	// bottom centre of the scaled layout
		// The 300 x 100 start button times 0.9375 gives 281.25 x 93.75. Centring it gives x = 640
		// - 281.25 / 2 = 499.38, and placing it at the bottom gives y = 720 - 93.75 = 626.25.
		Assert.Equal(new[] { 499.38, 626.25, 281.25, 93.75 }, new double[] { button.x, button.y, button.width, button.height }, (a, b) => System.Math.Abs(a - b) < 0.01);
		// The point 640, 673 falls inside that drawn rect, so the click reaches the start button.
		Click(640, 673);
		Assert.Equal(GuiState.news, NewsGUI.state);
	}

	[Fact]
	public void PortraitScreen_IsTakenInLandscape_FingersAreTestedInScaledRects_AndLaterCopiesGo()
	{
		Screen.SetResolution(720, 1280, false);
		Build("Scaling", go => go.AddComponent<GuiScaling>());
		// In portrait the longer side is taken as the width, so 720 x 1280 gives the same factor,
		// 720 / 768 = 0.9375.
		Assert.Equal(1280f, GuiScaling.realWidth);
		Assert.Equal(0.9375f, GuiScaling.factor);

		// finger positions are in screen pixels from the bottom left; the rect is in scaled units from the top left
		Rect rect = new Rect(100, 100, 200, 100);
		const float f = 0.9375f;
		// This point maps back to scaled 150, 150, which lies inside the rect spanning x 100..300
		// and y 100..200.
		Assert.True(GuiScaling.IsFingerInScaledRect(new Vector2(150 * f, 720 - 150 * f), rect));
		Assert.True(GuiScaling.IsFingerInScaledRect(new Vector2(100 * f, 720 - 100 * f), rect));	// edges are inside
		Assert.True(GuiScaling.IsFingerInScaledRect(new Vector2(300 * f, 720 - 200 * f), rect));
		Assert.False(GuiScaling.IsFingerInScaledRect(new Vector2(150 * f, 720 - 201 * f), rect));
		Assert.False(GuiScaling.IsFingerInScaledRect(new Vector2(99 * f, 720 - 150 * f), rect));
		// Here y is not flipped, so it maps to scaled y (720 - 140.625) / 0.9375 = 618, outside
		// the rect.
		Assert.False(GuiScaling.IsFingerInScaledRect(new Vector2(150 * f, 150 * f), rect));

		Screen.SetResolution(1024, 768, false);
		GuiScaling second = null;
		Build("Second", go => second = go.AddComponent<GuiScaling>());
		Frames(1);
		// The second component is gone after one frame, and the factor is still the one from the
		// first screen, not 1 for 1024 x 768.
		Assert.True(second == null);
		Assert.Equal(0.9375f, GuiScaling.factor);
	}
}
