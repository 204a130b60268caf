// The menus around the game: start, main menu, options, credits, EULA, comics, rooms and levels.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the game through Play: Start or Restart boots it, clicks, taps and key releases
/// send input, and Frames or Until advance time until a screen shows. Checks then read the shown
/// screen, the drawn text, control fields, the profile and PlayerPrefs. Progress writes done levels
/// into the saved profile before restarting, so a test begins from known progress. Go and Escape
/// pair one input with waiting for the screen it leads to. A Restart after a change checks that the
/// change was stored and read back.
/// </summary>
public class FlowTests
{
	/// <summary>
	/// True when Play.Find gives a BaseDialog of that name; the tests use it as "that dialog is
	/// up".
	/// </summary>
	static bool Shows(string _dialog)
	{
		return Play.Find<BaseDialog>(_dialog) != null;
	}

	// The yes/no dialog shows _question; "no" closes it
	static void AnswerNo(string _question)
	{
		Assert.True(Shows("YesNoDialog"));
		Assert.True(Play.Drew(_question));
		Play.Click("no");
		// The second of frames lets the dialog close before it is checked to be gone.
		Play.Frames(1.0f);
		Assert.False(Shows("YesNoDialog"));
	}

	// A new game with the first room's levels done with these scores and _lastRoom entered last, started again on it
	static void Progress(int _lastRoom, params int[] _scores)
	{
		Play.Start();
		// Each score becomes level i of room 0, so Progress(0, 1540, 1540) marks levels 0 and 1
		// done.
		for (int i = 0; i < _scores.Length; i++)
			ProfileManager.Instance.GetCurProfile().AddLevelDone(0, i, 3, _scores[i], 10);
		ProfileManager.Instance.GetCurProfile().mLastEpisode = _lastRoom;
		// Saved before Restart, so the restarted game reads this progress from the stored profile.
		ProfileManager.Instance.SaveProfile();
		Play.Restart();
	}

	// A click (null: a tap on the door at the centre) that leads to screen T, and the frames for it to settle
	static void Go<T>(string _button) where T : BaseGameScreen
	{
		if (_button == null)
			Play.Tap(512, 384);
		else
			Play.Click(_button);
		// Until waits for screen T, and the half second after it lets the screen settle before the
		// next input.
		Play.Until<T>();
		Play.Frames(0.5f);
	}

	static void Escape<T>() where T : BaseGameScreen
	{
		// Same as Go, with a released Escape key as the input.
		Engine.KeyUp(KeyCode.Escape);
		Play.Until<T>();
		Play.Frames(0.5f);
	}

	[Fact]
	public void StartShowsLogoLoadingThenMainMenu()
	{
		Play.Start(false);
		// The logo, loading and start screens must come in this order, with each Until waiting for
		// the next one.
		Play.Until<LogoScreen>(1.0f);
		Play.Until<LoadingScreen>();
		Play.Until<StartScreen>();

		// a tap closes the logo at once
		Play.Restart(false);
		Play.Until<LogoScreen>(1.0f);
		Play.Tap(512, 384);
		// The loading screen shows right after the tap, before any frame has run.
		Assert.IsType<LoadingScreen>(Play.Shown);
		Play.Until<StartScreen>();
		Assert.Equal("main_menu", Application.loadedLevelName);
		Play.Frames(1.0f);
		Assert.True(Play.Drew("Play"));
	}

