/*
 * Runs the player camera with a targeting overlay. Free mode orbits the player from accumulated
 * touch drags and moves the mark objects. Battle is placed in FixedUpdate as a damped chase view
 * behind and above the ship with a separately smoothed look-at point, while LateUpdate only eases
 * the target-mark scale. Enemy and EndBattle aim at an enemy or circle the player. Collision
 * jitter and timed shakes are applied after placement in LateUpdate. The target-mark size is
 * derived from targetAngle by Start and SetTargetAngle.
 */
using UnityEngine;

public class FreeCameraNew : MonoBehaviour {
	public Transform player;
	public Transform enemy;
	public Transform playerDummy;
	public Transform cameraDummy;
	
	// Time to return camera behind the ships after a drag. 
	public float damping = 1.0f;
	// How fast to return to normal view (in seconds).
	public float cameraReturnRate = 1.0f;
	public float transitionTime = 1.0f;
	public float colliedPeriod = 0.2f;
	public float perlinSpeed = 0.1f;
	public float engineShakeSpeed = 0.02f;
	public float engineShakePeriod = 5.0f;
	
	public Vector3 cameraOffset = new Vector3(3.0f, 4.5f, -10.5f);
	
	public bool cameraReturnAfterDrag;
	
	public float distanceFromPlayer = 4.0f;
    public float verticalOffsetFactor = 0.3f;
	public Vector3 enemyCameraOffset = new Vector3(3f, 4.5f, 10.5f);

	public Vector2 freeCamVector = new Vector2(148, -18.5f);
	
	public Rect borderToIgnore = new Rect(108, 150, 108, 72);
	
	public Transform enemyCamTarget;
	
	public bool inputDisabled;
	
	private float touchFactor = 0.22f;
	
	public Vector2 touchVector = new Vector2(0, 0);
	
	private Vector2 currentVector = new Vector2(0, 0);
	
	public float cameraDragFactor = 1.0f;
	
	private float battleCameraSlerpRate = 5.0f;
	private float enemyCameraDistance = 4.0f;
	
	private int marginToIgnore = 208;
	
	private Vector3 touchOffset = new Vector3(0, 0, 0);
	
	public CameraModes cameraMode;
	private bool isCollided;
	private float collidedTime;
	
	// Targetting 
	public UIButtonMessageProp turnBtn;
	public Transform targetMark;
	public Transform targetCenter;
	public float distranceFromCircle = 50;
	public float targetMarkFactor = 0.005f;
	public float targetAngle = 20;
	
	public Transform enemyCircle;
	public float turningSpeed = 100f;
	// Shake
	private float shakeMagnitudeMax = 1.0f;
	
	private ShakeMode mode = ShakeMode.None;
	
	private Perlin noise;
	private bool isShaking;
	private float shakeDuration = 0.0f;
	private float shakeAccumulatedTime = 0.0f;
	
	private bool lerpLookAt = false;
	private float accumulatedTime;
	
	public float battleCamStayTime = 2.0f;
	
	private int touchCount;
	private Vector3 targetScale = Vector3.zero;
			
	
	private Vector3 _lookAtPosition = Vector3.zero;

	// Use this for initialization
	void Start () {
		borderToIgnore = new Rect(borderToIgnore.x * Constant.guiFactor, 
									borderToIgnore.y * Constant.guiFactor, 
									borderToIgnore.width * Constant.guiFactor, 
									borderToIgnore.height * Constant.guiFactor);
		if (noise == null){
			noise = new Perlin();
		}
		
		cameraOffset = cameraOffset.normalized * distanceFromPlayer * 1.5f;
		
		
		touchVector.x = freeCamVector.x;
		touchVector.y = freeCamVector.y;
		
		if (Constant.guiFactor < 1.0f)
			touchFactor = touchFactor / Constant.guiFactor;
		
		// The scale is the half-width of a targetAngle cone at distranceFromCircle, times
		// targetMarkFactor. Defaults: 50 × tan 20° (≈0.364) × 0.005 ≈ 0.091 on each axis. Start
		// applies it immediately.
		targetScale = new Vector3(1,1,1)* distranceFromCircle * Mathf.Tan(targetAngle * Mathf.PI / 180) * targetMarkFactor;
		targetMark.localScale = targetScale;
	}
	
	public void SetTargetAngle(float _angle){
		targetAngle = _angle;
		// Only the goal changes here; the mark grows or shrinks toward it through
		// UpdateTargetMarkScale, which runs only in Battle.
		targetScale = new Vector3(1,1,1)* distranceFromCircle * Mathf.Tan(targetAngle * Mathf.PI / 180) * targetMarkFactor;
	}
	
