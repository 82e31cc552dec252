// Stand-in for the Unity engine's colliders (Collider, BoxCollider, SphereCollider, Collider2D,
// BoxCollider2D): shapes that Physics.Raycast tests by plain geometry; no simulation.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// Distance along the ray to the shape, when the ray meets it.
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The box ignores the transform's rotation and is tested as a box aligned to the world
		/// axes, unlike Unity's BoxCollider, which turns with its object.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			Bounds b = WorldBounds();
			Vector3 min = b.min;
			Vector3 max = b.max;
			float tMin = 0f;
			float tMax = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i];
				float d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < min[i] || o > max[i])
						return false;
					continue;
				}
				float t1 = (min[i] - o) / d;
				float t2 = (max[i] - o) / d;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			distance = tMin;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}

		internal override Bounds WorldBounds()
		{
			float r = WorldRadius();
			return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius();
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float disc = b * b - (oc.sqrMagnitude - r * r);
			distance = 0f;
			if (disc < 0f)
				return false;
			float sq = (float)Math.Sqrt(disc);
			float t = -b - sq;
			if (t < 0f)
				t = -b + sq;
			if (t < 0f)
				return false;
			// A ray starting inside the sphere hits at distance 0; Unity's raycasts miss colliders
			// that contain their origin.
			distance = oc.sqrMagnitude <= r * r ? 0f : t;
			return true;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset = Vector2.zero;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}
}
