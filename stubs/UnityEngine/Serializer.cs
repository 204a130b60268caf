// Stand-in for Unity's serializer: the fields it keeps, what it gives a new script, and the copies Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static object New(Type _type)
		{
			return Activator.CreateInstance(_type, true);
		}

		// public or [SerializeField] fields of a kind Unity stores, declared below the engine's own classes
		static IEnumerable<FieldInfo> Fields(Type _type)
		{
			for (Type t = _type; t != typeof(object) && !(t.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Stored(f.FieldType))
						yield return f;
				}
			}
		}

		static bool Stored(Type _type)
		{
			if (_type.IsArray)
				return _type.GetArrayRank() == 1 && Stored(_type.GetElementType());
			if (_type.IsGenericType)
				return _type.GetGenericTypeDefinition() == typeof(List<>) && Stored(_type.GetGenericArguments()[0]);
			// Any struct counts as stored here, with or without [Serializable], and so does a list
			// or array of lists or arrays; Unity stores neither.
			return _type.IsValueType || _type == typeof(string) || typeof(Object).IsAssignableFrom(_type)
				|| (_type.IsDefined(typeof(SerializableAttribute), false) && !_type.IsAbstract && _type != typeof(object) && !typeof(Delegate).IsAssignableFrom(_type));
		}

		// a new script's null arrays, lists, strings and [Serializable] objects made empty
		internal static void FillDefaults(object _obj)
		{
			foreach (FieldInfo f in Fields(_obj.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(_obj) == null && !typeof(Object).IsAssignableFrom(t))
					f.SetValue(_obj, t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t));
			}
		}

		// the copy of a component, not yet filled: the engine's own types whole, scripts new
		internal static Component Shell(Component _source)
		{
			Type t = _source.GetType();
			Component copy = (Component)(t.Namespace == "UnityEngine" ? _source.CloneRaw() : New(t));
			Behaviour b = copy as Behaviour;
			if ((object)b != null)
			{
				b.mEnabled = ((Behaviour)_source).mEnabled;
				b.mAwoken = b.mStarted = false;
			}
			return copy;
		}

		// the engine's own types get their references pointed into the copy, scripts a deep copy of their stored fields
		internal static void Fill(Component _source, Component _copy, Dictionary<Object, Object> _map)
		{
			Type type = _copy.GetType();
			if (type.Namespace == "UnityEngine")
			{
				for (Type t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Declared))
					{
						Object o = f.GetValue(_copy) as Object, mapped;
						if ((object)o != null && _map.TryGetValue(o, out mapped))
							f.SetValue(_copy, mapped);
					}
				}
			}
			else
			{
				foreach (FieldInfo f in Fields(type))
					f.SetValue(_copy, Copy(f.GetValue(_source), f.FieldType, _map));
			}
			_copy.AfterClone();
		}

		static object Copy(object _value, Type _type, Dictionary<Object, Object> _map)
		{
			Object o = _value as Object, mapped;
			if ((object)o != null)
				return _map.TryGetValue(o, out mapped) ? mapped : o;
			if (_value == null || _type.IsValueType || _type == typeof(string))
				return _value;
			if (_type.IsArray)
			{
				Array source = (Array)_value, copy = Array.CreateInstance(_type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(Copy(source.GetValue(i), _type.GetElementType(), _map), i);
				return copy;
			}
			if (_type.IsGenericType)
			{
				IList list = (IList)New(_type);
				foreach (object item in (IList)_value)
					list.Add(Copy(item, _type.GetGenericArguments()[0], _map));
				return list;
			}
			object result = New(_type);
			foreach (FieldInfo f in Fields(_type))
				f.SetValue(result, Copy(f.GetValue(_value), f.FieldType, _map));
			return result;
		}
	}
}
