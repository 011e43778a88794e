/*
 * Pushes a rigidbody back upright. It turns the up axis ahead by the current spin, scaled by
 * stability over speed, and torques along that direction's cross product with world up.
 */
using UnityEngine;

public class TorqueStabilizer : MonoBehaviour {

	public float stability = 0.3f;
	public float speed = 2.0f;

	
	private void FixedUpdate () {

		Vector3 vN =  Quaternion.AngleAxis( (rigidbody.angularVelocity.magnitude * 180 / Mathf.PI) * stability / speed, rigidbody.angularVelocity )
			* transform.up;
		Vector3 vT = Vector3.Cross( vN, Vector3.up );
		rigidbody.AddTorque( vT * speed );

	}
}
