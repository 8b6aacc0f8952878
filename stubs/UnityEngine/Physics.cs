// Unity engine stand-in: a tiny physics step (rigidbodies, box/sphere colliders, contact messages) and the NavMeshAgent.
using System.Collections.Generic;
using UnityEngine.AI;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += Change(force, mode);
		}

		/// <summary>
		/// Torque is divided by mass here, where Unity scales it by the body's inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			angularVelocity += Change(torque, mode);
		}

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse)
				f = f / mass;
			return mode == ForceMode.Force || mode == ForceMode.Acceleration ? f * Time.deltaTime : f;
		}

		static Vector3 Mask(Vector3 v, int c)
		{
			return new Vector3((c & 1) != 0 ? 0 : v.x, (c & 2) != 0 ? 0 : v.y, (c & 4) != 0 ? 0 : v.z);
		}

		/// <summary>
		/// Velocity is applied with no drag and no collision response, so bodies pass through each
		/// other, unlike in Unity.
		/// </summary>
		internal void Step(float dt)
		{
			// an enabled agent places its object on the navigation mesh every frame
			NavMeshAgent agent = GetComponent<NavMeshAgent>();
			if (agent != null && agent.enabled)
				return;
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity = Mask(velocity, (int)constraints >> 1);
			angularVelocity = Mask(angularVelocity, (int)constraints >> 4);
			transform.position += velocity * dt;
			if (angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Vector3 center;

		internal Vector3 WorldCenter { get { return transform.position + Vector3.Scale(center, transform.lossyScale); } }
		// half extents of the box, or (radius, 0, 0) for a sphere
		internal abstract Vector3 Extents { get; }
		internal virtual bool IsSphere { get { return false; } }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		internal bool Overlaps(Collider o)
		{
			if (IsSphere && !o.IsSphere)
				return o.Overlaps(this);
			Vector3 a = WorldCenter, b = o.WorldCenter, ea = Extents, eb = o.Extents;
			if (o.IsSphere)
			{
				if (IsSphere)
					return (a - b).magnitude <= ea.x + eb.x;
				Vector3 p = new Vector3(Mathf.Clamp(b.x, a.x - ea.x, a.x + ea.x), Mathf.Clamp(b.y, a.y - ea.y, a.y + ea.y), Mathf.Clamp(b.z, a.z - ea.z, a.z + ea.z));
				return (p - b).magnitude <= eb.x;
			}
			// Boxes are treated as axis-aligned and the object's rotation is ignored, unlike
			// Unity's box colliders.
			return Mathf.Abs(a.x - b.x) <= ea.x + eb.x && Mathf.Abs(a.y - b.y) <= ea.y + eb.y && Mathf.Abs(a.z - b.z) <= ea.z + eb.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override bool IsSphere { get { return true; } }
		internal override Vector3 Extents
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector3(radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))), 0, 0);
			}
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		internal static void Reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
			s_Touching.Clear();
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			if (dt <= 0)
				return;
			foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>())
				if (a.isActiveAndEnabled)
					a.Step(dt);
			foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
				r.Step(dt);

			List<Collider> all = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled)
					all.Add(c);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> started = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; ++i)
				for (int j = i + 1; j < all.Count; ++j)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !a.Overlaps(b))
						continue;
					now.Add((a, b));
					if (!s_Touching.Contains((a, b)) && !s_Touching.Contains((b, a)))
						started.Add((a, b));
				}
			s_Touching = now;
			// Only Enter messages are sent, never Stay or Exit. A trigger pair gets OnTriggerEnter
			// even when neither object has a Rigidbody, which Unity requires.
			foreach ((Collider a, Collider b) in started)
			{
				if (!a || !b)
					continue;
				if (a.isTrigger || b.isTrigger)
				{
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					if (a.attachedRigidbody == null && b.attachedRigidbody == null)
						continue;
					a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 m_Destination;
		bool m_HasPath;

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		/// <summary>
		/// The agent moves in a straight line toward the destination with no path search,
		/// acceleration or obstacle avoidance, unlike Unity's agent.
		/// </summary>
		internal void Step(float dt)
		{
			Vector3 to = m_Destination - transform.position;
			if (!m_HasPath || to == Vector3.zero)
				return;
			transform.position += to.normalized * Mathf.Min(to.magnitude, speed * dt);
			to.y = 0;
			if (to != Vector3.zero)
				transform.forward = to;
		}
	}
}
