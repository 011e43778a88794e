using UnityEngine;

/// <summary>
/// Keeps its object active only while a WakeUp period lasts.
/// </summary>
public class AutoDisable : MonoBehaviour {

	float accumulatedTime = 0.0f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (accumulatedTime > 0) {
			accumulatedTime -= Time.deltaTime;
		}
		
		// Without WakeUp the timer is zero, so the object turns off on its first update.
		if (accumulatedTime <= 0.0f) {
			this.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void WakeUp(float _period) {
		Debug.Log("AutoDisable WakeUP");
		accumulatedTime = _period;
	}
}
