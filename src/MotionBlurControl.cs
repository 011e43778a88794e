/*
 * Turns a MotionBlur component on and off as the ship's afterburner events fire. It subscribes in
 * OnEnable and unsubscribes in OnDisable, so a disabled object gets no events. Start turns the
 * blur off and disables the feature on the older device generations it lists.
 */
using UnityEngine;

public class MotionBlurControl : MonoBehaviour {
	
	public MotionBlur motionBlur;
	
	public bool isMotionBlurEnabled;
	
	void OnEnable () 
	{
		ShipMoveSpace.onAfterburnerOn += OnMotionBlurOn;
		ShipMoveSpace.onAfterburnerOff += OnMotionBlurOff;

		// The string lookup returns a Component that is cast; the bool conversion uses Unity's
		// null check, which also treats destroyed components as missing.
		if (!(bool)motionBlur) 
			motionBlur = GetComponent("MotionBlur") as MotionBlur;
	}
	
	void OnDisable () 
	{
		ShipMoveSpace.onAfterburnerOn -= OnMotionBlurOn;
		ShipMoveSpace.onAfterburnerOff -= OnMotionBlurOff;

		if (!(bool)motionBlur) 
			motionBlur = GetComponent("MotionBlur") as MotionBlur;
	}
	
	
	// Use this for initialization
	void Start () 
	{
		if (!(bool)motionBlur) 
			motionBlur = GetComponent("MotionBlur") as MotionBlur;
		
		if (motionBlur != null)
			motionBlur.enabled = false;
			
		// On these devices isMotionBlurEnabled stays false, so neither handler ever switches the
		// blur.
		if(iPhoneSettings.generation == iPhoneGeneration.iPhone || 
				iPhoneSettings.generation == iPhoneGeneration.iPhone3G || 
				iPhoneSettings.generation == iPhoneGeneration.iPodTouch1Gen ||   
	    		iPhoneSettings.generation == iPhoneGeneration.iPodTouch2Gen || 
	    		iPhoneSettings.generation == iPhoneGeneration.iPodTouch3Gen ||
	    		iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen ||
	    		iPhoneSettings.generation == iPhoneGeneration.iPad1Gen || 
	    		iPhoneSettings.generation == iPhoneGeneration.iPhone3GS || 
	    		iPhoneSettings.generation == iPhoneGeneration.iPhone4)
		{
			isMotionBlurEnabled = false;
		}
		else
		{
			isMotionBlurEnabled = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Both handlers do nothing while the flag is false, leaving the blur in the off state Start
	/// set.
	/// </summary>
	void OnMotionBlurOn () {
		Debug.Log("OnMotionBlurOn");
		if(motionBlur != null && isMotionBlurEnabled)
			motionBlur.enabled = true;
	}
	
	void OnMotionBlurOff () {
		Debug.Log("OnMotionBlurOff");
		if(motionBlur != null && isMotionBlurEnabled)
			motionBlur.enabled = false;
	}

}
