/*
 * Keeps the best result of each level, grouped by episode, and writes it to PlayerPrefs as one
 * delimited string plus a few ints. ProfileManager is the last-constructed instance, holds the
 * current Profile and two one-way flags, and LoadAllProfiles must run before GetCurProfile returns
 * anything other than null. Each change that ends in SaveProfile writes every key and flushes
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

// The player's progress (the best result of each level done), kept in PlayerPrefs.
public class ProfileManager
{
	public class LevelResult
	{
		public int mLevel;			// index of the level in its episode
		public int mRavelsCount;
		public int mScore;
	}

	public class Profile
	{
		public int mLastEpisode;

		/// <summary>
		/// Keyed by episode index; each list holds at most one result per level, since AddLevelDone
		/// replaces an existing one.
		/// </summary>
		private Dictionary<int, List<LevelResult>> mDoneLevels = new Dictionary<int, List<LevelResult>>();

		public int CurScores
		{
			get
			{
				int scores = 0;
				foreach (List<LevelResult> levels in mDoneLevels.Values)
				{
					foreach (LevelResult level in levels)
						scores += level.mScore;
				}
				return scores;
			}
		}

		// Keeps the best result; true when the level is done for the first time or better
		public bool AddLevelDone(int _episode, int _level, int _ravelsCount, int _score, int _seconds)
		{
			// A stored score of 500 with a new 500 returns false and changes nothing; a new 600
			// replaces both the score and the ravel count, even if that run used more ravels.
			List<LevelResult> levels = DoneLevels(_episode);
			LevelResult result = levels.Find(_result => _result.mLevel == _level);
			if (result == null)
			{
				result = new LevelResult();
				result.mLevel = _level;
				levels.Add(result);
			}
			else if (result.mScore >= _score)
			{
				return false;
			}

			result.mRavelsCount = _ravelsCount;
			result.mScore = _score;
			return true;
		}

		public IList<LevelResult> GetDoneLevels(int _episode)
		{
			// This hands back the profile's own list, not a copy, and creates an empty entry for
			// an episode that has none.
			return DoneLevels(_episode);
		}

		public int GetDoneLevelsCount()
		{
			int count = 0;
			foreach (List<LevelResult> levels in mDoneLevels.Values)
				count += levels.Count;
			return count;
		}

		// Stars of the episodes _from to _to, both included
		public int GetCurStars(int _from, int _to)
		{
			int stars = 0;
			foreach (KeyValuePair<int, List<LevelResult>> episode in mDoneLevels)
			{
				if (episode.Key < _from || episode.Key > _to)
					continue;

				foreach (LevelResult level in episode.Value)
					stars += Core.GetStarsCount(level.mScore);
			}
			return stars;
		}

		public bool AllLevelsOpened(int _episodes, int _levels)
		{
			// Counts done levels, not opened ones: each of episodes 0 to _episodes-1 needs at
			// least _levels results. Zero episodes gives true.
			for (int i = 0; i < _episodes; i++)
			{
				if (DoneLevels(i).Count < _levels)
					return false;
			}
			return true;
		}

		private List<LevelResult> DoneLevels(int _episode)
		{
			List<LevelResult> levels;
			// Asking creates and stores an empty list, so even a read adds a key.
			if (!mDoneLevels.TryGetValue(_episode, out levels))
			{
				levels = new List<LevelResult>();
				mDoneLevels[_episode] = levels;
			}
			return levels;
		}

		// "episode:level:ravels:score;..."
		internal void Load()
		{
			mLastEpisode = PlayerPrefs.GetInt("profile_last_episode", 0);
			// An empty string splits into one empty item, which has one field and is skipped.
			// "0:2:3:750" loads as episode 0, level 2, 3 ravels and score 750. A field that is not
			// a number throws from int.Parse.
			foreach (string item in PlayerPrefs.GetString("profile_levels", string.Empty).Split(';'))
			{
				string[] values = item.Split(':');
				if (values.Length == 4)
					AddLevelDone(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]), 0);
			}
		}

		internal void Save()
		{
			List<string> items = new List<string>();
			foreach (KeyValuePair<int, List<LevelResult>> episode in mDoneLevels)
			{
				foreach (LevelResult level in episode.Value)
					items.Add(episode.Key + ":" + level.mLevel + ":" + level.mRavelsCount + ":" + level.mScore);
			}
			PlayerPrefs.SetInt("profile_last_episode", mLastEpisode);
			PlayerPrefs.SetString("profile_levels", string.Join(";", items.ToArray()));
		}
	}

	public static ProfileManager Instance { get; private set; }

	public bool GameWasDone { get; private set; }
	public bool PerfectWasDone { get; private set; }

	private Profile mCurProfile;

	public ProfileManager()
	{
		// Each new ProfileManager replaces Instance.
		Instance = this;
	}

	public void LoadAllProfiles()
	{
		mCurProfile = new Profile();
		mCurProfile.Load();
		GameWasDone = PlayerPrefs.GetInt("profile_game_done", 0) != 0;
		PerfectWasDone = PlayerPrefs.GetInt("profile_perfect_done", 0) != 0;
	}

	public void SaveProfile()
	{
		mCurProfile.Save();
		PlayerPrefs.SetInt("profile_game_done", GameWasDone ? 1 : 0);
		PlayerPrefs.SetInt("profile_perfect_done", PerfectWasDone ? 1 : 0);
		// The flush writes the keys set above to storage.
		PlayerPrefs.Save();
	}

	public Profile GetCurProfile()
	{
		return mCurProfile;
	}

	public void GameDone()
	{
		GameWasDone = true;
		SaveProfile();
	}

	public void PerfectDone()
	{
		PerfectWasDone = true;
		SaveProfile();
	}

	// All progress and achievements gone
	public void ResetProfiles()
	{
		mCurProfile = new Profile();
		GameWasDone = false;
		PerfectWasDone = false;
		// Achievements are cleared as well, before the empty profile is saved over the old one.
		AchievementManager.Instance.Clear();
		SaveProfile();
	}
}
