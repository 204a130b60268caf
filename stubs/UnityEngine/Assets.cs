// Stand-in for Unity's asset types: Texture, Texture2D, TextAsset, Material.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int _width, int _height)
		{
			width = _width;
			height = _height;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		internal TextAsset(string _text)
		{
			text = _text;
		}
	}

	// keeps what is set on it; nothing is drawn
	public class Material : Object
	{
		public Color color = Color.white;
		public int renderQueue = 2000;
		Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> mScales = new Dictionary<string, Vector2>();

		internal Material()
		{
		}

		public Material(Material _source)
		{
			name = _source.name;
			color = _source.color;
			renderQueue = _source.renderQueue;
			mOffsets = new Dictionary<string, Vector2>(_source.mOffsets);
			mScales = new Dictionary<string, Vector2>(_source.mScales);
		}

		public void SetTextureOffset(string _name, Vector2 _offset) { mOffsets[_name] = _offset; }
		public void SetTextureScale(string _name, Vector2 _scale) { mScales[_name] = _scale; }

		public Vector2 GetTextureOffset(string _name)
		{
			Vector2 v;
			return mOffsets.TryGetValue(_name, out v) ? v : Vector2.zero;
		}

		public Vector2 GetTextureScale(string _name)
		{
			Vector2 v;
			return mScales.TryGetValue(_name, out v) ? v : new Vector2(1, 1);
		}
	}
}
