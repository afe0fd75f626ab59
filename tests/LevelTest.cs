using UnityEngine;

// Base of the game's job tests: the demo level (player/DemoLevel) driven through the player's Session,
// so input goes through Input as a mouse, the way a typed session plays it.
public abstract class LevelTest : UnityTest
{
	protected readonly DemoLevel level;
	protected readonly Session session = new Session();

	protected LevelTest()
	{
		level = DemoLevel.Build();
		session.Wait(1f);	// Start, then the opening fade to the main menu
	}

	// main menu -> New game -> the town with the HUD
	protected void NewGame()
	{
		session.Tap(512, 292);
		session.Wait(2f);
	}

	protected GameLogic Logic
	{
		get { return level.Game.GetComponent<GameLogic>(); }
	}
}
