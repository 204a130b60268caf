// Stand-in for Unity's prefab assets: reads the plain XML form of a prefab into an inactive template.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	/// <summary>
	/// While Engine.mLoadingAsset is set, Build makes a GameObject per GameObject element and a
	/// component per other element of a known type. Attributes are set only once the whole tree
	/// exists, so a Component field can name any path under the root. Other Object fields go
	/// through Resources.Load, and any remaining type is read as a Rect.
	/// </summary>
	internal static class Prefab
	{
		// <GameObject name> holding GameObjects and components; a component's attributes set its fields
		internal static GameObject Load(string _file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(_file);
			List<KeyValuePair<Component, XmlElement>> components = new List<KeyValuePair<Component, XmlElement>>();
			GameObject root;
			Engine.mLoadingAsset = true;
			try
			{
				root = Build(doc.DocumentElement, null, components);
			}
			finally
			{
				Engine.mLoadingAsset = false;
			}
			foreach (KeyValuePair<Component, XmlElement> pair in components)
			{
				foreach (XmlAttribute a in pair.Value.Attributes)
					Set(pair.Key, a.Name, a.Value, root);
			}
			return root;
		}

		static GameObject Build(XmlElement _element, Transform _parent, List<KeyValuePair<Component, XmlElement>> _components)
		{
			GameObject go = new GameObject(_element.GetAttribute("name"));
			go.transform.Attach(_parent);
			foreach (XmlNode node in _element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
					continue;
				if (child.Name == "GameObject")
				{
					Build(child, go.transform, _components);
					continue;
				}
				Assembly assembly = typeof(Object).Assembly;
				Type type = assembly.GetType(child.Name) ?? assembly.GetType("UnityEngine." + child.Name);
				if (type == null)
					Debug.LogError("Prefab " + _element.GetAttribute("name") + ": no component type " + child.Name);
				else
					_components.Add(new KeyValuePair<Component, XmlElement>(go.AddComponent(type), child));
			}
			return go;
		}

		static void Set(Component _component, string _name, string _value, GameObject _root)
		{
			Animation animation = _component as Animation;
			if ((object)animation != null && _name == "clips")
			{
				foreach (string clip in _value.Split(';'))
				{
					string[] parts = clip.Split(':');
					animation.AddClip(new AnimationClip(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture)), parts[0]);
				}
				return;
			}
			FieldInfo field = _component.GetType().GetField(_name);
			if (field == null)
				Debug.LogError("Prefab " + _root.name + ": " + _component.GetType().Name + " has no field " + _name);
			else
				field.SetValue(_component, Parse(_value, field.FieldType, _root));
		}

		static object Parse(string _value, Type _type, GameObject _root)
		{
			if (_type == typeof(string))
				return _value;
			if (_type.IsPrimitive)
				return Convert.ChangeType(_value, _type, CultureInfo.InvariantCulture);
			if (typeof(Component).IsAssignableFrom(_type))
			{
				// a path inside the prefab
				Transform found = _root.transform.Find(_value);
				if ((object)found == null)
					Debug.LogError("Prefab " + _root.name + ": no object " + _value);
				return (object)found == null ? null : found.gameObject.GetComponent(_type);
			}
			if (typeof(Object).IsAssignableFrom(_type))
			{
				Object asset = Resources.Load(_value);
				return _type.IsInstanceOfType(asset) ? asset : null;
			}
			// a Rect: x,y,width,height
			float[] n = Array.ConvertAll(_value.Split(','), _s => float.Parse(_s, CultureInfo.InvariantCulture));
			return new Rect(n[0], n[1], n[2], n[3]);
		}
	}
}
