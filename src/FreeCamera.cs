/*
 * Drives the battle camera through four modes set by SetCameraMode or SetEnemyCamera. Free turns
 * touch drags into orbit angles around the player, Battle frames the player against the enemy
 * through a dummy transform, Enemy looks at a chosen ship, and EndBattle circles the player
 * slowly. After the mode has placed the camera, LateUpdate layers Perlin jitter for a short time
 * after Collided and a timed shake after SetShaking, so both effects sit on top of that frame's
 * placement.
 */
using UnityEngine;

public class FreeCamera : MonoBehaviour {
	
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
	public Vector3 enemyCameraOffset = new Vector3(3f, 4.5f, 10.5f);

	public Vector2 freeCamVector = new Vector2(148, -18.5f);
	
	public Rect borderToIgnore = new Rect(108, 150, 108, 72);
	
	public Transform enemyCamTarget;
	
	public bool inputDisabled;
	
	private float touchFactor = 0.22f;
	
	private Vector2 touchVector = new Vector2(0, 0);
	
	private Vector2 currentVector = new Vector2(0, 0);
	
	private float battleCameraSlerpRate = 5.0f;
	private float enemyCameraDistance = 4.0f;
	
	private int marginToIgnore = 208;
	
	private Vector3 touchOffset = new Vector3(0, 0, 0);
	
	private CameraModes cameraMode;
	private bool isCollided;
	private float collidedTime;
	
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

	// Use this for initialization
	void Start () {
		// Start converts the base ignore rectangle to screen units with Constant.guiFactor.
		borderToIgnore = new Rect(borderToIgnore.x * Constant.guiFactor, 
									borderToIgnore.y * Constant.guiFactor, 
									borderToIgnore.width * Constant.guiFactor, 
									borderToIgnore.height * Constant.guiFactor);
		if (noise == null){
			noise = new Perlin();
		}
		
		// Keeps the offset's direction and sets its length to 1.5 × distance; with the default
		// distance of 4 this is 6.
		cameraOffset = cameraOffset.normalized * distanceFromPlayer * 1.5f;
		
		// The orbit starts at freeCamVector, which defaults to yaw 148° and pitch −18.5°.
		touchVector.x = freeCamVector.x;
		touchVector.y = freeCamVector.y;
		
		// When guiFactor is below 1 the drag sensitivity is raised, for example from 0.22 to 0.44
		// at factor 0.5.
		if (Constant.guiFactor < 1.0f)
			touchFactor = touchFactor / Constant.guiFactor;
	}
	
