/*
 * Each physics step pushes this body toward the target until it touches an object tagged like the
 * target, then raises the static event once.
 */
using UnityEngine;

public class GMGoods: MonoBehaviour {
	public Transform to;
	public bool collided = false;
	public float force = 5.0f;
	public bool willBeAccepted = true;
	
	public static event System.Action onCollision;
	
	void Start () {
	}
	
	void FixedUpdate () {
		if (!collided) {
			rigidbody.AddForce((to.position - transform.position).normalized * force);
		}
	}
	
	void OnCollisionStay(Collision collision) {
		if (!collided && collision.gameObject.tag == to.tag) {
			collided = true;
			if (onCollision != null) {
				onCollision();
			}
			
			
			// Rejected goods get one push away at four times the pull force.
			if (!willBeAccepted) {
				rigidbody.AddForce((transform.position - to.position).normalized * force * 4.0f);
			}
		}
	}
	
}
