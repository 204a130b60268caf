// Stand-in for the deltaDNA analytics SDK: keeps the recorded events and prints one line for each on Upload, once started.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace DeltaDNA
{
	public class Singleton<T> where T : class, new()
	{
		static T mInstance;

		public static T Instance
		{
			get { return mInstance ??= new T(); }
		}
	}

	public static class Logger
	{
		public enum Level { WARNING }
	}

	public class DDNA : Singleton<DDNA>
	{
		public string ClientVersion { get; set; }
		public readonly List<GameEvent> Events = new List<GameEvent>();

		bool mStarted;
		int mUploaded;

		/// <summary>
		/// Empty here, so the level is ignored; the deltaDNA SDK sets how much it logs.
		/// </summary>
		public void SetLoggingLevel(Logger.Level _level)
		{
		}

		public void StartSDK(string _envKey, string _collectUrl, string _engageUrl)
		{
			mStarted = true;
		}

		public void NewSession()
		{
		}

		public void RecordEvent(GameEvent _event)
		{
			Events.Add(_event);
		}

		public void Upload()
		{
			if (!mStarted)
				return;

			for (; mUploaded < Events.Count; mUploaded++)
				Debug.Log("DDNA event " + Events[mUploaded].Name + " " + JsonSerializer.Serialize(Events[mUploaded].Params));
		}
	}

	public class GameEvent
	{
		public readonly string Name;
		public readonly Dictionary<string, object> Params = new Dictionary<string, object>();

		public GameEvent(string _name)
		{
			Name = _name;
		}

		public GameEvent AddParam(string _key, object _value)
		{
			Params[_key] = _value;
			return this;
		}
	}
}