	void LateUpdate () {
		switch (cameraMode){
			case CameraModes.Free:
			{
				if (!inputDisabled){
					int activeTouches = Input.touchCount;
					for (int i = 0; i < activeTouches; i++) {
						Touch touch = Input.GetTouch(i);
						// The deltas of all touches are added, so two fingers dragging the same
						// way turn the camera twice as far.
						touchVector += touch.deltaPosition * touchFactor;
					}
				}
				// The C# remainder keeps the sign: 400 becomes 39 and −400 becomes −39. Pitch is
				// then held within ±70°.
				touchVector.x = touchVector.x % 361;
				touchVector.y = Mathf.Clamp(touchVector.y, -70, 70);
				
				// touchVector.y rotates about both the right and the forward axis, so pitch also
				// adds a matching roll to the offset.
				Vector3 finalOffset = Quaternion.AngleAxis(touchVector.x, player.up) * Quaternion.AngleAxis(touchVector.y, player.right) 
										* Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer;
				
				// The blend factor is clamped to 0..1 so a long frame cannot overshoot. With
				// damping 1 at 60 fps the offset moves about 1.7% of the way each frame.
				touchOffset = Vector3.Slerp(touchOffset, finalOffset, Mathf.Clamp(damping * Time.smoothDeltaTime, 0, 1));
				
				transform.position = player.position + touchOffset;
				
				if (lerpLookAt){
					// The gradual aim comes from Free mode entry with _isLerpLookAt true;
					// otherwise the camera snaps to face the player.
					transform.forward = Vector3.Lerp(transform.forward, (player.position - transform.position).normalized, damping * Time.smoothDeltaTime);
				}else{
					transform.LookAt(player.position);
				}
				break;
			}
			case CameraModes.Battle:
			{
				// The dummy is turned toward the enemy first, so pos0 lies behind and to the side
				// of the player along that line. cameraOffset.y is not used here.
				playerDummy.LookAt(enemy.position);
				Vector3 pos0 = player.position + playerDummy.forward * cameraOffset.z + playerDummy.right * cameraOffset.x;
				
				// angle1, angle2 and angle3 are the triangle's angles in radians at the camera,
				// the player and the enemy.
				float angle1 = Vector3.Angle(enemy.position - pos0, player.position - pos0) * Mathf.Deg2Rad;
				
				float dist20 = Vector3.Distance(player.position, pos0);
                float angle2 = Vector3.Angle(pos0 - player.position, enemy.position - player.position) * Mathf.Deg2Rad;
                float angle3 = Vector3.Angle(pos0 - enemy.position, player.position - enemy.position) * Mathf.Deg2Rad;
				
                float dist21 = Vector3.Distance(enemy.position, player.position);
                                
                // dist20 / sin(angle3) is the law-of-sines ratio for this triangle, multiplied by
                // the sine of a tenth of the camera angle. For example, angle1 = 30° uses sin(3°)
                // ≈ 0.052. Dividing by dist21 then gives the fraction from player toward enemy,
                // which Vector3.Lerp clamps to 0..1.
                float dist10 = (dist20 / Mathf.Sin(angle3)) * Mathf.Sin(angle1 / 10.0f);
                                
                Vector3 blendPos = Vector3.Lerp(player.position, enemy.position, dist10 / dist21);
                
                transform.position = pos0;
                
                // blendPos is reused as a direction. The current forward eases toward the blend
                // point after rotation by currentVector (x doubled about up, y about −right), and
                // adding the position turns it back into a point for LookAt.
                blendPos = Vector3.Lerp(transform.forward, Quaternion.AngleAxis(currentVector.x * 2, playerDummy.up) * Quaternion.AngleAxis(currentVector.y, -playerDummy.right) * (blendPos - transform.position).normalized, damping * Time.smoothDeltaTime) + transform.position;
                
                transform.LookAt(blendPos);
				break;
			}
			case CameraModes.Enemy:
				transform.LookAt(enemyCamTarget.position);
				break;
			
			case CameraModes.EndBattle:
				// Orbits at 10° per second of Time.time, so one full circle takes about 36 s.
				Vector3 wantedPosition = player.position + (Quaternion.AngleAxis(Time.time * 10.0f % 361, player.up) * player.forward * distanceFromPlayer);
				transform.position = wantedPosition;
				transform.LookAt(player.position);
				break;
 		}
		
		// The jitter runs after this frame's placement until collidedTime exceeds colliedPeriod
		// (0.2 s by default).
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
	
	private void CollsionShaking(){
		// Three different multipliers make each axis read a different part of the noise field. The
		// sample point also moves with the camera, and the raw noise values are added unscaled.
		float tm = Time.time * perlinSpeed * 0.1365143f;
		float y = Time.time * perlinSpeed * 1.21688f;
		float z = Time.time * perlinSpeed * 2.5564f;
		
		Vector3 origin = transform.position;
		
		Vector3 offset = new Vector3(noise.Noise(tm + origin.x, tm + origin.y, tm + origin.z)
									, noise.Noise(y + origin.x, y + origin.y, y + origin.z)
									, noise.Noise(z + origin.x, z + origin.y, z + origin.z));
		
		transform.position = transform.position + offset;
	}
	
	public void SetCameraMode(CameraModes _mode, bool _isLerpLookAt = true){
		cameraMode = _mode;
		switch (cameraMode){
		case CameraModes.Free:
			// Entering Free resets the angles to (90, −20) and keeps the current offset, so the
			// Slerp in LateUpdate moves smoothly from where the camera is. Without lerpLookAt the
			// offset is set straight to the orbit point, so the camera jumps there.
			touchVector = new Vector2(90, -20);
			touchOffset = transform.position - player.position;
			
			lerpLookAt = _isLerpLookAt;
			
			if (!lerpLookAt){
				touchOffset = Quaternion.AngleAxis(touchVector.x, player.up) * Quaternion.AngleAxis(touchVector.y, player.right) 
					* Quaternion.AngleAxis(touchVector.y, player.forward) * player.forward * distanceFromPlayer;
			}
			break;
		case CameraModes.Battle:
			// Battle clears the drag angles, so Free mode starts again from zero unless
			// SetCameraMode(Free) sets them.
			touchVector = new Vector2(0, 0);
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
	
	public void SetCameraDistance(float _distanceFromPlayer){
		distanceFromPlayer = _distanceFromPlayer;
		cameraOffset = cameraOffset.normalized * _distanceFromPlayer;
	}
	
	public void SetEnemyCamera(Transform _enemyTransform, float _cameraDistance){
		cameraMode = CameraModes.Enemy;
		enemyCamTarget = _enemyTransform;
		enemyCameraDistance = _cameraDistance;
		// The offset is built in the enemy's own axes, normalised and scaled to _cameraDistance.
		// With distance 4 the camera sits 4 units from the enemy, ahead of it, above and to its
		// right.
		Vector3 offset = (enemyCamTarget.forward * enemyCameraOffset.z + enemyCamTarget.up * enemyCameraOffset.y + enemyCamTarget.right * enemyCameraOffset.x).normalized * enemyCameraDistance;
		transform.position = enemyCamTarget.position + offset;
		transform.LookAt(enemyCamTarget.position);
	}
	
	void ShakeNow(){
		float shakeAmount = 0.0f;
		// The shake size is MyCurve.SineHill of the elapsed fraction (0..1) times
		// shakeMagnitudeMax. LookAtObject jitters the aim point and PositionOnly jitters the
		// position. A duration of 0 ends the shake on the first call, and with mode None neither
		// branch runs.
		if (mode == ShakeMode.LookAtObject){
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
		// Every call restarts the elapsed time, so a new shake replaces any shake still running.
		isShaking = _shake;
		shakeDuration = _shakeDuration;
		shakeMagnitudeMax = _shakeMagnitudeMax;
		shakeAccumulatedTime = 0.0f;
		mode = _mode;
	}
	
	void StartShaking(float _shakeDuration){
		// Requests a position-only shake with magnitude 1.
		SetShaking(true, _shakeDuration, 1.0f, ShakeMode.PositionOnly);
	}
	
	void StopShaking(){
		SetShaking(false, 0.0f, 0.0f, ShakeMode.None);
	}
}
