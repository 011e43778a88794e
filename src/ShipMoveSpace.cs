/*
 * Flies a player or NPC ship by adding Rigidbody torque and thrust from whichever joystick or
 * accelerator control is active, or follows a leader at a fixed world offset. Static events from
 * fuel and option classes are subscribed in OnEnable and dropped in OnDisable; they switch the
 * input source, flip the Y-axis sign and gate the afterburner. The afterburner doubles thrust
 * through speedMultiplier and raises onAfterburnerOn or onAfterburnerOff. SetTarget aims the dummy
 * at a new target, records turn parameters and puts the warp camera into its turning mode.
 * Collisions raise onCollision for the player or flip an NPC's heading.
 */
using UnityEngine;

public class ShipMoveSpace : MonoBehaviour {

    public  Transform target;
    public  Transform dummy;
    public  Transform leader;

    public  Vector3 originWhenNoTarget = Vector3.zero;

    public  float speed = 1;
    public float turningSpeed = 0.1f;
	
	private Vector3 _up;
    private Vector3 _forward;

	private bool directionCorrect;
	
	private WarpCamera warpCamera;
	
	private float shakeTime;
	private float turnTime;

    public ShipModel shipModel;

    public Joystick joystick;
    public AcceleratorControl accelerator;

    public Transform shipObject;

    public float      emitterSpeed = -30;
    private ParticleEmitter meteorEmitter;
    private GameObject      meteorObject;


    private Vector3 offsetFromLeader;

    public float minTurningTimeWhenWarp = 3;
    public float shakePeriod = 1.5f;
    public float   turningRateWhenWarp = 0.5f;
    private float  currentTurningRateWhenWarp;

    public  bool        isActive = true;

    private Vector3     turnEulerAngle = new Vector3(0, 0, 0);
    private Vector3     oriEulerAngle = new Vector3(0, 0, 0);

    public  float       minTurningCurveMagnitude = 15;

    private HillCurve   hillCurve = new HillCurve(0.15f, 0.3f, -0.3f, 0.7f, 0.85f, 4.1f);
    private float       turningCurveMagnitude = 25;

    /// <summary>
    /// Thrust factor read in FixedUpdate: 1 normally, 2 while the afterburner is on.
    /// </summary>
    public  float        speedMultiplier = 1;

    public GameObject afterBurnerEffect;

    private Vector3 forwardNoSkew;

    private float   skewAngle = 0;
    private float skewAngleY = 0;
    private Vector2 touchVector;
    private Quaternion rotationWithoutSkew;
    private bool lastAfterBurnerStatus = true;
    private bool isNoFuel = false;

    public static event System.Action onCollision;
    public static event System.Action onAfterburnerOn;
    public static event System.Action onAfterburnerOff;

    public int yaxisAdjust = 1; // for Y axis up/down reverse
    public bool isJoystick = true;

    private float _y;

    private LoadScene loadScene;


    public bool isPlayer;
    public bool isNpc;


    void OnEnable()
    {
        ControlFuel.noFuelEvent += OnNoFuel;
        ControlFuel.haveFuelEvent += OnHaveFuel;

        UIOption.yaxisControlChanged += OnYaxisChanged;
        UIOption.joystickActive += OnJoystickActive;
        UIOption.acceleratorActive += OnAcceleratorActive;
        // Reads the stored Y-axis preference immediately, so the sign is right before any change
        // event arrives.
        OnYaxisChanged();

        // A missing "Is Joystick" preference defaults to 1, meaning joystick input.
        isJoystick = PlayerPrefs.GetInt("Is Joystick", 1) > 0 ? true : false;

    }
    void OnDisable()
    {
        ControlFuel.noFuelEvent -= OnNoFuel;
        ControlFuel.haveFuelEvent -= OnHaveFuel;
        UIOption.yaxisControlChanged -= OnYaxisChanged;
        UIOption.joystickActive -= OnJoystickActive;
        UIOption.acceleratorActive -= OnAcceleratorActive;
    }
    void Start()
    {
        warpCamera = GameObject.FindWithTag("FreeCamera").GetComponent<WarpCamera>();
        if (target != null)
        {
            dummy.LookAt(target.position);
			
			_up = dummy.up;
        }
        else
        {
            _up = transform.up;
        }
        
        rotationWithoutSkew = transform.rotation;

        Transform t_meteorEffect = transform.Find("MeteorEffect");
        
        if (leader != null)
        {
            // The offset is in world space, so LateUpdate keeps it fixed even as the leader
            // rotates.
            offsetFromLeader = transform.position - leader.position;
        }
        speedMultiplier = 1;
        GameObject t_gameController = GameObject.FindWithTag("GameController");
        if (t_gameController != null)
        {
            loadScene = t_gameController.GetComponent<LoadScene>();
        }

        isJoystick = PlayerPrefs.GetInt("Is Joystick", 1) > 0 ? true : false;

    }
    public void WarpingStarted(){
        if (meteorEmitter != null)
        {
            // Raises meteor emission while warping; WarpingEnded drops it back to 5.
            meteorEmitter.minEmission = 30;
            meteorEmitter.maxEmission = 30;
        }
    }

