// Stands in for the Unity engine, which is not rebuilt: colliders as axis-aligned boxes, ray and
// sphere queries over the active ones, and plain gravity for rigidbodies.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal Vector3 halfExtents
		{
			get
			{
				Vector3 s = transform.localScale;
				return new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z)) * 0.5f;
			}
		}
	}

	public enum RigidbodyInterpolation
	{
		None,
		Interpolate,
		Extrapolate,
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		/// <summary>
		/// This value is only stored here and nothing reads it, whereas Unity uses it to smooth the
		/// rendered motion.
		/// </summary>
		public RigidbodyInterpolation interpolation;
		internal float fallSpeed;
		bool sleeping;

		public bool IsSleeping() { return sleeping; }
		public void Sleep()
		{
			sleeping = true;
			fallSpeed = 0;
		}

		// Falls under gravity; on touching a collider below, rests on top of it and sleeps.
		internal void fall(float dt)
		{
			fallSpeed += 9.81f * dt;
			float drop = fallSpeed * dt;
			BoxCollider own = GetComponent<BoxCollider>();
			float halfHeight = own == null ? 0 : own.halfExtents.y;
			Vector3 bottom = transform.position - Vector3.up * halfHeight;
			RaycastHit hit;
			if (Physics.cast(bottom + Vector3.up * 0.001f, -Vector3.up, out hit, drop + 0.001f, -1, own))
			{
				transform.position = new Vector3(transform.position.x, hit.point.y + halfHeight, transform.position.z);
				Sleep();
			}
			else
			{
				transform.position = transform.position - Vector3.up * drop;
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return cast(origin, direction, out hitInfo, maxDistance, layerMask, null);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (BoxCollider c in activeColliders(layerMask))
			{
				Vector3 d = position - c.transform.position;
				Vector3 h = c.halfExtents;
				Vector3 outside = new Vector3(System.Math.Max(System.Math.Abs(d.x) - h.x, 0), System.Math.Max(System.Math.Abs(d.y) - h.y, 0), System.Math.Max(System.Math.Abs(d.z) - h.z, 0));
				if (outside.magnitude <= radius) result.Add(c);
			}
			return result.ToArray();
		}

		internal static bool cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, Collider ignore)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction * (1 / direction.magnitude);
			float nearest = maxDistance;
			foreach (BoxCollider c in activeColliders(layerMask))
			{
				if (c == ignore) continue;
				Vector3 min = c.transform.position - c.halfExtents;
				Vector3 max = c.transform.position + c.halfExtents;
				// Starting enter at 0 makes a box that contains the origin a hit at distance 0,
				// whereas Unity's Raycast does not detect a collider the ray starts inside.
				float enter = 0, exit = float.MaxValue;
				if (!slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit)
					|| !slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit)
					|| !slab(origin.z, dir.z, min.z, max.z, ref enter, ref exit)
					|| enter > nearest) continue;
				nearest = enter;
				hitInfo.point = origin + dir * enter;
				hitInfo.distance = enter;
				hitInfo.collider = c;
			}
			return hitInfo.collider != null;
		}

		static bool slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
		{
			if (dir == 0) return origin >= min && origin <= max;
			float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
			enter = System.Math.Max(enter, System.Math.Min(t1, t2));
			exit = System.Math.Min(exit, System.Math.Max(t1, t2));
			return enter <= exit;
		}

		static List<BoxCollider> activeColliders(int layerMask)
		{
			List<BoxCollider> result = new List<BoxCollider>();
			foreach (GameObject g in Engine.sceneObjects)
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Component c in g.components)
				{
					if (c is BoxCollider box) result.Add(box);
				}
			}
			return result;
		}

		internal static void simulate(float dt)
		{
			foreach (GameObject g in Engine.sceneObjects.ToArray())
			{
				Rigidbody body = g.GetComponent<Rigidbody>();
				if (body != null && g.activeInHierarchy && !body.isKinematic && body.useGravity && !body.IsSleeping()) body.fall(dt);
			}
		}
	}
}
