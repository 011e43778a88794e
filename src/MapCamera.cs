/*
 * Orbits a camera around the player in response to touch drags. Drag deltas add to yaw and pitch
 * angles. LateUpdate turns these angles into an offset of length distanceFromPlayer, slerps the
 * current offset toward it and places the camera at the player plus that offset. The camera then
 * looks at the player directly, or at a point that drifts toward the player while lerpLookAt is
 * set and lerpPeriod has not run out. ShakeMode is declared alongside the camera.
 */
using UnityEngine;

public enum ShakeMode{
	None,
	Game,
	Engine,
	CrewShook,
	PositionOnly,
	LookAtObject
}
/// <summary>
/// Map camera 3D.
/// The camera looks at the player .
/// The camera can be dragged by touch
/// </summary>
public class MapCamera3D:MonoBehaviour {

	public Transform player;
	public Transform enemy;
	public Transform playerDummy;
	public Transform cameraDummy;
	public bool cameraReturnAfterDrag;
	public float damping=2;
	public float cameraReturnRate = 3;
	public float transitionTime=1;
	public float colliedPeriod = 0.2f;
	public float perlinSpeed=0.1f;
	public float engineShakeSpeed = 0.02f;
	public int screenLeftToIngore = 188;
	public int screenRightToIngore = 188;
	public float engineShakePeriod = 5;
	public Vector3 cameraOffset = new Vector3( 3 , 4.5f, -10.5f);
	public float distanceFromPlayer = 4;
	
	public Vector3 enemyCameraOffset = new Vector3( 3 , 4.5f, 10.5f);
	public Transform enemyCamTarget;
	public Vector2 freeCamVector = new Vector2(148 , -18.5f);
	
	private float touchFactor = 0.22f;
	private Vector2 touchVector= new Vector2(0,0);
	private Vector2 currentVector= new Vector2(0,0);
	private float battleCameraSlerpRate =5;
	
	private float enemyCameraDistance = 4;
	private bool isCollided=false;
	private int marginToIgnore=208;
	private Vector3 touchOffset = new Vector3(0,0 , 0);
	private float collidedTime = 0;
	private float shakeMagnitudeMax=1;
	
	Perlin noise;
	private bool isShaking;
	private float shakeDuration;
	private float shakeAccumulatedTime;
	private ShakeMode mode=ShakeMode.None;
	
	private Vector3 positionToLookAt;
	bool lerpLookAt;
	float lerpPeriod;
	void Start () {
		if(noise==null){
			noise=new Perlin();
		}
		// Keeps the direction but sets the length, e.g. (3, 4.5, -10.5) has length about 11.8 and
		// becomes about 4 units long.
		cameraOffset = cameraOffset.normalized*distanceFromPlayer;
		// Drag angles start from freeCamVector, so the first view is yaw 148 and pitch -18.5
		// degrees.
		touchVector.x=freeCamVector.x;
		touchVector.y=freeCamVector.y;
	}
	
	void LateUpdate () {
		if(player != null){
				// Every active touch adds its movement to the angles, scaled by 0.22, so a
				// 100-pixel horizontal drag adds 22 degrees of yaw.
				for (int i= Input.touchCount, j=0; j<i ; j++)
			   {
					  Touch t = Input.GetTouch(j);			  
					   touchVector+=t.deltaPosition*touchFactor;		
			   }
			// The C# remainder keeps the sign, so yaw stays in -360..360, while pitch is held to
			// plus or minus 70 degrees.
			touchVector.x = touchVector.x%361;
			touchVector.y = Mathf.Clamp(touchVector.y,-70,70);
			
			// Player forward is rotated by the pitch about the player's right axis, by the same
			// angle about its forward axis, then by yaw about its up axis, and is scaled to the
			// orbit distance.
			Vector3 offset= Quaternion.AngleAxis(touchVector.x , player.up)
				*Quaternion.AngleAxis(touchVector.y , player.right )	
				*Quaternion.AngleAxis(touchVector.y , player.forward )	
				*player.forward*distanceFromPlayer;
			// The factor is clamped to [0,1] so a long frame snaps to the target instead of
			// overshooting; with damping 2 at 60 fps it moves about 3% per frame.
			touchOffset = Vector3.Slerp(touchOffset , offset , Mathf.Clamp(damping*Time.smoothDeltaTime,0,1));
			transform.position=player.position+touchOffset;
			if(lerpLookAt){
                lerpPeriod-=Time.deltaTime;
                if(lerpPeriod<=0)
                {
                    lerpLookAt = false;
                }
                // The look point closes 3% of its gap to the player each frame until lerpPeriod
                // reaches zero.
                positionToLookAt=Vector3.Slerp(positionToLookAt,player.position,0.03f);
                transform.LookAt(positionToLookAt);
            }else{
                transform.LookAt(player.position);
            }	
		}
	}
	public void ResetPosition(){
		// Sets the angles to zero rather than back to freeCamVector, and the offset then eases
		// over through the slerp.
		touchVector = new Vector2(0,0);
	}
	
	/// <summary>
	/// Sets the camera distance.
	/// </summary>
	/// <param name="_distanceFromPlayer">_distance from player.</param>
	public void SetCameraDistance(float _distanceFromPlayer){
		distanceFromPlayer = _distanceFromPlayer;
		// Both values are updated so they stay the same length.
		cameraOffset = cameraOffset.normalized*_distanceFromPlayer;
	}
}
