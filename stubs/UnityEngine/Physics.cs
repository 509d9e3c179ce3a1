// Stand-in for Unity's physics, written for this build; not Unity's code. Plain: no forces and no
// pushing apart. Each fixed step tests the axis-aligned boxes of active colliders where one side has
// a Rigidbody, and on entering sends OnTriggerEnter (either is a trigger) or OnCollisionEnter with
// one ContactPoint, once, to both objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool detectCollisions = true;

		/// <summary>
		/// Does nothing; Simulate tests every live collider on each step, so there is no sleeping
		/// body to wake.
		/// </summary>
		public void WakeUp()
		{
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds()
		{
			Vector3 scale = transform.lossyScale;
			return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
		}
	}


	internal struct Bounds
	{
		internal Vector3 center, size;

		internal Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		internal bool Intersects(Bounds o)
		{
			return Math.Abs(center.x - o.center.x) * 2f <= size.x + o.size.x
				&& Math.Abs(center.y - o.center.y) * 2f <= size.y + o.size.y
				&& Math.Abs(center.z - o.center.z) * 2f <= size.z + o.size.z;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static bool Live(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return c.enabled && c.gameObject.activeInHierarchy && (body == null || body.detectCollisions);
		}

		internal static void Simulate()
		{
			List<Collider> all = new List<Collider>(Array.FindAll(Object.FindObjectsOfType<Collider>(), Live));
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.attachedRigidbody == null && b.attachedRigidbody == null || a.attachedRigidbody == b.attachedRigidbody
						|| !a.WorldBounds().Intersects(b.WorldBounds()))
					{
						continue;
					}
					now.Add((a, b));
					if (!touching.Contains((a, b)))
					{
						Enter(a, b);
					}
				}
			}
			touching = now;
		}

		static void Enter(Collider a, Collider b)
		{
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
				if (Live(a) && Live(b))
				{
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
				return;
			}
			// isKinematic is never read here, so two kinematic bodies still get OnCollisionEnter;
			// Unity sends collision messages only when at least one body is non-kinematic.
			Bounds ba = a.WorldBounds(), bb = b.WorldBounds();
			Vector3 point = (ba.center + bb.center) * 0.5f;
			Vector3 normal = (ba.center - bb.center).normalized;
			a.gameObject.SendMessage("OnCollisionEnter", Hit(a, b, point, normal), SendMessageOptions.DontRequireReceiver);
			if (Live(a) && Live(b))
			{
				b.gameObject.SendMessage("OnCollisionEnter", Hit(b, a, point, -normal), SendMessageOptions.DontRequireReceiver);
			}
		}

		static Collision Hit(Collider self, Collider other, Vector3 point, Vector3 normal)
		{
			ContactPoint contact = new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other };
			return new Collision { collider = other, contacts = new[] { contact } };
		}
	}
}
