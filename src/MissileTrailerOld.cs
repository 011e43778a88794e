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
		
		if(Camera.current != null)
		{
			// Camera.current can be null outside rendering, so the facing is only updated when a
			// camera is active.
			transform.LookAt(transform.position + Camera.current.transform.rotation * Vector3.back, Camera.current.transform.rotation * Vector3.up);
		}
	}
}
