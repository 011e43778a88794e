/*
 * Sets the sun's scale from originalScale when it starts. Each helper draws a line from the
 * current camera to a point sunRadius along a direction from the sun's centre. IsObjectCovered
 * returns 1 when that line hits nothing, else 0.
 */
using UnityEngine;

public class SunEffect : MonoBehaviour {
	
	public Vector3 m_relativePosition;
	public float originalScale = 2000;
	public float sunRadius = 175.0f;
	
	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(originalScale, originalScale, originalScale);	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	int IsObjectCovered(Vector3 _direction)
	{
		
		RaycastHit _hit = new RaycastHit();
        // The radius follows the current scale: localScale.x 1000 with originalScale 2000 tests a
        // point 87.5 units out.
        bool hitDetected = Physics.Linecast(Camera.current.transform.position, 
			transform.position + _direction*sunRadius*transform.localScale.x/originalScale, out _hit, -5);
        if (!hitDetected)
        {
			return 1;
        }
		
		return 0;
	}
	
	float AngleToSun(Vector3 _direction, Vector3 hitPosition, float _currentAngle)
	{
		float _angle = _currentAngle;
		RaycastHit _hit = new RaycastHit();
        bool hitDetected = Physics.Linecast(Camera.current.transform.position, 
			transform.position + _direction*sunRadius, out _hit, -5);
        if (!hitDetected)
        {
			// When unobstructed, the angle seen from the camera between hitPosition and the edge
			// point is added to _currentAngle; when blocked the result is twice _currentAngle.
			_angle = Vector3.Angle((hitPosition-Camera.current.transform.position), (transform.position+_direction*sunRadius-Camera.current.transform.position));
		}
		return (_angle + _currentAngle);
	}
}
