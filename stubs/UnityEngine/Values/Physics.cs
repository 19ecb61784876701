// Stand-in for Unity's physics (engine module): Physics, Rigidbody, colliders, Collision, ContactPoint, JointSpring.
// Rigidbody really integrates: each fixed step it adds the forces given to it (and gravity) to its velocity,
// applies drag, moves and turns its transform. Colliders keep their values and raise no contacts or triggers;
// Physics.Raycast hits box colliders. It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Every layer but Ignore Raycast (2): what a ray asks for when its caller names no layers.
		const int DefaultRaycastLayers = ~(1 << 2);

		// A ray hits the enabled, non-trigger box colliders of active objects on the layers asked for; the nearest
		// hit is given. Other colliders are not hit.
		public static bool Raycast(Ray ray, float maxDistance)
		{
			RaycastHit hitInfo;
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || box.isTrigger || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector3 point, normal;
				float distance;
				if (box.Intersect(ray, out point, out normal, out distance) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
				{
					hitInfo = new RaycastHit(point, normal, distance, box);
					hit = true;
				}
			}
			return hit;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;
		/// <summary>Centre of mass in the body's local space (kept; forces act at it).</summary>
		public Vector3 centerOfMass;

		private Vector3 m_Acceleration;
		private Vector3 m_VelocityChange;
		private Vector3 m_AngularAcceleration;
		private Vector3 m_AngularVelocityChange;
		private bool m_Sleeping;

		/// <summary>Adds a force for the next fixed step (Force and Acceleration act over the step, Impulse and VelocityChange at once).</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_Acceleration += force / m; break;
				case ForceMode.Acceleration: m_Acceleration += force; break;
				case ForceMode.Impulse: m_VelocityChange += force / m; break;
				case ForceMode.VelocityChange: m_VelocityChange += force; break;
			}
			m_Sleeping = false;
		}

		/// <summary>Adds a torque for the next fixed step; the body's inertia is taken as its mass about every axis.</summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_AngularAcceleration += torque / m; break;
				case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
				case ForceMode.Impulse: m_AngularVelocityChange += torque / m; break;
				case ForceMode.VelocityChange: m_AngularVelocityChange += torque; break;
			}
			m_Sleeping = false;
		}

		/// <summary>Stops the body until a force wakes it.</summary>
		public void Sleep()
		{
			m_Sleeping = true;
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		/// <summary>Steps every live body whose object is active (called once per fixed step by the frame loop).</summary>
		internal static void StepAll(float dt)
		{
			// The bodies are found in the scene, so clones and bodies added at any time are all included.
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody body = o as Rigidbody;
				if (body == null || body.gameObject == null || !body.gameObject.activeInHierarchy) continue;
				body.Integrate(dt);
			}
		}

		/// <summary>One fixed step: forces and gravity into velocity, drag, then move and turn the transform.</summary>
		internal void Integrate(float dt)
		{
			if (isKinematic || m_Sleeping)
			{
				ClearForces();
				return;
			}
			Vector3 acceleration = m_Acceleration;
			if (useGravity) acceleration += Physics.gravity;
			velocity += acceleration * dt + m_VelocityChange;
			angularVelocity += m_AngularAcceleration * dt + m_AngularVelocityChange;
			ClearForces();

			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);

			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;

			Transform t = transform;
			t.position = t.position + velocity * dt;
			float speed = angularVelocity.magnitude;
			if (speed > 0f)
			{
				// Angular velocity is in radians per second about a world axis.
				t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
			}
		}

		private void ClearForces()
		{
			m_Acceleration = Vector3.zero;
			m_VelocityChange = Vector3.zero;
			m_AngularAcceleration = Vector3.zero;
			m_AngularVelocityChange = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Where the ray first meets the box (slab test in the box's own space), if it does ahead of its origin.</summary>
		internal bool Intersect(Ray ray, out Vector3 point, out Vector3 normal, out float distance)
		{
			point = normal = Vector3.zero;
			distance = 0f;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin) - center, d = t.InverseTransformVector(ray.direction);
			float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, sizes = { size.x, size.y, size.z };
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float half = Mathf.Abs(sizes[i]) * 0.5f;
				if (Mathf.Abs(direction[i]) < 1e-9f)
				{
					if (Mathf.Abs(origin[i]) > half) return false;
					continue;
				}
				float a = (-half - origin[i]) / direction[i], b = (half - origin[i]) / direction[i];
				if (Mathf.Min(a, b) > enter)
				{
					enter = Mathf.Min(a, b);
					axis = i;
				}
				exit = Mathf.Min(exit, Mathf.Max(a, b));
			}
			// A ray that starts inside the box, or points away from it, does not hit it.
			if (axis < 0 || enter < 0f || enter > exit) return false;
			Vector3 local = o + d * enter;
			float[] face = new float[3];
			face[axis] = direction[axis] > 0f ? -1f : 1f;
			point = t.TransformPoint(local + center);
			normal = t.TransformDirection(new Vector3(face[0], face[1], face[2]));
			distance = Vector3.Distance(ray.origin, point);
			return true;
		}
	}

	[Serializable]
	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}

	public class WheelCollider : Collider
	{
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public float suspensionDistance = 0.3f;
		public float radius = 0.5f;
	}

	public struct ContactPoint
	{
		private Vector3 m_Point;
		private Collider m_ThisCollider;

		public Vector3 point { get { return m_Point; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
	}

	/// <summary>What a collision message carries; with no collision detection none is ever sent.</summary>
	public class Collision
	{
		private ContactPoint[] m_Contacts = new ContactPoint[0];
		private Vector3 m_RelativeVelocity;
		private GameObject m_GameObject;

		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public GameObject gameObject { get { return m_GameObject; } }
	}
}
