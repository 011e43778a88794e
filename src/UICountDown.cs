/*
 * Shows a countdown on the object's own GUITexture and a linked text. SetTime starts it and shows
 * whole seconds; Update then counts down, shows one decimal place, and hides both when the time
 * reaches zero.
 */
using UnityEngine;

public class UICountDown : MonoBehaviour {
	public GUIText counter;
	private float accumulatedTime;
	
	void Start () {
		guiTexture.enabled = false;
	}
	
	public void SetTime(float timeToDisplay){
		if(timeToDisplay > 0){
			// For example, 5.8 is cast to 5 and shown as "5"; the next frame shows about "5.8"
			// from the N1 format in Update.
			counter.text = string.Format("{0:N0}", (int)timeToDisplay);
			accumulatedTime = timeToDisplay;
			guiTexture.enabled = true;
		}else{
			counter.text = string.Empty;
			guiTexture.enabled = false;
		}
	}
	
	void Update () {
		if(accumulatedTime > 0){
			accumulatedTime -= Time.deltaTime;
			if(accumulatedTime <= 0){
				counter.text = string.Empty;
				guiTexture.enabled = false;
			}else{
				counter.text = string.Format("{0:N1}", accumulatedTime);
			}
		}
	}
}
