// Stand-in for Unity's physics: bodies and colliders keep their state; each fixed step a body's
// velocity and angular velocity, less their drag, move and turn it. A force acts through the mass, a
// torque through the inertia tensor of the body's box collider, and the angular velocity is capped
// at maxAngularVelocity, as in Unity. Nothing else is simulated, so casts hit nothing and no
// collision is reported.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}
	public struct ContactPoint { public Vector3 point, normal; }
	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}
	public class PhysicMaterial : Object { }
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public void AddForce(Vector3 f) { velocity += f / mass * Time.fixedDeltaTime; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddTorque(Vector3 t) { angularVelocity += TurnedBy(t) * Time.fixedDeltaTime; }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void WakeUp() { }

		/// <summary>
		/// A torque's angular acceleration through the inertia tensor Unity works out from the body's
		/// collider and mass: a box of size (x,y,z) has m/12*(y²+z², x²+z², x²+y²) about its own axes,
		/// so the torque is taken into the box's frame, divided per axis and turned back. A body
		/// with no box collider has a unit tensor times its mass.
		/// </summary>
		Vector3 TurnedBy(Vector3 t)
		{
			BoxCollider box = GetComponentInChildren<BoxCollider>();
			if (box == null) return t / mass;
			Vector3 s = Vector3.Scale(box.size, box.transform.lossyScale);
			Vector3 inertia = mass / 12 * new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y);
			Vector3 local = Quaternion.Inverse(box.transform.rotation) * t;
			return box.transform.rotation * new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z);
		}

		/// <summary>One fixed step: drag slows the body, then its velocities move and turn it.</summary>
		internal void Integrate(float dt)
		{
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			transform.position += velocity * dt;
			float radians = angularVelocity.magnitude * dt;
			if (radians > 1e-7f) transform.rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
		}
	}
	public class Collider : Component
	{
		public bool enabled = true;
		public PhysicMaterial material, sharedMaterial;
		public Vector3 ClosestPointOnBounds(Vector3 p) { return transform.position; }
		public bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; }
	public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2; public Vector3 center; public int direction = 1; }
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int mask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int mask) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int mask) { hit = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int mask) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
		public static bool Linecast(Vector3 a, Vector3 b) { return false; }
		public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit hit, int mask) { hit = new RaycastHit(); return false; }
	}
}
