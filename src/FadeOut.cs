/*
 * Fades the _TintColor alpha of every child renderer linearly to zero between timeToStart and
 * timeToEnd seconds, then destroys the object. Start takes the alpha from the first renderer and
 * derives the per-second rate that Update applies to all of them.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {
	float accumulatedTime = 0;
	
	public float timeToStart = 1f;
	public float timeToEnd = 2f;
	
	Renderer[] children;
	
	float originalAlpha = 255f;
	float fadeOutRate = 255f;
	
	void Start () {
		children = GetComponentsInChildren<Renderer>();
		
		if (children.Length > 0){
			
			Color _color = children[0].material.GetColor ("_TintColor");
			originalAlpha = _color.a;
			
			if (timeToEnd > timeToStart){
				// Example: alpha 0.6 over a window from 1 to 3 seconds gives a rate of 0.3 per
				// second.
				fadeOutRate = originalAlpha /(timeToEnd - timeToStart);
			}
			
		}
	}
	
	void Update () {
		accumulatedTime += Time.deltaTime;

		if (accumulatedTime > timeToStart && accumulatedTime <= timeToEnd){

			foreach (Renderer child in children){
				Color _color = child.material.GetColor ("_TintColor");				
		  
		      	// Alpha comes from the time left rather than being reduced each frame, so at 2
		      	// seconds in that example it is 0.3.
		      	_color.a = (timeToEnd - accumulatedTime) * fadeOutRate;
				
		      	child.material.SetColor ("_TintColor", _color);				
			}			
		}
		else if (accumulatedTime > timeToEnd){
			Destroy(gameObject);
		}
	}
}
