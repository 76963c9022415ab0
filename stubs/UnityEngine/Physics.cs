// Stand-in for Unity's physics, plainly: box colliders as world AABBs, contacts from overlapping bounds,
// raycasts against bounds; rigidbodies are inert.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// Local-space box; a plain Collider is a point at the object's origin.
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 e = local.extents;
				Vector3 we = new Vector3(
					Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
					Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
					Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
				return new Bounds(m.MultiplyPoint3x4(local.center), we * 2f);
			}
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
					{
						return rb;
					}
				}
				return null;
			}
		}

		internal bool Live
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Velocity is never set in this stub, so it always reads zero, and AddForce, AddTorque and
		/// Sleep do nothing, whereas in Unity they change how the body moves.
		/// </summary>
		public Vector3 velocity { get; }
		public void AddForce(Vector3 force, ForceMode mode)
		{
		}

		public void AddTorque(Vector3 torque)
		{
		}

		public void Sleep()
		{
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	// What one side of a contact receives: everything describes the other side.
	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;
		internal Vector3 m_RelativeVelocity;

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}

	public static class Physics
	{
		struct Pair
		{
			public Collider a;
			public Collider b;
		}

		sealed class PairComparer : IEqualityComparer<Pair>
		{
			public bool Equals(Pair p, Pair q)
			{
				return ReferenceEquals(p.a, q.a) && ReferenceEquals(p.b, q.b) || ReferenceEquals(p.a, q.b) && ReferenceEquals(p.b, q.a);
			}

			public int GetHashCode(Pair p)
			{
				return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
			}
		}

		static HashSet<Pair> s_Pairs = new HashSet<Pair>(new PairComparer());

		static List<Collider> LiveColliders()
		{
			List<Collider> all = Object.FindAllActive<Collider>();
			all.RemoveAll(c => !c.enabled);
			return all;
		}

		// One frame of contacts: overlapping bounds begin, stay in or leave contact. Pairs whose collider
		// was disabled, deactivated or destroyed end without a message.
		internal static void Step()
		{
			List<Collider> cols = LiveColliders();
			Bounds[] b = new Bounds[cols.Count];
			for (int i = 0; i < cols.Count; i++)
			{
				b[i] = cols[i].bounds;
			}
			HashSet<Pair> now = new HashSet<Pair>(new PairComparer());
			List<KeyValuePair<Pair, string>> events = new List<KeyValuePair<Pair, string>>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					if (!b[i].Intersects(b[j]) || cols[i].gameObject == cols[j].gameObject)
					{
						continue;
					}
					Rigidbody ri = cols[i].attachedRigidbody;
					if (ri != null && ri == cols[j].attachedRigidbody)
					{
						continue;
					}
					Pair p = new Pair { a = cols[i], b = cols[j] };
					now.Add(p);
					events.Add(new KeyValuePair<Pair, string>(p, s_Pairs.Contains(p) ? "Stay" : "Enter"));
				}
			}
			foreach (Pair p in s_Pairs)
			{
				if (!now.Contains(p) && p.a.Live && p.b.Live)
				{
					events.Add(new KeyValuePair<Pair, string>(p, "Exit"));
				}
			}
			s_Pairs = now;
			foreach (KeyValuePair<Pair, string> e in events)
			{
				Send(e.Key.a, e.Key.b, e.Value);
				Send(e.Key.b, e.Key.a, e.Value);
			}
		}

		static void Send(Collider self, Collider other, string phase)
		{
			if (!self.Live || !other.Live)
			{
				return;
			}
			object arg;
			string message;
			if (self.isTrigger || other.isTrigger)
			{
				message = "OnTrigger" + phase;
				arg = other;
			}
			else
			{
				message = "OnCollision" + phase;
				Bounds bs = self.bounds, bo = other.bounds;
				Vector3 normal = (bs.center - bo.center).normalized;
				Vector3 point = (Vector3.Max(bs.min, bo.min) + Vector3.Min(bs.max, bo.max)) * 0.5f;
				Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
				arg = new Collision
				{
					m_Collider = other,
					m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal == Vector3.zero ? Vector3.up : normal} },
					m_RelativeVelocity = (rs != null ? rs.velocity : Vector3.zero) - (ro != null ? ro.velocity : Vector3.zero)
				};
			}
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject && rb.gameObject.activeInHierarchy)
			{
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		static RaycastHit Hit(Collider c, Ray ray, float distance)
		{
			return new RaycastHit { m_Collider = c, m_Distance = distance, m_Point = ray.GetPoint(distance) };
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				float d = c.bounds.Cast(ray);
				if (d >= 0f && d <= distance)
				{
					hits.Add(Hit(c, ray, d));
				}
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray, Mathf.Infinity);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return RaycastAll(new Ray(origin, direction), distance);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			RaycastHit[] hits = RaycastAll(ray, distance);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude);
		}
	}
}