	[Fact]
	public void BackOnMainMenuAsksToQuitAndOnlyYesQuits()
	{
		Play.Start();
		// On the start screen Escape opens the quit dialog. Answering no must neither quit nor
		// leave the start screen, and only the second round's yes quits.
		Engine.KeyUp(KeyCode.Escape);
		Play.Frames(0.5f);
		AnswerNo("Do you want to quit the game?");
		Assert.False(Engine.QuitRequested);
		Assert.IsType<StartScreen>(Play.Shown);

		Engine.KeyUp(KeyCode.Escape);
		Play.Frames(0.5f);
		Play.Click("yes");
		Play.Frames(0.5f);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void BoardButtonsAskToSignInWhenSignedOut()
	{
		Play.Start();
		foreach (string button in new[] { "Achievements", "Leaderboards" })
		{
			// Play.Log gathers what is logged while the click and a second of frames run. Each
			// button must try to authenticate, get False and log no [social] line, leaving the
			// start screen up.
			string log = Play.Log(() => { Play.Click(button); Play.Frames(1.0f); });
			Assert.Contains("Social authenticate: False", log);
			Assert.DoesNotContain("[social]", log);
			Assert.IsType<StartScreen>(Play.Shown);
		}
	}

	[Fact]
	public void OptionsTogglesAreSavedAndLoadedAgain()
	{
		Play.Start();
		// The music is watched through its clip cat_f: it plays with the default options and stops
		// once the boxes are cleared.
		Assert.True(SoundSystem.Instance.IsPlaying("cat_f"));
		Go<OptionsScreen>("Options");
		foreach (string box in new[] { "SoundCheckBox", "MusicCheckBox", "NotificationCheckBox" })
		{
			Assert.True(Play.Find<GuiCheckBox>(box).mChecked);
			Play.Click(box);
			Assert.False(Play.Find<GuiCheckBox>(box).mChecked);
		}
		Assert.False(SoundSystem.Instance.IsPlaying("cat_f"));

		// After Restart, all three options must read off from storage and the music must stay
		// silent. Ticking music alone turns it and cat_f back on.
		Play.Restart();
		Assert.False(OptionsManager.Instance.mSoundOn);
		Assert.False(OptionsManager.Instance.mMusicOn);
		Assert.False(OptionsManager.Instance.mNotificationsOn);
		Assert.False(SoundSystem.Instance.IsPlaying("cat_f"));
		Go<OptionsScreen>("Options");
		Assert.False(Play.Find<GuiCheckBox>("SoundCheckBox").mChecked);
		Assert.False(Play.Find<GuiCheckBox>("MusicCheckBox").mChecked);
		Assert.False(Play.Find<GuiCheckBox>("NotificationCheckBox").mChecked);
		Play.Click("MusicCheckBox");
		Assert.True(OptionsManager.Instance.mMusicOn);
		Assert.True(SoundSystem.Instance.IsPlaying("cat_f"));
	}

	[Fact]
	public void ResetGameNeedsYesHeldForThreeSeconds()
	{
		// Two levels of room 0 done, so the reset has progress to lose.
		Progress(0, 1540, 1540);
		Go<CreditsScreen>("Credits");
		Go<StartScreen>("Back");
		// Going through the credits stores the credits achievement in PlayerPrefs, which lets the
		// check below see the reset clear it.
		Assert.Equal("ACHIEVEMENT_ID_CREDITS", PlayerPrefs.GetString("achievement_progress"));
		Go<OptionsScreen>("Options");

		// Yes released after 2 s: nothing reset; held for 3.5 s: all gone
		for (int i = 0; i < 2; i++)
		{
			Play.Click("ResetGame");
			Play.Frames(0.5f);
			Assert.True(Play.Drew("All progress will be lost. Are you sure you want to reset game? (hold \"Yes\" button for 3 seconds to reset the progress)"));
			GuiElement yes = Play.Find<GuiButton>("yes");
			// A hold is a pointer down on the yes button and a pointer up after the chosen time; a
			// Click would release at once.
			Engine.PointerDown(yes.X + 10, yes.Y + 10);
			Play.Frames(new[] { 2.0f, 3.5f }[i]);
			Engine.PointerUp(yes.X + 10, yes.Y + 10);
			// After the 3.5 s hold the loop stops here, before the checks that nothing was reset.
			if (i == 1)
				break;
			// Three more seconds show that the 2 s hold left the options screen, the two done
			// levels and no dialog.
			Play.Frames(3.0f);
			Assert.IsType<OptionsScreen>(Play.Shown);
			Assert.Equal(2, ProfileManager.Instance.GetCurProfile().GetDoneLevelsCount());
			Assert.False(Shows("YesNoDialog"));
		}
		// The reset returns to the start screen with no done levels and the achievement string
		// emptied. The Restart shows that both were stored that way.
		Play.Until<StartScreen>();
		Assert.Equal(0, ProfileManager.Instance.GetCurProfile().GetDoneLevelsCount());
		Assert.Equal("", PlayerPrefs.GetString("achievement_progress"));

		Play.Restart();
		Assert.Equal(0, ProfileManager.Instance.GetCurProfile().GetDoneLevelsCount());
		Assert.Equal("", PlayerPrefs.GetString("achievement_progress"));
	}

	[Fact]
	public void RestoreShowsTheConnectionDialogUntilTheStoreAnswers()
	{
		Play.Start();
		Go<OptionsScreen>("Options");
		GuiElement restore = Play.Find<GuiButton>("Restore");
		// The press and release go one frame apart by hand, so the dialog can be checked on the
		// very next frame, before it closes within the half second.
		Engine.PointerDown(restore.X + 10, restore.Y + 10);
		Engine.Frame(Play.Step);
		Engine.PointerUp(restore.X + 10, restore.Y + 10);
		Engine.Frame(Play.Step);
		Assert.True(Shows("AppStoreConnectionDialog"));
		Play.Frames(0.5f);
		Assert.False(Shows("AppStoreConnectionDialog"));
		Go<StartScreen>("Back");
	}

	[Fact]
	public void CreditsAndEulaGoBackWhereTheyCameFrom()
	{
		Play.Start();
		Go<CreditsScreen>("Credits");
		Go<StartScreen>("Back");
		Go<OptionsScreen>("Options");
		Go<EULAScreen>("EULA");
		// Back on the EULA returns to the options screen it came from, not to the start screen.
		Go<OptionsScreen>("back");
		Go<StartScreen>("Back");

		// the phone's back key does the same
		Go<CreditsScreen>("Credits");
		Escape<StartScreen>();
		Go<OptionsScreen>("Options");
		Go<EULAScreen>("EULA");
		Escape<OptionsScreen>();
		Escape<StartScreen>();
	}

	[Fact]
	public void FirstPlayShowsComicsThenRoomsLaterPlayGoesToLastRoom()
	{
		Play.Start();
		// The main camera is held before the comics. It must be off while they play and on again
		// once the rooms show, about seven seconds in.
		Camera main = Camera.main;
		Go<ComicsScreen>("Play");
		Play.Frames(1.0f);
		Assert.False(main.enabled);
		Play.Frames(6.0f);
		Assert.IsType<EpisodeScreen>(Play.Shown);
		Assert.True(main.enabled);

		// a tap skips the comics
		Play.Start();
		Go<ComicsScreen>("Play");
		Play.Tap(512, 384);
		Play.Frames(0.5f);
		Assert.IsType<EpisodeScreen>(Play.Shown);

		// mLastEpisode 2 is the third room. Play skips the comics and opens the rooms screen on
		// that room, so its room3 button is off and room1 is on.
		Progress(2, 1540);
		Play.Click("Play");
		Play.Frames(0.5f);
		Assert.IsType<EpisodeScreen>(Play.Shown);
		Play.Frames(3.0f);
		Assert.False(Play.Find<GuiButton>("room3").mEnabled);
		Assert.True(Play.Find<GuiButton>("room1").mEnabled);
	}

	[Fact]
	public void RoomsTurnOpenTheirLevelsAndOfferLockedOnes()
	{
		// Seven levels at 1540 give 3 stars each, 21 in all: door 2 opens, door 3 stays closed.
		Progress(0, 1540, 1540, 1540, 1540, 1540, 1540, 1540);
		Go<EpisodeScreen>("Play");
		Play.Frames(1.5f);
		Assert.Equal("21", Play.Find<GuiNumbers>("Stars").mText);
		Assert.False(Play.Find<EpisodeDoor>("Door2").mIsClosed);
		Assert.True(Play.Find<EpisodeDoor>("Door3").mIsClosed);
		// The button of the room shown is off. Left on the first room keeps it there, and two
		// Rights reach the third room.
		Assert.False(Play.Find<GuiButton>("room1").mEnabled);
		Play.Click("Left");
		Play.Frames(1.5f);
		Assert.False(Play.Find<GuiButton>("room1").mEnabled);
		Play.Click("Right");
		Play.Frames(1.5f);
		Play.Click("Right");
		Play.Frames(1.5f);
		Assert.False(Play.Find<GuiButton>("room3").mEnabled);
		Assert.True(Play.Find<GuiButton>("room1").mEnabled);
		// The closed third door asks to unlock. Answering no keeps the rooms screen.
		Play.Tap(512, 384);
		Play.Frames(0.5f);
		AnswerNo("You don't have enough stars. Earn more by playing the levels, or unlock all levels for N/A.");
		Assert.IsType<EpisodeScreen>(Play.Shown);
		Play.Click("Left");
		Play.Frames(1.5f);
		Assert.False(Play.Find<GuiButton>("room2").mEnabled);

		// Tapping the second room's door opens its levels and stores it as the last room, index 1.
		Go<LevelsScreen>(null);
		Assert.Equal(1, ProfileManager.Instance.GetCurProfile().mLastEpisode);
		Go<EpisodeScreen>("back");
		Play.Frames(1.0f);
		Assert.False(Play.Find<GuiButton>("room2").mEnabled);

		// A drag from right to left moves one room on, like Right: from the second room to the
		// third.
		Play.Drag(1000, 300, 0, 300);
		Play.Frames(1.5f);
		Assert.False(Play.Find<GuiButton>("room3").mEnabled);

		Go<StartScreen>("back");
		Go<EpisodeScreen>("Play");
		Escape<StartScreen>();
	}

	[Fact]
	public void LevelsShowStarsAndLocksFromProgressAndLoadThePickedLevel()
	{
		// Scores 1540, 1000 and 459 give 3, 2 and 0 stars, 5 in all. The fourth level is open with
		// no stars, and the fifth is closed.
		Progress(0, 1540, 1000, 459);
		Go<EpisodeScreen>("Play");
		Play.Frames(1.5f);
		Go<LevelsScreen>(null);
		Assert.Equal("5", Play.Find<GuiNumbers>("Stars").mText);
		int[] stars = { 3, 2, 0, 0 };
		for (int i = 0; i < 4; i++)
		{
			Transform level = Play.Find<GuiButton>("level" + (i + 1)).transform;
			for (int s = 0; s < 3; s++)
				Assert.Equal(s < stars[i], level.Find("star" + (s + 1)).GetComponent<GuiPanel>().enabled);
		}
		Assert.Equal("GUI/LevelsScreen/level_icon2", Play.Find<GuiButton>("level4").mTexture.name);
		Assert.Equal("GUI/LevelsScreen/level_closed", Play.Find<GuiButton>("level5").mTexture.name);

		// a room of nine levels: its tenth button is a filler, hidden
		Episode nine = LevelSetParser.GetLevelSet("Xml/Levels").Episodes[0];
		// Index 9 removed leaves nine levels.
		nine.Levels.RemoveAt(9);
		GameScreenData data = new GameScreenData();
		data.AddData<Episode>("episode", nine);
		data.AddData<int>("curEpisode", 0);
		// The levels screen is shown directly with this room, without going through the rooms
		// screen.
		Play.Core.GetComponent<Core>().ShowScreen<LevelsScreen>(data);
		Play.Frames(0.5f);
		Assert.Equal("GUI/LevelsScreen/level_closed", Play.Find<GuiButton>("level9").mTexture.name);
		Assert.Null(Play.Find<GuiButton>("level10"));

		// A closed level asks to unlock all levels. Answering no stays on the levels screen.
		Play.Click("level5");
		Play.Frames(0.5f);
		AnswerNo("Unlock all levels for N/A?");
		Assert.IsType<LevelsScreen>(Play.Shown);

		Go<EpisodeScreen>("back");
		Play.Frames(1.0f);
		Go<LevelsScreen>(null);
		Escape<EpisodeScreen>();
		Play.Frames(1.0f);
		Go<LevelsScreen>(null);
		// level4 of the first room loads the scene level_1_4.
		Go<GameScreen>("level4");
		Assert.Equal("level_1_4", Application.loadedLevelName);
	}
}
