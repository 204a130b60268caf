/*
 * Tests drive the running game through the Play helpers and check in-app purchases, analytics
 * events, music and sound, the shipped level data, waypoint files and the JSON extension methods.
 * Analytics events pile up on DDNA.Instance.Events until Sent drains them, so a test calls Sent
 * and discards the result to clear earlier events before the step it checks. Each test starts with
 * Play.Start, and Play.Restart is used to check that unlocks persist. Tests of data and static
 * helpers call Play.Start(false).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Product ids used both to buy and in the expected "iap=" text of purchase events.
	/// </summary>
	const string Levels = OptionsManager.LevelsOpenedId, Timer = OptionsManager.TimerUnlockedId;

	// The analytics events sent since the last call, "name param=value,..." each
	static List<string> Sent()
	{
		// Example: an event "startLevel" with parameter level "1-1" gives "startLevel level=1-1".
		// An event with no parameters still gets a trailing space, e.g. "iapFailed ".
		List<string> sent = DDNA.Instance.Events.Select(e => e.Name + " " + string.Join(",", e.Params.Select(p => p.Key + "=" + p.Value))).ToList();
		// Clearing means each call returns only the events since the previous call.
		DDNA.Instance.Events.Clear();
		return sent;
	}

	[Fact]
	public void UnpaidStoreUnlocksNothingUntilThePurchaseSucceeds()
	{
		Play.Start();
		// Price info is "id;price", and that price appears in the unlock dialog text.
		InAppPurchase.Instance.OnIAPInfo(Levels + ";$1.99");
		Play.Click("Play");
		Play.Until<EpisodeScreen>();
		Play.Frames(2.0f);
		Play.Tap(512, 384);
		Play.Until<LevelsScreen>();
		Play.Frames(1.0f);
		Sent();
		Play.Click("level5");
		Assert.True(Play.Drew("Unlock all levels for $1.99?"));
		Play.Click("yes");
		Play.Frames(0.5f);
		// Only the prefix of the failure event is compared, since its parameters are not fixed. A
		// tap on "yes" without a completed purchase gives processing then failure, and nothing is
		// unlocked.
		Assert.Equal(new[] { "purchaseProcessing iap=" + Levels, "iapFailed" }, Sent().Select(e => e.StartsWith("iapFailed") ? "iapFailed" : e));
		Assert.False(OptionsManager.Instance.mLevelsOpened);

		// the screen is free again, the level still locked, and a second purchase can start
		Play.Click("level5");
		Assert.True(Play.Drew("Unlock all levels for $1.99?"));
		Play.Click("yes");
		Play.Frames(0.5f);
		// The retry again yields exactly two events, so the failed attempt left nothing blocking
		// the next one.
		Assert.Equal(2, Sent().Count);

		// Buy followed by Success stands for a completed purchase. The unlock is also written to
		// PlayerPrefs under "levels_opened".
		InAppPurchase.Instance.Buy(Levels);
		InAppPurchase.Instance.Success(Levels);
		Assert.True(OptionsManager.Instance.mLevelsOpened);
		Assert.Equal(1, PlayerPrefs.GetInt("levels_opened", 0));
		// uniquePayingUser comes between processing and success on this first paid purchase.
		Assert.Equal(new[] { "purchaseProcessing", "uniquePayingUser", "purchaseSuccess" }.Select(e => e + " iap=" + Levels), Sent());
		Play.Frames(0.5f);
		Play.Click("level5");
		Play.Until<GameScreen>();
	}

	[Fact]
	public void SuccessUnlocksWhatWasBoughtAndOnlyTheFirstPurchaseMakesAPayingUser()
	{
		Play.Start();
		InAppPurchase iap = InAppPurchase.Instance;
		// The unlock callbacks are replaced with =, while the completion callback is added with
		// +=.
		int timer = 0, levels = 0, done = 0;
		iap.mOnTimerUnlocked = () => timer++;
		iap.mOnLevelsOpened = () => levels++;
		iap.mOnOperationComplete += () => done++;
		Sent();
		iap.Buy(Timer);
		iap.Buy(Levels);
		iap.Success(Timer);
		Play.Frames(0.5f);
		iap.Success(Timer);
		// The repeated Success for the timer still fires its unlock callback only once, levels
		// stays untouched, and completion is expected three times.
		Assert.Equal(new[] { 1, 0, 3 }, new[] { timer, levels, done });
		Assert.False(OptionsManager.Instance.mLevelsOpened);

		// After the restart the timer unlock must still be set.
		Play.Restart();
		Assert.True(OptionsManager.Instance.mTimerUnlocked);
		InAppPurchase.Instance.Buy(Levels);
		InAppPurchase.Instance.Success(Levels);
		// Only one uniquePayingUser event is expected among the events collected since the Sent
		// call before the first Buy.
		Assert.Equal(1, Sent().Count(e => e.StartsWith("uniquePayingUser")));
	}

	[Fact]
	public void RestoreUnlocksTheListedProductsAndBadPriceInfoIsIgnored()
	{
		Play.Start();
		InAppPurchase iap = InAppPurchase.Instance;
		int unlocked = 0, done = 0;
		iap.mOnTimerUnlocked = iap.mOnLevelsOpened = () => unlocked++;
		iap.mOnOperationComplete += () => done++;
		// A restore takes ';'-separated ids. Each id fires its unlock (both delegates share one
		// counter), and completion fires once for the whole restore.
		iap.OnRestore(Timer + ";" + Levels);
		Assert.Equal(new[] { 2, 1 }, new[] { unlocked, done });
		Play.Restart();
		Assert.True(OptionsManager.Instance.mTimerUnlocked && OptionsManager.Instance.mLevelsOpened);

		// Price info with no price, or with extra fields, is ignored, so both prices stay "N/A".
		InAppPurchase.Instance.OnIAPInfo(Timer);
		InAppPurchase.Instance.OnIAPInfo(Levels + ";1;2");
		Assert.Equal("N/A", InAppPurchase.Instance.GetIAPPrice(Timer));
		Assert.Equal("N/A", InAppPurchase.Instance.GetIAPPrice(Levels));
	}

	// The kitten catches the ravel after _kicks kicks: the level's result shows
	static void Win(int _kicks)
	{
		// Each kick is an upward drag from the screen centre, and Trigger makes the kitten reach
		// the ravel.
		for (int i = 0; i < _kicks; i++)
			Play.Drag(512, 384, 512, 250);
		Engine.Trigger(GameObject.Find("Kitten"), GameObject.Find("Ravel"));
		Play.Until<LevelResultScreen>();
		Play.Frames(2.0f);
	}

	[Fact]
	public void PlayingLevelsSendsAnalyticsEvents()
	{
		Play.Start();
		Sent();
		Play.ToLevel();
		Assert.Equal(new[] { "startLevel level=1-1" }, Sent());
		Win(1);
		// Single requires exactly one event since the last drain: passLevel, with attempts as an
		// int and time as a double.
		GameEvent pass = DDNA.Instance.Events.Single();
		Assert.Equal(new object[] { "passLevel", 1, "1-1" }, new[] { pass.Name, pass.Params["attempts"], pass.Params["level"] });
		Assert.IsType<double>(pass.Params["time"]);
		Sent();
		Play.Click("replay");
		Play.Until<GameScreen>();
		// A replay sends replayLevel rather than startLevel, while "next" starts level 1-2 with
		// startLevel.
		Assert.Equal(new[] { "replayLevel level=1-1" }, Sent());
		Play.Frames(1.0f);
		Win(0);
		Sent();
		Play.Click("next");
		Play.Until<GameScreen>();
		Assert.Equal(new[] { "startLevel level=1-2" }, Sent());
	}

	[Fact]
	public void SoundAndMusicInALevelFollowTheOptions()
	{
		Play.Start();
		SoundSystem sound = SoundSystem.Instance;
		Play.ToLevel();
		// Gameplay music replaces the menu track "cat_f". Opening the menu stops it, and resume
		// plays it again.
		Assert.True(sound.IsPlaying("cat_gameplay_f") && !sound.IsPlaying("cat_f"));
		Play.Click("Menu");
		Assert.False(sound.IsPlaying("cat_gameplay_f"));
		Play.Click("resume");
		Assert.True(sound.IsPlaying("cat_gameplay_f"));
		Engine.Trigger(GameObject.Find("Kitten"), GameObject.Find("Ravel"));
		Assert.True(sound.IsPlaying("KittenRavelGet"));
		// Starting another music track stops the current one.
		sound.PlayMusic("cat_f");
		Assert.False(sound.IsPlaying("cat_gameplay_f"));

		// sound and music off: a level is silent
		Play.Start();
		// Options are switched off after the new start but before entering the level. The sound
		// instance is fetched again after this start.
		OptionsManager.Instance.mSoundOn = OptionsManager.Instance.mMusicOn = false;
		sound = SoundSystem.Instance;
		Play.ToLevel();
		Engine.Trigger(GameObject.Find("Kitten"), GameObject.Find("Ravel"));
		Assert.False(sound.IsPlaying("KittenRavelGet") || sound.IsPlaying("cat_gameplay_f"));
	}

	[Fact]
	public void ShippedLevelsAreSixEpisodesOfTenLinkedLevels()
	{
		Play.Start(false);
		List<Episode> episodes = LevelSetParser.GetLevelSet("Xml/Levels").Episodes;
		Assert.Equal(new[] { "Hall", "Kitchen", "Playroom", "Storeroom", "Yard", "Attic" }, episodes.Select(e => e.Name));
		for (int e = 0; e < 6; e++)
		{
			List<OneLevel> levels = episodes[e].Levels;
			Assert.Equal(10, levels.Count);
			for (int l = 0; l < 10; l++)
			{
				Assert.Equal("level" + (l + 1), levels[l].ButtonId);
				Assert.Equal("level_" + (e + 1) + "_" + (l + 1), levels[l].SceneId);
				// Levels link only within an episode, and the tenth level's NextLevel is null.
				Assert.Same(l < 9 ? levels[l + 1] : null, levels[l].NextLevel);
			}
			// NeedToOpen strictly rises from episode to episode, starting at 0.
			if (e > 0)
				Assert.True(episodes[e].NeedToOpen > episodes[e - 1].NeedToOpen);
		}
		Assert.Equal(0, episodes[0].NeedToOpen);
	}

	[Fact]
	public void WaypointsLoadFromTheLevelAndSaveForLoadingBack()
	{
		Play.Start(false);
		Assert.Equal(new[] { new Vector3(0, 0.5f, 3), new Vector3(0, 0.5f, 6), new Vector3(0, 0.5f, 9), new Vector3(0, 0.5f, 11) },
			WaypointManager.LoadWaypoints("level_6_10"));
		// A level with no waypoint file gives null.
		Assert.Null(WaypointManager.LoadWaypoints("level_7_1"));

		// the editor saves under Assets/ of the working directory: here that is the build's folder
		string cwd = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
		// The link makes "Assets" in the temp folder point at the build output, so the saved file
		// lands where LoadWaypoints reads it.
		Directory.CreateSymbolicLink(Path.Combine(dir, "Assets"), AppContext.BaseDirectory);
		Directory.SetCurrentDirectory(dir);
		try
		{
			GameObject a = new GameObject("a"), b = new GameObject("b");
			a.transform.position = new Vector3(1.25f, -0.5f, 0);
			b.transform.position = new Vector3(-3, 0.75f, 12.5f);
			WaypointManager.SaveWaypoints(new Queue<GameObject>(new[] { a, b }), "saved_test");
			Assert.Equal(new[] { a.transform.position, b.transform.position }, WaypointManager.LoadWaypoints("saved_test"));
		}
		finally
		{
			// Cleanup restores the working directory and removes the file and the folder even when
			// an assertion fails.
			Directory.SetCurrentDirectory(cwd);
			File.Delete(Path.Combine(AppContext.BaseDirectory, "Resources/Xml/Waypoints/saved_test.xml"));
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void MiniJsonExtensionsWriteAndReadJson()
	{
		Play.Start(false);
		Hashtable table = new Hashtable { { "name", "Hall" }, { "stars", 2.5 }, { "open", true } };
		// A round trip through text keeps strings, the double 2.5 and the boolean.
		Hashtable back = table.toJson().hashtableFromJson();
		Assert.Equal(new object[] { "Hall", 2.5, true }, new[] { back["name"], back["stars"], back["open"] });
		Assert.Equal("{\"iap\":\"timer\"}", new Dictionary<string, string> { { "iap", "timer" } }.toJson());
		// Numbers come back as double (1 becomes 1.0), and null is kept.
		Assert.Equal(new ArrayList { 1.0, "two", null }, "[1, \"two\", null]".arrayListFromJson());
		// Asking for the wrong kind of top-level value, or parsing invalid text, yields null.
		Assert.Null("[1]".hashtableFromJson());
		Assert.Null("{}".arrayListFromJson());
		Assert.Null("not json".hashtableFromJson());
	}
}
