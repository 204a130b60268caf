using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives across scene loads and drives the flow between screens; each screen is a component added
/// to this object and replaced when the next one is shown.
/// </summary>
public class Core : MonoBehaviour
{
	[Serializable]
	public class FontElement
	{
		public	int		mScrenHeight;
		public	Font	mFont;
	}

	const float mDefaultHeight = 768.0f;
	
	public	GameObject				mCameraObject;
	public	List<FontElement>		mFonts;

	static public	float		YRate {get; private set;}
	static public	Font		CurrentFont {get; private set;}
	
	private	ProfileManager		mProfileManager;
	static public	int				mStarScores1 = 460;
	static public	int				mStarScores2 = 1000;
	static public	int				mStarScores3 = 1540;
	/// <summary>
	/// Thresholds are checked from the top down, so 1000 gives 2 stars, 1540 gives 3 and 459 gives
	/// none.
	/// </summary>
	static public int GetStarsCount(int _score)
	{
		if (_score >= mStarScores3)
			return 3;
		if (_score >= mStarScores2)
			return 2;
		if(_score >= mStarScores1)
			return 1;
		return 0;
	}

	private	OptionsManager		mOptionsManager;
	private	LevelManager		mLevelManager;
	
	private	BaseGameScreen		mCurGameScreen;
	private	AchievementManager	mAchievementManager;
	
	private	GameScreenData		mLastScreenData;
	private	LevelsSet			mLevels;
	private	OneLevel			mCurLevel;
	private	int					mCurEpisode;
	private	int					mLevelsCount;
	
	public void Start()
	{
		AchievementGUIManager guiManager = GetComponent<AchievementGUIManager>();
		mAchievementManager = AchievementManager.Instance;
		mAchievementManager.SetData(guiManager);
		
		DontDestroyOnLoad(this.gameObject);
		
		// Setup font depending on screen resolution
		int screenHeight = Screen.height >= Screen.width ? Screen.width : Screen.height;
		// screenHeight is the shorter side in either orientation; YRate scales from 768, e.g. a
		// 1536-pixel short side gives 2.0.
		YRate = screenHeight / mDefaultHeight;
		// Sorted ascending so the loop ends on the largest font whose mScrenHeight fits the
		// screen; if none fits, CurrentFont is left as it was.
		mFonts.Sort(delegate(FontElement _element, FontElement _fontElement) {
			return _element.mScrenHeight.CompareTo(_fontElement.mScrenHeight);
		});
		foreach (FontElement element in mFonts)
		{
			if (element.mScrenHeight <= screenHeight)
				CurrentFont = element.mFont;
		}

		Statistic.Init();
		
		mCurEpisode = 0;
		mLevelsCount = 0;
		mLevels = LevelSetParser.GetLevelSet("Xml/Levels");
		foreach (Episode episode in mLevels.Episodes)
			mLevelsCount += episode.Levels.Count;
		
		mLevelManager = GetComponent<LevelManager>();
		mProfileManager = new ProfileManager();
		
		// Load or create the profile
		mProfileManager.LoadAllProfiles();
		
		// Load or create options
		mOptionsManager = new OptionsManager();
		mOptionsManager.LoadOptions();
		
		SocialManager.Init();
		SocialManager.Start();
		
		// Number 2 marks this as the last logo: when it closes, case 2 in OnScreenDone loads the
		// main menu.
		GameScreenData data = new GameScreenData();
		data.AddData<string>("logoName", "SylaRia");
		data.AddData<int>("number", 2);
		
		AchievementManager.Instance.Disable("ACHIEVEMENT_ID_DISABLED_1");
		AchievementManager.Instance.Disable("ACHIEVEMENT_ID_DISABLED_2");
		
		// Show the logo screen (company splash screen)
		ShowScreen<LogoScreen>(data);
		
		SoundSystem.Instance.SetCamera(mCameraObject);
		mCameraObject.GetComponent<GameCamera>().Init();
	}
	
