using UnityEngine;

/// <summary>
/// Spins around axis at rotateSpeed scaled by frame time.
/// </summary>
public class AutoRotate2 : MonoBehaviour {
	
	public float rotateSpeed = 1.0f;
	public Vector3 axis = Vector3.up;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.RotateAround(this.axis, Time.deltaTime*rotateSpeed);
	}
}
