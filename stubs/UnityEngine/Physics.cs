// Stand-in for Unity's physics: bodies and colliders keep their state; nothing is simulated, so
// casts hit nothing and no collision is reported.
namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}
	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}
	public class PhysicMaterial : Object { public float dynamicFriction, staticFriction, bounciness; }
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool isKinematic, useGravity = true, freezeRotation, detectCollisions = true;
		public void AddForce(Vector3 f) { velocity += f / mass * Time.fixedDeltaTime; }
		public void AddForce(Vector3 f, ForceMode m) { AddForce(f); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f)); }
		public void AddRelativeForce(Vector3 f, ForceMode m) { AddRelativeForce(f); }
		public void AddTorque(Vector3 t) { angularVelocity += t / mass * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 t, ForceMode m) { AddTorque(t); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddRelativeTorque(Vector3 t) { AddTorque(transform.TransformDirection(t)); }
		public void AddRelativeTorque(Vector3 t, ForceMode m) { AddRelativeTorque(t); }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void Sleep() { }
		public void WakeUp() { }
	}
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material, sharedMaterial;
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return transform.position; }
		public bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; }
	public class SphereCollider : Collider { public float radius = 0.5f; public Vector3 center; }
	public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2; public Vector3 center; public int direction = 1; }
	public class MeshCollider : Collider { }
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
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
		public static Collider[] OverlapSphere(Vector3 p, float r) { return new Collider[0]; }
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
	}
}
