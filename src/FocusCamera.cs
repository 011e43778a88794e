using UnityEngine;

public class FocusCamera : MonoBehaviour {
	
	public Transform target;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Without a target the camera keeps its last rotation.
		if (target != null)
			transform.LookAt(target.position);
	}
}
