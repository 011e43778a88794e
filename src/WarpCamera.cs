/*
 * Drives a camera around a player ship in LateUpdate through five modes. In Free mode one-finger
 * drags orbit the camera, two-finger pinches scale zoomFactor, and the offset is eased with Slerp;
 * TurningToTarget and AutoPilot place it at fixed offsets, and CutScene only looks at target.
 * SetMode snapshots the player's axes before switching mode, and SetShaking arms a timed shake.
 * EngineShaking then plays that shake after the mode logic, turning the view in Free mode and
 * jittering the position in MoveToTarget.
 */
using UnityEngine;

public class WarpCamera : MonoBehaviour {

	public Transform			player;
	public Transform			target;
		
	private bool				isEngineShaking = false;
	private Vector3				shipPositionWhenEngineStart;
	
	/// <summary>
	/// The x is the yaw and the y the pitch, in degrees, copied into touchVector.
	/// </summary>
	public Vector2				freeCamVector = new Vector3(-37.5f,-34.0f);
	public Vector2				warpCamVector = new Vector3(81.5f,-26.5f);
	
	/// <summary>
	/// These offsets lie along the player's right, up and forward axes; TurningToTarget uses the
	/// first and MoveToTarget the second, and SetCameraDistance rescales both.
	/// </summary>
	public Vector3				warpCamDistance1 = new Vector3(1.0f, 0.5f, 4.5f);
	public Vector3				warpCamDistance2 = new Vector3(-1.0f, -1.0f, 4.5f);

	public float				damping = 2.0f;
	public float				cameraReturnRate = 1.5f;
	public float				transitionTime = 1.0f;
	public float				engineShakeFactor = 0.2f;
	public int					screenRightToIngore = 188;

	public float 				distanceFromPlayer = 4.0f;
	public bool					cameraReturnAfterDrag;

	private float 				touchFactor = 0.25f;
	private Vector2 			touchVector = new Vector2(10, 10);
			
	private float			battleCameraSlerpRate = 5.0f;
	private Vector3			touchOffset = new Vector3(0.0f, 0.0f, 0.0f);
		
	private WarpCameraMode		mode;
	private float				shakeDuration;
	private float				shakeMagnitudeMax;		
	private float				shakeAccumulatedTime;
	
	private Vector3				playerForward;
	private Vector3				playerRight;
	private Vector3				playerUp;

	private Vector2				currentVector;
	
	private Vector3				positionToLookAt;
		
	private HillCurve			hillCurve = new HillCurve(0.15f, 0.3f, -0.3f, 0.8f, 0.9f, 4.1f);
	
	/// <summary>
	/// Holds the finger spacing from the previous pinch frame; zero means no pinch was in progress,
	/// so the first pinch frame only records a distance.
	/// </summary>
	private float 				zoomDistance;
	//用来进行缩放的参数
	private float 				zoomFactor = 1.0f;
	
	
	// Use this for initialization
	void Start () {
		// Free mode starts from the free-camera angles.
		touchVector = freeCamVector;
	}

	private bool underControl = true;

	/// <summary>
	/// When false, Free mode ignores touches but still eases toward the current angles.
	/// </summary>
	public void SetControlActive(bool _status) {
		this.underControl = _status;
	}
	
