// Stand-in for Unity's vector math: Vector2, Vector3, Quaternion, Mathf, Random.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float _x, float _y)
		{
			x = _x;
			y = _y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
		public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
		public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
		public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public Vector3(float _x, float _y) : this(_x, _y, 0) { }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public void Normalize() { this = normalized; }
		public void Scale(Vector3 _s) { x *= _s.x; y *= _s.y; z *= _s.z; }

		public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }
		public static float Dot(Vector3 _a, Vector3 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z; }
		public static Vector3 Cross(Vector3 _a, Vector3 _b) { return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x); }
		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) { return _a + (_b - _a) * Mathf.Clamp01(_t); }

		// degrees, 0..180
		public static float Angle(Vector3 _from, Vector3 _to)
		{
			return (float)Math.Acos(Mathf.Clamp(Dot(_from.normalized, _to.normalized), -1, 1)) * Mathf.Rad2Deg;
		}

		// turns _current towards _target by at most _maxRadians, its length by at most _maxMagnitude
		public static Vector3 RotateTowards(Vector3 _current, Vector3 _target, float _maxRadians, float _maxMagnitude)
		{
			float cur = _current.magnitude, target = _target.magnitude;
			float angle = Angle(_current, _target) * Mathf.Deg2Rad;
			float len = cur + Mathf.Clamp(target - cur, -_maxMagnitude, _maxMagnitude);
			if (cur < 1e-5f || target < 1e-5f || angle < 1e-5f)
				return _current + Vector3.ClampMagnitude(_target - _current, _maxMagnitude);
			Vector3 axis = Cross(_current, _target);
			if (axis.sqrMagnitude < 1e-10f)
				axis = Cross(_current, Math.Abs(_current.x) < cur * 0.9f ? right : up);
			return Quaternion.AngleAxis(Math.Min(angle, _maxRadians) * Mathf.Rad2Deg, axis) * (_current / cur) * len;
		}

		static Vector3 ClampMagnitude(Vector3 _v, float _max)
		{
			return _v.sqrMagnitude > _max * _max ? _v.normalized * _max : _v;
		}

		// Unity's critically damped spring, stepped by Time.deltaTime
		public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _velocity, float _smoothTime)
		{
			float dt = Time.deltaTime;
			float omega = 2.0f / Math.Max(0.0001f, _smoothTime);
			float k = omega * dt;
			float exp = 1.0f / (1.0f + k + 0.48f * k * k + 0.235f * k * k * k);
			Vector3 change = _current - _target;
			Vector3 temp = (_velocity + change * omega) * dt;
			_velocity = (_velocity - temp * omega) * exp;
			Vector3 result = _target + (change + temp) * exp;
			if (Dot(_target - _current, result - _target) > 0)
			{
				result = _target;
				_velocity = zero;
			}
			return result;
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
		// as Unity: equal when closer than 1e-5
		public static bool operator ==(Vector3 _a, Vector3 _b) { return (_a - _b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }

		/// <summary>
		/// Uses the same 1e-5 tolerance as ==; Unity's Vector3.Equals compares components exactly.
		/// </summary>
		public override bool Equals(object _other) { return _other is Vector3 && this == (Vector3)_other; }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float _x, float _y, float _z, float _w)
		{
			x = _x;
			y = _y;
			z = _z;
			w = _w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float _angle, Vector3 _axis)
		{
			Vector3 a = _axis.normalized;
			float h = _angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h));
		}

		// Unity's order: around z, then x, then y
		public static Quaternion Euler(float _x, float _y, float _z)
		{
			return AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 _euler) { return Euler(_euler.x, _euler.y, _euler.z); }

		public static Quaternion Inverse(Quaternion _q) { return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w); }

		public static Quaternion FromToRotation(Vector3 _from, Vector3 _to)
		{
			Vector3 axis = Vector3.Cross(_from, _to);
			if (axis.sqrMagnitude < 1e-10f)
				axis = Vector3.Cross(_from, Math.Abs(_from.normalized.x) < 0.9f ? Vector3.right : Vector3.up);
			return AngleAxis(Vector3.Angle(_from, _to), axis);
		}

		// degrees in 0..360, the inverse of Euler
		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2 * (y * z - w * x);
				float ex, ey, ez;
				if (Math.Abs(m12) < 0.99999f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else
				{
					ex = (float)(m12 < 0 ? Math.PI / 2 : -Math.PI / 2);
					ey = (float)Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
					ez = 0;
				}
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
		}

		static float Wrap(float _deg)
		{
			_deg %= 360;
			return _deg < 0 ? _deg + 360 : _deg;
		}

		public static Quaternion operator *(Quaternion _a, Quaternion _b)
		{
			return new Quaternion(
				_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
				_a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}

		public static Vector3 operator *(Quaternion _q, Vector3 _v)
		{
			Vector3 u = new Vector3(_q.x, _q.y, _q.z);
			Vector3 t = Vector3.Cross(u, _v) * 2;
			return _v + t * _q.w + Vector3.Cross(u, t);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float _f) { return Math.Abs(_f); }
		public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
		public static float Sin(float _f) { return (float)Math.Sin(_f); }
		public static float Cos(float _f) { return (float)Math.Cos(_f); }
		public static float Floor(float _f) { return (float)Math.Floor(_f); }
		public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
		// halves to even, as Unity
		public static int RoundToInt(float _f) { return (int)Math.Round(_f); }
		public static float Clamp(float _f, float _min, float _max) { return _f < _min ? _min : (_f > _max ? _max : _f); }
		public static float Clamp01(float _f) { return Clamp(_f, 0, 1); }
		public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
		public static float MoveTowards(float _current, float _target, float _maxDelta) { return _current + Clamp(_target - _current, -_maxDelta, _maxDelta); }
	}

	public static class Random
	{
		static System.Random mRandom = new System.Random();

		/// <summary>
		/// Stays below 1 because NextDouble does; Unity's Random.value can also return 1.
		/// </summary>
		public static float value { get { return (float)mRandom.NextDouble(); } }

		/// <summary>
		/// Never returns _max because value stays below 1; Unity's float Range can return either
		/// end.
		/// </summary>
		public static float Range(float _min, float _max) { return _min + (_max - _min) * value; }

		// _max excluded (returns _min when _max <= _min)
		public static int Range(int _min, int _max) { return _max > _min ? mRandom.Next(_min, _max) : _min; }
	}
}
