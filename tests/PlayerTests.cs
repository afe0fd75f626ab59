using System.IO;
using UnityEngine;
using Xunit;

// The typed command language on the demo level.
public class SessionTests : LevelTest
{
	// Each command runs its frames (30 per second) with its input; comments and blank lines run
	// nothing; a bad line is reported on the log and skipped; quit ends the session.
	[Fact]
	public void Run_CommandLanguage()
	{
		StringWriter output = new StringWriter();
		string[] lines =
		{
			"# the whole line is a comment", "", "tap 512 292  # New game", "wait 2", "drag 900 384 100 384",
			"hold 150 150 0.5", "key LeftArrow 0.2", "screen",
			"jump 1 2", "tap 1", "wait x", "key NoSuchKey 1", "quit now",
		};
		int[] frames = { 0, 0, 3, 60, 18, 17, 7, 0, 0, 0, 0, 0, 0 };
		for (int i = 0; i < lines.Length; i++)
		{
			float time = Time.time;
			Assert.True(session.Run(lines[i], output), lines[i]);
			Assert.True(System.Math.Abs(Time.time - time - frames[i] / 30f) < 1e-3f, lines[i]);
		}
		Assert.False(session.Run("QUIT", output));

		Assert.True(Logic.QuestManager.Running);
		Assert.Equal(30f, Camera.main.transform.position.x);
		Assert.Contains("Button \"Options\" (856, 8, 160, 48) style=HudButton\n", output.ToString());
		Assert.EndsWith("\n\n", output.ToString());
		foreach (string error in new[] { "error: unknown command 'jump' in: jump 1 2", "error: tap takes 2 argument(s) in: tap 1",
			"error: not a number 'x' in: wait x", "NoSuchKey' was not found. in: key NoSuchKey 1", "error: quit takes 0 argument(s) in: quit now" })
		{
			Assert.Contains(error, Log);
		}
	}
}

// The player program (Program.Main) with its options and a session typed on standard input.
public class PlayerTests : UnityTest
{
	[Fact]
	public void Main_PlaysTypedSessionWithOptions()
	{
		string data = Path.Combine(saveDir, "data");
		Directory.CreateDirectory(data);
		StringWriter output = new StringWriter();
		TextReader stdin = System.Console.In;
		TextWriter stdout = System.Console.Out;
		System.Console.SetIn(new StringReader("wait 1\ntap 400 292 # New game, centred at 800 x 600\nwait 1\nscreen\ndrag 700 300 100 300\nquit\nscreen\n"));
		System.Console.SetOut(output);
		int code;
		try
		{
			code = Program.Main(new[] { "--width", "800", "--height", "600", "--data", data, "--news", "http://127.0.0.1:9/news/" });
		}
		finally
		{
			System.Console.SetIn(stdin);
			System.Console.SetOut(stdout);
		}

		Assert.Equal(0, code);
		Assert.Equal(new Vector2(800, 600), new Vector2(Screen.width, Screen.height));
		Assert.Equal("http://127.0.0.1:9/news/", News.NewsSystem.instance.newsUrl);
		// the HUD laid out for 800 x 600, printed once: nothing runs after quit
		string screen = output.ToString();
		Assert.Contains("Button \"Options\" (632, 8, 160, 48) style=HudButton\n", screen);
		Assert.Equal(screen.IndexOf("Options"), screen.LastIndexOf("Options"));
		// the continue save in the data folder, written at quit: it holds where the drag took the camera (east of the start)
		Assert.True(File.Exists(Path.Combine(data, "savegame42.dat")));
		Assert.True(Game.GameData.Load(42).Position.x > 0f);
		// quitting destroys the scene: the analytics session ends with its counts, once
		const string agent = "com.flurry.android.FlurryAgent.";
		Assert.Equal(new[] { agent + "logEvent(\"Close\", {})", agent + "onEndSession(android.app.Activity)" }, AndroidJavaObject.Calls.GetRange(AndroidJavaObject.Calls.Count - 2, 2));
		Assert.Single(AndroidJavaObject.Calls, call => call.Contains("onEndSession"));
		Assert.Null(Object.FindObjectOfType(typeof(GameLogic)));
	}
}
