// Stand-in for Unity's Object: a name, "destroyed equals null", Instantiate, Destroy and the search for live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string mName;
		internal bool mDestroyed;

		// a component's name is its object's name
		public string name
		{
			get
			{
				Component c = this as Component;
				return (object)c != null ? c.gameObject.mName : mName;
			}
			set
			{
				Component c = this as Component;
				if ((object)c != null)
					c.gameObject.mName = value;
				else
					mName = value;
			}
		}

		internal static bool IsNull(Object _o) { return (object)_o == null || _o.mDestroyed; }

		public static bool operator ==(Object _a, Object _b)
		{
			bool aNull = IsNull(_a), bNull = IsNull(_b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(_a, _b);
		}

		public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
		public static implicit operator bool(Object _o) { return !IsNull(_o); }

		// called on each copy Instantiate makes, once its references point into the copy
		internal virtual void AfterClone()
		{
		}

		internal Object CloneRaw() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object _original) { return Clone(_original, null); }

		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
		{
			return Clone(_original, _t => { _t.position = _position; _t.rotation = _rotation; });
		}

		// a component is copied with its whole object; references inside the copied hierarchy point at the copy
		static Object Clone(Object _original, Action<Transform> _place)
		{
			if (IsNull(_original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component component = _original as Component;
			// Only a GameObject or a component can be copied here: any other object, such as a
			// Material, leaves source null and fails in CopyObject with a NullReferenceException,
			// unlike Unity, which copies such objects.
			GameObject source = (object)component != null ? component.gameObject : _original as GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyObject(source, map);
			root.name = source.name + "(Clone)";
			if (_place != null)
				_place(root.transform);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					Serializer.Fill((Component)pair.Key, (Component)pair.Value, map);
			}
			if (root.activeInHierarchy)
				Engine.Activate(root, true);
			return map[_original];
		}

		static GameObject CopyObject(GameObject _source, Dictionary<Object, Object> _map)
		{
			GameObject copy = new GameObject(_source.name);
			copy.mActiveSelf = _source.mActiveSelf;
			copy.layer = _source.layer;
			copy.tag = _source.tag;
			copy.transform.localPosition = _source.transform.localPosition;
			copy.transform.localRotation = _source.transform.localRotation;
			copy.transform.localScale = _source.transform.localScale;
			_map[_source] = copy;
			_map[_source.transform] = copy.transform;
			foreach (Component c in _source.mComponents)
			{
				if (!(c is Transform))
					_map[c] = copy.Attach(Serializer.Shell(c));
			}
			foreach (Transform child in _source.transform.mChildren)
				CopyObject(child.gameObject, _map).transform.Attach(copy.transform);
			return copy;
		}

		// at the frame's end, or _t seconds of game time later
		public static void Destroy(Object _obj, float _t = 0)
		{
			Engine.DestroyLater(_obj, _t);
		}

		public static void DontDestroyOnLoad(Object _target)
		{
			Component c = _target as Component;
			GameObject go = (object)c != null ? c.gameObject : _target as GameObject;
			if ((object)go != null)
				go.mKeep = true;
		}

		// objects and components of active objects, in creation order
		public static Object[] FindObjectsOfType(Type _type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.mObjects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (_type.IsInstanceOfType(go))
					found.Add(go);
				found.AddRange(go.mComponents.FindAll(_c => _type.IsInstanceOfType(_c)));
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type _type)
		{
			Object[] found = FindObjectsOfType(_type);
			return found.Length > 0 ? found[0] : null;
		}
	}
}
