using UnityEngine;

/// <summary>
/// Billboard that always faces the current camera and removes itself after _timeToDestroy seconds.
/// </summary>
public class MissileTrailerOld : MonoBehaviour {
	
	private float _accumulatedTime;
	public float _timeToDestroy = 1f;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		_accumulatedTime += Time.deltaTime;
		if(_accumulatedTime > _timeToDestroy)
			Destroy(this.gameObject);
		
		if(Camera.main != null)
		{
			// The facing is only updated when a camera is active.
			transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
		}
	}
}