	public void OnApplicationPause(bool pause)
   	{
		// Runs on resume only: a new statistics session starts and a sync is tried.
		if (!pause)
			Statistic.NewSession();

		if (!pause)
			SocialManager.TrySyncGC();
	}

	/// <summary>
	/// Shows the screen.
	/// </summary>
	public void ShowScreen<T>(GameScreenData _screenData) where T : BaseGameScreen
	{
		// Null data logs an error and leaves the current screen up.
		if (_screenData == null)
		{
			Debug.LogError("Try to ShowScreen with null GameScreenData");
			return;	
		}
		
		if(mCurGameScreen != null)
		{
			// Handlers are cleared first so the old screen can no longer call OnScreenDone while
			// it is torn down, as Destroy only takes effect at the end of the frame.
			mCurGameScreen.ClearHandlers();
			mCurGameScreen.UninitScreen();
			Destroy(mCurGameScreen);
			mCurGameScreen = null;
		}
		
		mLastScreenData = _screenData;

		mCurGameScreen = gameObject.AddComponent<T>();
		
		// The handler goes on before SetData, and OnScreenDone dispatches on the type of
		// mCurGameScreen, which is already the new screen here.
		mCurGameScreen.AddScreenDoneHandler(OnScreenDone);
		mCurGameScreen.SetData(mLastScreenData, null);
	}
	
	private void LoadStartScreen(GameScreenData _screenData, string _screen)
	{
		// Always loads the main_menu scene; _screen only chooses which screen follows the loading
		// screen.
		mLevelManager.LoadLevel("main_menu");
		BeginLoading(_screenData, _screen);
	}
	
