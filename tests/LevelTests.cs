// A level and what follows it: kicks, losses, the pause menu, hints, results, rate-us, progress, rooms and achievements.
using System;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Sprite path prefix of the digit images; Num keeps only draws under it and strips it, leaving
	/// symbol names such as "1" or "minus".
	/// </summary>
	const string Digits = "GUI/NewGui/numbers/";

	static GameManager Game
	{
		// Looked up on each use, so after a restart or a level load it returns the GameManager
		// that exists then.
		get { return (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager)); }
	}

	static GameEvent LastEvent
	{
		// The most recent event the analytics singleton recorded; tests read its Name and Params
		// just after an action.
		get { return Singleton<DDNA>.Instance.Events.Last(); }
	}

	// A drag from the ravel toward the kitten
	static void Kick()
	{
		// Drags 184 pixels up from the screen centre; a drag of only 8 pixels, as in the first
		// test, counts no kick.
		Play.Drag(512, 384, 512, 200);
	}

	static void Catch()
	{
		// The kitten touching the ravel is the catch that ends the level.
		Engine.Trigger(GameObject.Find("Kitten"), GameObject.Find("Ravel"));
	}

	// Kicks, lets the still ravel be lost and reset in between, then the kitten catches it
	static T Win<T>(int _kicks) where T : BaseGameScreen
	{
		Play.Frames(0.5f);
		// E.g. Win<LevelResultScreen>(3) kicks twice, waiting 4.5 s after each for the ravel to be
		// lost and reset, then kicks a third time and catches at once, so the level counts three
		// kicks.
		for (int i = 1; i < _kicks; i++)
		{
			Kick();
			Play.Frames(4.5f);
		}
		Kick();
		Catch();
		T screen = Next<T>();
		// Three seconds more pass before the caller reads the screen.
		Play.Frames(3.0f);
		return screen;
	}

	// The symbols a GuiNumbers of the shown screen draws, e.g. "1minus1"
	static T Next<T>() where T : BaseGameScreen
	{
		// Frames until T is the shown screen, failing after 10 s of real time, then half a second
		// more before it is used.
		T screen = Play.Until<T>();
		Play.Frames(0.5f);
		return screen;
	}

	static string Num(string _name)
	{
		GuiElement n = Play.Find<GuiNumbers>(_name);
		// A digit draw belongs to the element when it is on the element's row (same y) and starts
		// within its width; the symbols are joined in draw order into one string.
		return string.Concat(Engine.Drawn.Where(d => d.Text != null && d.Text.StartsWith(Digits) && d.Rect.y == n.Y
			&& d.Rect.x >= n.X && d.Rect.x < n.X + n.Width).Select(d => d.Text.Substring(Digits.Length)));
	}

	static bool Shows(string _name)
	{
		// True when Play.Find locates a GuiPanel of that name.
		return Play.Find<GuiPanel>(_name) != null;
	}

	// The first _levels levels of a room done with that score, kept, and the game started again
	static void Done(int _episode, int _levels, int _score)
	{
		for (int i = 0; i < _levels; i++)
			ProfileManager.Instance.GetCurProfile().AddLevelDone(_episode, i, 3, _score, 10);
		ProfileManager.Instance.SaveProfile();
		Play.Restart();
	}

	// A new game with the first room's nine levels done with that score, in its tenth level
	static void ToTenthLevel(int _score)
	{
		Play.Start();
		// The rate-us tests change the score given here to change the room's star total.
		Done(0, 9, _score);
		Play.ToLevel("level10");
	}

	static bool DoorClosed(int _door)
	{
		// A door counts as closed while the main menu has a Closed object under it.
		return GameObject.Find("MainMenu/Door" + _door + "/Closed") != null;
	}

	// From the rooms, through the door looked at, to its level chooser: which room it is
	static bool EntersRoom(string _room)
	{
		Play.Frames(2.0f);
		// A tap at the screen centre enters the door in front.
		Play.Tap(512, 384);
		Next<LevelsScreen>();
		return Play.Drew("GUI/LevelsScreen/" + _room);
	}

	static int LevelStars(string _button)
	{
		// A level button's stars are the enabled GuiPanels among its children.
		return Play.Find<GuiButton>(_button).GetComponentsInChildren<GuiPanel>().Count(p => p.enabled);
	}

	[Fact]
	public void KicksAreCountedAStillRavelIsLostAndResetAndACatchWins()
	{
		Play.Start();
		Play.ToLevel();
		GameObject ravel = GameObject.Find("Ravel");
		Assert.Equal("0", Num("ravelsCount"));
		Play.Drag(512, 384, 512, 376);
		Assert.Equal(0, Game.UsedRavels);

		Kick();
		Assert.Equal(1, Game.UsedRavels);
		Assert.True(ravel.rigidbody.velocity.z > 0);
		// Moved off its path so that it lies still, away from the kitten.
		ravel.transform.position = new Vector3(2.0f, 0.5f, 5.0f);
		Play.Frames(2.5f);
		Assert.Equal("1", Num("ravelsCount"));
		Assert.True(ravel.GetComponent<Ravel>().IsKicked);
		Assert.False(GameObject.Find("Kitten").animation.IsPlaying("loss"));
		// The loss animation starts between 2.5 and 3.5 s after the kick; by 4.5 s the ravel is
		// back at the start and no longer kicked, with the counter still at one.
		Play.Frames(1.0f);
		Assert.True(GameObject.Find("Kitten").animation.IsPlaying("loss"));
		Play.Frames(1.0f);
		Assert.False(ravel.GetComponent<Ravel>().IsKicked);
		Assert.Equal(new Vector3(0.0f, 0.5f, 0.0f), ravel.transform.position);
		Assert.Equal("1", Num("ravelsCount"));

		// One more kick is caught, so the result counts two kicks in all.
		Win<LevelResultScreen>(1);
		Assert.Equal("2", Num("ballResult"));
		Play.Click("next");
		Next<GameScreen>();
		// Next loads the first room's second level, with the counter back at zero.
		Assert.Equal("level_1_2", Application.loadedLevelName);
		Assert.Equal("0", Num("ravelsCount"));
	}

	[Fact]
	public void PauseMenuOpensByButtonEscapeOrAppPauseStopsTheLevelAndRestartPutsTheRavelBack()
	{
		Play.Start();
		Play.ToLevel();
		Kick();
		Play.Click("Menu");
		Play.Frames(0.5f);
		Assert.True(Play.Drew("resume"));
		// The open menu stops time, so 5 s of frames leave the kicked ravel as it was.
		Assert.Equal(0.0f, Time.timeScale);
		Play.Frames(5.0f);
		Assert.True(GameObject.Find("Ravel").GetComponent<Ravel>().IsKicked);
		Play.Click("resume");
		Assert.False(Play.Drew("resume"));
		Assert.Equal(1.0f, Time.timeScale);

		// Escape toggles the menu: the first release opens it and the second closes it.
		Engine.KeyUp(KeyCode.Escape);
		Play.Frames(0.5f);
		Assert.True(Play.Drew("resume"));
		Engine.KeyUp(KeyCode.Escape);
		Play.Frames(0.5f);
		Assert.False(Play.Drew("resume"));

		// the application paused opens the menu, and leaves it open when it shows already
		for (int i = 0; i < 2; i++)
		{
			Engine.Pause(true);
			Engine.Pause(false);
			Play.Frames(0.5f);
			Assert.True(Play.Drew("resume"));
		}
		Play.Click("resume");
		// After resuming, 4.5 s is enough for the earlier kick to be lost and reset.
		Play.Frames(4.5f);
		Assert.False(GameObject.Find("Ravel").GetComponent<Ravel>().IsKicked);

		Kick();
		// Restart puts the moved ravel back at the start, unkicked, while UsedRavels keeps both
		// kicks.
		GameObject.Find("Ravel").transform.position = new Vector3(1.0f, 0.5f, 3.0f);
		Play.Click("Menu");
		Play.Click("restart");
		Assert.False(GameObject.Find("Ravel").GetComponent<Ravel>().IsKicked);
		Assert.Equal(new Vector3(0.0f, 0.5f, 0.0f), GameObject.Find("Ravel").transform.position);
		Assert.Equal(2, Game.UsedRavels);
	}

	[Fact]
	public void PauseMenuReplaySkipAndLevelSelectGoWhereTheySay()
	{
		Play.Start();
		Play.ToLevel();
		Kick();
		GameScreen first = (GameScreen)Play.Shown;
		Play.Click("Menu");
		Play.Click("replay");
		Play.Frames(0.5f);
		// Replay loads a new GameScreen at zero kicks and normal time, and records a replayLevel
		// event.
		Assert.NotSame(first, Next<GameScreen>());
		Assert.Equal("level_1_1", Application.loadedLevelName);
		Assert.Equal("0", Num("ravelsCount"));
		Assert.Equal(1.0f, Time.timeScale);
		Assert.Equal("replayLevel", LastEvent.Name);

		Play.Click("Menu");
		Play.Click("skip");
		Play.Frames(0.5f);
		Next<GameScreen>();
		// Skip moves to the next level and logs it as "1-2", yet counts no level as done.
		Assert.Equal("level_1_2", Application.loadedLevelName);
		Assert.Equal("1-2", LastEvent.Params["level"]);
		Assert.Equal(0, ProfileManager.Instance.GetCurProfile().GetDoneLevelsCount());

		Play.Click("Menu");
		Play.Click("levelSelect");
		Next<LevelsScreen>();
		Assert.Equal("main_menu", Application.loadedLevelName);
		// Level select returns to the main menu scene, showing the Hall's level chooser.
		Assert.True(Play.Drew("GUI/LevelsScreen/Hall"));
	}

	[Fact]
	public void FreeHintShowsThePathOncePerHourThenTheTimerOfferBuysTheTimer()
	{
		Play.Start();
		Done(0, 1, 1000);
		Play.ToLevel("level2");
		Play.Click("hint");
		Assert.True(Play.Drew("You can request a hint for free once per hour. Use it now?"));
		Play.Click("no");
		// Saying no leaves the stored hint time at 0, so the free hint is still unused.
		Assert.Equal(0.0f, PlayerPrefs.GetFloat("last_hint_use_time"));
		Play.Click("hint");
		Play.Click("yes");
		Play.Frames(1.0f);
		// The hint path is the positions of the HintWaypoint clones.
		Func<Vector3[]> path = () => UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>()
			.Where(t => t.name == "HintWaypoint(Clone)").Select(t => t.position).ToArray();
		Assert.Equal(new[] { new Vector3(0, 0.5f, 3), new Vector3(0, 0.5f, 6), new Vector3(0, 0.5f, 9), new Vector3(0, 0.5f, 11) }, path());
		// Seconds since the fixed start written on this line; the check allows a minute either
		// way.
		double now = (DateTime.Now - new DateTime(2012, 1, 1)).TotalSeconds;
		Assert.InRange(PlayerPrefs.GetFloat("last_hint_use_time"), now - 60, now + 60);
		// While the path shows, a click on hint hides it; another click shows it again with no
		// yes/no prompt.
		Play.Click("hint");
		Play.Frames(0.1f);
		Assert.Empty(path());
		Play.Click("hint");
		Play.Frames(1.0f);
		Assert.Equal(4, path().Length);
		Assert.False(Play.Drew("yes"));

		// After a restart the hour is still running, so a hint now brings the timer offer.
		Play.Restart();
		Play.ToLevel();
		Assert.True(Play.Drew("GUI/hint4"));
		// Price info for the timer unlock, so the offer can quote $0.99.
		InAppPurchase.Instance.OnIAPInfo(OptionsManager.TimerUnlockedId + ";$0.99");
		Play.Click("hint");
		Assert.Contains(Engine.Drawn, d => d.Text != null && System.Text.RegularExpressions.Regex.IsMatch(d.Text, @"^Your next hint will be available in (59|60) min \d+ sec\. Don't want to wait between hints\? Removes the delay between hints for \$0\.99!$"));
		Play.Click("yes");
		Play.Frames(1.0f);
		// Buying logs an event carrying the product id, second to last among the recorded events.
		Assert.Equal(OptionsManager.TimerUnlockedId, Singleton<DDNA>.Instance.Events[Singleton<DDNA>.Instance.Events.Count - 2].Params["iap"]);
		Play.Click("Menu");
		Assert.True(Play.Drew("resume"));
	}

	[Fact]
	public void LevelResultShowsScoreBonusesStarsAndANewRecordOnlyForABetterWin()
	{
		Play.Start();
		Play.ToLevel();
		Win<LevelResultScreen>(3);
		// Three kicks give 1080 ball points and two stars; one kick gives 1200 and all three, so
		// each extra kick costs 60.
		Assert.Equal("1minus1", Num("levelNumber"));
		Assert.Equal("3", Num("ballResult"));
		Assert.Equal("1080", Num("ballScore"));
		// resultTime reads as minutes, "min", seconds, "sec"; the part after "min" gives the
		// seconds. E.g. 12 s gives a time score of 300 − 12 = 288 and a result of 100 + 1080 + 288
		// = 1468.
		int seconds = int.Parse(Num("resultTime").Split("min")[1].Replace("sec", ""));
		Assert.Equal((300 - seconds).ToString(), Num("timeScore"));
		Assert.Equal((100 + 1080 + 300 - seconds).ToString(), Num("resultScore"));
		Assert.True(Shows("star1") && Shows("star2"));
		Assert.False(Shows("star3"));
		Assert.True(Shows("newRecord"));

		Play.Click("replay");
		Next<GameScreen>();
		Assert.Equal("level_1_1", Application.loadedLevelName);
		Win<LevelResultScreen>(1);
		Assert.Equal("1200", Num("ballScore"));
		Assert.True(Shows("star1") && Shows("star2") && Shows("star3"));
		Assert.Equal(346.0f, Play.Find<GuiPanel>("Progress").mGuiRect.width);
		Assert.True(Shows("newRecord"));
		int best = int.Parse(Num("resultScore"));

		Play.Click("replay");
		Next<GameScreen>();
		// A worse replay shows two stars and no new record, and the profile keeps the earlier best
		// score.
		Win<LevelResultScreen>(3);
		Assert.False(Shows("star3"));
		Assert.False(Shows("newRecord"));
		Assert.Equal(best, ProfileManager.Instance.GetCurProfile().GetDoneLevels(0)[0].mScore);

		Play.Click("levelsSelect");
		Next<LevelsScreen>();
		Assert.Equal(3, LevelStars("level1"));
		Play.Click("level2");
		Next<GameScreen>();
		Assert.Equal("level_1_2", Application.loadedLevelName);
	}

	[Fact]
	public void ProgressBestScoresAndLastRoomAreKeptAcrossRestartAndDoorsOpenByStars()
	{
		Play.Start();
		Play.ToLevel();
		Win<LevelResultScreen>(1);
		Play.Restart();
		Play.Click("Play");
		Next<EpisodeScreen>();
		// After the restart the Hall is still in front: level 1 shows three stars, level 2 is open
		// with none, and level 3 is closed.
		Assert.True(EntersRoom("Hall"));
		Assert.Equal(3, LevelStars("level1"));
		Assert.Equal(0, LevelStars("level2"));
		Assert.Contains(Engine.Drawn, d => d.Text == "GUI/LevelsScreen/level_icon2" && d.Rect.x == 312 && d.Rect.y == 100);
		Assert.Contains(Engine.Drawn, d => d.Text == "GUI/LevelsScreen/level_closed" && d.Rect.x == 462 && d.Rect.y == 100);

		// Ten Hall levels at 1000 bring the star total to 21, which opens door 2 but not door 3.
		Done(0, 10, 1000);
		Play.Click("Play");
		Next<EpisodeScreen>();
		Play.Frames(2.0f);
		Assert.Equal("21", Num("Stars"));
		Assert.False(DoorClosed(2));
		Assert.True(DoorClosed(3));
		Play.Click("Right");
		Assert.True(EntersRoom("Kitchen"));
		// After a restart the rooms open on the last room entered, the Kitchen.
		Play.Restart();
		Play.Click("Play");
		Next<EpisodeScreen>();
		Assert.True(EntersRoom("Kitchen"));
	}

	[Fact]
	public void TenthLevelAsksForRatingNotNowAsksAgainInTheNextRoomReachedWithEnoughStars()
	{
		ToTenthLevel(1000);
		// Winning the tenth level shows the rate-us screen before the result; "not now" sets rated
		// to 1.
		Win<RateUsScreen>(3);
		Assert.True(Play.Drew("notnow"));
		Play.Click("notnow");
		Assert.Equal(1, PlayerPrefs.GetInt("rated"));
		Next<LevelResultScreen>();
		Play.Click("replay");
		Next<GameScreen>();
		Win<LevelResultScreen>(3);
		Play.Click("next");
		Next<EpisodeScreen>();
		// Twenty stars open door 2, so the Kitchen can be entered.
		Assert.Equal("20", Num("Stars"));
		Assert.False(DoorClosed(2));
		Assert.True(EntersRoom("Kitchen"));

		// With the Kitchen's nine levels done, winning its tenth level shows the rate-us screen
		// again.
		Done(1, 9, 1000);
		Play.Click("Play");
		Next<EpisodeScreen>();
		Assert.True(EntersRoom("Kitchen"));
		Play.Click("level10");
		Next<GameScreen>();
		Win<RateUsScreen>(1);
	}

	[Fact]
	public void TenthLevelWithTooFewStarsStaysInTheRoomAndDontAskNeverAsksAgain()
	{
		// At score 460 the room ends with 12 stars and door 2 stays closed; "don't ask" sets rated
		// to -1.
		ToTenthLevel(460);
		Win<RateUsScreen>(1);
		Play.Click("dontAsk");
		Assert.Equal(-1, PlayerPrefs.GetInt("rated"));
		Next<LevelResultScreen>();
		Play.Click("next");
		Next<EpisodeScreen>();
		Assert.Equal("12", Num("Stars"));
		Assert.True(DoorClosed(2));
		Assert.True(EntersRoom("Hall"));

		// Skipping the tenth level goes to the rooms in the main menu scene.
		Play.Click("level10");
		Next<GameScreen>();
		Play.Click("Menu");
		Play.Click("skip");
		Next<EpisodeScreen>();
		Assert.Equal("main_menu", Application.loadedLevelName);
	}

	[Fact]
	public void RateUsLowStarsThankThenGoOnAndHighStarsOpenTheStore()
	{
		ToTenthLevel(1000);
		Win<RateUsScreen>(1);
		// Two stars bring the thanks panel in place of the rating panel, open no store and log the
		// star in rateResult; the result screen follows later.
		Play.Click("Star2");
		Assert.True(Shows("panelThx"));
		Assert.False(Shows("panel"));
		Assert.Equal(-1, PlayerPrefs.GetInt("rated"));
		Assert.Equal("rateResult", LastEvent.Name);
		Assert.Equal(2, LastEvent.Params["star"]);
		Play.Frames(1.0f);
		Assert.IsType<RateUsScreen>(Play.Shown);
		Next<LevelResultScreen>();
		Assert.Null(Engine.OpenedUrl);

		ToTenthLevel(1000);
		Win<RateUsScreen>(1);
		// Five stars open a Google Play address and also set rated to -1.
		Play.Click("Star5");
		Assert.Contains("play.google.com", Engine.OpenedUrl);
		Assert.Equal(-1, PlayerPrefs.GetInt("rated"));
		Next<LevelResultScreen>();
	}

	[Fact]
	public void CatPushedInAllThreePlacesIsAnAchievementWithItsPopUp()
	{
		Play.Start();
		// The cat is tapped on the start screen, then in the rooms, then in level 1 at (512, 189).
		Play.Tap(258, 515);
		Play.Click("Play");
		Next<EpisodeScreen>();
		Play.Frames(1.5f);
		Play.Tap(768, 515);
		Play.Tap(512, 384);
		Next<LevelsScreen>();
		Play.Click("level1");
		Next<GameScreen>();
		Assert.False(Play.Drew("Happy Kitty"));
		Play.Tap(512, 189);
		Play.Frames(0.5f);
		// The third push plays the kitten's click animation, shows the "Happy Kitty" pop-up with
		// its image and saves the achievement; 3.5 s later the pop-up is gone.
		Assert.True(GameObject.Find("Kitten").animation.IsPlaying("click"));
		Assert.True(Play.Drew("Happy Kitty"));
		Assert.True(Play.Drew("GUI/Achivement_02"));
		Assert.Contains("YOUR_ACHIEVEMENT_ID_18", PlayerPrefs.GetString("achievement_progress").Split(';'));
		Play.Frames(3.5f);
		Assert.False(Play.Drew("Happy Kitty"));
	}

	[Fact]
	public void LastLevelDoneAndEveryLevelPerfectShowTheirEndOfGameDialogOnce()
	{
		const string Completed = "You have completed all the available levels! Why not revisit them and try to get three stars in each one?";
		const string Perfected = "You have perfected every level! There are more levels coming soon, so keep an eye out for them!";
		Play.Start();
		// All five earlier rooms are done, plus nine levels of the sixth, which is the last room;
		// only its tenth level is left to play.
		for (int e = 0; e < 5; e++)
			for (int l = 0; l < 10; l++)
				ProfileManager.Instance.GetCurProfile().AddLevelDone(e, l, 3, 1540, 10);
		ProfileManager.Instance.GetCurProfile().mLastEpisode = 5;
		Done(5, 9, 1540);
		Play.Click("Play");
		Next<EpisodeScreen>();
		Assert.NotNull(Play.Find<GuiButton>("unlock"));
		Play.Frames(1.5f);
		Assert.True(EntersRoom("Attic"));
		Play.Click("level10");
		Next<GameScreen>();
		Win<LevelResultScreen>(3);
		// Three kicks finish the last level without perfecting it, so only the completed dialog
		// shows.
		Assert.True(Play.Drew(Completed));
		Assert.False(Play.Drew(Perfected));
		Play.Click("ok");

		// The first one-kick replay perfects every level and shows that dialog; the second shows
		// neither, so each shows once.
		for (int i = 0; i < 2; i++)
		{
			Play.Click("replay");
			Next<GameScreen>();
			Win<LevelResultScreen>(1);
			Assert.False(Play.Drew(Completed));
			Assert.Equal(i == 0, Play.Drew(Perfected));
			if (i == 0)
				Play.Click("ok");
		}
		Play.Click("next");
		Next<EpisodeScreen>();
		// With every level done and perfect, no unlock button is found.
		Assert.Null(Play.Find<GuiButton>("unlock"));
	}

	[Fact]
	public void FinalResultCountsThePlayersScoresUpThenNextGoesToTheMainMenu()
	{
		Play.Start();
		Done(0, 2, 600);
		// Two levels at 600 make the 1200 total that the final screen counts up to.
		Play.Core.GetComponent<Core>().ShowScreen<FinalResultScreen>(new GameScreenData());
		Play.Frames(4.5f);	// a 3 s wait, then half of the 3 s count
		// Mid-count neither 0 nor the total is drawn; next does not leave the screen then, and two
		// seconds later the full 1200 shows.
		Assert.False(Play.Drew("0") || Play.Drew("1200"));
		Play.Click("next");
		Assert.IsType<FinalResultScreen>(Play.Shown);
		Play.Frames(2.0f);
		Assert.True(Play.Drew("1200"));
		Play.Click("next");
		Play.Until<StartScreen>();
	}

	[Fact]
	public void AchievementsAreKeptAcrossRestartAndDisabledOrUnknownOnesShowNothing()
	{
		Play.Start();
		// An achievement reported while disabled is not saved.
		AchievementManager.Instance.AchievementDone("ACHIEVEMENT_ID_DISABLED_1");
		Done(0, 9, 1000);
		Play.ToLevel("level10");
		Win<RateUsScreen>(1);
		Play.Click("dontAsk");
		Next<LevelResultScreen>();
		// Winning the tenth level shows the "Wake up!" pop-up and saves the two achievements
		// checked below.
		Assert.True(Play.Drew("Wake up!"));
		string[] done = PlayerPrefs.GetString("achievement_progress").Split(';');
		Assert.Contains("ACHIEVEMENT_ID_FAST_LEVEL", done);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_01", done);
		Assert.DoesNotContain("ACHIEVEMENT_ID_DISABLED_1", done);

		Play.Restart();
		// After the restart, an achievement already done and a disabled one show no pop-up and
		// leave the saved list unchanged.
		AchievementManager.Instance.AchievementDone("YOUR_ACHIEVEMENT_ID_01");
		AchievementManager.Instance.AchievementDone("ACHIEVEMENT_ID_DISABLED_2");
		Play.Frames(0.5f);
		Assert.False(Play.Drew("Wake up!"));
		Assert.Equal(string.Join(";", done), PlayerPrefs.GetString("achievement_progress"));
	}
}
