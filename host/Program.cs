// The start: does Unity's part for the game (first scene, scene loading, frame loop, input), 30 frames a second,
// driven by commands on standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Every Engine.Frame is given this fixed step of one thirtieth of a second, whatever real time
	/// has passed, so game time is the same on fast and slow machines.
	/// </summary>
	const float mFrameStep = 1.0f / 30.0f;

	static GameObject mCore;

	public static void Main()
	{
		// Standard input is read on its own thread, so a blocked ReadLine never stalls the frame
		// loop; CompleteAdding on end of input lets the loop tell a drained queue from a slow one.
		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				commands.Add(line);
			}
			commands.CompleteAdding();
		});
		// As a background thread it cannot keep the process alive after Main returns while it is
		// still waiting in ReadLine.
		reader.IsBackground = true;
		reader.Start();

		Scenes.RegisterAll();
		mCore = Scenes.BuildFirstScene();

		Stopwatch clock = Stopwatch.StartNew();
		// nextFrame is an absolute schedule: each frame adds one step and sleeps only until that
		// time. If frames fall behind, they run back to back with no sleep until they catch up.
		double nextFrame = 0.0;
		double waitUntil = 0.0;
		while (!Engine.QuitRequested)
		{
			string command;
			// At most one command is taken each frame, and none until the last wait has run out.
			// Frames keep running during a wait, so "wait 0.5" lets about 15 frames pass.
			if (clock.Elapsed.TotalSeconds >= waitUntil && commands.TryTake(out command))
			{
				waitUntil = clock.Elapsed.TotalSeconds + Run(command);
			}
			else if (clock.Elapsed.TotalSeconds >= waitUntil && commands.IsCompleted)
			{
				break;
			}

			Engine.Frame(mFrameStep);
			nextFrame += mFrameStep;
			double sleep = nextFrame - clock.Elapsed.TotalSeconds;
			if (sleep > 0.0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
		}
		// Stored preferences are flushed on both ways out, a quit command and the end of input.
		PlayerPrefs.Save();
	}

	// Runs one command; returns how many seconds to wait before the next one
	static double Run(string _command)
	{
		string[] words = _command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return 0.0;
		}
		try
		{
			switch (words[0])
			{
			case "wait":
				return Number(words[1]);
			case "down":
				Engine.PointerDown(Number(words[1]), Number(words[2]));
				break;
			case "move":
				Engine.PointerMove(Number(words[1]), Number(words[2]));
				break;
			case "up":
				Engine.PointerUp(Number(words[1]), Number(words[2]));
				break;
			case "key":
				// Only a key release is sent, and any word other than "menu" gives Escape.
				Engine.KeyUp(words[1] == "menu" ? KeyCode.Menu : KeyCode.Escape);
				break;
			case "trigger":
				GameObject first = GameObject.Find(words[1]), second = GameObject.Find(words[2]);
				// Names the first object that is missing; when both are missing, only words[1] is
				// printed.
				if (first && second)
					Engine.Trigger(first, second);
				else
					Console.WriteLine("no such object: " + (first ? words[2] : words[1]));
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "screen":
				PrintScreen();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			Console.WriteLine("bad command: " + _command);
		}
		return 0.0;
	}

	static float Number(string _word)
	{
		// The invariant culture keeps "1.5" meaning one and a half whatever the machine's locale
		// is.
		return float.Parse(_word, CultureInfo.InvariantCulture);
	}

	// The shown screen's class and what the last frame drew
	static void PrintScreen()
	{
		BaseGameScreen shown = null;
		// The last BaseGameScreen on Core that tests true is taken; components that test false,
		// such as destroyed ones, are skipped.
		foreach (BaseGameScreen screen in mCore.GetComponents<BaseGameScreen>())
		{
			if (screen)
			{
				shown = screen;
			}
		}
		Console.WriteLine("screen: " + (shown ? shown.GetType().Name : "none"));
		foreach (Drawn drawn in Engine.Drawn)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} {1},{2},{3},{4} {5}", drawn.Kind,
				drawn.Rect.x, drawn.Rect.y, drawn.Rect.width, drawn.Rect.height, drawn.Text));
		}
	}
}
