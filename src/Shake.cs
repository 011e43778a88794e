/*
 * Shakes this object for a set time once SetShaking turns it on. In each LateUpdate it adds the
 * frame time, then scales a random unit-sphere offset by SineHill of the elapsed fraction times
 * the maximum magnitude. The offset either jitters the look-at target or moves the position. A
 * duration of zero or less ends the shake on the first frame.
 */
using UnityEngine;
using System;

public class Shake : MonoBehaviour {
	bool isShaking=false;
	float shakeDuration;
	float accumulatedTime;

	ShakeMode mode;
	
	Transform objectToLookAt;
	float shakeMagnitudeMax = 1;
	
	void Start () {	}
	void LateUpdate() {
		if(isShaking) {
			ShakeNow();
		}
	}
	private void ShakeNow() {
		if(this.mode==ShakeMode.LookAtObject) {
			if(shakeDuration > 0 && this.accumulatedTime < shakeDuration) {
				accumulatedTime += Time.deltaTime;
				float shakeStrength = (float)MyCurve.SineHill(accumulatedTime/shakeDuration) * shakeMagnitudeMax;
				transform.LookAt(objectToLookAt.position + UnityEngine.Random.insideUnitSphere * shakeStrength);
			} else {
				isShaking = false;
			}
		}
		else {
			if(shakeDuration > 0 && this.accumulatedTime < shakeDuration) {
				accumulatedTime += Time.deltaTime;
				float shakeStrength = (float)MyCurve.SineHill(accumulatedTime/shakeDuration) * shakeMagnitudeMax;
				// The offsets add onto the current position each frame, so the object drifts
				// instead of returning to a rest point.
				transform.position = transform.position + UnityEngine.Random.insideUnitSphere * shakeStrength;
			} else {
				isShaking = false;
			}
		}
	}

	public void SetShaking(bool _shake, float _shakeDuration, float _shakeMagnitudeMax, ShakeMode _mode, Transform _object) {
		Debug.Log (String.Format ("Shake {0} {1}, {2}", _shake, _shakeDuration, _shakeMagnitudeMax));
		isShaking = _shake;
		shakeDuration = _shakeDuration;
		shakeMagnitudeMax = _shakeMagnitudeMax;
		accumulatedTime = 0;
		mode = _mode;
		objectToLookAt = _object;
	}
}
