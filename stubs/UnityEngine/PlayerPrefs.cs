// Stand-in for Unity's PlayerPrefs: kept in the file FilePath, read at first use, written by Save().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static string FilePath = "PlayerPrefs.txt";

		static Dictionary<string, object> mValues;

		// one line a key: its kind ("i", "f" or "s"), the key and the value, escaped
		static Dictionary<string, object> Values
		{
			get
			{
				if (mValues == null)
				{
					mValues = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] parts = line.Split('\t');
							string value = Uri.UnescapeDataString(parts[2]);
							mValues[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
								: parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
						}
					}
				}
				return mValues;
			}
		}

		public static int GetInt(string _key, int _defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(_key, out value) && value is int ? (int)value : _defaultValue;
		}

		public static float GetFloat(string _key, float _defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(_key, out value) && value is float ? (float)value : _defaultValue;
		}

		public static string GetString(string _key, string _defaultValue = "")
		{
			object value;
			return Values.TryGetValue(_key, out value) && value is string ? (string)value : _defaultValue;
		}

		public static void SetInt(string _key, int _value) { Values[_key] = _value; }
		public static void SetFloat(string _key, float _value) { Values[_key] = _value; }
		public static void SetString(string _key, string _value) { Values[_key] = _value; }
		public static bool HasKey(string _key) { return Values.ContainsKey(_key); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				lines.Add(kind + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
			}
			File.WriteAllLines(FilePath, lines);
		}

		// forget what is in memory: read again from the file at next use
		internal static void Drop() { mValues = null; }
	}
}
