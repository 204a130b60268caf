// Stand-in for Unity's input: Input (touches, mouse position, keys), Touch, KeyCode, and the GUI's Event and EventType.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Menu = 319
	}

	/// <summary>
	/// Unity also has Canceled; this stub has no such phase.
	/// </summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }	// screen pixels, bottom-left origin
		public TouchPhase phase { get; internal set; }
	}

	// what Engine's pointer and keys gave this frame
	public static class Input
	{
		internal static List<KeyCode> mKeysUp = new List<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get; internal set; } = new Touch[0];

		public static bool GetKeyUp(KeyCode _key) { return mKeysUp.Contains(_key); }

		internal static void Clear()
		{
			touches = new Touch[0];
			mKeysUp.Clear();
		}
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseDrag = 3,
		Repaint = 7,
		Layout = 8,
		Used = 12,
		mouseDown = MouseDown,
		mouseUp = MouseUp,
		mouseDrag = MouseDrag,
		repaint = Repaint
	}

	public class Event
	{
		public static Event current = new Event { type = EventType.Layout };

		public EventType type;
		public Vector2 mousePosition;	// GUI coordinates, top-left origin
		public int button;

		public void Use() { type = EventType.Used; }
	}
}
