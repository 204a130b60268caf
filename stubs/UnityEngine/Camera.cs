// Stand-in for Unity's Camera (a perspective view from its transform) and GeometryUtility (frustum tests).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		// the enabled camera tagged MainCamera (of an active object)
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
				{
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Unity lets aspect be set and follows the camera's rect; this stub always gives the
		/// screen ratio.
		/// </summary>
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// half the view's height and width at distance 1
		float HalfHeight { get { return (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float HalfWidth { get { return HalfHeight * aspect; } }

		// screen pixels, bottom-left origin
		public Ray ScreenPointToRay(Vector3 _position)
		{
			return ViewportPointToRay(new Vector3(_position.x / Screen.width, _position.y / Screen.height, 0));
		}

		// viewport 0..1, bottom-left origin; the ray starts on the near plane
		public Ray ViewportPointToRay(Vector3 _position)
		{
			Vector3 dir = transform.rotation * new Vector3((_position.x * 2 - 1) * HalfWidth, (_position.y * 2 - 1) * HalfHeight, 1);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		// the frustum's planes, normals inward: left, right, bottom, top, near, far
		internal Plane[] FrustumPlanes()
		{
			Quaternion q = transform.rotation;
			Vector3 pos = transform.position, forward = q * Vector3.forward;
			return new Plane[] {
				new Plane(q * new Vector3(1, 0, HalfWidth), pos),
				new Plane(q * new Vector3(-1, 0, HalfWidth), pos),
				new Plane(q * new Vector3(0, 1, HalfHeight), pos),
				new Plane(q * new Vector3(0, -1, HalfHeight), pos),
				new Plane(forward, pos + forward * nearClipPlane),
				new Plane(-forward, pos + forward * farClipPlane)
			};
		}
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera _camera) { return _camera.FrustumPlanes(); }

		// false when the box lies wholly behind one of the planes
		public static bool TestPlanesAABB(Plane[] _planes, Bounds _bounds)
		{
			foreach (Plane p in _planes)
			{
				Vector3 e = _bounds.extents, n = p.normal;
				if (p.GetDistanceToPoint(_bounds.center) + e.x * System.Math.Abs(n.x) + e.y * System.Math.Abs(n.y) + e.z * System.Math.Abs(n.z) < 0)
					return false;
			}
			return true;
		}
	}
}
