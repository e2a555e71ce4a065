// Stand-in for Unity's physics (the engine does not run here), plain: bodies integrate velocity
// with gravity and drag, rest and bounce on the ground plane y=0, are pushed out of static box
// colliders, and fire OnTriggerEnter when a sphere enters a trigger box.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public float bounciness;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public PhysicMaterial sharedMaterial;
		public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Contains(Vector3 world, float margin)
		{
			Vector3 p = transform.InverseTransformPoint(world) - center;
			Vector3 s = transform.lossyScale;
			return Mathf.Abs(p.x * s.x) <= size.x * Mathf.Abs(s.x) * 0.5f + margin
				&& Mathf.Abs(p.y * s.y) <= size.y * Mathf.Abs(s.y) * 0.5f + margin
				&& Mathf.Abs(p.z * s.z) <= size.z * Mathf.Abs(s.z) * 0.5f + margin;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;

		[System.NonSerialized] internal HashSet<Collider> inside = new HashSet<Collider>();

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		/// <summary>
		/// Velocity changes at once, while Unity gathers added forces and applies them in its next
		/// physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>Below this speed a body on the ground stops bouncing.</summary>
		const float RestSpeed = 0.5f;

		internal static void Simulate(float dt)
		{
			List<BoxCollider> boxes = Engine.Live<BoxCollider>().Where(b => b.enabled && b.GetComponentInParent<Rigidbody>() == null).ToList();
			foreach (Rigidbody body in Engine.Live<Rigidbody>())
			{
				if (body.isKinematic) continue;
				if (body.inside == null) body.inside = new HashSet<Collider>();
				// Only a SphereCollider takes part, and its center, enabled and isTrigger are not
				// read, while Unity honours all of these and collides every collider shape.
				SphereCollider sphere = body.GetComponent<SphereCollider>();
				float radius = sphere != null ? sphere.WorldRadius : 0f;
				// The material's friction values are not read here, unlike in Unity.
				float bounce = sphere != null && sphere.sharedMaterial != null ? sphere.sharedMaterial.bounciness : 0f;
				Vector3 v = body.velocity;
				if (body.useGravity) v += gravity * dt;
				v *= Mathf.Clamp01(1f - body.drag * dt);
				Vector3 p = body.transform.position + v * dt;
				if (p.y < radius)
				{
					p.y = radius;
					if (v.y < 0) v.y = -v.y * bounce;
					if (v.y < RestSpeed) v.y = 0;
				}
				foreach (BoxCollider box in boxes)
				{
					if (box.isTrigger || sphere == null) continue;
					PushOut(box, ref p, ref v, radius, bounce);
				}
				body.transform.position = p;
				body.velocity = v;
				if (sphere != null) Triggers(body, sphere, boxes, p, radius);
			}
		}

		static void PushOut(BoxCollider box, ref Vector3 p, ref Vector3 v, float radius, float bounce)
		{
			Transform t = box.transform;
			Vector3 s = t.lossyScale;
			Vector3 half = new Vector3(box.size.x * Mathf.Abs(s.x), box.size.y * Mathf.Abs(s.y), box.size.z * Mathf.Abs(s.z)) * 0.5f;
			Vector3 local = Vector3.Scale(t.InverseTransformPoint(p) - box.center, s);
			Vector3 closest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
			Vector3 delta = local - closest;
			float dist = delta.magnitude;
			if (dist >= radius) return;
			Vector3 normal;
			float depth;
			if (dist > 1e-5f)
			{
				normal = delta / dist;
				depth = radius - dist;
			}
			else
			{
				// the centre is inside the box: leave through the nearest face, but not down through
				// the bottom of a box that stands on the ground, which is solid too
				bool grounded = local.y < 0 && t.TransformPoint(box.center).y - half.y < radius;
				Vector3 gap = new Vector3(half.x - Mathf.Abs(local.x), grounded ? float.MaxValue : half.y - Mathf.Abs(local.y), half.z - Mathf.Abs(local.z));
				if (gap.x <= gap.y && gap.x <= gap.z) normal = new Vector3(Mathf.Sign(local.x), 0, 0);
				else if (gap.y <= gap.z) normal = new Vector3(0, Mathf.Sign(local.y), 0);
				else normal = new Vector3(0, 0, Mathf.Sign(local.z));
				depth = Vector3.Dot(gap, new Vector3(Mathf.Abs(normal.x), Mathf.Abs(normal.y), Mathf.Abs(normal.z))) + radius;
			}
			Vector3 worldNormal = (t.rotation * normal).normalized;
			p += worldNormal * depth;
			float into = Vector3.Dot(v, worldNormal);
			if (into < 0) v -= worldNormal * into * (1f + bounce);
		}

		static void Triggers(Rigidbody body, SphereCollider sphere, List<BoxCollider> boxes, Vector3 p, float radius)
		{
			foreach (BoxCollider box in boxes)
			{
				if (!box.isTrigger) continue;
				bool inBox = box.Contains(p, radius);
				if (inBox && body.inside.Add(box))
				{
					// Scripts that are disabled or inactive get nothing, and only OnTriggerEnter
					// is sent, while Unity also sends OnTriggerStay and OnTriggerExit and delivers
					// trigger messages to disabled MonoBehaviours.
					foreach (MonoBehaviour b in box.GetComponents<MonoBehaviour>().Where(x => x.isActiveAndEnabled)) Engine.Invoke(b, "OnTriggerEnter", sphere);
					foreach (MonoBehaviour b in body.GetComponents<MonoBehaviour>().Where(x => x.isActiveAndEnabled)) Engine.Invoke(b, "OnTriggerEnter", box);
				}
				else if (!inBox) body.inside.Remove(box);
			}
		}
	}
}
