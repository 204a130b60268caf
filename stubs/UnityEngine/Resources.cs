// Stand-in for Unity's Resources: the files under Resources/ beside the program, by path without extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> mLoaded = new Dictionary<string, Object>();

		// .prefab: a GameObject template; .xml/.txt: TextAsset; .png: Texture2D named by its path; .wav: AudioClip; .guiskin: GUISkin
		public static Object Load(string _path)
		{
			Object asset;
			if (!mLoaded.TryGetValue(_path, out asset))
				mLoaded[_path] = asset = Read(_path);
			return asset;
		}

		static Object Read(string _path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", _path);
			string name = Path.GetFileName(_path);
			if (File.Exists(file + ".prefab"))
				return Prefab.Load(file + ".prefab");
			if (File.Exists(file + ".xml"))
				return new TextAsset(File.ReadAllText(file + ".xml")) { name = name };
			if (File.Exists(file + ".txt"))
				return new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
			if (File.Exists(file + ".png"))
			{
				byte[] png = File.ReadAllBytes(file + ".png");
				return new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = _path };
			}
			if (File.Exists(file + ".wav"))
				return new AudioClip(name, WavLength(File.ReadAllBytes(file + ".wav")));
			if (File.Exists(file + ".guiskin"))
				return new GUISkin { name = name };
			return null;
		}

		static int BigEndian(byte[] _b, int _at) { return _b[_at] << 24 | _b[_at + 1] << 16 | _b[_at + 2] << 8 | _b[_at + 3]; }

		// seconds: the data chunk's size over the fmt chunk's bytes a second
		static float WavLength(byte[] _wav)
		{
			int bytesPerSecond = 0;
			for (int at = 12; at + 8 <= _wav.Length; at += 8 + (BitConverter.ToInt32(_wav, at + 4) + 1 & ~1))
			{
				string id = Encoding.ASCII.GetString(_wav, at, 4);
				if (id == "fmt ")
					bytesPerSecond = BitConverter.ToInt32(_wav, at + 16);
				else if (id == "data")
					return BitConverter.ToInt32(_wav, at + 4) / (float)bytesPerSecond;
			}
			return 0;
		}

		public static void UnloadAsset(Object _assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void Clear() { mLoaded.Clear(); }
	}
}
