// Stand-in for Unity's GameObject: activity, layer and tag, its components, the search by name and BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mAsset;	// part of a prefab template: never active, in no scene
		internal bool mKeep;	// DontDestroyOnLoad
		Transform mTransform;

		/// <summary>
		/// Any number is kept here, unlike Unity, which rejects a layer outside 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is taken here, unlike Unity, which throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string _name)
		{
			name = _name;
			mAsset = Engine.mLoadingAsset;
			mTransform = (Transform)Attach(new Transform());
			if (!mAsset)
				Engine.mObjects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = mTransform.mParent;
				return mActiveSelf && !mAsset && !mDestroyed && ((object)parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		// Unity 4: reads as activeInHierarchy, sets as SetActive
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool _value)
		{
			if (mActiveSelf == _value)
				return;
			bool was = activeInHierarchy;
			mActiveSelf = _value;
			if (was != activeInHierarchy)
				Engine.Activate(this, _value);
		}

		public void SetActiveRecursively(bool _state)
		{
			SetActive(_state);
			foreach (Transform child in mTransform.mChildren.ToArray())
				child.gameObject.SetActiveRecursively(_state);
		}

		internal Component Attach(Component _component)
		{
			_component.mGameObject = this;
			mComponents.Add(_component);
			Behaviour b = _component as Behaviour;
			if ((object)b != null && !mAsset)
				Engine.mBehaviours.Add(b);
			return _component;
		}

		// woken at once on an active object, else at its first activation
		public Component AddComponent(Type _type)
		{
			Component c = Attach((Component)Serializer.New(_type));
			Serializer.FillDefaults(c);
			if (activeInHierarchy)
				Engine.Wake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type _type) { return mComponents.Find(_c => _type.IsInstanceOfType(_c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return mComponents.FindAll(_c => _c is T).ConvertAll(_c => (T)_c).ToArray(); }

		// depth first, this object included, inactive objects skipped
		void Collect(Type _type, List<Component> _found, bool _first)
		{
			if (!activeInHierarchy)
				return;
			_found.AddRange(mComponents.FindAll(_c => _type.IsInstanceOfType(_c)));
			foreach (Transform child in mTransform.mChildren)
			{
				if (_first && _found.Count > 0)
					return;
				child.gameObject.Collect(_type, _found, _first);
			}
		}

		public Component GetComponentInChildren(Type _type)
		{
			List<Component> found = new List<Component>();
			Collect(_type, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), found, false);
			return found.ConvertAll(_c => (T)_c).ToArray();
		}

		public void BroadcastMessage(string _methodName, SendMessageOptions _options) { BroadcastMessage(_methodName, null, _options); }

		public void BroadcastMessage(string _methodName, object _parameter, SendMessageOptions _options)
		{
			Engine.SendTo(this, _methodName, _parameter, true);
		}

		// an active object by name, or by path "Root/Child"
		public static GameObject Find(string _name)
		{
			string[] path = _name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.mObjects)
			{
				if (!go.activeInHierarchy || go.name != path[0] || (path.Length > 1 && (object)go.mTransform.mParent != null))
					continue;
				Transform found = path.Length > 1 ? go.mTransform.Find(path[1]) : go.mTransform;
				if ((object)found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			return null;
		}
	}
}
