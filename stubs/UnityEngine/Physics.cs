// Stand-in for the Unity engine's Ray, RaycastHit and Physics: rays cast against the live, enabled BoxCollider and
// SphereCollider components (boxes axis-aligned from the transform's position and scale).
using System;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}

		public override string ToString()
		{
			return "Origin: " + m_Origin + ", Dir: " + m_Direction;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Collider collider
		{
			get { return m_Collider; }
		}

		public Transform transform
		{
			get { return m_Collider == null ? null : m_Collider.transform; }
		}
	}

	public static class Physics
	{
		// The nearest collider hit within the distance, among those on the layers of the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Object o in Engine.FindObjects(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float d;
				if (!c.Intersect(ray, out d) || d > maxDistance || (found && d >= hitInfo.distance))
					continue;
				found = true;
				hitInfo.m_Collider = c;
				hitInfo.distance = d;
				hitInfo.point = ray.GetPoint(d);
			}
			return found;
		}
	}
}
