// Stand-in for Unity's physics (not the real engine): axis-aligned box colliders, raycasts, rigidbody integration,
// trigger messages and push-out with collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class PhysicMaterial {
		public float dynamicFriction = 0.6f;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		PhysicMaterial _material;
		public PhysicMaterial material { get { return _material ?? (_material = new PhysicMaterial()); } set { _material = value; } }
		public Vector3 center = Vector3.zero;
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		/// <summary>
		/// The box ignores the object's rotation and stays aligned with the world axes, unlike
		/// Unity, whose bounds enclose the rotated collider.
		/// </summary>
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale, size = Vector3.Scale(LocalSize, s);
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}
		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalSize { get { return size; } }
	}

	// A capsule along y, counted as its bounding box.
	public class CapsuleCollider : Collider {
		public float radius = 0.5f, height = 2;
		internal override Vector3 LocalSize { get { return new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius); } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity = Vector3.zero, angularVelocity = Vector3.zero;
		public bool useGravity = true;
		Vector3 force = Vector3.zero, torque = Vector3.zero;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
		public void AddForceAtPosition(Vector3 f, Vector3 at) {
			force += f;
			torque += Vector3.Cross(at - position, f);
		}
		public Vector3 GetRelativePointVelocity(Vector3 offset) { return velocity + Vector3.Cross(angularVelocity, offset); }

		internal void Integrate(float dt) {
			// Forces act as on a mass of 1 and gravity is a fixed -9.81 on y, unlike Unity, which
			// divides by the body's mass and uses Physics.gravity; torque likewise skips the
			// inertia tensor.
			velocity += (force + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
			angularVelocity += torque * dt;
			force = torque = Vector3.zero;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
	}

	public struct ContactPoint {
		public Vector3 point, normal;
	}

	public class Collision {
		public ContactPoint[] contacts;
		public GameObject gameObject;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching.Clear(); }

		static IEnumerable<Collider> Colliders() {
			return Frames.objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);
		}

		internal static void Simulate(float dt) {
			var now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody body in Frames.objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray()) {
				if (!body || !body.gameObject.activeInHierarchy) continue;
				body.Integrate(dt);
				foreach (Collider mine in body.gameObject.components.OfType<Collider>().ToArray())
					foreach (Collider other in Colliders().ToArray()) {
						if (!mine.Live || !other.Live || other.gameObject == body.gameObject) continue;
						Bounds a = mine.bounds, b = other.bounds;
						Vector3 overlap = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
						if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0) continue;
						bool first = !touching.Contains((mine, other));
						now.Add((mine, other));
						// Only enter messages go to triggers, and collision messages go only to
						// the moving body's object; Unity also sends OnTriggerStay, OnTriggerExit
						// and OnCollisionExit, and tells both objects of a collision.
						if (mine.isTrigger || other.isTrigger) {
							if (!first) continue;
							Messages.SendToObject(mine.gameObject, "OnTriggerEnter", other);
							Messages.SendToObject(other.gameObject, "OnTriggerEnter", mine);
							continue;
						}
						int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
						Vector3 normal = Vector3.zero;
						normal[axis] = Mathf.Sign(a.center[axis] - b.center[axis]);
						body.position += normal * overlap[axis];
						float into = Vector3.Dot(body.velocity, normal);
						if (into < 0) body.velocity -= normal * into;
						Vector3 point = body.position - normal * (mine.bounds.extents[axis]);
						var collision = new Collision { gameObject = other.gameObject,
							contacts = new[] { new ContactPoint { point = point, normal = normal } } };
						Messages.SendToObject(body.gameObject, first ? "OnCollisionEnter" : "OnCollisionStay", collision);
					}
			}
			touching = now;
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity) { return Raycast(ray, out RaycastHit hit, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity) {
			return Raycast(new Ray(origin, direction), out hit, maxDistance);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity) {
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 o = ray.origin, d = ray.direction;
			foreach (Collider c in Colliders()) {
				Bounds b = c.bounds;
				if (c.gameObject.layer == 2 || b.Contains(o)) continue;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int hitAxis = 0;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					if (Mathf.Abs(d[i]) < 1e-9f) { miss = o[i] < b.min[i] || o[i] > b.max[i]; continue; }
					float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > near) { near = t1; hitAxis = i; }
					far = Mathf.Min(far, t2);
					miss = near > far;
				}
				if (miss || near < 0 || near > maxDistance || near >= hit.distance) continue;
				Vector3 normal = Vector3.zero;
				normal[hitAxis] = d[hitAxis] > 0 ? -1 : 1;
				hit = new RaycastHit { point = o + d * near, normal = normal, distance = near, collider = c };
			}
			return hit.collider != null;
		}
	}
}