    public void WarpingEnded()
    {
        if (meteorEmitter != null)
        {
            meteorEmitter.minEmission = 5;
            meteorEmitter.maxEmission = 5;
        }
    }

    void LateUpdate()
    { 
        if (leader != null)
        {
            // Runs after other updates each frame, placing the ship at the world offset from the
            // leader and copying its rotation.
            transform.position = leader.position + offsetFromLeader;
            transform.rotation = leader.rotation;
        }
    }
    void FixedUpdate() {
		if(isActive){
            // With a leader set, no forces are added and LateUpdate positions the ship instead.
            if(leader == null && transform != null)
            {   
                if( accelerator != null && !isJoystick)
                {
                    // Torque axis combines yaw from x and pitch from y; normalising makes turn
                    // strength independent of deflection, and a centred stick normalises to zero,
                    // so no torque is added.
                    rigidbody.AddTorque((transform.up * accelerator.position.x + transform.right * -accelerator.position.y * yaxisAdjust).normalized * turningSpeed);
                    // Drag shrinks as the stick moves out. Centred it is 20, half deflection gives
                    // 20 - 19*0.25 = 15.25, and full deflection gives 1, so the ship stops turning
                    // quickly on release.
                    rigidbody.angularDrag = -19 * Mathf.Pow(Mathf.Min(accelerator.position.magnitude, 1), 2) + 20;
                    rigidbody.AddForce(transform.forward * speed * speedMultiplier);
                }
                if (isJoystick)
                {
                    if (joystick != null)
                    {
                        rigidbody.AddTorque((transform.up * joystick.position.x + transform.right * -joystick.position.y * yaxisAdjust).normalized * turningSpeed);
                        rigidbody.angularDrag = -19 * Mathf.Pow(Mathf.Min(joystick.position.magnitude, 1), 2) + 20;
                        rigidbody.AddForce(transform.forward * speed * speedMultiplier);
                    }
                    else
                    {
                        // Without a joystick object, the ship keeps thrusting straight at base
                        // speed, ignoring the afterburner multiplier.
                        rigidbody.AddForce(transform.forward * speed);
                    }
                }
             
            }
		}
	}
	
