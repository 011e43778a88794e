/*
 * Places and aims a camera around the player according to `mode`. FixedUpdate sets the position:
 * Free slerps toward a point behind and above the ship, TurningToTarget pins the camera at an
 * offset along the cached player axes, AutoPilot orbits at the `touchVector` angles, and CutScene
 * leaves the position alone. LateUpdate then aims the camera for each mode, so position is settled
 * before orientation. SetMode, SetTarget and SetWarpCamVector switch this state, and
 * SetCameraDistance rescales every distance-derived offset together.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {
	
	public Transform player;
	public Transform playerDummy;
	public Transform target;
	
	private Vector3 shipPositionWhenEngineStart;
	
	// Time to return camera behind the ships after a drag. 
	public float damping = 2.0f;
	// How fast to return to normal view (in seconds).
	public float cameraReturnRate = 1.5f;
	public float transitionTime = 1.0f;
	public float engineShakeFactor = 0.2f;
	
	public bool cameraReturnAfterDrag;
	public int screenRightToIngore = 188;
	
	public float distanceFromPlayer = 4.0f;
	public float height = 3.0f;
	
	public float rotationDamping  = 10.0f;
	private float touchFactor = 0.25f;
	
	public Vector3 focusOffset = new Vector3(0, 0.3f, -1.0f);
	private Vector2 touchVector = new Vector2(10, 10);
	public Vector2 warpCamVector = new Vector2(81.5f, -26.5f);
	public UIAimCenter aimCenter;
	
	private float battleCameraSlerpRate = 5.0f;
	
	private Vector3 touchOffset = new Vector3(0, 0, 0);
	
	private HillCurve hillCurve = new HillCurve(0.15f, 0.3f, -0.3f, 0.8f, 0.9f, 4.1f);
	
	public WarpCameraMode mode; 
	
	// Shake
	private float shakeDuration = 0.0f;
	private float shakeMagnitudeMax = 0.0f;
	private float shakeAccumulatedTime = 0.0f;
	
	public Vector3 warpCamDistance1 = new Vector3(1.0f, 0.5f, 4.5f);
	public Vector3 warpCamDistance2 = new Vector3(-1.0f, -1.0f, 4.5f);
	private Vector3 playerForward;
	private Vector3 playerRight;
	private Vector3 playerUp;
	
	// AutoPilote
	private Vector2 currentVector;
	
	// CutScene
	private bool underControl = true;
	
	private Vector3 positionToLookAt;

	private float zoomDistance;

	// Use this for initialization
	void Start () {
		
	}
	
	public void SetControlActive(bool _status){
		underControl = _status;
		
	}

	void FixedUpdate () {
		switch(mode){
			case WarpCameraMode.Free:
				if (transform == null || player == null){
					return;
				}
				
				// With distanceFromPlayer 4 the wanted point is 3.6 units behind the ship along
				// its forward axis and 1.2 units above along its up axis.
				Vector3 wantedPosition = player.position + (player.forward * -distanceFromPlayer * 0.9f) + (player.up * distanceFromPlayer * 0.3f);
				
				// dampen the processes of camera zoom in, must take care of time passed
				transform.position = Vector3.Slerp(transform.position, wantedPosition, Time.smoothDeltaTime * damping);
				
				// The aim point is raised by the same 0.3 × distance as the wanted position, and
				// passing player.up as the up vector makes the camera roll with the ship.
				transform.LookAt(player.position + player.up * distanceFromPlayer * 0.3f, player.up);
				break;
			case WarpCameraMode.TurningToTarget:
				// warpCamDistance1 is read in ship space: x along right, y along up, z along
				// forward. It is added with no smoothing, so the camera follows the ship rigidly.
				transform.position = player.position + (playerForward * warpCamDistance1.z) + (playerUp * warpCamDistance1.y) + (playerRight * warpCamDistance1.x);
				break;
			case WarpCameraMode.AutoPilot:
				// Yaws by touchVector.x around the ship's up axis, then rotates by touchVector.y
				// around both right and forward, and scales the ship's forward by the distance.
				// The camera therefore sits on a sphere of radius distanceFromPlayer around the
				// player.
				touchOffset = Quaternion.AngleAxis(touchVector.x, player.up) * Quaternion.AngleAxis(touchVector.y, player.right) * Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer;
				transform.position = (player.position + touchOffset);
				break;
			case WarpCameraMode.CutScene:
				break;
		}
		
	}

	void LateUpdate () {
		switch (mode){
			case WarpCameraMode.Free:
				// In Free mode the orientation was already set in FixedUpdate, so here only the
				// aim mark is refreshed, after movement for the frame is done.
				aimCenter.UpdateMark();
				break;
			case WarpCameraMode.TurningToTarget:
				transform.LookAt(player.position);
				break;
			case WarpCameraMode.AutoPilot:
				transform.LookAt(player.position);
				break;
			case WarpCameraMode.CutScene:
				if (target != null){
					// CutScene changes only orientation; a null target leaves the camera as it
					// was.
					transform.LookAt(target);
				}
				break;
		}
	}
	
	public void SetTarget(Transform _target){
		target = _target;
		// Resetting the local rotation before entering CutScene clears any leftover roll, so
		// LookAt starts from a neutral pose.
		transform.localRotation = Quaternion.identity;
		mode = WarpCameraMode.CutScene;
	}
	
	public void SetMode(WarpCameraMode _mode, bool _shake = false){
		switch(_mode){
			case WarpCameraMode.AutoPilot:
				// On entering AutoPilot the camera snaps in front of the ship at full distance; on
				// the next FixedUpdate the orbit placement replaces this position.
				transform.position = player.position + player.forward * distanceFromPlayer;
				positionToLookAt = player.position;
				break;
		}
		mode = _mode;
	}
	
	public void SetWarpCamVector(){
		// With the default warpCamVector, AutoPilot orbits at yaw 81.5° and pitch/roll −26.5°.
		touchVector = warpCamVector;
	}
	public void SetShaking(bool _shake, float _shakeDuration, float _shakeMagnitudeMax){
		// Stores the duration and magnitude and restarts the elapsed-time counter.
		shakeDuration = _shakeDuration;
		shakeMagnitudeMax = _shakeMagnitudeMax;
		shakeAccumulatedTime = 0.0f;
	}
	
	public void SetCameraDistance(float _distanceFromPlayer){
		distanceFromPlayer = _distanceFromPlayer;
		// Height becomes 0.3 × distance. Both warp offsets keep their direction but get new
		// lengths: with distance 4, warpCamDistance1 (length ≈4.64) shrinks to 2, and
		// warpCamDistance2 becomes 16.
		height = _distanceFromPlayer*0.3f;
		warpCamDistance1 = warpCamDistance1.normalized * distanceFromPlayer * 0.5f;
		warpCamDistance2 = warpCamDistance2.normalized * distanceFromPlayer * 4.0f;
	}
	
	void StartShaking(float _shakeDuration){
		Debug.Log ("StartShaking");
		SetShaking(true, _shakeDuration, 0.5f);
	}
	
	void StopShaking(){
		SetShaking(false, 0.0f, 0.0f);
	}
}
