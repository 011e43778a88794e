using UnityEngine;

/// <summary>
/// Destroys its GameObject once the timer passes _timeToDestroy seconds.
/// </summary>
public class AutoDestruct : MonoBehaviour {
	
	float _accumulatedTime = 0.0f;
	
	public float _timeToDestroy = 3.0f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		_accumulatedTime += Time.deltaTime;
		if (_accumulatedTime > _timeToDestroy) {				
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Restarts the countdown with a new lifetime.
	/// </summary>
	public void ResetTimeToDestroy(float _time) {
		_timeToDestroy = _time;
		_accumulatedTime = 0.0f;
	}
}