	public void SetTarget(Transform _target){

		target = _target;
		if (_target != null)
		{
			dummy.LookAt(target.position);
			
			_up = dummy.up;
			_forward = transform.forward;

			shakeTime = 0;
			Vector3 directionToTarget = (target.position - transform.position).normalized;
			float angleToTarget = Vector3.Angle(transform.forward, directionToTarget);

			// The turn rate is capped at 1/minTurningTimeWhenWarp. Example: rate 0.5 and a 45
			// degree turn give 1.0, capped to 0.333 when the minimum time is 3. A 0 degree angle
			// divides to infinity, which the cap also catches.
			currentTurningRateWhenWarp = Mathf.Min(turningRateWhenWarp * 90 / angleToTarget, 1/minTurningTimeWhenWarp);

			// Scales 0 to 180 degrees onto 0 to 50, but never below minTurningCurveMagnitude; 90
			// degrees gives 25.
			turningCurveMagnitude = Mathf.Max(angleToTarget * 50 / 180, minTurningCurveMagnitude);

			isActive = true;
			
			turnEulerAngle = dummy.rotation.eulerAngles - transform.rotation.eulerAngles;
			// Wraps each Euler difference into -180 to 180 to take the short way round. Example:
			// 350 - 10 = 340 becomes -20.
			if (turnEulerAngle.x > 180){
				turnEulerAngle.x = turnEulerAngle.x - 360;
			}
			else if (turnEulerAngle.x < -180){
				turnEulerAngle.x = 360 + turnEulerAngle.x;
			}
			if (turnEulerAngle.y > 180){
				turnEulerAngle.y = turnEulerAngle.y - 360;
			}
			else if (turnEulerAngle.y < -180){
				turnEulerAngle.y = 360 + turnEulerAngle.y;
			}
			if (turnEulerAngle.z > 180){
				turnEulerAngle.z = turnEulerAngle.z - 360;
			}
			else if (turnEulerAngle.z < -180){
				turnEulerAngle.z = 360 + turnEulerAngle.z;
			}

			oriEulerAngle = transform.rotation.eulerAngles;

			// Lets a parent react to the new target; no receiver is required.
			SendMessageUpwards("DestroyMyself", null, SendMessageOptions.DontRequireReceiver);
            if (warpCamera != null) {
				warpCamera.SetMode (WarpCameraMode.TurningToTarget, false);
			}
		}else{
			// Clearing the target keeps the current up axis as the reference.
			_up = transform.up;
			directionCorrect = false;
		}
	}

    public void SetLeader(Transform _leader)
    {
        leader = _leader;
        offsetFromLeader = transform.position - leader.position;
    }

    void SetMove(bool _status)
    {
        isActive = _status;
        // Re-capturing the offset on activation keeps the ship where it is, instead of snapping
        // back to the old offset.
        if (isActive && leader != null)
        {
            offsetFromLeader = transform.position - leader.position;
        }
    }

    void OnCollisionStay(Collision collision)
    {
        // A player ship raises the shared collision event only when something has subscribed;
        // otherwise control falls through to the NPC check.
        if(onCollision != null && isPlayer)
        {
            onCollision();
        }
        else if(isNpc && Vector3.Dot(transform.forward, collision.transform.position - transform.position) > 0){
            // NPC ships heading into what they touch reverse once, instead of raising the player
            // collision event.
            transform.forward = -transform.forward;
        }

    }

    void OnEnableAfterBurner()
    {
        if (!isNoFuel && afterBurnerEffect != null)
        {
            // loadScene is null in a scene without a GameController.
            if (loadScene != null) { loadScene.PlaySfx((int)SFX.fastMove); }
            SendMessage("SetEngineFireToMax");
            afterBurnerEffect.SetActiveRecursively(true);
            // Doubles thrust in FixedUpdate; no effect while out of fuel or without an effect
            // object.
            speedMultiplier = 2;
            if (onAfterburnerOn != null) { onAfterburnerOn(); }
        }
    }

    void OnDisableAfterBurner(){
        if (afterBurnerEffect != null)
        {
            SendMessage("SetEngineFireToMin");
            afterBurnerEffect.SetActiveRecursively(false);
            speedMultiplier = 1;
            if (onAfterburnerOff != null) { onAfterburnerOff(); }
        }
    }

    void OnNoFuel()
    {
        isNoFuel = true;
        // Running out of fuel forces the afterburner off; OnHaveFuel only clears the flag and does
        // not turn it back on.
        OnDisableAfterBurner();
        
    }

    void OnHaveFuel()
    {
        isNoFuel = false;

    }

    void OnYaxisChanged()
    {
        // A stored value above 0 gives 1 and anything else gives -1, so a missing preference
        // yields -1. FixedUpdate multiplies -y by this, so by default the pitch torque has the
        // same sign as the stick's y.
        yaxisAdjust = PlayerPrefs.GetInt("YAXIS", 0) > 0 ? 1 : -1;
    }

    void OnJoystickActive()
    {
        isJoystick = true;
    }

    void OnAcceleratorActive()
    {
        isJoystick = false;
    }
   
}
