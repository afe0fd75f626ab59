// The start: does the Unity player's part (builds the demo level, runs the frame loop, takes typed commands).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: dotnet run --project player -- [--width W] [--height H] [--data DIR] [--news URL] < commands";

	public static int Main(string[] args)
	{
		int width = 1024;
		int height = 768;
		string newsUrl = null;
		for (int i = 0; i < args.Length; i++)
		{
			// Each option takes the word after it as its value; value is null when the option is
			// the last word, which TryParse rejects for --width/--height and the null check
			// reports for --data/--news.
			string value = i + 1 < args.Length ? args[i + 1] : null;
			int number;
			switch (args[i])
			{
				case "--width":
				case "--height":
					if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) || number <= 0)
					{
						return Fail(args[i] + " needs a positive whole number");
					}
					if (args[i] == "--width")
					{
						width = number;
					}
					else
					{
						height = number;
					}
					break;
				case "--data":
				case "--news":
					if (value == null)
					{
						return Fail(args[i] + " needs a value");
					}
					if (args[i] == "--data")
					{
						Application.SetPersistentDataPath(value);
					}
					else
					{
						newsUrl = value;
					}
					break;
				default:
					return Fail("unknown option '" + args[i] + "'");
			}
			// Skips the value just consumed, so options and values strictly alternate.
			i++;
		}

		Screen.SetResolution(width, height, false);
		DemoLevel.Build(newsUrl);
		Session session = new Session();
		session.RealTime = true;
		// One frame is run before the first command line is read.
		session.Frame();
		string line;
		// The loop stops at end of input or when a quit command makes Run return false; Host.Quit
		// runs either way.
		while ((line = Console.In.ReadLine()) != null && session.Run(line, Console.Out))
		{
		}
		Host.Quit();
		return 0;
	}

	static int Fail(string message)
	{
		Console.Error.WriteLine("error: " + message);
		Console.Error.WriteLine(Usage);
		// Exit code 2 marks bad arguments; no level has been built or frame run yet.
		return 2;
	}
}
