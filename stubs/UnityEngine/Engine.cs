// Stand-in only, not in Unity: the host's and the tests' handle on the frame loop, and the engine's object lifecycle and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Drawn
	{
		public string Kind;	// "Label", "Texture", "Box", "TextField"
		public Rect Rect;
		public string Text;	// the label's text, or the texture's name
	}

	public static class Engine
	{
		public static List<Drawn> Drawn = new List<Drawn>();	// what the last Repaint drew, in draw order
		public static bool QuitRequested;
		public static string OpenedUrl;

		internal static List<GameObject> mObjects = new List<GameObject>();		// in the scene, in creation order
		internal static List<Behaviour> mBehaviours = new List<Behaviour>();	// theirs, in creation order
		internal static bool mLoadingAsset;	// objects made now belong to a prefab template

		static List<KeyValuePair<Object, float>> mDestroyed = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> mScenes = new Dictionary<string, Action>();
		static List<string> mSceneOrder = new List<string>();
		static string mPendingScene;
		static AsyncOperation mPendingOperation;
		static int mPendingFrames;
		static List<Event> mEvents = new List<Event>();
		static List<KeyCode> mKeys = new List<KeyCode>();
		static string mTyped;
		static bool mPointerDown;
		static Vector2 mPointer;
		static Dictionary<(Type, string), MethodInfo> mMethods = new Dictionary<(Type, string), MethodInfo>();

		// for tests: everything destroyed at once and forgotten, the clock and input cleared
		public static void Reset()
		{
			foreach (GameObject go in mObjects.ToArray())
			{
				if ((object)go.transform.mParent == null)
					DestroyNow(go);
			}
			mObjects.Clear();
			mBehaviours.Clear();
			mDestroyed.Clear();
			mScenes.Clear();
			mSceneOrder.Clear();
			mPendingScene = null;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			mEvents.Clear();
			mKeys.Clear();
			Input.Clear();
			Input.mousePosition = Vector3.zero;
			mTyped = null;
			mPointerDown = false;
			mPointer = Vector2.zero;
			Drawn.Clear();
			Application.loadedLevelName = "";
			PlayerPrefs.Drop();
			Resources.Clear();
			QuitRequested = false;
			OpenedUrl = null;
			Screen.SetResolution(1024, 768, true);
			GUI.depth = 0;
		}

		public static void RegisterScene(string _name, Action _builder)
		{
			mScenes[_name] = _builder;
			if (!mSceneOrder.Contains(_name))
				mSceneOrder.Add(_name);
		}

		// pointer in GUI coordinates (top-left origin), delivered in the next Frame
		public static void PointerDown(float _x, float _y) { Queue(EventType.MouseDown, _x, _y); }
		public static void PointerMove(float _x, float _y) { Queue(EventType.MouseDrag, _x, _y); }
		public static void PointerUp(float _x, float _y) { Queue(EventType.MouseUp, _x, _y); }

		static void Queue(EventType _type, float _x, float _y) { mEvents.Add(new Event { type = _type, mousePosition = new Vector2(_x, _y) }); }

		public static void KeyUp(KeyCode _key) { mKeys.Add(_key); }
		public static void Type(string _text) { mTyped = _text; }

		internal static string TakeTyped()
		{
			string typed = mTyped;
			mTyped = null;
			return typed;
		}

		internal static void Record(string _kind, Rect _rect, string _text) { Drawn.Add(new Drawn { Kind = _kind, Rect = _rect, Text = _text }); }

		// OnTriggerEnter on both, each given the other's collider
		public static void Trigger(GameObject _a, GameObject _b)
		{
			Collider a = _a.GetComponent<Collider>(), b = _b.GetComponent<Collider>();
			SendTo(_a, "OnTriggerEnter", b, false);
			SendTo(_b, "OnTriggerEnter", a, false);
		}

		// OnApplicationPause on every enabled behaviour of an active object
		public static void Pause(bool _paused)
		{
			foreach (Behaviour b in mBehaviours.ToArray())
			{
				if (Live(b))
					Send(b, "OnApplicationPause", _paused);
			}
		}

		static Vector3 ToScreen(Vector2 _gui) { return new Vector3(_gui.x, Screen.height - _gui.y, 0); }

		static TouchPhase Phase(EventType _type)
		{
			return _type == EventType.MouseDown ? TouchPhase.Began : _type == EventType.MouseDrag ? TouchPhase.Moved : TouchPhase.Ended;
		}

		public static void Frame(float _step)
		{
			Time.deltaTime = _step * Time.timeScale;
			List<Event> events = new List<Event>(mEvents);
			mEvents.Clear();
			Input.mKeysUp.AddRange(mKeys);
			mKeys.Clear();
			List<Touch> touches = new List<Touch>();
			foreach (Event e in events)
			{
				mPointerDown = e.type != EventType.MouseUp;
				mPointer = e.mousePosition;
				touches.Add(new Touch { position = ToScreen(mPointer), phase = Phase(e.type) });
			}
			if (events.Count == 0 && mPointerDown)
				touches.Add(new Touch { position = ToScreen(mPointer), phase = TouchPhase.Stationary });
			Input.touches = touches.ToArray();
			Input.mousePosition = ToScreen(mPointer);

			for (int i = 0; i < mBehaviours.Count; i++)
			{
				Behaviour b = mBehaviours[i];
				if (!b.mStarted && Live(b))
				{
					b.mStarted = true;
					Send(b, "Start", null);
				}
			}
			Flush();
			Broadcast("FixedUpdate");
			Broadcast("Update");
			Broadcast("LateUpdate");

			// input events: the lowest GUI.depth of the last repaint first
			foreach (Event e in events)
			{
				Event.current = e;
				Input.mousePosition = ToScreen(e.mousePosition);
				foreach (Behaviour b in GuiOrder().OrderBy(_b => _b.mGuiDepth))
				{
					if (Live(b))
						Send(b, "OnGUI", null);
				}
			}
			Flush();

			// repaint: the highest depth first, so the lowest is drawn on top
			Drawn.Clear();
			Event.current = new Event { type = EventType.Repaint, mousePosition = mPointer };
			Input.mousePosition = ToScreen(mPointer);
			foreach (Behaviour b in GuiOrder().OrderByDescending(_b => _b.mGuiDepth))
			{
				if (Live(b))
				{
					GUI.depth = 0;
					Send(b, "OnGUI", null);
					b.mGuiDepth = GUI.depth;
				}
			}
			Flush();
			LoadPendingScene();
			Time.time += Time.deltaTime;
			Input.Clear();
		}

		static List<Behaviour> GuiOrder() { return mBehaviours.FindAll(_b => _b.mStarted && Find(_b.GetType(), "OnGUI") != null); }

		static bool Live(Behaviour _b) { return !_b.mDestroyed && _b.mEnabled && _b.gameObject.activeInHierarchy; }

		static void Broadcast(string _message)
		{
			for (int i = 0; i < mBehaviours.Count; i++)
			{
				Behaviour b = mBehaviours[i];
				if (b.mStarted && Live(b))
					Send(b, _message, null);
			}
			Flush();
		}

		// the most derived declaration of that name, private too; null when there is none
		static MethodInfo Find(Type _type, string _name)
		{
			MethodInfo m;
			if (!mMethods.TryGetValue((_type, _name), out m))
			{
				for (Type t = _type; m == null && t != typeof(Behaviour); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(_m => _m.Name == _name && !_m.IsGenericMethod && _m.GetParameters().Length <= 1)
						.OrderBy(_m => _m.GetParameters().Length).FirstOrDefault();
				}
				mMethods[(_type, _name)] = m;
			}
			return m;
		}

		// calls the message if the behaviour has it; an exception is printed, as Unity logs it, and the others go on
		internal static void Send(Behaviour _b, string _name, object _arg)
		{
			MethodInfo m = Find(_b.GetType(), _name);
			if (m == null)
				return;
			try
			{
				m.Invoke(_b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { _arg }, null);
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in " + _b.GetType().Name + "." + _name + ": " + e);
			}
		}

		// to every behaviour of an active object, enabled or not, and of its active children if asked
		internal static void SendTo(GameObject _go, string _name, object _arg, bool _children)
		{
			if (!_go.activeInHierarchy)
				return;
			foreach (Component c in _go.mComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if ((object)b != null)
					Send(b, _name, _arg);
			}
			if (_children)
			{
				foreach (Transform child in _go.transform.mChildren.ToArray())
					SendTo(child.gameObject, _name, _arg, true);
			}
		}

		// Awake once, then OnEnable, when its object is active
		internal static void Wake(Component _c)
		{
			Behaviour b = _c as Behaviour;
			if ((object)b == null || b.mDestroyed || !b.gameObject.activeInHierarchy)
				return;
			if (!b.mAwoken)
			{
				b.mAwoken = true;
				Send(b, "Awake", null);
			}
			if (b.mEnabled && b.gameObject.activeInHierarchy)
				Send(b, "OnEnable", null);
		}

		// _go became active (or inactive) in the hierarchy, and so did its children that are active themselves
		internal static void Activate(GameObject _go, bool _on)
		{
			foreach (Component c in _go.mComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (_on)
					Wake(c);
				else if ((object)b != null && b.mEnabled && b.mAwoken)
					Send(b, "OnDisable", null);
			}
			foreach (Transform child in _go.transform.mChildren.ToArray())
			{
				if (child.gameObject.mActiveSelf)
					Activate(child.gameObject, _on);
			}
		}

		internal static void DestroyLater(Object _o, float _delay)
		{
			if (!Object.IsNull(_o))
				mDestroyed.Add(new KeyValuePair<Object, float>(_o, Time.time + _delay));
		}

		static void Flush()
		{
			List<KeyValuePair<Object, float>> due = mDestroyed.FindAll(_p => _p.Value <= Time.time);
			mDestroyed.RemoveAll(_p => _p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> pair in due)
				DestroyNow(pair.Key);
		}

		static void DestroyNow(Object _o)
		{
			GameObject go = _o as GameObject;
			Component c = _o as Component;
			if (Object.IsNull(_o) || c is Transform)
				return;
			if ((object)go != null)
				DestroyObject(go);
			else if ((object)c != null)
				DestroyComponent(c, c.gameObject.activeInHierarchy);
			else
				_o.mDestroyed = true;
		}

		static void DestroyObject(GameObject _go)
		{
			bool active = _go.activeInHierarchy;
			foreach (Transform child in _go.transform.mChildren.ToArray())
				DestroyObject(child.gameObject);
			foreach (Component c in _go.mComponents.ToArray())
				DestroyComponent(c, active);
			_go.transform.Attach(null);
			_go.mDestroyed = true;
			mObjects.Remove(_go);
		}

		static void DestroyComponent(Component _c, bool _active)
		{
			Behaviour b = _c as Behaviour;
			if ((object)b != null)
			{
				if (_active && b.mEnabled && b.mAwoken)
					Send(b, "OnDisable", null);
				if (b.mAwoken)
					Send(b, "OnDestroy", null);
				mBehaviours.Remove(b);
			}
			if (!(_c is Transform))
				_c.gameObject.mComponents.Remove(_c);
			_c.mDestroyed = true;
		}

		internal static void LoadLevel(string _name, AsyncOperation _operation)
		{
			mPendingScene = _name;
			mPendingOperation = _operation;
			mPendingFrames = 0;
		}

		// a frame after the request: what is not DontDestroyOnLoad goes, the builder runs, OnLevelWasLoaded(index) goes to all
		static void LoadPendingScene()
		{
			if (mPendingScene == null || mPendingFrames++ < 1)
				return;
			string name = mPendingScene;
			mPendingScene = null;
			Action builder;
			if (!mScenes.TryGetValue(name, out builder))
				return;
			foreach (GameObject go in mObjects.ToArray())
			{
				if (!go.mDestroyed && (object)go.transform.mParent == null && !go.mKeep)
					DestroyObject(go);
			}
			builder();
			mPendingOperation.mDone = true;
			Application.loadedLevelName = name;
			foreach (Behaviour b in mBehaviours.ToArray())
			{
				if (!b.mDestroyed && b.gameObject.activeInHierarchy)
					Send(b, "OnLevelWasLoaded", mSceneOrder.IndexOf(name));
			}
		}
	}
}
