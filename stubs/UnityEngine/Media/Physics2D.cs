// Stand-ins for Unity's colliders and Physics2D: colliders hold their shape and answer bounds
// queries from their transform; Physics2D.Raycast tests the live colliders. No physics runs.
using System;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		[SerializeField] Vector2 m_Offset;

		public Vector2 offset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

		public abstract Bounds bounds { get; }

		internal Vector3 World(Vector2 local)
		{
			return transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f));
		}
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] float m_Radius = 0.5f;

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		public override Bounds bounds
		{
			get
			{
				float d = WorldRadius * 2f;
				return new Bounds(World(Vector2.zero), new Vector3(d, d, 0f));
			}
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		[SerializeField] Vector2[] m_Points = new Vector2[0];

		public Vector2[] points
		{
			get { return m_Points; }
			set { m_Points = value ?? new Vector2[0]; }
		}

		public override Bounds bounds
		{
			get
			{
				if (points.Length == 0)
					return new Bounds(World(Vector2.zero), Vector3.zero);
				Vector3 min = World(points[0]), max = min;
				foreach (Vector2 p in points)
				{
					Vector3 w = World(p);
					min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
					max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	/// <summary>
	/// The body is empty here, unlike Unity's BoxCollider, which is a 3D collider with a center and
	/// a size.
	/// </summary>
	public class BoxCollider : Behaviour
	{
	}

	/// <summary>
	/// Only the collider is kept, which is null when nothing is hit; Unity's hit also gives the
	/// point, normal, distance and fraction.
	/// </summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>The ray (a zero direction: the point itself) is tested against the colliders' bounds.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			Collider2D best = null;
			float bestDistance = float.MaxValue;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy)
					continue;
				float distance;
				if (!HitsBounds(c.bounds, origin, direction, out distance))
					continue;
				if (distance < bestDistance)
				{
					best = c;
					bestDistance = distance;
				}
			}
			return new RaycastHit2D { collider = best };
		}

		/// <summary>
		/// This is a slab test on the axis-aligned box, so a circle counts as its square, unlike
		/// Unity, which tests the collider's real shape.
		/// </summary>
		static bool HitsBounds(Bounds b, Vector2 origin, Vector2 direction, out float distance)
		{
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			if (len == 0f)
				len = 1f;
			float[] o = { origin.x, origin.y }, d = { direction.x / len, direction.y / len };
			float[] lo = { b.min.x, b.min.y }, hi = { b.max.x, b.max.y };
			float near = 0f, far = float.MaxValue;
			for (int i = 0; i < 2; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}
}
