/*
 * Drives a group of UIAnimatedWidget instances together, forwarding Show and Hide to every element
 * with the same delay and duration.
 */
using UnityEngine;

public class UIAnimatedWidgets : MonoBehaviour {
	
	public UIAnimatedWidget[] textures;
	/// <summary>
	/// Starts false, so Hide does nothing until Show has run; each call flips it, so repeated calls
	/// are ignored.
	/// </summary>
	bool isShowing;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void Show	(float _animationDelay = 0, float _animationTime = 0.5f){
		if(!isShowing){
			isShowing = true;
			for(int i=0; i<textures.Length; i++){
				textures[i].Show(_animationDelay, _animationTime);
			}	
		}
	}
	
	public void Hide(float _animationDelay = 0, float _animationTime = 0.5f){
		if(isShowing){
			isShowing = false;
			for(int i=0; i<textures.Length; i++){
				textures[i].Hide(_animationDelay, _animationTime);
			}	
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
