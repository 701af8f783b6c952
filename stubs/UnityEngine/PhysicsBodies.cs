// Stand-in for the Unity engine (UnityEngine): rigidbodies, colliders, joints and contact data of the physics.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1f, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, freezeRotation;
		[NonSerialized] public Vector3 velocity, angularVelocity;
		Vector3? com;
		internal Vector3 acc, dv, tacc, tdv, movePos;
		internal bool moving;
		public Vector3 centerOfMass { get => com ?? (GetComponent<Collider>() is Collider c ? c.LocalBox(out _) : Vector3.zero); set => com = value; }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Add(ref acc, ref dv, force, mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => Add(ref tacc, ref tdv, torque, mode);
		void Add(ref Vector3 a, ref Vector3 d, Vector3 f, ForceMode m)
		{
			if (m == ForceMode.Force) a += f / mass;
			else if (m == ForceMode.Acceleration) a += f;
			else if (m == ForceMode.Impulse) d += f / mass;
			else d += f;
		}
		public void MovePosition(Vector3 position) { movePos = position; moving = true; }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true, isTrigger;
		/// <summary>Local center; half size of the local box through h.</summary>
		internal abstract Vector3 LocalBox(out Vector3 h);
		public Rigidbody attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public Bounds bounds
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return default;
				var t = transform; var c = LocalBox(out var h);
				Vector3 x = Abs(t.TransformVector(new Vector3(h.x, 0, 0))), y = Abs(t.TransformVector(new Vector3(0, h.y, 0))), z = Abs(t.TransformVector(new Vector3(0, 0, h.z)));
				return new Bounds(t.TransformPoint(c), (x + y + z) * 2f);
			}
		}
		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 LocalBox(out Vector3 h) { h = size * 0.5f; return center; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Vector3 LocalBox(out Vector3 h)
		{
			// A capsule is kept as its enclosing box, so contacts and ray hits see its corners,
			// unlike Unity's rounded capsule. Its half size is radius on two axes and half the
			// height (at least the radius) along direction.
			h = new Vector3(radius, radius, radius);
			h[direction] = Math.Max(height * 0.5f, radius);
			return center;
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true, enablePreprocessing = true;
		public float breakForce = float.PositiveInfinity;
		internal Rigidbody seen;
		internal bool broken;
	}

	public class HingeJoint : Joint { }

	public class SpringJoint : Joint
	{
		public float spring = 10f, damper = 0.2f, minDistance, maxDistance;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
	}
}
