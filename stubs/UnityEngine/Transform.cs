// Stand-in for Unity's Transform: the hierarchy, and real position, rotation and scale math.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World
	}

	public class Transform : Component
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		Vector3 mPosition;
		Quaternion mRotation = Quaternion.identity;
		Vector3 mScale = Vector3.one;

		internal Transform()
		{
		}

		// keeps the world position and rotation, as Unity
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				bool was = gameObject.activeInHierarchy;
				Attach(value);
				position = p;
				// Only position and rotation are restored, so localScale is left unchanged;
				// Unity's parent setter also adjusts localScale to keep the world scale.
				rotation = r;
				if (was != gameObject.activeInHierarchy)
					Engine.Activate(gameObject, !was);
			}
		}

		// no world position kept, no activation: for building copies and templates
		internal void Attach(Transform _parent)
		{
			if ((object)mParent != null)
				mParent.mChildren.Remove(this);
			mParent = _parent;
			if ((object)_parent != null)
				_parent.mChildren.Add(this);
		}

		public Vector3 localPosition { get { return mPosition; } set { mPosition = value; } }
		public Quaternion localRotation { get { return mRotation; } set { mRotation = value; } }
		public Vector3 localScale { get { return mScale; } set { mScale = value; } }
		public Vector3 localEulerAngles { get { return mRotation.eulerAngles; } }

		public Vector3 position
		{
			get { return (object)mParent == null ? mPosition : mParent.ToWorld(mPosition); }
			set { mPosition = (object)mParent == null ? value : mParent.ToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return (object)mParent == null ? mRotation : mParent.rotation * mRotation; }
			set { mRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales up the chain component by component and ignores rotation; Unity's
		/// lossyScale also accounts for rotated parents with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return (object)mParent == null ? mScale : Vector3.Scale(mParent.lossyScale, mScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// a point of this transform's space in world space, and back
		Vector3 ToWorld(Vector3 _point)
		{
			Vector3 p = mPosition + mRotation * Vector3.Scale(mScale, _point);
			return (object)mParent == null ? p : mParent.ToWorld(p);
		}

		Vector3 ToLocal(Vector3 _point)
		{
			Vector3 p = Quaternion.Inverse(mRotation) * (((object)mParent == null ? _point : mParent.ToLocal(_point)) - mPosition);
			return new Vector3(p.x / mScale.x, p.y / mScale.y, p.z / mScale.z);
		}

		public void Rotate(Vector3 _axis, float _angle, Space _relativeTo)
		{
			rotation = Quaternion.AngleAxis(_angle, _axis) * rotation;
		}

		public void Translate(Vector3 _translation, Space _relativeTo)
		{
			position += _translation;
		}

		public int GetChildCount() { return mChildren.Count; }
		public Transform GetChild(int _index) { return mChildren[_index]; }
		public Transform FindChild(string _name) { return Find(_name); }

		// a descendant by path "A/B", inactive ones too
		public Transform Find(string _name)
		{
			Transform t = this;
			foreach (string part in _name.Split('/'))
			{
				t = t.mChildren.Find(_c => _c.name == part);
				if ((object)t == null)
					return null;
			}
			return t;
		}
	}
}
