// Stand-in for Unity's prefab assets: reads the plain XML form of a prefab into an inactive template.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	internal static class Prefab
	{
		// <GameObject name active layer tag position localScale> holding GameObjects and components; a component's attributes set its fields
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
			foreach (XmlAttribute a in _element.Attributes)
			{
				int layer;
				switch (a.Name)
				{
					case "active": go.mActiveSelf = bool.Parse(a.Value); break;
					case "layer": go.layer = int.TryParse(a.Value, out layer) ? layer : LayerMask.NameToLayer(a.Value); break;
					case "tag": go.tag = a.Value; break;
					case "position": go.transform.localPosition = (Vector3)Parse(a.Value, typeof(Vector3), null); break;
					case "localScale": go.transform.localScale = (Vector3)Parse(a.Value, typeof(Vector3), null); break;
				}
			}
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
			Type type = _component.GetType();
			FieldInfo field = type.GetField(_name);
			PropertyInfo property = field == null ? type.GetProperty(_name) : null;
			if (field == null && (property == null || !property.CanWrite))
				Debug.LogError("Prefab " + _root.name + ": " + type.Name + " has no field " + _name);
			else if (field != null)
				field.SetValue(_component, Parse(_value, field.FieldType, _root));
			else
				property.SetValue(_component, Parse(_value, property.PropertyType, _root));
		}

		static object Parse(string _value, Type _type, GameObject _root)
		{
			if (_type.IsArray || _type.IsGenericType)
			{
				Type item = _type.IsArray ? _type.GetElementType() : _type.GetGenericArguments()[0];
				string[] items = _value.Length == 0 ? new string[0] : _value.Split(';');
				IList list = _type.IsArray ? Array.CreateInstance(item, items.Length) : (IList)Activator.CreateInstance(_type);
				for (int i = 0; i < items.Length; i++)
				{
					if (_type.IsArray)
						list[i] = Parse(items[i], item, _root);
					else
						list.Add(Parse(items[i], item, _root));
				}
				return list;
			}
			if (_type == typeof(string))
				return _value;
			if (_type.IsEnum)
				return Enum.Parse(_type, _value);
			if (_type.IsPrimitive)
				return Convert.ChangeType(_value, _type, CultureInfo.InvariantCulture);
			if (_type == typeof(GameObject) || typeof(Component).IsAssignableFrom(_type))
			{
				// a path inside the prefab, "." the root
				Transform found = _value == "." ? _root.transform : _root.transform.Find(_value);
				if ((object)found == null)
					Debug.LogError("Prefab " + _root.name + ": no object " + _value);
				return (object)found == null ? null : _type == typeof(GameObject) ? found.gameObject : (object)found.gameObject.GetComponent(_type);
			}
			if (typeof(Object).IsAssignableFrom(_type))
			{
				Object asset = Resources.Load(_value);
				return _type.IsInstanceOfType(asset) ? asset : null;
			}
			float[] n = Array.ConvertAll(_value.Split(','), _s => float.Parse(_s, CultureInfo.InvariantCulture));
			if (_type == typeof(Rect))
				return new Rect(n[0], n[1], n[2], n[3]);
			if (_type == typeof(Vector2))
				return new Vector2(n[0], n[1]);
			if (_type == typeof(Color))
				return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
			return new Vector3(n[0], n[1], n[2]);
		}
	}
}