	private void UpdateTargetMarkScale(){
		// At 60 fps a factor of 5 × deltaTime closes about 8% of the remaining gap each frame.
		targetMark.localScale = Vector3.Lerp(targetMark.localScale, targetScale, Time.deltaTime * 5.0f);	
	}
	
	
	public void UpdateMarkDimension(){
		// The mark and center sit along the ship's forward axis and the enemy circle along the
		// camera's forward axis, all distranceFromCircle away and turned like the camera. Their
		// separation therefore follows the angle between where the ship points and where the
		// camera looks.
		targetMark.position = transform.position + player.forward * distranceFromCircle;
		targetMark.rotation = transform.rotation;
		
		targetCenter.position = transform.position + player.forward * distranceFromCircle;
		targetCenter.rotation = transform.rotation;
		
		enemyCircle.position = transform.position + transform.forward * distranceFromCircle;
		enemyCircle.rotation = transform.rotation;
	}
	
	void LateUpdate () {
		switch (cameraMode){
			case CameraModes.Free:
			{
				if (!inputDisabled){
					// This local touchCount hides the field of the same name.
					int touchCount = Input.touchCount;
					for (int idx = 0; idx < touchCount; idx++) {
						Touch touch = Input.GetTouch(idx);
						// cameraDragFactor scales the drag on top of touchFactor.
						touchVector += touch.deltaPosition * touchFactor * cameraDragFactor;
					}
				}
				touchVector.x = touchVector.x % 361;
				touchVector.y = Mathf.Clamp(touchVector.y, -70, 70);
				
				Vector3 finalOffset = Quaternion.AngleAxis(touchVector.x, player.up) * Quaternion.AngleAxis(touchVector.y, player.right) 
										* Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer;
				
				// A linear Lerp on the offset can make it shorter than distanceFromPlayer partway
				// through a large swing.
				touchOffset = Vector3.Lerp(touchOffset, finalOffset, Mathf.Clamp(damping * Time.smoothDeltaTime, 0, 1));
				
				transform.position = player.position + touchOffset;
				
				if (lerpLookAt){
					transform.forward = Vector3.Lerp(transform.forward, (player.position - transform.position).normalized, damping * Time.smoothDeltaTime);
					
				}else{
					transform.LookAt(player.position);
				}
				// The marks are moved after the camera so they match this frame's view.
				UpdateMarkDimension();
				break;
			}
			case CameraModes.Enemy:
				transform.LookAt(enemyCamTarget.position);
				break;
			case CameraModes.Battle:
				// In Battle, placement happens in FixedUpdate; this only eases the mark scale.
				UpdateTargetMarkScale();
				break;
			case CameraModes.EndBattle:
				Vector3 wantedPosition = player.position + (Quaternion.AngleAxis(Time.time * 10.0f % 361, player.up) * player.forward * distanceFromPlayer);
				transform.position = wantedPosition;
				transform.LookAt(player.position);
				break;
 		}
		
		if (isCollided){
			CollsionShaking();
			
			collidedTime = collidedTime + Time.deltaTime;
			
			if (collidedTime > colliedPeriod){
				isCollided = false;
			}
		}
		
		if (isShaking){
			ShakeNow();
		}
    }
	
