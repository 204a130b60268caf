// Stand-in for Unity's physics: colliders with world bounds, raycasts against those bounds, rigidbodies that keep velocity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		// world axis-aligned box around the local box, from the transform's position, rotation and lossy scale
		public Bounds bounds
		{
			get
			{
				Quaternion q = transform.rotation;
				Vector3 s = transform.lossyScale;
				Vector3 e = Vector3.Scale(LocalSize, s) * 0.5f;
				Vector3 ex = Abs(q * new Vector3(e.x, 0, 0)), ey = Abs(q * new Vector3(0, e.y, 0)), ez = Abs(q * new Vector3(0, 0, e.z));
				return new Bounds(transform.position + q * Vector3.Scale(LocalCenter, s), (ex + ey + ez) * 2);
			}
		}

		static Vector3 Abs(Vector3 _v) { return new Vector3(Math.Abs(_v.x), Math.Abs(_v.y), Math.Abs(_v.z)); }

		// a ray starting inside misses, as in Unity
		public bool Raycast(Ray _ray, out RaycastHit _hit, float _distance)
		{
			float d;
			_hit = new RaycastHit();
			if (!bounds.IntersectRay(_ray, out d) || d < 0 || d > _distance)
				return false;
			_hit.point = _ray.GetPoint(d);
			_hit.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
	}

	// upright (along y)
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public enum ForceMode
	{
		Force
	}

	// keeps velocities; nothing moves it
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;

		public void AddForce(Vector3 _force) { AddForce(_force, ForceMode.Force); }

		public void AddForce(Vector3 _force, ForceMode _mode) { velocity += _force / mass * Time.fixedDeltaTime; }
	}

	public static class Physics
	{
		// every enabled collider (of an active object) whose world bounds the ray meets, unsorted
		public static RaycastHit[] RaycastAll(Ray _ray, float _distance = Mathf.Infinity)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				RaycastHit hit;
				if (c.enabled && c.Raycast(_ray, out hit, _distance))
					hits.Add(hit);
			}
			return hits.ToArray();
		}
	}

	public struct LayerMask
	{
		static List<string> mNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// a new name gets the next free number from 8 up
		public static int NameToLayer(string _name)
		{
			int layer = mNames.IndexOf(_name);
			if (layer < 0)
			{
				layer = mNames.Count;
				mNames.Add(_name);
			}
			return layer;
		}

	}
}