	/// <summary>
	/// Sets touchOffset straight to the orbit offset without Slerp, so the next Free frame starts
	/// already settled.
	/// </summary>
	public void FollowPlayerAtOnce() {
		touchOffset = Quaternion.AngleAxis(touchVector.x, player.up) 
			* Quaternion.AngleAxis(touchVector.y, player.right)
				* Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer * zoomFactor;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		int touchCount = Input.touchCount;
		
		switch(mode) {
			case WarpCameraMode.Free:{
				
					if(underControl) {
					//处理放大和缩小,只处理双点触屏
					if(Input.touchCount == 2){
						Touch t1 = Input.GetTouch(0);
						Touch t2 = Input.GetTouch(1);
				
						
						// Example: fingers moving from 300 to 200 pixels apart give curGesture
						// 0.1, so zoomFactor 1.0 becomes 1.1 and the camera backs off; the factor
						// stays within 0.5 to 2.
						float curDistance = Vector2.Distance(t1.position, t2.position);					
						float curGesture = (zoomDistance - curDistance) * 0.001f;
						if(zoomDistance != 0.0f) {
							zoomFactor = Mathf.Clamp(zoomFactor * (1 + curGesture), 0.5f, 2f);
						}
						zoomDistance = curDistance;						
						
				}else{
						// Resetting zoomDistance makes the next pinch start fresh instead of
						// jumping from an old spacing.
						zoomDistance = 0.0f;
						
						for(int i = 0; i < touchCount; i++) {						
							Touch touch = Input.GetTouch(i);
							// Each touch adds its drag scaled by 0.25, so a 40-pixel horizontal
							// swipe turns the yaw by 10 degrees.
							touchVector = touchVector + touch.deltaPosition * touchFactor;
						}
						
						//让数值变化自然，并且经得住数值循环，不溢出
						touchVector.x = touchVector.x % 361;
						// The yaw wraps through the float remainder by 361 so it stays bounded,
						// while the pitch is clamped to between -70 and 70 degrees.
						touchVector.y = Mathf.Clamp(touchVector.y, -70, 70);
				}
				
					}
					
				
					// Rotates player.forward by the yaw about up, then by the same touchVector.y
					// about right and about forward, and scales it by distance and zoom; this
					// local hides the target field.
					Vector3 target = Quaternion.AngleAxis(touchVector.x, player.up) 
						* Quaternion.AngleAxis(touchVector.y, player.right)
						* Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer * zoomFactor; 
					
				// With no touches, auto return shrinks both angles toward zero; at 60 fps and rate
				// 1.5 they are multiplied by 0.975 each frame.
				if(touchCount == 0 && cameraReturnAfterDrag) {
							touchVector = touchVector * Mathf.Clamp(1 - cameraReturnRate * Time.deltaTime, 0, 1);
				}
				

				// Damping 2 at about 60 fps moves the offset roughly 3% of the way toward the
				// target per frame.
				touchOffset = Vector3.Slerp(touchOffset, target, Mathf.Clamp(damping * Time.smoothDeltaTime, 0, 1));
				transform.position = player.position + touchOffset;
				transform.LookAt(player.position);

			}break;
			
			case WarpCameraMode.TurningToTarget: {
				// Uses the axes frozen by SetMode, so the camera holds the same offset while the
				// ship turns but still follows its position.
				transform.position = player.position 
					+ playerForward * warpCamDistance1.z 
						+ playerUp * warpCamDistance1.y 
							+ playerRight * warpCamDistance1.x; 
				transform.LookAt(player.position);
			}break;
			
			// The position is set once in SetMode; only the shake below changes it afterwards.
			case WarpCameraMode.MoveToTarget: {
			}break;
			
			case WarpCameraMode.AutoPilot: {
				// Same orbit as Free mode but without zoom or easing, so the camera snaps to the
				// current angles.
				touchOffset = Quaternion.AngleAxis(touchVector.x, player.up) 
					* Quaternion.AngleAxis(touchVector.y, player.right)
						* Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer;
				transform.position = player.position + touchOffset;
				transform.LookAt(player.position);
			}break;

			case WarpCameraMode.CutScene: {
				transform.LookAt(target);
			}break;
		}
		
		// The shake runs after positioning so it disturbs the final pose: Free mode only rotates
		// and MoveToTarget only moves.
		if(isEngineShaking && mode == WarpCameraMode.Free) {
			EngineShaking(true);
		}
		else if(isEngineShaking && mode == WarpCameraMode.MoveToTarget) {
			EngineShaking(false);
		}
	}
	
