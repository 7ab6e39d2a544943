// Stand-in for the Unity engine: Ray (origin and unit direction) and Plane (unit normal and distance).
using System.Globalization;

namespace UnityEngine {
	public struct Ray {
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) {
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin {
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		// Always of length 1 (or zero for a zero direction).
		public Vector3 direction {
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		public Vector3 GetPoint(float distance) {
			return m_Origin + m_Direction * distance;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", m_Origin, m_Direction);
		}
	}

	// The points p with Dot(normal, p) + distance == 0.
	public struct Plane {
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) {
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Plane(Vector3 inNormal, float d) {
			m_Normal = inNormal.normalized;
			m_Distance = d;
		}

		// Through three points; normal = Cross(b - a, c - a).
		public Plane(Vector3 a, Vector3 b, Vector3 c) {
			m_Normal = Vector3.Cross(b - a, c - a).normalized;
			m_Distance = -Vector3.Dot(m_Normal, a);
		}

		public Vector3 normal {
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public float distance {
			get { return m_Distance; }
			set { m_Distance = value; }
		}

		// Signed: positive on the side the normal points to.
		public float GetDistanceToPoint(Vector3 point) {
			return Vector3.Dot(m_Normal, point) + m_Distance;
		}

		public bool GetSide(Vector3 point) {
			return GetDistanceToPoint(point) > 0f;
		}

		// True when the ray meets the plane ahead of its origin; enter is the distance along the ray
		// (negative when the plane is behind, 0 when the ray runs parallel).
		public bool Raycast(Ray ray, out float enter) {
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(vdot, 0f)) {
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "(normal:{0}, distance:{1:F1})", m_Normal, m_Distance);
		}
	}
}
