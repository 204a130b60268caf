// Starts the game on the host's first scene and drives it as a player would: the engine's frames and input.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

static class Play
{
	/// <summary>
	/// 30 frames per second of game time.
	/// </summary>
	public const float Step = 1.0f / 30.0f;
	public static GameObject Core;

	// A new game: no saved settings or progress; with _toMenu, run until the main menu shows
	public static void Start(bool _toMenu = true)
	{
		PlayerPrefs.FilePath = Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt");
		// Without the saved file the game starts with no settings or progress.
		File.Delete(PlayerPrefs.FilePath);
		Restart(_toMenu);
	}

	// The game started again on what was saved
	public static void Restart(bool _toMenu = true)
	{
		Engine.Reset();
		Scenes.RegisterAll();
		Core = Scenes.BuildFirstScene();
		if (_toMenu)
		{
			Until<StartScreen>();
			Frames(0.5f);
		}
	}

	public static void Frames(float _seconds)
	{
		// Runs about _seconds × 30 frames, 15 for 0.5 s, give or take one from float rounding of
		// t; nothing for zero or less.
		for (float t = 0; t < _seconds; t += Step)
			Engine.Frame(Step);
	}

	public static void Run(int _frames)
	{
		for (int i = 0; i < _frames; i++)
			Engine.Frame(Step);
	}

	// The screen shown now
	public static BaseGameScreen Shown
	{
		// Unity's bool conversion skips destroyed screens; the last live one is the one shown.
		get { return Core.GetComponents<BaseGameScreen>().LastOrDefault(s => s); }
	}

	// Frames until that screen shows, for at most _seconds of real time (some screens wait by the clock)
	public static T Until<T>(float _seconds = 10.0f) where T : BaseGameScreen
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Stops at the first of the two: the screen shows or the real-time limit runs out.
		while (clock.Elapsed.TotalSeconds < _seconds && !(Shown is T))
			Engine.Frame(Step);
		// Fails with the screen that shows instead of a bad cast.
		Assert.IsType<T>(Shown);
		return (T)Shown;
	}

	public static T Find<T>(string _name) where T : Component
	{
		// The first object of that name, or null when there is none.
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(c => c.name == _name);
	}

	// A tap on the shown control (button, check box...) of that name, then a frame for the game to act on it
	public static void Click(string _name)
	{
		GuiElement control = Find<GuiElement>(_name);
		Assert.True(control != null, "no control " + _name);
		Tap(control.X + control.Width / 2, control.Y + control.Height / 2);
	}

	public static void Tap(float _x, float _y)
	{
		Engine.PointerDown(_x, _y);
		Engine.Frame(Step);
		Engine.PointerUp(_x, _y);
		Engine.Frame(Step);
		// The second frame after the release gives the game time to act on the tap.
		Engine.Frame(Step);
	}

	public static void Drag(float _x, float _y, float _toX, float _toY)
	{
		Engine.PointerDown(_x, _y);
		Engine.Frame(Step);
		// A midpoint move gives the drag a position in between.
		Engine.PointerMove((_x + _toX) / 2, (_y + _toY) / 2);
		Engine.Frame(Step);
		Engine.PointerMove(_toX, _toY);
		Engine.Frame(Step);
		Engine.PointerUp(_toX, _toY);
		Engine.Frame(Step);
	}

	// What the game logs while _act runs
	public static string Log(Action _act)
	{
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			_act();
		}
		finally
		{
			// Console is given back even when _act throws.
			Console.SetOut(old);
		}
		return log.ToString();
	}

	public static bool Drew(string _text)
	{
		return Engine.Drawn.Any(d => d.Text == _text);
	}

	// From the main menu into a level of the first room, through the rooms and the level chooser
	public static GameScreen ToLevel(string _levelButton = "level1")
	{
		Click("Play");
		Until<EpisodeScreen>();
		Frames(2.0f);
		Tap(512, 384);
		Until<LevelsScreen>();
		Frames(1.0f);
		Click(_levelButton);
		GameScreen screen = Until<GameScreen>();
		Frames(1.0f);
		return screen;
	}
}
