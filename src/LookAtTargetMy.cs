/*
 * Turns this object smoothly toward its assigned target while active, and otherwise eases it back
 * to its parent's rotation.
 */
using UnityEngine;

public class LookAtTargetMy : MonoBehaviour {
	
	public Transform target;
	public bool isActive;
	
	
	public void SetActive (bool _status, Transform _target) {
		isActive=_status;
		target=_target;
	}
	
	void Start () {
	
	}
	
	void Update () {
		if(target!=null && isActive){
			Quaternion q = Quaternion.LookRotation(target.position - transform.position,transform.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, q, Time.deltaTime * 3);
		}else{
			// Relies on a parent transform whenever the target is missing or tracking is off.
			transform.rotation = Quaternion.Lerp(transform.rotation, transform.parent.rotation, Time.deltaTime * 3);
		}
		
		
	}
}