	private void BeginLoading(GameScreenData _screenData, string _sceneId)
	{
		_screenData.AddData<LevelManager>("level_manager", mLevelManager);
		_screenData.AddData<string>("scene_id", _sceneId);
		ShowScreen<LoadingScreen>(_screenData);
		// Music stops when heading to main_menu or when main_menu is the loaded scene.
		if ((_sceneId == "main_menu") || (Application.loadedLevelName == "main_menu"))
			SoundSystem.Instance.StopAllMusic();

		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Score is 100, plus 60 per ravel under 21, plus one per second under 300, each bonus floored
	/// at 0. E.g. 5 ravels in 120 s: 100 + 960 + 180 = 1240, two stars.
	/// </summary>
	private int GetLevelScore(int _ravelsCount, int _totalSeconds, out int _ballScore, out int _timeScore)
	{
		_ballScore = (21 - _ravelsCount) * 60;
		if (_ballScore < 0)
			_ballScore = 0;
		_timeScore = 300 - _totalSeconds;
		if (_timeScore < 0)
			_timeScore = 0;
		
		return 100 + _ballScore + _timeScore;
	}
	
	/// <summary>
	/// Dispatches on the type of the screen that just finished; the data passed in is often handed
	/// on to the next screen.
	/// </summary>
	private void OnScreenDone(GameScreenData _screenData)
	{
		if (mCurGameScreen is StartScreen)
		{
			StartScreenDone(_screenData);
		}
		else if (mCurGameScreen is OptionsScreen)
		{
			OptionsScreenDone(_screenData);
		}
		else if (mCurGameScreen is EULAScreen)
		{
			ShowScreen<OptionsScreen>(_screenData);
		}
		else if (mCurGameScreen is CreditsScreen)
		{
			ShowScreen<StartScreen>(_screenData);
		}
		else if (mCurGameScreen is LoadingScreen)
		{
			// Any scene_id not named here is taken as a level scene and starts GameScreen with
			// mCurLevel.
			string sceneId = _screenData.TryGetData<string>("scene_id");
			if(sceneId  == "main_menu")
			{
				SoundSystem.Instance.PlayMusic("cat_f");
				ShowScreen<StartScreen>(_screenData);
			}
			else if (sceneId == "select_level")
			{
				SoundSystem.Instance.PlayMusic("cat_f");
				ShowScreen<LevelsScreen>(_screenData);
			}
			else if (sceneId == "EpisodeScreen")
			{
				SoundSystem.Instance.PlayMusic("cat_f");
				ShowScreen<EpisodeScreen>(_screenData);
			}
			else if (sceneId == "CreditsScreen")
			{
				SoundSystem.Instance.PlayMusic("cat_f");
				ShowScreen<CreditsScreen>(_screenData);
			}
			else
			{
				_screenData.AddData<OneLevel>("level", mCurLevel);
				ShowScreen<GameScreen>(_screenData);
			}
		}
		else if (mCurGameScreen is GameScreen)
		{
			GameScreenDone(_screenData);
		}
		else if (mCurGameScreen is RateUsScreen)
		{
			// Goes back through GameScreenDone with the same data, so the game screen's flags
			// decide what comes next.
			GameScreenDone(_screenData);
		}
		else if (mCurGameScreen is LogoScreen)
		{
			int type = _screenData.TryGetData<int>("number");
			// 1 shows a second logo and 2 moves on to the main menu; any other number leaves the
			// logo screen up.
			switch(type)
			{
			case 1: 
				{
					_screenData.AddData<string>("logoName", "SylaRia");
					_screenData.AddData<int>("number", 2);

					ShowScreen<LogoScreen>(_screenData);
				} break;
			case 2: 
				{
					LoadStartScreen(_screenData, "main_menu");
				} break;
			}
		}
		else if (mCurGameScreen is EpisodeScreen)
		{	
			if (_screenData == null)
			{
				ShowScreen<StartScreen>(new GameScreenData());
				return;
			}
			
			mCurEpisode	= _screenData.TryGetData<int>("curEpisode");
			ShowScreen<LevelsScreen>(_screenData);
		}
		else if (mCurGameScreen is LevelsScreen)
		{
			bool backButton = _screenData.TryGetData<bool>("backButton");
			if(backButton)
			{
				_screenData.AddData<LevelsSet>("Episodes", mLevels);
				_screenData.AddData<int>("curEpisode", mCurEpisode);
				_screenData.AddData<int>("prevEpisode", mCurEpisode);
				
				ShowScreen<EpisodeScreen>(_screenData);
				return;
			}
					
			mCurLevel = _screenData.TryGetData<OneLevel>("selected_level");
			// The analytics label is 1-based episode-level, e.g. episode 0 at index 4 gives 1-5.
			int levelIndex = mLevels.Episodes[mCurEpisode].Levels.IndexOf(mCurLevel);
			
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", string.Format("{0}-{1}", (mCurEpisode+1), (levelIndex+1)));
			Statistic.SendEvent("startLevel", parameters);
			mLevelManager.LoadLevel(mCurLevel.SceneId);
			BeginLoading(_screenData, mCurLevel.SceneId);
		}
		else if (mCurGameScreen is LevelResultScreen)
		{
			LevelResultScreenDone(_screenData);
		}
		else if (mCurGameScreen is FinalResultScreen)
		{
			FinalResultScreenDone(_screenData);
		}
		else if (mCurGameScreen is ComicsScreen)
		{
			// Comics are shown only while no level of episode 0 is done, so they always lead to
			// episode 0.
			_screenData = new GameScreenData();
			
			_screenData.AddData<LevelsSet>("Episodes", mLevels);
			_screenData.AddData<int>("curEpisode", 0);
			_screenData.AddData<int>("prevEpisode", 0);
			ShowScreen<EpisodeScreen>(_screenData);
		}
	}
	
	private void GameScreenDone(GameScreenData _screenData)
	{
		// Restores normal game speed before any menu or loading screen runs.
		Time.timeScale = 1.0f;
		
		bool quit = _screenData.TryGetData<bool>("quit");
		bool changeLevel = _screenData.TryGetData<bool>("changeLevel");
		bool skipLevel = _screenData.TryGetData<bool>("skip");
		bool replayLevel = _screenData.TryGetData<bool>("restart");
		bool win = _screenData.TryGetData<bool>("win");
		
		// The tenth level (index 9) of the episode stored under rated, 0 by default, sends every
		// exit through RateUsScreen first, ahead of the replay and quit checks.
		int rateUsEpisode = PlayerPrefs.GetInt("rated", 0);
		if(mCurEpisode == rateUsEpisode && mLevels.Episodes[mCurEpisode].Levels.IndexOf(mCurLevel) == 9)
		{
			ShowScreen<RateUsScreen>(_screenData);
			return;
		}
		
		if (replayLevel)
		{
			int levelIndex = mLevels.Episodes[mCurEpisode].Levels.IndexOf(mCurLevel);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", string.Format("{0}-{1}", (mCurEpisode+1), (levelIndex+1)));
			Statistic.SendEvent("replayLevel", parameters);
			mLevelManager.ReloadLevel(mCurLevel.SceneId);
			BeginLoading(_screenData, mCurLevel.SceneId);
			
			return;
		}
		
		// Replay reloads instead of unloading, and a win keeps the level loaded until
		// LevelResultScreenDone.
		if (quit || changeLevel || skipLevel)
			mLevelManager.UnloadCurLevel();
		
		if (quit)
		{
			LoadStartScreen(_screenData, "main_menu");
		}
		else if (changeLevel)
		{
			_screenData.AddData<Episode>("episode", mLevels.Episodes[mCurEpisode]);
			_screenData.AddData<int>("curEpisode", mCurEpisode);
			LoadStartScreen(_screenData, "select_level");
		}
		else if (skipLevel)
		{
			// Skipping the last level of an episode goes to the episode screen without moving on
			// to the next episode.
			mCurLevel = mCurLevel.NextLevel;
			if (mCurLevel == null)
			{
				_screenData.AddData<LevelsSet>("Episodes", mLevels);
				_screenData.AddData<int>("curEpisode", mCurEpisode);
				_screenData.AddData<int>("prevEpisode", mCurEpisode);
				
				LoadStartScreen(_screenData, "EpisodeScreen");
			}
			else
			{
				int levelIndex = mLevels.Episodes[mCurEpisode].Levels.IndexOf(mCurLevel);
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("level", string.Format("{0}-{1}", (mCurEpisode+1), (levelIndex+1)));
				Statistic.SendEvent("startLevel", parameters);
				mLevelManager.LoadLevel(mCurLevel.SceneId);
				BeginLoading(_screenData, mCurLevel.SceneId);
			}
		}
		else if (win)
		{
			int ravelsCount = _screenData.TryGetData<int>("ravelsCount");
			TimeSpan time = _screenData.TryGetData<TimeSpan>("time");
			
			// calc score
			int levelIndex = mLevels.Episodes[mCurEpisode].Levels.IndexOf(mCurLevel);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			string levelName = string.Format("{0}-{1}", (mCurEpisode+1), (levelIndex+1));
			parameters.Add("attempts", ravelsCount);
			parameters.Add("time", time.TotalSeconds);
			parameters.Add("level", levelName);
			Statistic.SendEvent("passLevel", parameters);
			
			int timeScore;
			int ballScore;
			// Seconds are truncated, so 120.9 s scores as 120.
			int resultScore = GetLevelScore(ravelsCount, (int)time.TotalSeconds, out ballScore, out timeScore);
			
			// Saved before CheckAchievements so its completion check counts this level.
			bool newRecord = ProfileManager.Instance.GetCurProfile().AddLevelDone(mCurEpisode,
				levelIndex, ravelsCount, resultScore, (int)time.TotalSeconds);
			ProfileManager.Instance.SaveProfile();
			
			CheckAchievements(time, resultScore, ravelsCount, newRecord);
			
			// Fill data for result screen
			int numLevel = 1;
			int allLevels = 0;
			int allStars = 0;
			
			for(int i = 0; i < mLevels.Episodes.Count; i++)
			{
				allLevels += mLevels.Episodes[i].Levels.Count;	
				IList<ProfileManager.LevelResult> epResult = ProfileManager.Instance.GetCurProfile().GetDoneLevels(i);

				foreach (var level in epResult)
				{
					allStars += GetStarsCount(level.mScore);
				}
			}
			numLevel += levelIndex;
			
			_screenData.AddData<string>("curLevel", string.Format("{0}-{1}", (mCurEpisode+1), numLevel));
			_screenData.AddData<int>("levelIndex", levelIndex);
			_screenData.AddData<int>("score", resultScore);
			_screenData.AddData<int>("timeBonus", timeScore);
			_screenData.AddData<int>("ballBonus", ballScore);
			_screenData.AddData<bool>("newRecord", newRecord);
			
			_screenData.AddData<int>("levelsCount", allLevels);
			_screenData.AddData<int>("starsCount", allStars);
			ShowScreen<LevelResultScreen>(_screenData);
		}
		else
		{
			mLevelManager.UnloadCurLevel();
			ShowScreen<FinalResultScreen>(_screenData);
		}
	}
	
	/// <summary>
	/// _saveScore is the new-record flag; scores are reported only then. The per-episode ids in
	/// mLinks sit at 101 and 111 plus the episode.
	/// </summary>
	private void CheckAchievements(TimeSpan _time, int _score, int _ravels, bool _saveScore)
	{
		if (_time.TotalMinutes > 5.0)
			mAchievementManager.AchievementDone("ACHIEVEMENT_ID_SLOW_LEVEL");
		if (_time.TotalSeconds < 5.0)
			mAchievementManager.AchievementDone("ACHIEVEMENT_ID_FAST_LEVEL");
		if (GetStarsCount(_score) == 0)
			mAchievementManager.AchievementDone("ACHIEVEMENT_ID_NO_STARS");
		
		IList<ProfileManager.LevelResult> levels = ProfileManager.Instance.GetCurProfile().GetDoneLevels(mCurEpisode);
		
		int levelCount = mLevels.Episodes[mCurEpisode].Levels.Count;
		int resultScore = 0;
		if((levels.Count == levelCount))
		{
			mAchievementManager.AchievementDone(AchievementManager.mLinks[mCurEpisode + 101]);
			int numStars3 = 0;
			foreach (ProfileManager.LevelResult level in levels)
			{
				resultScore += level.mScore;
				int stars = GetStarsCount(level.mScore);
				if(stars == 3)
					numStars3++;
			}
			if(numStars3 == levelCount)
				mAchievementManager.AchievementDone(AchievementManager.mLinks[mCurEpisode + 111]);
			}
			else if(_saveScore)
			{
				foreach (ProfileManager.LevelResult level in levels)
					resultScore += level.mScore;
			}
			
		if(_saveScore)
		{
			// Without GC, the flag saved in options leaves the report to a later sync.
			if (SocialManager.IsGCAvailable())
			{
				SocialManager.ReportHiScore(mCurEpisode, resultScore);
				SocialManager.ReportSummScore(ProfileManager.Instance.GetCurProfile().CurScores);
			}
			else
			{
				OptionsManager.Instance.mSyncLeaderboards = true;
				OptionsManager.Instance.SaveOptions();
			}
		}
	}
	
	private void FinalResultScreenDone(GameScreenData _screenData)
	{
		LoadStartScreen(_screenData, "main_menu");
	}
	
	private void LevelResultScreenDone(GameScreenData _screenData)
	{
		bool replayLevel = _screenData.TryGetData<bool>("replay");
		bool levelsScreen = _screenData.TryGetData<bool>("levels");
		
		if (replayLevel)
		{
			int levelIndex = mLevels.Episodes[mCurEpisode].Levels.IndexOf(mCurLevel);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", string.Format("{0}-{1}", (mCurEpisode+1), (levelIndex+1)));
			Statistic.SendEvent("replayLevel", parameters);
			mLevelManager.ReloadLevel(mCurLevel.SceneId);
			BeginLoading(_screenData, mCurLevel.SceneId);
			return;
		}
		
		mLevelManager.UnloadCurLevel();
		
		if (levelsScreen)
		{
			_screenData.AddData<Episode>("episode", mLevels.Episodes[mCurEpisode]);
			_screenData.AddData<int>("curEpisode", mCurEpisode);
			LoadStartScreen(_screenData, "select_level");
			return;
		}
		
		// Past the last level of an episode play moves to the next one; past the last episode it
		// stays on the last.
		mCurLevel = mCurLevel.NextLevel;
		if (mCurLevel == null)
		{
			mCurEpisode++;
			if (mCurEpisode >= mLevels.Episodes.Count)
			{
				mCurEpisode = mLevels.Episodes.Count - 1;
				_screenData.AddData<LevelsSet>("Episodes", mLevels);
				_screenData.AddData<int>("curEpisode", mCurEpisode);
				_screenData.AddData<int>("prevEpisode", mCurEpisode);
				
				LoadStartScreen(_screenData, "EpisodeScreen");
			}
			else
			{			
				int lastEpisode = mCurEpisode - 1;
				// Too few stars for the next episode keeps mCurEpisode on the finished one;
				// prevEpisode names the finished one either way.
				int needToOpenStar = mLevels.Episodes[mCurEpisode].NeedToOpen;
				int curStars = ProfileManager.Instance.GetCurProfile().GetCurStars(0, mLevels.Episodes.Count);
				if(needToOpenStar >  curStars)
					mCurEpisode--;
				
				_screenData.AddData<LevelsSet>("Episodes", mLevels);
				_screenData.AddData<int>("curEpisode", mCurEpisode);
				_screenData.AddData<int>("prevEpisode", lastEpisode);
				LoadStartScreen(_screenData, "EpisodeScreen");
			}
		}
		else
		{
			int levelIndex = mLevels.Episodes[mCurEpisode].Levels.IndexOf(mCurLevel);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", string.Format("{0}-{1}", (mCurEpisode+1), (levelIndex+1)));
			Statistic.SendEvent("startLevel", parameters);
			mLevelManager.LoadLevel(mCurLevel.SceneId);
			BeginLoading(_screenData, mCurLevel.SceneId);
		}
	}
	
	private void OptionsScreenDone(GameScreenData _screenData)
	{
		string selection = _screenData.TryGetData<string>("selection");
		
		if (selection == "Back")
		{
			ShowScreen<StartScreen>(_screenData);
		}
		else if (selection == "EULA")
		{
			ShowScreen<EULAScreen>(_screenData);
		}
	}
	
	private void StartScreenDone(GameScreenData _screenData)
	{
		string selection = _screenData.TryGetData<string>("selection");
		
		if (selection == null)
		{
			return;
		}
		
		switch (selection)
		{
		case "Play":
			{
				_screenData = new GameScreenData();
				IList<ProfileManager.LevelResult> levels = ProfileManager.Instance.GetCurProfile().GetDoneLevels(0);
				// No level done in episode 0 means a first play, which opens with the comics.
				if(levels.Count == 0)
				{
					ShowScreen<ComicsScreen>(_screenData);
					return;
				}
				
				mCurEpisode = ProfileManager.Instance.GetCurProfile().mLastEpisode;
				_screenData.AddData<LevelsSet>("Episodes", mLevels);
				_screenData.AddData<int>("curEpisode", mCurEpisode);
				
				ShowScreen<EpisodeScreen>(_screenData);
				
			} break;
		
		case "Options":
			{
				ShowScreen<OptionsScreen>(new GameScreenData());
			} break;
		
		case "Credits":
			{
				mAchievementManager.AchievementDone("ACHIEVEMENT_ID_CREDITS");
				ShowScreen<CreditsScreen>(new GameScreenData());
			} break;
		}
	}
}
