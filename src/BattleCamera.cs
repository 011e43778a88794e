/*
 * Keeps the camera behind the player looking toward the enemy and lets touch drags orbit it around
 * a point between them. A dummy transform aimed at the enemy supplies the axes for the base
 * position. Drags accumulate into an angle offset that decays back toward zero once no finger is
 * down, and the result is approached smoothly each frame.
 */
using UnityEngine;

public class BattleCamera : MonoBehaviour
{
    public Transform _player;
    public Transform _enemy;
 
    public Transform _dummy;
    public float _cameraDistanceX = 0.0f;
    public float _cameraDistanceY = 5.0f;
    public float _cameraDistanceZ = 5.0f;
    public float _damping = 2.0f;
    public float _cameraReturnRate = 1.5f;
    
    float _touchFactor = 0.07f;
    
    Vector2 _touchVector = new Vector2(0.0f, 0.0f);
   
    void Update()
    {
   
	    if( Camera.main != null) {
		    // The dummy's axes define behind, above and to the side for the base camera offset.
		    _dummy.LookAt(_enemy.position);
   
		    Vector3 cameraPosition = _player.position
			    + _dummy.forward*-_cameraDistanceZ 
			    + _dummy.up*_cameraDistanceY
			    + _dummy.right*_cameraDistanceX;

		    // Getting touch input
		    // Iterate through all touches and act accordingly
		    int touchCount = Input.touchCount;
		    for( int i = 0; i < touchCount; i ++ )
		    {
			    Touch touch = Input.GetTouch( i );
			    // Drag deltas accumulate as degrees: a 10-pixel move adds 0.7.
			    _touchVector = _touchVector + touch.deltaPosition * _touchFactor;
		    }
		    
		    if (touchCount == 0) {
				// With rate 1.5 and a 0.02 s frame the offset keeps 97 percent per frame; the
				// clamp keeps a long frame from flipping its sign.
				_touchVector = _touchVector * Mathf.Clamp(1.0f - _cameraReturnRate*Time.deltaTime, 0.0f, 1.0f);
		    }
		    
		    // Touch's effect on camera position
		    float cameraAngle = Vector3.Angle(_enemy.position - cameraPosition, _player.position - cameraPosition)*Mathf.Deg2Rad;
		    float b = Vector3.Distance(_enemy.position, cameraPosition);
		    float c = Vector3.Distance(_player.position, cameraPosition);
		    // The angle is converted to radians for the trigonometry; gamma and newRadius come
		    // from the camera-player-enemy triangle.
		    float gamma = Mathf.Atan(b*c*Mathf.Sin(cameraAngle)/(c*(c - b*Mathf.Cos(cameraAngle))));
		    float newRadius = c*Mathf.Sin(gamma)/Mathf.Sin(cameraAngle/2+gamma);
		    
		    // Origin of our rotation
		    Vector3 rotOrigin = Quaternion.AngleAxis(-cameraAngle/2*Mathf.Rad2Deg, _player.forward) * (_player.position - cameraPosition).normalized;

		    // The orbit center lies newRadius from the camera, along the camera-to-player
		    // direction turned by half the camera angle.
		    Vector3 pathCenter = cameraPosition + rotOrigin*newRadius;
		   
		    // Update our camera based on touch input
		    cameraPosition = Quaternion.AngleAxis(_touchVector.x, _dummy.up) 
			    * Quaternion.AngleAxis(_touchVector.y, _dummy.right)
			    * (cameraPosition - pathCenter) + pathCenter;
		       
		    // Slerp with damping times smooth delta time eases the camera toward its target
		    // instead of jumping.
		    transform.position = Vector3.Slerp(transform.position, cameraPosition,
			    _damping * Time.smoothDeltaTime);
		   
		    
		    transform.LookAt(pathCenter);
	    }
    }
    
    /// <summary>
    /// Clearing the touch offset makes the camera ease back to its base position.
    /// </summary>
    public void ResetPosition() {
    	this._touchVector = new Vector2(0.0f, 0.0f);
    }
}
