/*
 * Pops up a texture that rises from a fixed screen point and destroys its own object after
 * displayTime. The point is taken once in Start from the target's world position, or the screen
 * centre if there is no target or no main camera. The texture's original pixel inset is kept as an
 * offset from that point.
 */
using UnityEngine;

public class UICriticalHit : MonoBehaviour {
	public Transform target = null;	
	public float displayTime = 1.0f;
	private float heightToRaise = 100.0f;
	
	private float accumulatedTime = 0.0f;
		
	private Rect guiPixelInset;
	private Vector3 screenPos;
	
	void Start () {
		guiPixelInset = guiTexture.pixelInset;
		heightToRaise *= Constant.guiFactor;
		if(Camera.main != null && target != null){
			screenPos = Camera.main.WorldToScreenPoint(target.position);			
		}else{
			screenPos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		}
	}
	
	void Update () {
		// The clamp ensures the timer lands exactly on displayTime, so the check below destroys
		// the object.
		accumulatedTime = Mathf.Clamp(accumulatedTime + Time.deltaTime, 0f, displayTime);
		if(accumulatedTime >= displayTime){
			Destroy(gameObject);
		}else{
			if(Camera.main != null){
				// The rise is linear. For example, with displayTime 1 and 0.5 seconds elapsed, it
				// is half of heightToRaise, which Start scaled by Constant.guiFactor.
				float raiseOffset = accumulatedTime / displayTime * heightToRaise;
				guiTexture.pixelInset = new Rect(guiPixelInset.x + screenPos.x, 
				                                 guiPixelInset.y + screenPos.y + raiseOffset, 
				                                 guiPixelInset.width, guiPixelInset.height);
			}
		}
	}
}