	private void EngineShaking(bool shakeRotation) {
		if(shakeRotation) {
		// A timed shake runs while the accumulated time is under shakeDuration, scaled by SineHill
		// of its progress; after that, or with no duration, a constant jitter of engineShakeFactor
		// goes on.
		if(shakeDuration > 0f && shakeAccumulatedTime < shakeDuration) {
			shakeAccumulatedTime += Time.deltaTime;
			float shakeRatio = MyCurve.SineHill(shakeAccumulatedTime/shakeDuration) * shakeMagnitudeMax;
				// While the shake is timed, zoomFactor eases from 1 to 0.8 and is already 0.3 of
				// the way there at the start; halfway through, t is 0.8 and the factor is 0.84.
				zoomFactor = Mathf.Lerp(1f, 0.8f, Mathf.Clamp(shakeAccumulatedTime/shakeDuration + 0.3f, 0, 1));
			transform.LookAt(player.position + Random.insideUnitSphere * shakeRatio);
		}
		else {
			// do engine shaking as constant
			transform.LookAt(player.position + Random.insideUnitSphere * engineShakeFactor);
		}
		}
		else {
			if(shakeDuration > 0f && shakeAccumulatedTime < shakeDuration) {
			shakeAccumulatedTime += Time.deltaTime;
			float shakeRatio = MyCurve.SineHill(shakeAccumulatedTime/shakeDuration) * shakeMagnitudeMax;
			transform.position = transform.position + Random.insideUnitSphere * shakeRatio;
		}
		else {
			// do engine shaking as constant
			transform.position = transform.position + Random.insideUnitSphere * engineShakeFactor;
		}
		}
	}

	/// <summary>
	/// Clears the local rotation and switches to CutScene, where LateUpdate only aims at target.
	/// </summary>
	public void SetTarget(Transform _target) {
		target = _target;
		transform.localRotation = Quaternion.identity;
		mode = WarpCameraMode.CutScene;
	}
	
	public void SetMode(WarpCameraMode _mode, bool _shake) {
		// Snapshotting the axes here fixes the TurningToTarget and MoveToTarget framing to the
		// ship's orientation at this moment.
		playerForward = player.forward;
		playerRight = player.right;
		playerUp = player.up;
		switch(_mode) {
		case WarpCameraMode.MoveToTarget: {
			transform.position = player.position 
				+ playerForward * warpCamDistance2.z 
					+ playerUp * warpCamDistance2.y 
						+ playerRight * warpCamDistance2.x;
			// Aims at a point twice distanceFromPlayer ahead of the ship.
			transform.LookAt(player.position + player.forward * distanceFromPlayer * 2);
		}break;
			
		case WarpCameraMode.AutoPilot: {
			transform.position = player.position + player.forward * distanceFromPlayer;
			positionToLookAt = player.position;
		}break;
		}
		mode = _mode;
		// Sets the shake flag without resetting the timed shake state.
		isEngineShaking = _shake;
	}
	
	public void SetWarpCamVector() {
		touchVector = warpCamVector;
	}
	
	public void SetShaking(bool _shake, float _shakeDuration, float _shakeMagnitudeMax){
		isEngineShaking = _shake;
		shakeDuration = _shakeDuration;
		shakeMagnitudeMax = _shakeMagnitudeMax;
		shakeAccumulatedTime = 0.0f;
	}
	
	public void SetCameraDistance(float _distanceFromPlayer) {
		distanceFromPlayer = _distanceFromPlayer;
		// Keeps each offset's direction but sets its length, so a distance of 4 gives
		// TurningToTarget an offset of length 2 and MoveToTarget one of length 16.
		warpCamDistance1 = warpCamDistance1.normalized * distanceFromPlayer * 0.5f;
		warpCamDistance2 = warpCamDistance2.normalized * distanceFromPlayer * 4.0f;	
	}

	/// <summary>
	/// Arms a timed shake with a peak magnitude of 0.5.
	/// </summary>
	private void StartShaking(float _shakeDuration){
		Debug.Log("StartShaking");
		SetShaking (true, _shakeDuration, 0.5f);
	}
	
	/// <summary>
	/// Turns shaking off and zeroes its timing.
	/// </summary>
	private void StopShaking(){
		SetShaking (false, 0.0f, 0.0f);		
	}
}