	void FixedUpdate() {
		switch(cameraMode){
		case CameraModes.Battle:
		{
			// Placement is skipped in Battle when there is no ship to follow.
			if(player == null)
                break;
			// With distance 4 the camera aims for 3.6 units behind the ship and 1.2 units above
			// it.
			Vector3 wantedPosition = player.position + player.forward * -distanceFromPlayer * 0.9f + player.up * distanceFromPlayer * 0.3f;
			
			// dampen the processes of camera zoom in, must take care of time passed
			transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);
            // The look point is smoothed separately from the position, toward a point distance ×
            // verticalOffsetFactor above the ship (4 × 0.3 = 1.2 by default).
            _lookAtPosition = Vector3.Lerp(_lookAtPosition, player.position + player.up * distanceFromPlayer * verticalOffsetFactor, Time.deltaTime * damping);
            
            // Using player.up as the up vector makes the camera roll with the ship.
            transform.LookAt(_lookAtPosition,	player.up);
			UpdateMarkDimension();
			break;
		}
		}
		
	}
	private void CollsionShaking(){
		float tm = Time.time * perlinSpeed * 0.1365143f;
		float y = Time.time * perlinSpeed * 1.21688f;
		float z = Time.time * perlinSpeed * 2.5564f;
		
		Vector3 origin = transform.position;
		
		Vector3 offset = new Vector3(noise.Noise(tm + origin.x, tm + origin.y, tm + origin.z)
									, noise.Noise(y + origin.x, y + origin.y, y + origin.z)
									, noise.Noise(z + origin.x, z + origin.y, z + origin.z));
		// Normalising gives the jitter a fixed length of 0.15 units, whatever the size of the
		// noise values.
		offset = offset.normalized * 0.15f;
		transform.position = transform.position + offset;
	}
	
	public void SetCameraMode(CameraModes _mode, bool _isLerpLookAt = true){
		cameraMode = _mode;
		switch (cameraMode){
		case CameraModes.Free:
		{
			// Free mode keeps whatever touchVector currently holds and starts the blend from the
			// current camera offset.
			touchOffset = transform.position - player.position;
			
			lerpLookAt = _isLerpLookAt;
			
			if (!lerpLookAt){
				touchOffset = Quaternion.AngleAxis(touchVector.x, player.up) * Quaternion.AngleAxis(touchVector.y, player.right) 
					* Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer;
			}
			break;
		}
		case CameraModes.Battle:
			touchVector = new Vector2(0, 0);
			break;
		case CameraModes.EndBattle:
			// EndBattle hides all three mark objects and zeroes the player and camera rotations
			// before the orbit in LateUpdate takes over.
			targetMark.gameObject.SetActiveRecursively(false);
			targetCenter.gameObject.SetActiveRecursively(false);
			
			enemyCircle.gameObject.SetActiveRecursively(false);
			
			player.rotation = Quaternion.identity;
			transform.rotation = Quaternion.identity;
			break;
		}
		
	}
	
	public void ResetPosition(){
		touchVector = new Vector2(0, 0);
	}
	
	public void Collided(){
		isCollided = true;
		collidedTime = 0.0f;
	}
	
	public void SetCameraDistance(float _distanceFromPlayer, float _verticalOffsetFactor = 0.3f){
		distanceFromPlayer = _distanceFromPlayer;
		cameraOffset = cameraOffset.normalized * _distanceFromPlayer;
        // Leaving out the second argument resets the vertical look offset to 0.3.
        verticalOffsetFactor = _verticalOffsetFactor;
	}
	
	public void SetEnemyCamera(Transform _enemyTransform, float _cameraDistance){
		cameraMode = CameraModes.Enemy;
		enemyCamTarget = _enemyTransform;
		enemyCameraDistance = _cameraDistance;
		// Places the camera _cameraDistance from the enemy, along the normalised offset in the
		// enemy's own axes.
		Vector3 offset = (enemyCamTarget.forward * enemyCameraOffset.z + enemyCamTarget.up * enemyCameraOffset.y + enemyCamTarget.right * enemyCameraOffset.x).normalized * enemyCameraDistance;
		transform.position = enemyCamTarget.position + offset;
		transform.LookAt(enemyCamTarget.position);
	}
	
	void ShakeNow(){
		float shakeAmount = 0.0f;
		if (mode == ShakeMode.LookAtObject){
			// When this shake ends, isShaking is cleared and LateUpdate stops calling ShakeNow.
			// With mode None neither branch runs.
			if (shakeDuration > 0 && shakeAccumulatedTime < shakeDuration){
				shakeAccumulatedTime += Time.deltaTime;
				shakeAmount = MyCurve.SineHill(shakeAccumulatedTime/shakeDuration) * shakeMagnitudeMax;
				transform.LookAt(player.position + Random.insideUnitSphere * shakeAmount);
			}else{
				isShaking = false;
			}
		}else if (mode == ShakeMode.PositionOnly){
			if (shakeDuration > 0 && shakeAccumulatedTime < shakeDuration){
				shakeAccumulatedTime += Time.deltaTime;
				shakeAmount = MyCurve.SineHill(shakeAccumulatedTime/shakeDuration) * shakeMagnitudeMax;
				transform.position = transform.position + Random.insideUnitSphere * shakeAmount;
			}else{
				isShaking = false;
			}
		}
	}
	
	public void SetShaking(bool _shake, float _shakeDuration, float _shakeMagnitudeMax, ShakeMode _mode){
		isShaking = _shake;
		shakeDuration = _shakeDuration;
		shakeMagnitudeMax = _shakeMagnitudeMax;
		// Resets the elapsed time so each request starts a new shake curve.
		shakeAccumulatedTime = 0.0f;
		mode = _mode;
	}
	
	void StartShaking(float _shakeDuration){
		SetShaking(true, _shakeDuration, 1.0f, ShakeMode.PositionOnly);
	}
	
	void StopShaking(){
		SetShaking(false, 0.0f, 0.0f, ShakeMode.None);
	}
}
