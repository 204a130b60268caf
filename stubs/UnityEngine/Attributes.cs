// Stand-in for Unity's script attributes: they only mark classes and fields.
using System;

namespace UnityEngine
{
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string _menuName)
		{
		}
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type _type)
		{
		}
	}

	// a private field Unity's serializer keeps (and Instantiate copies)
	public class SerializeField : Attribute
	{
	}
}
