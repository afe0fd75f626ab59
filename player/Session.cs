// Plays the user's part in front of the Unity player: turns commands into frames and mouse/key input.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public class Session
{
	public const float FrameTime = 1f / 30f;

	// true: frames keep pace with the clock like the Unity player's (a WWW gets its real time);
	// false: frames run as fast as they can
	public bool RealTime;
	readonly Stopwatch clock = Stopwatch.StartNew();

	// One frame with the current input.
	public void Frame()
	{
		if (RealTime)
		{
			int rest = (int)(FrameTime * 1000f - clock.ElapsedMilliseconds);
			if (rest > 0)
			{
				Thread.Sleep(rest);
			}
		}
		clock.Restart();
		Host.Step(FrameTime);
	}

	// Frames for the given time at 30 per second, at least one.
	public void Wait(float seconds)
	{
		for (int i = Frames(seconds); i > 0; i--)
		{
			Frame();
		}
	}

	// Positions are screen pixels from the top left.
	public void Tap(float x, float y)
	{
		Hold(x, y, 0f);
	}

	public void Hold(float x, float y, float seconds)
	{
		MoveMouse(x, y);
		Input.SetMouseButton(0, true);
		Wait(seconds);
		Input.SetMouseButton(0, false);
		Frame();
		Frame();
	}

	public void Drag(float x1, float y1, float x2, float y2, float seconds = 0.5f)
	{
		MoveMouse(x1, y1);
		Input.SetMouseButton(0, true);
		Frame();
		int steps = Frames(seconds);
		for (int i = 1; i <= steps; i++)
		{
			float t = (float)i / steps;
			MoveMouse(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
			Frame();
		}
		Input.SetMouseButton(0, false);
		Frame();
		Frame();
	}

	public void Key(string name, float seconds)
	{
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		if (!Enum.IsDefined(typeof(KeyCode), key))
		{
			throw new ArgumentException("no KeyCode '" + name + "'");
		}
		Input.SetKey(key, true);
		Wait(seconds);
		Input.SetKey(key, false);
		Frame();
	}

	// What the last frame drew, one line per draw.
	public string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (GUIDrawRecord record in GUI.Drawn)
		{
			// a text's line breaks are written as \n, so each draw stays on one line
			text.Append(record.ToString().Replace("\n", "\\n")).Append('\n');
		}
		return text.ToString();
	}

	// Runs one command line; false at "quit". A bad line is reported on standard error and skipped.
	public bool Run(string line, TextWriter output)
	{
		int comment = line.IndexOf('#');
		if (comment >= 0)
		{
			line = line.Substring(0, comment);
		}
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		try
		{
			string command = words[0].ToLowerInvariant();
			switch (command)
			{
				case "wait":
					Arguments(words, 1);
					Wait(Number(words[1]));
					break;
				case "tap":
					Arguments(words, 2);
					Tap(Number(words[1]), Number(words[2]));
					break;
				case "drag":
					if (words.Length == 6)
					{
						Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), Number(words[5]));
					}
					else
					{
						Arguments(words, 4);
						Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
					}
					break;
				case "hold":
					Arguments(words, 3);
					Hold(Number(words[1]), Number(words[2]), Number(words[3]));
					break;
				case "key":
					Arguments(words, 2);
					Key(words[1], Number(words[2]));
					break;
				case "screen":
					Arguments(words, 0);
					output.Write(Screen());
					output.WriteLine();
					break;
				case "quit":
					Arguments(words, 0);
					return false;
				default:
					throw new FormatException("unknown command '" + words[0] + "'");
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException)
		{
			Console.Error.WriteLine("error: " + e.Message + " in: " + line.Trim());
		}
		return true;
	}

	static int Frames(float seconds)
	{
		return Math.Max(1, (int)Math.Round(seconds / FrameTime));
	}

	static void MoveMouse(float x, float y)
	{
		Input.SetMousePosition(new Vector3(x, UnityEngine.Screen.height - y, 0f));
	}

	static void Arguments(string[] words, int count)
	{
		if (words.Length != count + 1)
		{
			throw new FormatException(words[0] + " takes " + count + " argument(s)");
		}
	}

	static float Number(string word)
	{
		float value;
		if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			throw new FormatException("not a number '" + word + "'");
		}
		return value;
	}
}
