using UnityEngine;

/// <summary>
/// Follows the missile while it exists and removes itself _timeToDestroy seconds after the missile
/// is gone.
/// </summary>
public class MissileTrailer : MonoBehaviour {
	public Transform _missile;
	public float _timeToDestroy = 3f;

	private float _accumulatedTime;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(_missile != null)
		{
			transform.position = _missile.position;
			
		}
		else
		{
			_accumulatedTime += Time.deltaTime;
			if(_accumulatedTime > _timeToDestroy)
				Destroy(this.gameObject);
		}
	}
}
