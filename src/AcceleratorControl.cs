/*
 * Turns device tilt into a stick-like 2D vector each frame, measured against a calibrated rest
 * reading and a sensitivity that are both read from PlayerPrefs. These values load on enable and
 * on start. They reload when UIOption raises its calibration or sensitivity events, which are
 * subscribed only while the component is enabled.
 */
using UnityEngine;
using System;

public class AcceleratorControl : MonoBehaviour 
{	
	public Vector3 positionOri;
	public Vector2 position = Vector2.zero;
	public float sensitivity = 10.0f;			// Accelerator Sensitivity
	

    void OnEnable()
    {
        UIOption.acceleratorCalibrated += OnAcceleratorCalibrated;
        UIOption.acceleratorSensitivityChanaged += OnAcceleratorSensitivity;
        sensitivity = PlayerPrefs.GetFloat("Accelerator Sensitivity", 4.0f);
        positionOri = new Vector3(PlayerPrefs.GetFloat("accelerationX", 0),PlayerPrefs.GetFloat("accelerationY", 0),PlayerPrefs.GetFloat("accelerationZ", 0));
    }

    void OnDisable()
    {
        UIOption.acceleratorCalibrated -= OnAcceleratorCalibrated;
        UIOption.acceleratorSensitivityChanaged -= OnAcceleratorSensitivity;
    }
	
	void Start () 
	{
		positionOri = new Vector3(PlayerPrefs.GetFloat("accelerationX", 0),PlayerPrefs.GetFloat("accelerationY", 0),PlayerPrefs.GetFloat("accelerationZ", 0));
        sensitivity = PlayerPrefs.GetFloat("Accelerator Sensitivity", 4.0f);
	}
	
	void Update() 
	{	
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			// Only landscape orientations recompute position; otherwise the last value is kept and
			// only clamped below. The x offset is doubled, and the z offset is subtracted from the
			// y offset.
			position = new Vector2((Input.acceleration.x - positionOri.x) * 2.0f,  Input.acceleration.y - positionOri.y - (Input.acceleration.z - positionOri.z));
			
			// With the default sensitivity of 4 the factor is 2, so an x offset of 0.1 becomes 0.2
			// and then 0.4.
			position = position * sensitivity / 2.0f;
		}
		
		// Dead zone below 0.02; above length 1 the vector is clamped to unit length.
		if (position.magnitude < 0.02f)
		{
			position = Vector2.zero;
		}
		else if (position.magnitude > 1)
		{
			position.Normalize();
		}
	}
    
    void OnAcceleratorCalibrated()
    {
        positionOri = new Vector3(PlayerPrefs.GetFloat("accelerationX", 0), PlayerPrefs.GetFloat("accelerationY", 0), PlayerPrefs.GetFloat("accelerationZ", 0));
    }

    void OnAcceleratorSensitivity()
    {
        sensitivity = PlayerPrefs.GetFloat("Accelerator Sensitivity", 4.0f);
    }
}
