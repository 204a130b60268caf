// Stand-in for Unity's immediate GUI: what a Repaint draws is recorded in Engine.Drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static int depth;
		public static Color color = Color.white;

		static void Draw(string _kind, Rect _rect, string _text)
		{
			if (Event.current.type == EventType.Repaint)
				Engine.Record(_kind, _rect, _text);
		}

		public static void Label(Rect _rect, string _text, GUIStyle _style) { Draw("Label", _rect, _text); }
		public static void Box(Rect _rect, GUIContent _content) { Draw("Box", _rect, _content.text); }
		public static void DrawTexture(Rect _rect, Texture _texture) { Draw("Texture", _rect, _texture.name); }
		public static void DrawTextureWithTexCoords(Rect _rect, Texture _texture, Rect _texCoords) { Draw("Texture", _rect, _texture.name); }

		// returns _text with what the engine's input typed into it, if anything
		public static string TextField(Rect _rect, string _text, GUIStyle _style)
		{
			// Typed text goes to whichever field asks first, focused or not, unlike Unity, where
			// only the field with keyboard focus takes input.
			string typed = Engine.TakeTyped();
			if (typed != null)
				_text += typed;
			Draw("TextField", _rect, _text);
			return _text;
		}
	}

	/// <summary>
	/// Every overload ignores the source rect, borders, color and material and records a plain
	/// texture, unlike Unity, which draws with them.
	/// </summary>
	public static class Graphics
	{
		public static void DrawTexture(Rect _rect, Texture _texture, Material _material) { GUI.DrawTexture(_rect, _texture); }
		public static void DrawTexture(Rect _rect, Texture _texture, Rect _source, int _left, int _right, int _top, int _bottom, Material _material) { GUI.DrawTexture(_rect, _texture); }
		public static void DrawTexture(Rect _rect, Texture _texture, Rect _source, int _left, int _right, int _top, int _bottom, Color _color, Material _material) { GUI.DrawTexture(_rect, _texture); }
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIContent
	{
		public static GUIContent none = new GUIContent();

		public string text = "";
	}

	public class GUISkin : Object
	{
		Dictionary<string, GUIStyle> mStyles = new Dictionary<string, GUIStyle>();

		// any name gives a style of that name
		public GUIStyle GetStyle(string _name)
		{
			GUIStyle style;
			if (!mStyles.TryGetValue(_name, out style))
				mStyles[_name] = style = new GUIStyle();
			return style;
		}
	}

	public class Font : Object
	{
	}

	// a full-screen overlay in Unity; here it keeps its state
	public class GUITexture : Behaviour
	{
		public Color color = Color.gray;
		public Rect pixelInset;
	}
}
