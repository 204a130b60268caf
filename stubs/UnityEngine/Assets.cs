// Stand-in for Unity's asset types: Texture, Texture2D, TextAsset, Material.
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

	// keeps its color and render queue; nothing is drawn
	public class Material : Object
	{
		public Color color = Color.white;
		public int renderQueue = 2000;

		internal Material()
		{
		}

		public Material(Material _source)
		{
			name = _source.name;
			color = _source.color;
			renderQueue = _source.renderQueue;
		}

		// texture offsets and scales move nothing here
		public void SetTextureOffset(string _name, Vector2 _offset)
		{
		}

		public void SetTextureScale(string _name, Vector2 _scale)
		{
		}
	}
}
