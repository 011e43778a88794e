/*
 * Runs the player's ship during a battle. LoadModel reads the saved ship, its property and model
 * data and each crewed facility slot, then fills the five parallel button arrays and spawns or
 * reuses the ship prefab. Each LateUpdate runs in a fixed order: speed-debuff timer, speed choice,
 * MP regeneration, shield regeneration, button availability and body effects, then
 * ControlAllweapons, which builds per-enemy lock timers inside the target cone and fires at most
 * one pressed button. Victory and defeat checks, injury flashes and ammo reloads follow.
 * FixedUpdate turns joystick or accelerometer input into torque and forward force. Other objects
 * call in through DeductHp, Stun, ControlSpeed, WeaponComing and the HP, MP and DM adjusters; the
 * lock arrays are indexed like enemies and are sized only in SetEnemies.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Button index 0..4 is the shared key for every eq*, buttonType, modelCount and eqBtn array, so a
/// value written at index k by LoadModel is read back at k by ControlAllweapons, ControlWeapon and
/// ControlEquipment.
/// </summary>
public class BattleControlNew : MonoBehaviour {
	/// <summary>
	/// Bound of the per-button loops in Awake, ResetHp, LoadModel and UpdateWeaponStatus; the
	/// fixed-size arrays below are declared with 5 entries to match it.
	/// </summary>
	public const int weaponArraySize = 5;
	public const int buttonArraySize = 5;

	/*Attributes of Player Ship*/
	public int dmMax				= 100;
	/// <summary>
	/// Shield points restored per second while the shield is down; LoadModel overwrites it from the
	/// saved ship.
	/// </summary>
	public float dmRegenRate;
	public AudioSource chargeSound;

	public float hpMax 			= 100;
	public float mpMax 			= 100;
	public float speed 			= 2f;
	public float turningSpeed 		= 0.4f;
	/// <summary>
	/// MP added per second by UpdateMp; LoadModel replaces it with the ship's value.
	/// </summary>
	private float mpRechargeRate 	= 2f;
	public bool isDisplaying 		= true;
	public float defensePeriod 		= 5f;
	public float defenseCoolDown 	= 4f;
	/// <summary>
	/// Half-width in degrees of the cone in which an enemy counts as in focus; OnTurningChange
	/// doubles it while turning mode is on.
	/// </summary>
	public float targetAngle 		= 20;
	
	/// <summary>
	/// Holds 0 for a missile, 1 for a laser, or an EqType value for every other equipment; the
	/// switches in ControlWeapon and ControlEquipment and the firing rules in ControlAllweapons
	/// branch on it.
	/// </summary>
	public int[] buttonType 		= new int[5];
	
	public bool[] buttonAffectByAngle	= new bool[5];

	/// <summary>
	/// Display type copied from the weapon or equipment record; nothing in this class reads it
	/// back.
	/// </summary>
	public int[] eqDisplayType 		= new int[5];
	
	/// <summary>
	/// Effect magnitudes already scaled by the crew boost in LoadModel. A negative source value is
	/// copied unscaled; for example effect1 0.2 with a 0.5 boost becomes 0.3, while -1 stays -1.
	/// </summary>
	public float[] eqEffect1 			= new float[5];
	public float[] eqEffect2 			= new float[5];
	public float[] eqEffect3 			= new float[5];
	/// <summary>
	/// Seconds an equipment effect lasts; it is passed on to spawned projectiles or used as the
	/// blocking time.
	/// </summary>
	public float[] eqDuration 		= new float[5];
	/// <summary>
	/// MP cost per use. A button is offered only while currentMp covers it, and SetBattleUIActive
	/// hides a button whose cost is zero or below.
	/// </summary>
	public int[] eqMp 				= new int[5];
	/// <summary>
	/// Delay before a launched projectile starts, used as timeToWait or timeToStart and added to
	/// the cooldown window.
	/// </summary>
	public float[] eqLaunchDelay 		= new float[5];
	/// <summary>
	/// Cooldown after firing, already multiplied by (1 + ship.coolDownIncrease); for example 4 s
	/// with a 0.25 increase becomes 5 s.
	/// </summary>
	public float[] eqCoolDownTime 	= new float[5];
	/// <summary>
	/// Uses left on each button; ControlWeapon, ControlEquipment and UpdateReloading change it, and
	/// eqAmmoOri holds the full count it is refilled to.
	/// </summary>
	public int[] eqAmmo 			= new int[5];

	/// <summary>
	/// Cannon transforms found under the ship prefab. Projectile launch points index into it modulo
	/// its length, so eight entries give eight distinct start points.
	/// </summary>
	public Transform[] weaponStart	= new Transform[8];
	public Object[] weaponPrefab 	= new Object[5];	
	public UIFilledSprite[] weaponGreyBG = new UIFilledSprite[5];
	/// <summary>
	/// Extra button decorations that SetBattleUIActive shows and hides together with the weapon
	/// buttons.
	/// </summary>
	public GameObject[] weaponButtonMisc = new GameObject[9];
	
	/// <summary>
	/// Filled from the weapon record for missiles and lasers; nothing in this class reads it back.
	/// </summary>
	public bool[] weaponBreakShield = new bool[5];
	/// <summary>
	/// For missiles, how much the per-enemy combo multiplier grows with each missile aimed at the
	/// same enemy; for equipment it holds the critical-hit chance.
	/// </summary>
	public float[] comboIncrement = new float[5];
	/// <summary>
	/// Number of projectiles or beams a button can fire per use; lasers also add it to laserMax.
	/// </summary>
	public int[] modelCount = new int[5];
	
	/// <summary>
	/// Pressed state from the last frame. ControlAllweapons compares it with the new state to
	/// detect a fresh press for support equipment.
	/// </summary>
	public bool[] eqBtnPressed = new bool[5];
	/// <summary>
	/// Number keys 1 to 5, read in ControlAllweapons as an alternative to touching the matching
	/// button.
	/// </summary>
	private KeyCode[] keyCodes = new KeyCode[5];

	private GameObject[] btnObject = new GameObject[5];
	private UIButtonWeaponNew[] eqBtn = new UIButtonWeaponNew[5];
	/// <summary>
	/// Seconds left before a button may fire again; ControlAllweapons sets it and
	/// UpdateWeaponStatus counts it down. Firing needs it at or below zero.
	/// </summary>
	public float[] eqTimeRemaining = new float[5];

	public UIMyLock enemyLock;
	
	public GameObject joystickPanel;
	public GameObject enemy;
	/// <summary>
	/// Enemy list shared with enemyControls, enemyAngles, enemyDistances and the lock arrays; all
	/// of them use the same index for the same enemy.
	/// </summary>
	public GameObject[] enemies;
	public ComputerControlNew[] enemyControls;
	
	/// <summary>
	/// Shield (DM) points that absorb damage while defenseNow is true; kept between 0 and dmMax by
	/// the methods that change it.
	/// </summary>
	public float currentDm;
	public float currentHp;
	public float currentMp;

	public GuiCaution guiCaution;
	public GameObject guiTurnBtn;
	public GameObject guiPauseBtn;
	public GameObject guiDefenseBtn;
	
	/// <summary>
	/// Seconds each enemy has stayed inside the focus cone; any positive value counts as locked for
	/// missiles and equipment.
	/// </summary>
	private float[] accumulatedTimeToLock;
	/// <summary>
	/// Seconds each enemy has stayed in focus since its last laser lock; it pauses while a laser
	/// burst is firing.
	/// </summary>
	private float[] accumulatedTimeToLaser;
	/// <summary>
	/// Laser locks held on each enemy. totalLaserLocked is their sum and is capped at laserMax;
	/// FireLaser spends one lock per beam.
	/// </summary>
	public int[] laserLocked = new int[1] { 0 };
	public int totalLaserLocked = 0;
	
	/// <summary>
	/// Total beams the ship's laser-type buttons can hold locks for, summed from their modelCount
	/// in LoadModel.
	/// </summary>
	private int laserMax = 0;
	
	public UIButtonMessageProp defenseBtn;
	
	/*Injuries*/
	public GameObject[] injuries = new GameObject[4];
	/// <summary>
	/// Seconds left on each of the four injury indicators, ordered top, right, bottom, left as
	/// chosen by ShowInjuryIfNeeded.
	/// </summary>
	private float[] injuredTime = new float[4];

	/*Enemy Attributes*/
	public float[] enemyDistances = new float[9];
	/// <summary>
	/// Angle in degrees between the ship's forward axis and the line from the camera to each enemy,
	/// refreshed every frame by ControlAllweapons.
	/// </summary>
	public float[] enemyAngles = new float[9];
	
	/*SFX*/
	public GameObject lowHpEffect;
	public float dmDeductionRate =  2f;
	
	/*Equipment*/
	private int currentEnemyId = -1;
	public float emitterSpeed = -20f;
	public bool turningPressed = false;
	public UISlicedSprite turnBtnSprite;
	public UISlicedSprite defenseBtnSprite;
	public GameObject greyCircle;

	/// <summary>
	/// Seconds left on each button's ammo reload. ControlWeapon sets 10 when a button runs dry and
	/// UpdateReloading counts down and refills.
	/// </summary>
	public float[] eqReloadingTime = new float[5] { 0, 0, 0, 0, 0 } ;
	public UISprite hitCountSprite;
	public UILabel hitCountLabel;
	
	public GameObject targetCountObject;
	public UILabel targetCountLabel;
	
	public GameObject guiStun;
	public GameObject guiSlow;
	
	public GameObject explosionEffect;
	public GameObject explosionEffectSimple;
	
	/// <summary>
	/// Multiplier of 1 or -1 applied to the vertical input, set from the stored preference by
	/// OnYaxisChanged.
	/// </summary>
	public int yaxisAdjust = 1;
	
	public AcceleratorControl acceleratorControl;
	
	public bool sfxEnabled = true;
	
	/// <summary>
	/// Per-enemy flag for the current frame, true while that enemy is locked inside the focus cone.
	/// </summary>
	private bool[] enemyInFocus = new bool[10];
	/// <summary>
	/// Per-enemy damage multiplier for missiles. It starts at 1, grows with each missile fired at
	/// that enemy, and resets to 1 once the enemy leaves focus or dies.
	/// </summary>
	private float[] enemyComoboIncrement = new float[10];
	/// <summary>
	/// Seconds left on a speed change from ControlSpeed. At zero or below, LateUpdate leaves the
	/// factors untouched.
	/// </summary>
	public float speedControlPeriod = 0f;
	/// <summary>
	/// Multiplier on speed; a value of zero or below is how LateUpdate and Reboost recognise a
	/// stun.
	/// </summary>
	public float speedControlDistanceFactor = 1f;
	public float speedControlTurningFactor = 1f;
	public float userControlSpeedFactor = 2f;
	
	/// <summary>
	/// Three slots for concurrent area attacks. A slot is free when its damage per second is zero
	/// or below, and RangeAttack fills the first free slot.
	/// </summary>
	private float[] rangeAttackDamagePerSec = new float[3];
	private float[] rangeAttackDuration = new float[3];
	private float[] rangeAttackRange = new float[3];
	private bool rangeAttackInProgress;
	
	public bool isJoystick;
	private Vector2 touchVector = Vector2.zero;
	/// <summary>
	/// Turning-mode multiplier on torque, taken from the ship property in LoadModel.
	/// </summary>
	private float normalTurningFactor = 0.5f;
	
	private Vector2 colliderSize	= Vector3.zero;
	public int aiId = 0;
	public Joystick joystick;
	private float lastTargetDistance;
	private bool guiActive = false;
	
	/// <summary>
	/// Cheapest MP cost among loaded buttons, starting from the ship's full MP.
	/// </summary>
	private float minMpNeeded;
	private int availableEnemy;
	/// <summary>
	/// Number of buttons LoadModel has filled, clamped to 5; ControlAllweapons loops only over this
	/// many buttons.
	/// </summary>
	private int eqCount;
	
	private UIButton forwardBtn;
	
	private UIPlayer uiPlayer;
	private FreeCameraNew freeCameraNew;
	private Transform dummy;
	private ComputerControlNew enemyComputer;
	
	private GameObject shipObject;
	public GameObject shipBody;
	public Material[] bodyEffectMaterials;
	
	private object laserCriticalSection = new object();
	
	/// <summary>
	/// Alive enemies in the focus cone this frame, rebuilt by ControlAllweapons; it has room for
	/// ten.
	/// </summary>
	public ComputerControlNew[] targetInFocus = new ComputerControlNew[10];
	
	public ShipModel shipModel;
	public ShipProperty shipProperty;
	private Ship ship;
	private bool isAllEnemyKilled;
	
	/// <summary>
	/// Count of incoming enemy weapons, raised by WeaponComing and lowered by WeaponDestroying; a
	/// positive count keeps the caution banner up.
	/// </summary>
	private int weaponComing = 0;
	private float distanceFromEnemy;
	private float enemyShipRadius;
	private GameObject sceneManager;
	private bool inRangeForTheFirstTime = false;
	private bool fireForTheFirstTime = false;
	private bool weaponComingForTheFirstTime = false;
	private bool defenseForTheFirstTime = false;
	private bool chargeForTheFirstTime = false;
	
	/// <summary>
	/// True while the shield is raised. DeductHp then routes damage to currentDm, and shield
	/// regeneration stops.
	/// </summary>
	public bool defenseNow = false;
	private float accumulatedDefenseTime;
	
	private System.Collections.ArrayList comingWeapons;
	
	private bool armorOperating = false;
	
	private LoadScene loadScene;
	
	private ParticleEmitter meteorEmitter;
	private GameObject meteorObject;
	
	private bool isBattleEnded;
	private bool showEnemyLock = false;
	private Quaternion rotationWithoutSkew;
	
	private int cubemapSize = 128;
	private float timeToDestroyShipObjectOnExplosion = 0.8f;
	
	/// <summary>
	/// Seconds of missile damage reduction left, set by Guard_Matrix; while positive, missile-type
	/// damage is multiplied by miReductionRate.
	/// </summary>
	public float missileBlocking = 0f;
	/// <summary>
	/// Seconds of laser damage reduction left, set by Defend_Matrix; while positive, laser-type
	/// damage is multiplied by liReductionRate.
	/// </summary>
	public float laserBlocking = 0f;
	private bool anyEnemyInFocus = false;
	private bool anyEnemyInFocusForMissile = false;
	
	public float miReductionRate;
	public float liReductionRate;
	
	public bool isStunned = false;
	
	private Camera cam;
	
	private RenderTexture rtex;
	
	private float dmDeductPeriod;
	private float dmDeductPerSec;
	/// <summary>
	/// Blocks raising the shield in OnToggleDefense while positive; no method in this class assigns
	/// it.
	/// </summary>
	private float dmOverheatTime;
	/// <summary>
	/// The single active blocking visual shared by Guard_Matrix and Defend_Matrix; ApplyEffect
	/// replaces it and UpdateWeaponStatus removes it when the timer ends.
	/// </summary>
	private GameObject effect;
	private CapsuleCollider cCollider;
	private BoxCollider bCollider;
	private Material bodyTransparent;
	private LookAtTargetMy[] weaponLookAtTargets;
	/// <summary>
	/// True when the ship property type is 3 or above; only such ships gain laser locks.
	/// </summary>
	private bool isLaserShip;
	public GameObject rangeAttackObject;
	public GameObject dmEffectObject;
	public GameObject interferenceEffectObject;
	private int enemyInAttackRangeCount;
	private bool defenseBtnPressedPreviously;
	
	public float turningControl = 1f;
	private float skew;
	private float skewUp;
	private Vector3 euler = Vector3.zero;
	private float maxTurnLean = 20f;
	private float maxTilt = 50f;
	private float sensitivity = 3f;
	private float decelerateFactor = 10f;
	private Vector3 showWeaponPosition = new Vector3(1f, 0f, 0f);
	private Vector3 hideWeaponPosition = new Vector3(2f, 2f, 0f);
	
	/// <summary>
	/// Raised whenever the stun state changes, with the new state.
	/// </summary>
	public static event Action<bool> onPlayerStunEvent;
	/// <summary>
	/// Button index whose FireLaser coroutine is running, or -1. It stops new laser locks from
	/// building and keeps the same button from starting a second burst.
	/// </summary>
	int firingLaser = -1;
	
	/// <summary>
	/// Subscribes to the option events and applies the stored y-axis setting at once, so input is
	/// correct before any option changes. Joystick input is the default unless the stored value is
	/// 0.
	/// </summary>
	void OnEnable() {
		UIOption.yaxisControlChanged += OnYaxisChanged;
		OnYaxisChanged();
		isJoystick = PlayerPrefs.GetInt("Is Joystick", 1) > 0 ? true : false;
		UIOption.joystickActive += OnJoystickActive;
		UIOption.acceleratorActive += OnAcceleratorActive;
	}
	
	/// <summary>
	/// Removes the handlers so the static events drop this component, and destroys the hidden
	/// cubemap camera and texture. Objects flagged HideAndDontSave are not freed with the scene.
	/// </summary>
	void OnDisable() {
		UIOption.yaxisControlChanged -= OnYaxisChanged;
		DestroyImmediate(cam);
		DestroyImmediate(rtex);
		UIOption.joystickActive -= OnJoystickActive;
		UIOption.acceleratorActive -= OnAcceleratorActive;
	}
	
	/// <summary>
	/// Caches the UI and camera components. Each tag WeaponBtn1..WeaponBtn5 must exist, because
	/// GetComponent on a missing tag's null result throws here.
	/// </summary>
	public void Awake() {
		dummy = gameObject.transform.Find("Player Dummy");
		
		GameObject uiPlayerObject = GameObject.FindWithTag("UIPlayer");
		uiPlayer = uiPlayerObject.GetComponent<UIPlayer>();
		
		for(int i=0; i< weaponArraySize; i++) {
			btnObject[i] = GameObject.FindWithTag(String.Format("WeaponBtn{0:D1}", i+1));
			eqBtn[i] = btnObject[i].GetComponent<UIButtonWeaponNew>();
			eqBtnPressed[i] = false;
		}
		
		keyCodes[0] = KeyCode.Alpha1;
		keyCodes[1] = KeyCode.Alpha2;
		keyCodes[2] = KeyCode.Alpha3;
		keyCodes[3] = KeyCode.Alpha4;
		keyCodes[4] = KeyCode.Alpha5;
		
		GameObject freeCameraObject = GameObject.FindWithTag("FreeCamera");
		freeCameraNew = freeCameraObject.GetComponent<FreeCameraNew>();
		ship = null;
		
		comingWeapons = new System.Collections.ArrayList();
		
		// The meteor effect is optional, and every later use of meteorEmitter checks for null
		// first.
		Transform meteorTransform = transform.Find("MeteorEffect");
		
		if(meteorTransform != null) {
			meteorObject = meteorTransform.gameObject;
	  		meteorEmitter = meteorObject.GetComponent<ParticleEmitter>();
			meteorEmitter.localVelocity = new Vector3(0, 0, emitterSpeed);
		}
		
		sfxEnabled = PlayerPrefs.GetInt("SFX", 1) > 0 ? true : false;
	}
	
	/// <summary>
	/// Renders the faces chosen by faceMask into a 128-pixel cube render texture from the ship's
	/// position. The hidden camera and texture are created on first call and reused after that.
	/// </summary>
	private void GenerateCubemap(int faceMask) {
		if (!cam) {
			GameObject go = new GameObject("CubemapCamera");
			go.AddComponent("Camera");
			go.hideFlags = HideFlags.HideAndDontSave;
			go.transform.position = transform.position;
			go.transform.rotation = Quaternion.identity;
			cam = go.camera;
	
			cam.farClipPlane = 100f; // don't render very far into cubemap
			cam.enabled = false;
		}
		
		if (!rtex) {			
			rtex = new RenderTexture (cubemapSize, cubemapSize, 16);
			rtex.isPowerOfTwo = true;
			rtex.isCubemap = true;
			rtex.hideFlags = HideFlags.HideAndDontSave;
		}
		cam.transform.position = transform.position;
		cam.RenderToCubemap(rtex, faceMask);
	}
	
	bool shipObjectDestroyed = false;
	
	/// <summary>
	/// Destroys the ship model once; the flag makes later calls do nothing even after shipObject is
	/// cleared.
	/// </summary>
	private void DestroyShipObject() {
		if (!shipObjectDestroyed && shipObject != null) {
			shipObjectDestroyed = true;
			Destroy(shipObject);
			shipObject = null;
		}
	}

	/// <summary>
	/// Looks for a ship model already tagged for this save slot; slot 1 looks for "Ship0". It
	/// reuses that model unless a reload is asked for, and otherwise instantiates the prefab and
	/// tags it. colliderSize is then taken from the capsule collider, and a box collider overrides
	/// it when both exist.
	/// </summary>
	private GameObject LoadShipHelper(Ship _ship, bool _reload) {
		GameObject _shipObject = GameObject.FindWithTag(String.Format("Ship{0}", _ship.slot-1));
		
		if(_shipObject != null && _reload) {
			Destroy(_shipObject);
			_shipObject = null;
		}

		if(_shipObject != null) {
			_shipObject.transform.position		= gameObject.transform.position;
			_shipObject.transform.rotation		= gameObject.transform.rotation;
			_shipObject.transform.localScale 	= new Vector3(1f, 1f, 1f);
			
			Debug.Log(String.Format("Existing Ship {0} found", _ship.slot-1));
		}
		else {
			Debug.Log(String.Format("Existing Ship {0} not found", _ship.slot-1));
			_shipObject = (GameObject)Instantiate (Resources.Load("Ships/" + shipModel.prefabName), gameObject.transform.position, gameObject.transform.rotation);
			_shipObject.tag = String.Format("Ship{0}", _ship.slot-1);
		}
		
		cCollider = _shipObject.GetComponentInChildren<CapsuleCollider>();
		
		if(cCollider != null) {
			colliderSize =  new Vector3(cCollider.radius, cCollider.height);
		}
		
		bCollider = _shipObject.GetComponentInChildren<BoxCollider>();

		if(bCollider != null) {
			colliderSize =  bCollider.size;
		}
		
		return _shipObject;
	}
	
	/// <summary>
	/// Refills HP and MP and updates the bars. It refills ammo only for indices whose ship facility
	/// type is 10.
	/// </summary>
	public void ResetHp() {
		currentHp = hpMax;
		currentMp = mpMax;
		uiPlayer.SetHp(currentHp / hpMax);
		uiPlayer.SetMp(currentMp / mpMax);
		
		for (int i=0; i<weaponArraySize; i++) {
			if (ship.facilityType[i] == 10) {
				eqAmmo[i] = eqAmmoOri[i];
				eqBtn[i].SetCount(String.Format("{0}/{0}", eqAmmo[i]));
			}
		}
	}
	
	private int[] eqAmmoOri = new int[weaponArraySize];
	private float distanceControlRate = 0.7f;
	
	/// <summary>
	/// Builds the whole battle loadout from save slot _currentShipID and must run before the ship
	/// enters battle, since the update methods read ship. When Constant.inChristmas is 1, the model
	/// and many effect prefabs come from alternate resource paths.
	/// </summary>
	public void LoadModel(int _currentShipID = 0, bool _reload = false) {
		ship						= SavedDataManager.Instance.GetShip(_currentShipID);
		shipProperty				= DataManager.Instance.GetShipProperty(ship.id);
		
		if(Constant.inChristmas == 1) {
			shipModel				= DataManager.Instance.GetShipModel(Constant.shipIdXmas[shipProperty.type]);
		}
		else {
			shipModel					= DataManager.Instance.GetShipModel(ship.id);
		}
		
		minMpNeeded					= ship.mpMax;
		speed 						= ship.battleSpeed;
		normalTurningFactor			= shipProperty.normalTurningFactor;
		rigidbody.mass				= shipModel.battleMass;
		isLaserShip					= shipProperty.type >= 3;
		
		if(meteorObject != null) {
			// Meteor size scales with camera distance; a distanceFromCamera of 150 enlarges the
			// effect by 1.5.
			meteorObject.transform.localScale *= shipModel.distanceFromCamera / 100.0f;
			meteorEmitter.minSize *= shipModel.distanceFromCamera / 100.0f;
			meteorEmitter.maxSize *= shipModel.distanceFromCamera / 100.0f;
		}
		turningSpeed 				= ship.turningSpeed;
		
		dmRegenRate					= ship.dmRegenRate;
		
		targetAngle					= ship.targetAngle;
		shipObject					= LoadShipHelper(ship, _reload);
		
		shipObject.transform.parent = gameObject.transform;
		shipObject.GetComponentInChildren<Collider>().sharedMaterial = (PhysicMaterial) Resources.Load("Physics/Ship Physics Material");
		
		MoveStraight moveStraight 	= gameObject.GetComponent<MoveStraight>();
		
		if(moveStraight != null) {
			transform.position	= moveStraight.startPosition;
		}
		
		// Finds all eight cannon mount points. Transform.Find returns null for a missing name, so
		// any slot beyond the model's cannons stays null.
		for(int i=0; i<weaponStart.Length; i++) {
			weaponStart[i] 	= transform.Find(String.Format("{0}(Clone)/{1}", shipModel.prefabName, shipModel.cannons[i]));
		}
		
		weaponLookAtTargets = gameObject.GetComponentsInChildren<LookAtTargetMy>();
		
		Weapon weapon;
		Equipment eq;
		DefendMatrix defend;
		float minDistance 	= 10000f;
		Crew crew;
		
		Level level = DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);
		
		// Walks the ship's 16 facility slots. A slot is loaded only when it has a crew member, and
		// it takes the next button in slot order.
		for(int i=0; i<16; i++) {
			switch(ship.facilityType[i]) {
				case (int)EqType.Missile:
					if(ship.crew[i] >= 0) {
						// Weapons take the next button index; once five are filled the clamp keeps
						// eqCount at 5, so a later item writes over button 5.
						eqCount = Mathf.Clamp(eqCount + 1, 0, 5);
						
						crew = DataManager.Instance.GetCrew(ship.crew[i]);
						weapon = DataManager.Instance.GetWeapon(ship.facilityId[i]);
						
						if(Constant.isFastestMachine) {
							if(Constant.inChristmas == 1) {
								weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileNewXmas");
							}
							else {
								weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileNew");
							}
						} else {
							if(Constant.inChristmas == 1) {
								weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileSimpleXmas");
							}
							else {
								weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileSimple");
							}
						}
						Debug.Log(string.Format("BattleControl Weapon type {0} {1}", (int)EqType.Missile, weapon.type));
						buttonType[eqCount-1] 	= weapon.type;
						buttonAffectByAngle[eqCount-1] = true;
						
						// Damage is boosted by the crew's weapon boost for the player's level and
						// truncated to an integer: 100 damage with a 0.25 boost gives 125.
						eqEffect1[eqCount-1] 	= (int)(weapon.damage * (1f + crew.GetWeaponBoost(level.id)));
						eqMp[eqCount-1] 		= weapon.mp;
						minMpNeeded				= Mathf.Min(minMpNeeded, (float)weapon.mp);
						
						eqLaunchDelay[eqCount-1] 	= weapon.chargeTime;		
						eqCoolDownTime[eqCount-1]	= weapon.coolDownTime * (1f + ship.coolDownIncrease);
						eqAmmo[eqCount-1] 		= weapon.ammo;
						eqAmmoOri[eqCount-1]	= weapon.ammo;
						weaponBreakShield[eqCount-1] = weapon.breakShield;
						
						eqBtn[eqCount-1].weaponType = 0;
						eqBtn[eqCount-1].startTime = 0;
						// A missile button's wait covers both charge and cooldown, while a laser
						// button's startTime holds the charge and waitTime only the cooldown.
						eqBtn[eqCount-1].waitTime = weapon.chargeTime + weapon.coolDownTime * (1f + ship.coolDownIncrease);
						eqBtn[eqCount-1].normalTexture = "u01_btn_missile";
						eqBtn[eqCount-1].waitTexture = "u01_btn_missile_lock";
						comboIncrement[eqCount-1] = weapon.comboIncrement;
						modelCount[eqCount-1] = weapon.modelCount;
						
						eqBtn[eqCount-1].SetCount(String.Format("{0}/{0}", eqAmmo[eqCount-1]));
						eqBtn[eqCount-1].SetIcon("u01_weapon_icon_missile");
						
						// Only the first two buttons have the large grey backing and sprite, so
						// only they are restyled.
						if(eqCount <= 2) {
							weaponGreyBG[eqCount-1].spriteName =  "u01_btn_missile_lock";
							btnObject[eqCount-1].GetComponentInChildren<UISlicedSprite>().spriteName = "u01_btn_missile";
						}
					}
					break;
				case (int)EqType.Laser:
					if(ship.crew[i] >= 0) {
						eqCount = Mathf.Clamp(eqCount + 1, 0, 5);
						
						crew = DataManager.Instance.GetCrew(ship.crew[i]);
						weapon = DataManager.Instance.GetWeapon(ship.facilityId[i]);
							
						if(Constant.inChristmas == 1) {
							weaponPrefab[eqCount-1] 		= Resources.Load("Effects/LaserXmas");
						}
						else {
							weaponPrefab[eqCount-1] 		= Resources.Load("Effects/Laser");
						}
						
						buttonType[eqCount-1] 	= 1;
						buttonAffectByAngle[eqCount-1] = false;

						eqEffect1[eqCount-1] 	= (int)(weapon.damage * (1f + crew.GetWeaponBoost(level.id)));
						eqMp[eqCount-1] 		= weapon.mp;
						minMpNeeded				= Mathf.Min(minMpNeeded, (float)weapon.mp);
						
						eqLaunchDelay[eqCount-1] 	= weapon.chargeTime;
						eqCoolDownTime[eqCount-1] 	= weapon.coolDownTime * (1f + ship.coolDownIncrease);
						eqAmmo[eqCount-1] 		= weapon.ammo;
						eqAmmoOri[eqCount-1] 	= weapon.ammo;
						weaponBreakShield[eqCount-1] = weapon.breakShield;

						eqBtn[eqCount-1].weaponType = weapon.type;
						eqDisplayType[eqCount-1] = weapon.type;
						eqBtn[eqCount-1].startTime = weapon.chargeTime;
						eqDuration[eqCount-1] = 2f;
						eqBtn[eqCount-1].waitTime = weapon.coolDownTime * (1f + ship.coolDownIncrease);
						eqBtn[eqCount-1].normalTexture = "u01_btn_laser";
						eqBtn[eqCount-1].waitTexture = "u01_btn_laser_lock";
						comboIncrement[eqCount-1] = weapon.comboIncrement;
						
						modelCount[eqCount-1] = weapon.modelCount;
						
						// Each laser button adds its beam count to the shared lock cap used in
						// ControlAllweapons.
						laserMax += weapon.modelCount;
						
						eqBtn[eqCount-1].SetIcon("u01_weapon_icon_laser");
						// The charge bar index is clamped to 0 or 1, so a laser on button 3 or
						// later drives the second bar.
						uiPlayer.SetChargeRate(Mathf.Clamp(eqCount-1, 0, 1), 1);
						
						if(eqCount <= 2) {
							weaponGreyBG[eqCount-1].spriteName =  "u01_btn_laser_lock";
							btnObject[eqCount-1].GetComponentInChildren<UISlicedSprite>().spriteName = "u01_btn_laser";
						}
					}
					break;
				case (int)EqType.Drain:
				case (int)EqType.Super_Drain:
				case (int)EqType.Slowdown:
				case (int)EqType.Laser_Drain:
					if(ship.crew[i] >= 0) {
						eqCount = Mathf.Clamp(eqCount + 1, 0, 5);
						Debug.Log(string.Format("Equipment {0} loaded on button {1}", ship.facilityType[i], eqCount));
						crew = DataManager.Instance.GetCrew(ship.crew[i]);
						eq = DataManager.Instance.GetEquipment(ship.facilityType[i], ship.facilityId[i]);
	
						buttonType[eqCount-1] 	= ship.facilityType[i];
						// The type range from Super_Drain to Laser_Drain gets the angle flag; this
						// depends on the numbering of EqType.
						if(ship.facilityType[i] >= (int)EqType.Super_Drain && ship.facilityType[i] <= (int)EqType.Laser_Drain) {
							buttonAffectByAngle[eqCount-1] = true;
						} else {
							buttonAffectByAngle[eqCount-1] = false;
						}
						eqDisplayType[eqCount-1] = eq.type;
						
						eqEffect1[eqCount-1] 	= eq.effect1 < 0 ? eq.effect1 : eq.effect1 * (1f + crew.GetWeaponBoost(level.id));
						eqEffect2[eqCount-1] 	= eq.effect2 < 0 ? eq.effect2 : eq.effect2 * (1f + crew.GetWeaponBoost(level.id));
						eqEffect3[eqCount-1] 	= eq.effect3 < 0 ? eq.effect3 : eq.effect3 * (1f + crew.GetWeaponBoost(level.id));
						comboIncrement[eqCount-1] = eq.criticalHitChance;
						eqDuration[eqCount-1]	= eq.duration;
						eqMp[eqCount-1] 		= eq.mp;
						minMpNeeded				= Mathf.Min(minMpNeeded, (float)eq.mp);
						
						eqLaunchDelay[eqCount-1] 	= eq.launchTime;
						eqCoolDownTime[eqCount-1] 	= eq.coolDownTime * (1f + ship.coolDownIncrease);
						eqAmmo[eqCount-1] 		= eq.count;
						eqAmmoOri[eqCount-1] 		= eq.count;
										
						eqBtn[eqCount-1].weaponType = ship.facilityType[i];
						eqBtn[eqCount-1].startTime = eq.launchTime;
						eqBtn[eqCount-1].waitTime = eq.coolDownTime * (1f + ship.coolDownIncrease);
						
						if(ship.facilityType[i] == (int) EqType.Super_Drain || ship.facilityType[i] == (int) EqType.Laser_Drain) {
							eqBtn[eqCount-1].SetIcon("u01_weapon_icon_laser");
							eqBtn[eqCount-1].SetCount(string.Empty);
							// Drain lasers fire one beam fewer than the ship property type number,
							// and this count also adds to laserMax.
							modelCount[eqCount-1] = shipProperty.type - 1;
							
							laserMax += modelCount[eqCount-1];
														
							if(eqCount <= 2) {
								weaponGreyBG[eqCount-1].spriteName =  "u01_btn_laser_lock";
								btnObject[eqCount-1].GetComponentInChildren<UISlicedSprite>().spriteName = "u01_btn_laser";	
							}
						}
						else if(ship.facilityType[i] == (int) EqType.Drain || ship.facilityType[i] == (int) EqType.Slowdown) {
							eqBtn[eqCount-1].SetIcon("u01_weapon_icon_missile");
							eqBtn[eqCount-1].SetCount(string.Format("{0}/{0}", eqAmmo[eqCount-1]));
							// Drain and slowdown missiles fire the ship property type plus one,
							// clamped to 1..4; type 2 gives 3 missiles.
							modelCount[eqCount-1] = Mathf.Clamp(shipProperty.type + 1, 1, 4);
							if(ship.facilityType[i] == (int) EqType.Drain) eqDuration[eqCount-1] = 2f;
							
							if(eqCount <= 2) {
								weaponGreyBG[eqCount-1].spriteName =  "u01_btn_missile_lock";
								btnObject[eqCount-1].GetComponentInChildren<UISlicedSprite>().spriteName = "u01_btn_missile";	
							}
						}
						
						if(ship.facilityType[i] == (int) EqType.Super_Drain || ship.facilityType[i] == (int) EqType.Laser_Drain) {
							uiPlayer.SetChargeRate(Mathf.Clamp(eqCount-1, 0, 1), 1);
						}
					}
					break;
				case (int)EqType.Guard_Matrix:
				case (int)EqType.Defend_Matrix:
				case (int)EqType.Reboost:
				case (int)EqType.D_Matrix:
				case (int)EqType.Speed_Up:
				case (int)EqType.SP_Kit:
				case (int)EqType.DM_Kit:
				case (int)EqType.MP_Kit:
				{
					if(ship.crew[i] >= 0) {
						// Support equipment is clamped to at least 3, so it lands on button 3 or
						// later even when fewer than two weapons were loaded first. With no
						// weapons yet it takes index 2, and after three weapons it takes index 3.
						eqCount = Mathf.Clamp(eqCount + 1, 3, 5);
						Debug.Log(string.Format("Equipment {0} loaded on button {1}", ship.facilityType[i], eqCount));
						crew = DataManager.Instance.GetCrew(ship.crew[i]);
						eq = DataManager.Instance.GetEquipment(ship.facilityType[i], ship.facilityId[i]);
	
						buttonType[eqCount-1] 	= ship.facilityType[i];
						buttonAffectByAngle[eqCount-1] = false;
						
						eqDisplayType[eqCount-1] = eq.type;
						
						if(ship.facilityType[i] == (int) EqType.Guard_Matrix || ship.facilityType[i] == (int) EqType.Defend_Matrix) {
							// The matrix reduction factor is boosted like other support values and
							// then doubled.
							eqEffect1[eqCount-1] 	= eq.effect1 < 0 ? eq.effect1 : eq.effect1 * (1f + crew.GetSupportBoost(level.id)) * 2;
						}
						else {
							eqEffect1[eqCount-1] 	= eq.effect1 < 0 ? eq.effect1 : eq.effect1 * (1f + crew.GetSupportBoost(level.id));
						}
						
						eqEffect2[eqCount-1] 	= eq.effect2 < 0 ? eq.effect2 : eq.effect2 * (1f + crew.GetSupportBoost(level.id));
						eqEffect3[eqCount-1] 	= eq.effect3 < 0 ? eq.effect3 : eq.effect3 * (1f + crew.GetSupportBoost(level.id));
						comboIncrement[eqCount-1] = eq.criticalHitChance;
						eqDuration[eqCount-1]	= eq.duration;
						eqMp[eqCount-1] 		= eq.mp;
						minMpNeeded				= Mathf.Min(minMpNeeded, (float)eq.mp);
						
						eqLaunchDelay[eqCount-1] 	= eq.launchTime;
						if(ship.facilityType[i] == (int) EqType.Reboost) {
							// Reboost cooldown also shrinks with the crew support boost: 30 s with
							// no increase and a 0.2 boost gives 24 s.
							eqCoolDownTime[eqCount-1] 	= eq.coolDownTime * (1f + ship.coolDownIncrease) * (1f - crew.GetSupportBoost(level.id));
						} else {
							eqCoolDownTime[eqCount-1] 	= eq.coolDownTime * (1f + ship.coolDownIncrease);					
						}
						eqAmmo[eqCount-1] 		= eq.count;
						eqAmmoOri[eqCount-1] 	= eq.count;
						
						eqBtn[eqCount-1].weaponType = ship.facilityType[i];
						eqBtn[eqCount-1].startTime = eq.launchTime;
						eqBtn[eqCount-1].waitTime = eq.coolDownTime * (1f + ship.coolDownIncrease);
						
						// The icon name is the type number minus 20 padded to two digits, so type
						// 23 becomes "u01_btn_icon_03".
						eqBtn[eqCount-1].SetIcon(string.Format("u01_btn_icon_{0:00}", ship.facilityType[i] - 20));
						
						// Reboost can be used while the player is stunned
						if (ship.facilityType[i] == (int)EqType.Reboost) 
						{
							eqBtn[eqCount-1].ignorePlayerStunned = true;
						}
						
						// Timed support items show a Ready label, and kits show their remaining
						// count.
						if(ship.facilityType[i] == (int)EqType.Guard_Matrix || 
						   ship.facilityType[i] == (int)EqType.Defend_Matrix || 
						   ship.facilityType[i] == (int)EqType.Reboost ||
						   ship.facilityType[i] == (int)EqType.D_Matrix ||
						   ship.facilityType[i] == (int)EqType.Speed_Up) {
							eqBtn[eqCount-1].SetCount(Language.Get("Ready"));
						} else {
							eqBtn[eqCount-1].SetCount(String.Format("{0}/{0}", eqAmmo[eqCount-1]));
						}

						eqBtn[eqCount-1].SetName(eq.name);
						
						modelCount[eqCount-1] = 1;
					}
					break;
				}
			}
		}
		
		// With minDistance fixed at 10000, this is always 7000.
		lastTargetDistance = minDistance * distanceControlRate;
		
		// The first five mount points are looked up again; here a missing cannon throws, because
		// .transform is read from the null result.
		for(int i=0; i<weaponArraySize; i++) {
			Debug.Log(string.Format("{0}(Clone)/{1}", shipModel.prefabName, shipModel.cannons[i]));
			weaponStart[i] 	= transform.Find(String.Format("{0}(Clone)/{1}", shipModel.prefabName, shipModel.cannons[i])).transform;
		}
		
		for(int i=0; i < enemyComoboIncrement.Length; i++) {
			enemyComoboIncrement[i] = 1f;
		}

		// Material slot 1 of the body renderer is the one swapped for body effects, and its
		// starting material is kept to restore later.
		shipBody = transform.Find(string.Format("{0}(Clone)/{1}", shipModel.prefabName, shipModel.body)).gameObject;
		bodyTransparent = shipBody.renderer.materials[1];
		
		SendMessage("FindEngineFires");
		
		
		freeCameraNew.player 		= transform;
		freeCameraNew.playerDummy 	= transform.Find("Player Dummy");
		freeCameraNew.SetCameraDistance(shipModel.distanceFromCamera, 0.3f);
		freeCameraNew.SetTargetAngle(ship.targetAngle);
		freeCameraNew.turningSpeed = ship.cameraTurningSpeed;

		// HP comes from the saved current HP while MP and shield start full. The defense button is
		// enabled only when the ship has armor.
		dmMax					= ship.currentArmor;
		hpMax					= ship.hpMax;
		mpMax					= ship.mpMax;
		currentDm				= dmMax;
		currentHp				= ship.currentHp;
		currentMp				= mpMax;
		if(currentDm > 0) {
			defenseBtn.enabled = true;
			defenseBtn.GetComponent<UIButtonSelf>().enabled = true;
		}
		else {
			defenseBtn.enabled = false;
			defenseBtn.GetComponent<UIButtonSelf>().enabled = false;
		}
		mpRechargeRate			= ship.mpRechargeRate;
		dmRegenRate				= ship.dmRegenRate;

		uiPlayer.SetHp(currentHp / hpMax);
		uiPlayer.SetMp(currentMp / mpMax);
		uiPlayer.SetDm(dmMax > 0 ? currentDm / dmMax : 0f);
		
		// The battle UI starts hidden and appears when SetEnemy receives a target.
		uiPlayer.gameObject.SetActiveRecursively(false);
		
		SetBattleUIActive(false);
	}

	/// <summary>
	/// Raises the shield once at the start when the ship has armor, since defenseNow starts false
	/// and the toggle turns it on.
	/// </summary>
	void Start () {
		sceneManager = GameObject.FindWithTag("GameController");
		loadScene = sceneManager.GetComponent<LoadScene>();

		rotationWithoutSkew = transform.rotation;
		
		guiSlow.SetActiveRecursively(false);
		guiStun.SetActiveRecursively(false);
		
		uiPlayer.SetReloading(0, false, 0f);
		uiPlayer.SetReloading(1, false, 0f);
		
		for(int i=0; i < eqReloadingTime.Length; i++) {
			eqReloadingTime[i] = 0;
		}
		
		if (dmMax > 0) {
			OnToggleDefense();
		}
	}
	
	public void DisableTrailer() {
	}

	/// <summary>
	/// The per-frame order matters. ControlPosition uses angles and distances from the previous
	/// frame's ControlAllweapons, and UpdateMp and UpdateWeaponStatus run before firing, so button
	/// availability matches current MP.
	/// </summary>
	void LateUpdate() {
		if(speedControlPeriod > 0f) {
			// The floor of -1 stops the timer from drifting far below zero. The restore below runs
			// only on the frame it crosses zero, because the outer check needs a positive value.
			speedControlPeriod = Mathf.Max(speedControlPeriod - Time.deltaTime, -1f);
			
			if(speedControlPeriod <= 0f) {
				// A distance factor of zero or below marks a stun, so ending the period also ends
				// the stun and raises the event.
				if(speedControlDistanceFactor <= 0f)  {
					isStunned = false;
					
					if(onPlayerStunEvent != null) {
						onPlayerStunEvent(isStunned);
					}
					
					loadScene.PlaySfx(41);
				}
				else {
					loadScene.PlaySfx(35);
				}
				DestroyDebuffEffect();
				ControlSpeed(1f, 1f, 0f);

				guiSlow.SetActiveRecursively(false);
				guiStun.SetActiveRecursively(false);
			}
		}
		
		ControlPosition();
		
		if(enemy != null) {
			distanceFromEnemy = Vector3.Distance(transform.position, enemy.transform.position);
		}
		
		UpdateEnemyStatus();	
		UpdateMp();
		UpdateDefenseStatus();
		UpdateWeaponStatus();
		UpdateBodyEffectStatus();
		
		ControlAllweapons();
		
		CheckEnemyStatus();
		CheckBattleStatus();
		UpdateInjury();
		
		UpdateReloading();
	}
	
	private float bodyEffectRemainingTime;
	
	// all kits (support matrix)
	private void StartBodyEffect(int _effectIndex, float _effectDuration) {
		Material[] _materials = shipBody.renderer.materials;
		_materials[1] = bodyEffectMaterials[_effectIndex];
		shipBody.renderer.materials = _materials;
		bodyEffectRemainingTime = _effectDuration;
		shipBody.GetComponent<ScrollingUVs>().enabled = true;
	}
	
	/// <summary>
	/// Puts back the body material saved in LoadModel and stops the UV scroll. It returns early if
	/// the body was already destroyed.
	/// </summary>
	private void ClearBodyEffect() {
		if(shipBody == null) {
			return;
		}
		
		shipBody.GetComponent<ScrollingUVs>().enabled = false;
		Material[] _materials = shipBody.renderer.materials;
		_materials[1] = bodyTransparent;
		shipBody.renderer.materials = _materials;
	}
	
	private void UpdateBodyEffectStatus() {
		if(bodyEffectRemainingTime > 0) {
			bodyEffectRemainingTime -= Time.deltaTime;
			
			if(bodyEffectRemainingTime <= 0) {
				ClearBodyEffect();
			}
		}
	}
	
	/// <summary>
	/// Each active slot hurts an enemy inside its range by its damage per second times the frame
	/// time, so overlapping slots add up. A slot that was 300 damage over 6 s deals 50 per second.
	/// Empty slots have range 0, so they never hit.
	/// </summary>
	private void RangeAttackUpdate(ComputerControlNew _computerControl, Vector3 _enemyPosition) {
		for(int i=0; i < rangeAttackDamagePerSec.Length; i++) {
			if(Vector3.Distance(_enemyPosition, transform.position) < rangeAttackRange[i]) {
				_computerControl.DeductHp(Time.deltaTime * rangeAttackDamagePerSec[i], 1);
			}
		}	
	}
	
	/// <summary>
	/// Points every cannon that has a look-at component at the given enemy, or releases them all
	/// when _status is false.
	/// </summary>
	private void SetWeaponLookAt(bool _status, Transform _enemy) {
		if(weaponLookAtTargets != null) {
			for(int i=0; i<weaponLookAtTargets.Length; i++) {
				weaponLookAtTargets[i].SetActive(_status, _enemy);
			}
		}
	}
	
	private int hitCount = 0;
	private int targetCount = 0;
	
	/// <summary>
	/// Each frame it refreshes focus and lock state for every enemy, applies area damage, ages
	/// range-attack slots and handles button input. It fires at most one button, because it stops
	/// after the first one that fires.
	/// </summary>
	private void ControlAllweapons() {
		int buttonFired = -1;
		
		if(ship == null) return;
		if(currentHp <= 0) return;
		
		bool anyEnemyInFocusAux = false;
		this.anyEnemyInFocusForMissile = false;
		
		for(int i=0; i < enemyInFocus.Length; i++) {
			enemyInFocus[i] = false;
		}

		// mostTargetEnemyIndex ends as the highest-indexed locked enemy, and the cannons aim at
		// it. mostTargetEnemyCount counts locked enemies and later decides how many shots each
		// target gets.
		int mostTargetEnemyIndex = 0;
		int mostTargetEnemyCount = 0;
		int enemyInAttackRange = 0;
		
		// clear the targetInFocus list
		for(int i=0; i < targetInFocus.Length; i++) {
			targetInFocus[i] = null;
		}
		int targetInFocusCount = 0;

		for(int i = 0; i < enemies.Length; i++) {
			if(enemies[i] != null) {
				if(enemyControls[i] != null && enemyControls[i].currentHp > 0) {

					if(rangeAttackInProgress) {
						RangeAttackUpdate(enemyControls[i], enemies[i].transform.position);
					}
			
					// The angle is measured from the camera's position, not the ship's, against
					// the ship's forward axis.
					enemyAngles[i] = Vector3.Angle(enemies[i].transform.position - freeCameraNew.transform.position, transform.forward);
					enemyDistances[i] = Vector3.Distance(enemies[i].transform.position, transform.position);
					
					if(enemyDistances[i] <= 3500f) {
						enemyInAttackRange++;
					}

					// An enemy is in focus when it is within targetAngle degrees and 3500 units.
					// Only then do its lock timers grow; leaving focus resets them below.
					if(enemyAngles[i] <= targetAngle && enemyDistances[i] <= 3500f) {

						targetInFocus[targetInFocusCount] = enemyControls[i];
						targetInFocusCount++;

						anyEnemyInFocusForMissile = true;
						
						if(firingLaser < 0) {
							accumulatedTimeToLaser[i] += Time.deltaTime;
						}
						
						accumulatedTimeToLock[i] += Time.deltaTime;
						// Any positive time counts as locked, so a missile lock is ready from the
						// first frame the enemy is in focus.
						if(accumulatedTimeToLock[i] > 0) {
							enemyInFocus[i] = true;
							
							mostTargetEnemyIndex = i;
							
							anyEnemyInFocusAux = true;
							mostTargetEnemyCount++;
						}
						
						// A laser lock is added when this enemy's timer reaches the lock time for
						// the current total, so each later lock can use a different wait, up to
						// laserMax locks. The timer then restarts for the next lock.
						if(isLaserShip && firingLaser < 0 && accumulatedTimeToLaser[i] >= Constant.laserLockTime[totalLaserLocked] && totalLaserLocked < laserMax) {
							// play locked sound
							loadScene.PlaySfx(49);
							totalLaserLocked++;
							laserLocked[i]++;
							accumulatedTimeToLaser[i] = 0;
							
							enemyControls[i].uiTargetShip.SetTargetCount(laserLocked[i]);
						}
					}
					else {
						// Locks held on an enemy that left focus go back to the pool, and the
						// total is floored at zero.
						totalLaserLocked = Mathf.Max(totalLaserLocked - laserLocked[i], 0);
						laserLocked[i] = 0;
						enemyControls[i].uiTargetShip.SetTargetCount(0);
						accumulatedTimeToLock[i] = 0;
						accumulatedTimeToLaser[i] = 0;
						enemyComoboIncrement[i] = 1;
					}

				} else {
					
					totalLaserLocked = Mathf.Max(totalLaserLocked - laserLocked[i], 0);
					laserLocked[i] = 0;
					accumulatedTimeToLock[i] = 0;
					accumulatedTimeToLaser[i] = 0;
					enemyComoboIncrement[i] = 1;
				}
			}
		}
		
		if(anyEnemyInFocusForMissile) {
			SetWeaponLookAt(true, enemies[mostTargetEnemyIndex].transform);
		}
		else {
			SetWeaponLookAt(false, null);
			hitCount = 0;
		}
		
		// The caution is shown only on the frame focus is first gained, not every frame.
		if(this.anyEnemyInFocus != anyEnemyInFocusAux) {
			this.anyEnemyInFocus = anyEnemyInFocusAux;
			if(this.anyEnemyInFocus) {
				SetCaution(Language.Get("Enemy In Focus"));
			}
		}
		
		if(enemyInAttackRangeCount != enemyInAttackRange) {
			// The sound plays only when enemies come into range from none in range.
			if(enemyInAttackRangeCount == 0) loadScene.PlaySfx(30);
			enemyInAttackRangeCount = enemyInAttackRange;
		}
		
		if(rangeAttackInProgress) {
			// The count starts at 3 and drops for each slot that is finished. The attack is
			// cancelled, and its effect object removed, when none remain.
			int rangeAttackCount = 3;
			
			for(int i=0; i < rangeAttackDamagePerSec.Length; i++) {
				if(rangeAttackDuration[i] > 0) {
					rangeAttackDuration[i] -= Time.deltaTime;
					
					if(rangeAttackDuration[i] <= 0) {
						rangeAttackCount--;
						rangeAttackDamagePerSec[i] = 0;
					}
				}
				else {
					rangeAttackCount--;
				}
				
				if(rangeAttackCount <= 0) {
					CancelRangeAttack();
				}
			}
		}
		
		for(int i=0; i<eqCount; i++) {
			bool lastStatus = eqBtnPressed[i];
			eqBtnPressed[i] = eqBtn[i].isPressed || Input.GetKey(keyCodes[i]);
			
			// Support equipment fires only on the press edge, when it was up last frame and down
			// now. It also needs the cooldown done, enough MP and at least one use left.
			if(buttonType[i] == (int)EqType.Guard_Matrix || buttonType[i] == (int)EqType.Defend_Matrix || buttonType[i] >= (int)EqType.Reboost) {
				if(!lastStatus && eqBtnPressed[i] && eqTimeRemaining[i] <= 0 && eqMp[i] <= currentMp && eqAmmo[i] > 0) {
					Debug.Log(string.Format("equipment {0} pressed", i));
					eqBtn[i].SetStarting();
					ControlEquipment(i);
					buttonFired = i;
				}
			}
			else if(eqBtnPressed[i] && eqTimeRemaining[i] <= 0) {
				if(eqMp[i] > currentMp) {
					SetCaution(Language.Get("Not Enough Energy"));
					loadScene.PlaySfx(37);
					// When MP is short, the break stops checking the other buttons for this frame
					// as well.
					break;
				}
				
				int lastUsedModelIndex = 0;
				int totalTargetShoot = 0;
				for(int j=0; j < enemies.Length && eqAmmo[i] > 0; j++) {
					if(enemyControls[j] != null && enemyControls[j].currentHp > 0) {
					
						// A target qualifies if it is locked in focus this frame, or holds the
						// kind of lock this button uses: lock time for missile-style buttons, or
						// laser locks for laser-style buttons.
						if(	enemyInFocus[j] ||
							buttonType[i] == 0 && accumulatedTimeToLock[j] > 0 ||
							buttonType[i] == (int)EqType.Drain && accumulatedTimeToLock[j] > 0 ||
							buttonType[i] == (int)EqType.Laser_Drain && laserLocked[j] > 0 ||
							buttonType[i] == 1 && laserLocked[j] > 0 ||
							buttonType[i] == (int)EqType.Super_Drain && laserLocked[j] > 0 ||
							buttonType[i] == (int)EqType.Slowdown && accumulatedTimeToLock[j] > 0) {
							
							if(eqAmmo[i] > 0) {
								Debug.Log(string.Format("equipment {0} pressed, buttonStatus {1}", i, eqBtn[i].isActive));
								
								eqBtn[i].SetStarting();
								
								// With one locked enemy it receives every projectile, and with
								// several each gets one. The counter drops per target, so with two
								// locked enemies the first gets 1 shot and the second gets
								// modelCount.
								if(mostTargetEnemyCount == 1) {
									ControlWeapon(i, j, enemies[j], modelCount[i], lastUsedModelIndex);
								}
								else {
									ControlWeapon(i, j, enemies[j], 1, lastUsedModelIndex);
								}
								mostTargetEnemyCount--;
								lastUsedModelIndex++;
								buttonFired = i;
								lastUsedModelIndex = (lastUsedModelIndex + 1) % weaponStart.Length;
								totalTargetShoot++;
							}
						}
					}
					if(totalTargetShoot > 1) {
						targetCountLabel.text = string.Format("{0}", totalTargetShoot);
						targetCountObject.animation.Rewind();
						targetCountObject.animation.Play();
					}
				}
				
				// Missile-style buttons still fire untargeted when no enemy qualified. Their
				// missiles then look for the "EnemyShip" tag.
				if(buttonFired == -1 && eqAmmo[i] > 0) {
					if(buttonType[i] == 0 || buttonType[i] == (int)EqType.Drain || buttonType[i] == (int)EqType.Slowdown) {
						eqBtn[i].SetStarting();
						ControlWeapon(i, -1, null, modelCount[i], 0);
						buttonFired = i;
					}
				}
			}
			if(buttonFired != -1) {
				// The wait covers cooldown plus launch delay plus a small margin: 3 s cooldown and
				// 0.5 s delay give 3.51 s.
				eqTimeRemaining[buttonFired] = eqCoolDownTime[buttonFired] + eqLaunchDelay[buttonFired] + 0.01f;
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs the end-of-battle teardown only once, guarded by isBattleEnded, when all enemies are
	/// killed or HP reaches zero. On defeat it spawns an explosion and removes the ship model 0.8 s
	/// later.
	/// </summary>
	private void CheckBattleStatus() {
		if (isAllEnemyKilled || currentHp <= 0) {
			if(!isBattleEnded) {
				isBattleEnded = true;
				DestroyDebuffEffect();
				ClearBodyEffect();
				CancelRangeAttack();
				if(currentHp <= 0) {
					GameObject explosion;
					if(Constant.isFastestMachine) {
						if(Constant.inChristmas == 1) {
							explosion = (GameObject) Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect ship explosion xmas"), transform.position, transform.rotation);
						}
						else {
							explosion = (GameObject) Instantiate(explosionEffect, transform.position, transform.rotation);
						}
					} else {
						explosion = (GameObject) Instantiate(explosionEffectSimple, transform.position, transform.rotation);
					}
					explosion.transform.parent = transform;
					explosion.transform.localScale = Vector3.one;
				}
			}
			
			if(currentHp <= 0 && shipBody != null && timeToDestroyShipObjectOnExplosion > 0) {
				timeToDestroyShipObjectOnExplosion -= Time.deltaTime;
				
				if(timeToDestroyShipObjectOnExplosion <= 0) {
					DestroyShipObject();
				}
			}
		}
	}
	
	/// <summary>
	/// While the shield is down, armor regenerates toward dmMax: from 0 at 5 per second, a
	/// 100-point shield refills in 20 s. On the frame it becomes full, the shield is raised
	/// automatically.
	/// </summary>
	private void UpdateDefenseStatus() {
		if(!defenseNow && currentDm < dmMax) {
			currentDm = Mathf.Min(currentDm + dmRegenRate * Time.deltaTime, dmMax);
			uiPlayer.SetDm(dmMax > 0 ? currentDm / dmMax : 0f);
			
			if (currentDm >= dmMax) {
				OnToggleDefense();
			}
		}
		
		if(defenseBtn.isPressed || defenseNow) {
			// A raised shield with no points left is dropped, with a warning and sound.
			if(currentDm <= 0) {
				OnToggleDefense();
				SetCaution(Language.Get("Shield Broken"));
				loadScene.PlaySfx(53);
			}
			
			uiPlayer.SetMp(mpMax > 0 ? currentMp / mpMax : 0f);
		}
	}
	
	/// <summary>
	/// Shows a caution only when none is showing. Different text first snaps the banner to its
	/// start position so it tweens in again.
	/// </summary>
	private void SetCaution(string _text) {
		if(guiCaution != null && !guiCaution.status) {
			if(_text != guiCaution.text) {
				TweenPosition.Begin(guiCaution.gameObject, 0.001f, new Vector3(0, -150, 0));
			}
			
			guiCaution.SetActive(true);
			guiCaution.SetText(_text);
		}
	}

	private int _weaponComing = 0;
	/// <summary>
	/// Keeps the caution banner requested for every frame that an incoming weapon is tracked.
	/// </summary>
	private void UpdateEnemyStatus() {
		if(weaponComing > 0) {
			SetCaution(Language.Get("CAUTION"));
		}
		
		if(weaponComing != _weaponComing) {
			_weaponComing = weaponComing;
		}
	}
	
	public void DestroyArmor() {
	}
	
	public float currentSpeed;

	/// <summary>
	/// Counts down button cooldowns, updates the charge bars of the first two buttons, and turns
	/// each button on or off. It also ages the blocking timers.
	/// </summary>
	private void UpdateWeaponStatus() {
		for(int i=0; i < weaponArraySize; i++) {
			if(eqTimeRemaining[i] > 0) {
				eqTimeRemaining[i] -= Time.deltaTime;
				
				if(i >= 0 && i <= 1) {
					if(buttonType[i] == 1 || buttonType[i] == (int)EqType.Super_Drain || buttonType[i] == (int)EqType.Laser_Drain) {
						// The bar shows elapsed time as a fraction of the full wait: with a 3 s
						// cooldown and a 1 s delay, 1 s remaining shows 0.75.
						uiPlayer.SetChargeRate(i, 1f - eqTimeRemaining[i] / (eqCoolDownTime[i] + eqLaunchDelay[i]));
					}
				}
			}
			
			// A button becomes usable once the remaining time has dropped into the cooldown part
			// of the wait and MP covers its cost. Laser-style buttons also need at least one laser
			// lock.
			if(eqTimeRemaining[i] <= eqCoolDownTime[i] && eqMp[i] <= currentMp) {
				
				if((((buttonType[i] == 1 || buttonType[i] == (int)EqType.Super_Drain || buttonType[i] == (int)EqType.Laser_Drain) && totalLaserLocked > 0) || 
					(buttonType[i] >= (int)EqType.Reboost || buttonType[i] <= (int)EqType.Defend_Matrix || 
					buttonType[i] == 0 || buttonType[i] == (int)EqType.Drain || buttonType[i] == (int)EqType.Slowdown))) {
					eqBtn[i].SetActive(true);	
				}
				else {
					eqBtn[i].SetActive(false);
				}
			}
			else {
				eqBtn[i].SetActive(false);	
			}
				
			// Blocking timers are aged only through a button of the matching type, and the shared
			// effect object is removed when the timer hits zero.
			switch(buttonType[i]) {
				case (int)EqType.Guard_Matrix:		
					if(missileBlocking > 0) {
						missileBlocking = Mathf.Max(missileBlocking - Time.deltaTime, 0);
						
						if(missileBlocking <= 0 && effect != null) {
							Destroy(effect);
							effect = null;
						}
					}
					break;
			
				case (int)EqType.Defend_Matrix:
					if(laserBlocking > 0) {
						laserBlocking = Mathf.Max(laserBlocking - Time.deltaTime, 0);
						
						if(laserBlocking <= 0 && effect != null) {
							Destroy(effect);
							effect = null;
						}
					}
					break;
					
				default:
					break;
			}
		}
	}
	
	/// <summary>
	/// Coroutine that fires up to the smaller of the enemy's locks and the button's beam count, one
	/// beam every 0.25 s. Each beam spends one lock and the MP cost. It stops early if locks run
	/// out, the enemy is destroyed or MP is too low.
	/// </summary>
	private IEnumerator FireLaser(int i, int enemyIndex, GameObject _enemy, Object prefab) {
		hitCount = 0;
		firingLaser = i;
		int _enemyIndex = enemyIndex;
		int count = Mathf.Min(laserLocked[_enemyIndex], modelCount[i]);
		// Offsets the source mount by button: with modelCount 3, button index 1 uses weaponStart
		// 3, 4 and 5.
		int _modelStartFrom = i * modelCount[i];
		
		for(int j=0; j < count; j++) {
			if(laserLocked[_enemyIndex] <= 0 || totalLaserLocked <= 0) {
				break;
			}
			if(_enemy == null || currentMp < eqMp[i]) {
				break;
			}
			GameObject _object = (GameObject) GameObject.Instantiate(prefab, weaponStart[j].position, transform.rotation);
			_object.transform.parent = transform;
			
			BattleEquipment _battleEq = _object.GetComponent<BattleEquipment>();
			_battleEq.to = _enemy.transform;
			_battleEq.timeToStart = eqLaunchDelay[i];
			_battleEq.timeToDestroy = eqLaunchDelay[i] + 2.0f;
			_battleEq.from = weaponStart[(j + _modelStartFrom) % 8];
			_battleEq.battleControl = this;

			_battleEq.equipmentType = buttonType[i];
			_battleEq.duration = eqDuration[i];
			_battleEq.type = buttonType[i];
			_battleEq.effect1 = eqEffect1[i];
			_battleEq.effect2 = eqEffect2[i];
			_battleEq.effect3 = eqEffect3[i];
			
			laserLocked[enemyIndex]--;
			enemyControls[enemyIndex].uiTargetShip.SetTargetCount(laserLocked[enemyIndex]);
			
			DeductMp(eqMp[i]);
			totalLaserLocked = Mathf.Max(totalLaserLocked - 1, 0);
			
			yield return new WaitForSeconds(0.25f);
			
			hitCount++;
			hitCountLabel.text = string.Format("{0}", hitCount);
			TweenColor.Begin(hitCountSprite.gameObject, 1, Color.white, new Color(1, 1, 1, 0));
			TweenColor.Begin(hitCountLabel.gameObject, 1, Color.white, new Color(1, 1, 1, 0));
			TweenScale.Begin(hitCountLabel.gameObject, 0.5f, new Vector3(70, 70, 1), new Vector3(50, 50, 1));
		}
		// firingLaser is cleared after a fixed update, and only then can laser locks build again.
		yield return new WaitForFixedUpdate();
		firingLaser = -1;
	}
	
	/// <summary>
	/// Fires button i at one enemy, or untargeted when enemyIndex is -1 and _enemy is null. Missile
	/// types pay MP and one ammo per call whatever _times is, and spawn _times missiles from
	/// rotating mount points. Laser types start FireLaser instead.
	/// </summary>
	private void ControlWeapon(int i, int enemyIndex, GameObject _enemy, int _times, int _startFrom) {
		GameObject missile;
		int j;
		
		switch(buttonType[i]) {
			case 0:
				DeductMp(eqMp[i]);
				eqAmmo[i]--;
				for(j=0; j < _times; j++) {
					missile = (GameObject) GameObject.Instantiate(weaponPrefab[i], transform.position, transform.rotation);
					missile.transform.parent = transform;
					MissileNew missileControl = missile.GetComponent<MissileNew>();
					
					missileControl.to = _enemy == null ? null : _enemy.transform;
					if(_enemy == null) {
						missileControl.targetTag = "EnemyShip";
					} else {
						missileControl.targetTag = _enemy.tag;
					}
					missileControl.from = transform;
					missileControl.offset = weaponStart[(j + _startFrom) % weaponStart.Length].position - transform.position;
					missileControl.timeToWait = eqLaunchDelay[i];
					// Only the first missile of a volley carries the full effect, and the rest
					// have factor 0.
					if(j == 0) {
						missileControl.effectFactor = 1f;
					} else {
						missileControl.effectFactor = 0f;
					}
					eqBtn[i].SetCount(String.Format("{0}/{1}", eqAmmo[i], eqAmmoOri[i]));
					
					// The combo grows with each missile: 100 damage with a 0.1 increment gives 100
					// for the first missile and 110 for the next at the same enemy.
					if(enemyIndex >= 0) {
						missileControl.effect1 = eqEffect1[i] * enemyComoboIncrement[enemyIndex];
						enemyComoboIncrement[enemyIndex] += comboIncrement[i];
					}
				}
				
				hitCount++;
				hitCountLabel.text = string.Format("{0}", hitCount);
				TweenColor.Begin(hitCountSprite.gameObject, 1, Color.white, new Color(1, 1, 1, 0));
				TweenColor.Begin(hitCountLabel.gameObject, 1, Color.white, new Color(1, 1, 1, 0));
				TweenScale.Begin(hitCountLabel.gameObject, 0.5f, new Vector3(70, 70, 1), new Vector3(50, 50, 1));
				
				loadScene.PlaySfx(7);
				// An empty missile button starts a 10-second reload that UpdateReloading finishes.
				if(eqAmmo[i] <= 0) {
					eqBtn[i].SetCount(string.Empty);
					sceneManager.BroadcastMessage("OnMissileEmpty");
					eqReloadingTime[i] = 10f;
					uiPlayer.SetReloading(i, true, 0f);
				}
				
				break;
				
			case 1:
				// A laser burst needs a target with locks, and this button must not already be
				// firing.
				if(enemyIndex >= 0 && totalLaserLocked > 0 && firingLaser != i) {
					StartCoroutine(FireLaser(i, enemyIndex, _enemy, weaponPrefab[i]));
				}
				break;
				
				// fire the shield neutralizer
			case (int)EqType.Drain:
				DeductMp(eqMp[i]);
				Debug.Log("fire shield neutralizer");
				eqAmmo[i]--;
				for(j=0; j < _times; j++) {
					if(Constant.inChristmas == 1) {
						missile = (GameObject) Instantiate(Resources.Load("Effects/MissileDMBreakerXmas"), transform.position, transform.rotation);
					}
					else {
						missile = (GameObject) Instantiate(Resources.Load("Effects/MissileDMBreaker"), transform.position, transform.rotation);
					}
		
					MissileNew missileControl = missile.GetComponent<MissileNew>();
					
					missileControl.to = _enemy == null ? null : _enemy.transform;
					if(_enemy == null) {
						missileControl.targetTag = "EnemyShip";
					} else {
						missileControl.targetTag = _enemy.tag;
					}
					missileControl.from = transform;
					missileControl.offset = weaponStart[(j + _startFrom) % weaponStart.Length].position - transform.position;
					missileControl.timeToWait = eqLaunchDelay[i];
					
					missileControl.equipmentType = buttonType[i];
					missileControl.effect1 = eqEffect1[i];
					missileControl.effect2 = eqEffect2[i];
					missileControl.effect3 = eqEffect3[i];
					if(j == 0) {
						missileControl.effectFactor = 1f;
					} else {
						missileControl.effectFactor = 0f;
					}
					missileControl.battleControl = this;
				}

				eqBtn[i].SetCount(String.Format("{0}/{1}", eqAmmo[i], eqAmmoOri[i]));
				if(eqAmmo[i] <= 0) {
					eqBtn[i].SetCount(string.Empty);
					eqReloadingTime[i] = 10f;
					uiPlayer.SetReloading(i, true, 0f);
				}
				loadScene.PlaySfx(10);
				break;
				
			case (int)EqType.Super_Drain:
				if(enemyIndex >= 0 && totalLaserLocked > 0 && firingLaser != i) {
					StartCoroutine(FireLaser(i, enemyIndex, _enemy, Resources.Load("Effects/MPAbsorber") as Object));
				}
				break;

			case (int)EqType.Slowdown:
				DeductMp(eqMp[i]);
				Debug.Log("fire slow down");
				eqAmmo[i]--;
				for(j=0; j < _times; j++) {
					// Slowdown missiles spawn at the first mount point; their offset still rotates
					// through the mounts.
					missile = (GameObject) Instantiate(Resources.Load("Effects/MissileSlowDown"), weaponStart[0].position, transform.rotation);
		
					MissileNew missileControl = missile.GetComponent<MissileNew>();
					missileControl.to = _enemy == null ? null : _enemy.transform;
					if(_enemy == null) {
						missileControl.targetTag = "EnemyShip";
					} else {
						missileControl.targetTag = _enemy.tag;
					}
					missileControl.from = transform;
					missileControl.offset = weaponStart[(j + _startFrom) % weaponStart.Length].position - transform.position;
					missileControl.timeToWait = eqLaunchDelay[i];
					
					missileControl.equipmentType = buttonType[i];
					missileControl.effect1 = eqEffect1[i];
					missileControl.effect2 = eqEffect2[i];
					missileControl.effect3 = eqEffect3[i];
					if(j == 0) {
						missileControl.effectFactor = 1f;
					} else {
						missileControl.effectFactor = 0f;
					}
					missileControl.duration = eqDuration[i];
					missileControl.battleControl = this;
				}

				eqBtn[i].SetCount(String.Format("{0}/{1}", eqAmmo[i], eqAmmoOri[i]));
				loadScene.PlaySfx(11);
				if(eqAmmo[i] <= 0) {
					eqBtn[i].SetCount(string.Empty);
					eqReloadingTime[i] = 10f;
					uiPlayer.SetReloading(i, true, 0f);
				}
				break;
				
			case (int)EqType.Laser_Drain:
				if(enemyIndex >= 0 && totalLaserLocked > 0 && firingLaser != i) {
					StartCoroutine(FireLaser(i, enemyIndex, _enemy, Resources.Load("Effects/Laser Stun") as Object));
				}
				break;
				
			default:
				break;
		}
	}
	
	/// <summary>
	/// Keeps one effect object at a time, so a new matrix visual replaces the other's while its
	/// timer keeps running.
	/// </summary>
	private void ApplyEffect(string effectName) {
		if(effect != null) {
			Destroy(effect);
		}
		effect = (GameObject)Instantiate(Resources.Load(effectName), transform.position, transform.rotation);
		effect.transform.parent = transform;
	}

	/// <summary>
	/// Applies a support item. MP is paid up front for every type, including those the switch
	/// ignores.
	/// </summary>
	private void ControlEquipment(int i) {
		Debug.Log("Controlling equipment");
		DeductMp(eqMp[i]);
		
		switch(buttonType[i]) {
			case (int)EqType.Guard_Matrix:
				Debug.Log("isMissileBlocking");
				
				ApplyEffect("BattleEffects/Effect missile absolute block");
				miReductionRate = eqEffect1[i];
				missileBlocking = eqDuration[i];
				eqAmmo[i]--;
				GameObject activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect missile absolute activate"), transform.position, transform.rotation);
				activateEffect.transform.parent = transform;
				loadScene.PlaySfx(5);
				break;
				
			case (int)EqType.Defend_Matrix:
				Debug.Log("isLaserBlocking");
				
				ApplyEffect("BattleEffects/Effect laser absolute block");
				liReductionRate = eqEffect1[i];
				laserBlocking = eqDuration[i];
				activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect laser absolute activate"), transform.position, transform.rotation);
				activateEffect.transform.parent = transform;
				eqAmmo[i]--;
				loadScene.PlaySfx(5);
				break;

			// Backup engine
			case (int)EqType.Reboost:
				Debug.Log("fire backup Engine");
				eqAmmo[i]--;
				
				activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect repair backup success"), transform.position, transform.rotation);
				activateEffect.transform.parent = transform;
				
				// The sound depends on whether the ship was stunned (distance factor zero or
				// below) or only slowed.
				if(speedControlDistanceFactor <= 0f) {
					loadScene.PlaySfx(41);
				}
				else {
					loadScene.PlaySfx(35);
				}
				// Reboost clears any speed change, stun and debuff visuals at once.
				ControlSpeed(1f, 1f, 0f);
				Stun(false);
				
				guiSlow.SetActiveRecursively(false);
				guiStun.SetActiveRecursively(false);

				DestroyDebuffEffect();
				loadScene.PlaySfx(46);
				break;
				
			// Range attack
			case (int)EqType.D_Matrix:
				eqAmmo[i]--;
				RangeAttack(eqEffect1[i], eqEffect2[i], eqDuration[i]);
				loadScene.PlaySfx(47);
				break;
				
			// Speed Up
			case (int)EqType.Speed_Up:
				Debug.Log("fire Speed up");
				eqAmmo[i]--;
				SendMessage("SetEngineFireToMaxInBattle");
				ApplyDebuffEffect(buttonType[i]);
				
				ControlSpeed(eqEffect1[i], eqEffect2[i], eqDuration[i]);
				loadScene.PlaySfx(48);
				break;
				
			// SP Kit
			case (int)EqType.SP_Kit:
				Debug.Log("fire SP Kit");
				eqAmmo[i]--;
				eqBtn[i].SetCount(String.Format("{0}", eqAmmo[i]));
				
				StartBodyEffect(0, 1);
				
				if(Constant.inChristmas == 1) {
					activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect repair HP xmas"), transform.position, transform.rotation);
				}
				else {
					activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect repair HP"), transform.position, transform.rotation);
				}
				
				activateEffect.transform.parent = transform;
				// Kits restore a fraction of the maximum: an effect of 0.3 on 1000 max HP heals
				// 300.
				IncreaseHp(eqEffect1[i] * hpMax);
				loadScene.PlaySfx(4);
				
				eqBtn[i].SetCount(String.Format("{0}/{1}", eqAmmo[i], eqAmmoOri[i]));
				CheckLowHpEffect();
				break;
				
			// DM Kit
			case (int)EqType.DM_Kit:
				Debug.Log("fire DM Kit");
				eqAmmo[i]--;
				eqBtn[i].SetCount(String.Format("{0}", eqAmmo[i]));
				
				StartBodyEffect(1, 1);
				
				if(Constant.inChristmas == 1) {
					activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect repair dm xmas"), transform.position, transform.rotation);
				}
				else {
					activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect repair dm"), transform.position, transform.rotation);
				}
				
				activateEffect.transform.parent = transform;
				IncreaseDm(eqEffect1[i] * dmMax);
				loadScene.PlaySfx(2);
				
				eqBtn[i].SetCount(String.Format("{0}/{1}", eqAmmo[i], eqAmmoOri[i]));
				break;
				
			// MP Kit
			case (int)EqType.MP_Kit:
				Debug.Log("fire MP Kit");
				eqAmmo[i]--;
				eqBtn[i].SetCount(String.Format("{0}", eqAmmo[i]));
				
				StartBodyEffect(2, 1);
				
				if(Constant.inChristmas == 1) {
					activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect repair en xmas"), transform.position, transform.rotation);
				}
				else {
					activateEffect = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect repair en"), transform.position, transform.rotation);
				}
				
				activateEffect.transform.parent = transform;
				IncreaseMp(eqEffect1[i] * mpMax);
				loadScene.PlaySfx(3);
				
				eqBtn[i].SetCount(String.Format("{0}/{1}", eqAmmo[i], eqAmmoOri[i]));
				break;
				
			default:
				break;
		}	
	}

	/// <summary>
	/// Setting a target switches the camera to battle mode and shows the battle UI. A null target
	/// clears the current id and hides the UI.
	/// </summary>
	public void SetEnemy(GameObject _enemy) {
		enemy = _enemy;
		if(enemy != null) {
			enemyComputer = enemy.GetComponent<ComputerControlNew>();
			
			freeCameraNew.enemy = enemy.transform;
			freeCameraNew.SetCameraMode(CameraModes.Battle, true);
			
			SetBattleUIActive(true);
			gameObject.BroadcastMessage("MinToMax");
		}
		else {
			currentEnemyId = -1;
			enemyComputer = null;
			
			freeCameraNew.enemy = null;		
			
			SetBattleUIActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the enemy list from the tag and selects the next living enemy after the current
	/// one, wrapping around. With 4 enemies and current id 2 it checks 2, 3, 0, 1, and takes 3 if
	/// alive. If only the current one lives, the target stays the same. availableEnemy counts all
	/// living ones.
	/// </summary>
	public void FindEnemy(string tagName = "EnemyShip") {
		Debug.Log("Battle Control FindEnemy");
		enemies = GameObject.FindGameObjectsWithTag(tagName);
		enemyControls = new ComputerControlNew[enemies.Length];
		enemyDistances = new float[enemies.Length];
		enemyAngles = new float[enemies.Length];
		
		bool found = false;
		
		availableEnemy = 0;
		
		for(int i = 0; i < enemies.Length; i++) {
			
			int currentEnemy = currentEnemyId == -1 ? 0 : currentEnemyId;
			int selectedIndex = (currentEnemy + i) % enemies.Length;
			
			enemyControls[selectedIndex] = enemies[selectedIndex].GetComponent<ComputerControlNew>();
			
			if(enemyControls[selectedIndex] != null && enemyControls[selectedIndex].currentHp > 0) {
				availableEnemy++;
				
				if(currentEnemyId != selectedIndex && !found) {
					currentEnemyId = selectedIndex;
					SetEnemy(enemies[selectedIndex]);
					found = true;
					isBattleEnded = false;
					isAllEnemyKilled = false;
				}
			}
		}
	}
	
	private void ControlEnemyLock() {
	}

	/// <summary>
	/// MP changes are clamped to 0..mpMax and copied to the saved ship as an integer.
	/// </summary>
	public void DeductMp(float deduct) {
		currentMp = Mathf.Clamp(currentMp - deduct, 0f, mpMax);
		ship.currentMp = (int)currentMp;
		uiPlayer.SetMp(currentMp / mpMax);
	}
	
	public void IncreaseMp(float increment) {
		currentMp = Mathf.Clamp(currentMp + increment, 0f, mpMax);
		ship.currentMp = (int)currentMp;
		uiPlayer.SetMp(currentMp / mpMax);
	}

	private void UpdateMp() {
		currentMp = Mathf.Clamp(currentMp + mpRechargeRate * Time.deltaTime, 0f, mpMax);
		ship.currentMp = (int)currentMp;
		uiPlayer.SetMp(currentMp / mpMax);
	}
	
	/// <summary>
	/// Picks which of four injury indicators to flash by comparing the hit direction with the
	/// ship's up, right, down and left axes. On a tie, top is chosen first, then right, then
	/// bottom.
	/// </summary>
	private void ShowInjuryIfNeeded(Vector3 _effectPos) {
		float topInjury = Vector3.Angle(transform.position - _effectPos, transform.up);
		float rightInjury = Vector3.Angle(transform.position - _effectPos, -transform.right);
		float bottomInjury = Vector3.Angle(transform.position - _effectPos, -transform.up);
		float leftInjury = Vector3.Angle(transform.position - _effectPos, transform.right);
		
		if(topInjury <= rightInjury && topInjury <= bottomInjury && topInjury <= leftInjury) {
			ShowInjury(0);
		}
		else if(rightInjury <= topInjury &&  rightInjury <= bottomInjury && rightInjury <= leftInjury) {
			ShowInjury(1);
		}
		else if(bottomInjury <= topInjury &&  bottomInjury <= rightInjury && bottomInjury <= leftInjury) {
			ShowInjury(2);
		}
		else {
			ShowInjury(3);
		}
	}
	
	/// <summary>
	/// Matching block timers first scale the damage: a reduction rate of 0.2 turns 100 into 20.
	/// With the shield down, HP takes the hit, and a sound plays on the hit that first reaches
	/// zero. With the shield up, armor absorbs positive damage; overflow past zero goes to HP and
	/// drops the shield. With 30 armor, a 50 hit leaves HP 20 lower.
	/// </summary>
	public void DeductHp(float deduct, int weaponType, Vector3 _effectPos) {
		if(missileBlocking > 0) {
			if(weaponType == 0 || weaponType == (int)EqType.Drain || weaponType == (int)EqType.Slowdown) {
				deduct *= (miReductionRate);
			}
		}
		
		if(laserBlocking > 0) {
			if(weaponType == 1 || weaponType == (int)EqType.Super_Drain || weaponType == (int)EqType.Laser_Drain) {
				deduct *= (liReductionRate);
			}
		}
		
		if(!defenseNow) {
			Debug.Log(String.Format("DeductHp {0}", deduct));
			ShowInjuryIfNeeded(_effectPos);
			if (currentHp > 0 && Mathf.Clamp(currentHp - deduct, 0f, hpMax) <= 0) {
				loadScene.PlaySfx(45);
			}
			currentHp = Mathf.Clamp(currentHp - deduct, 0f, hpMax);
			ship.currentHp = (int)currentHp;
			
			if(freeCameraNew != null) {
				freeCameraNew.Collided();
			}
		}
		else if(deduct > 0) {
			currentDm -= deduct;
			
			if(currentDm <= 0) {
				currentHp = Mathf.Clamp(currentHp + currentDm, 0, hpMax);
				currentDm = 0;
				OnToggleDefense();
				SetCaution(Language.Get("Shield Broken"));
				loadScene.PlaySfx(53);
				
				if(freeCameraNew != null) {
					freeCameraNew.Collided();
				}
			}
			
			uiPlayer.SetDm(dmMax > 0 ? currentDm / dmMax : 0f);
		}
		uiPlayer.SetHp(currentHp / hpMax);
		CheckLowHpEffect();
	}
	
	/// <summary>
	/// The low-HP overlay shows between 0 and 30% HP, and its sound plays only when it turns on. It
	/// hides at zero or above 30%.
	/// </summary>
	private void CheckLowHpEffect() {
		float _ratio 						= currentHp / hpMax;
		
		if(_ratio <= 0.3f && _ratio > 0f) {
			if(!lowHpEffect.active) {
				loadScene.PlaySfx(39);
				lowHpEffect.SetActiveRecursively(true);
			}
		}
		else if(lowHpEffect.active) {	
			lowHpEffect.SetActiveRecursively(false);
		}
	}
	
	public void DeductDm(float deduct) {
		// Armor values are truncated to integers here and in IncreaseDm.
		currentDm = (int)Mathf.Max(currentDm - deduct, 0f);
		uiPlayer.SetDm(dmMax > 0 ? currentDm / dmMax : 0f);
	}
	
	public void BreakShield() {
		if(defenseNow) {
			OnToggleDefense();
		}
	}
	public void IncreaseDm(float increment) {
		currentDm = (int)Mathf.Clamp(currentDm + increment, 0, dmMax);
		uiPlayer.SetDm(dmMax > 0 ? currentDm / dmMax : 0f);
	}
	
	public void IncreaseHp(float increment) {
		currentHp = Mathf.Clamp(currentHp + increment, 0, hpMax);
		ship.currentHp = (int)currentHp;
		uiPlayer.SetHp(currentHp / hpMax);
	}
	
	/// <summary>
	/// Sets HP to 1 without updating the HP bar.
	/// </summary>
	public void SetMinHp() {
		currentHp = 1f;
		ship.currentHp = 1;
	}
	
	void OnBackward() {
		moveDirection = 1;
	}
	
	void OnForward() { 
		moveDirection = -1;
	}
	
	void OnHold() {
		moveDirection = 0;
	}
	
	/// <summary>
	/// Sets turning and forward speed for the physics step. Near a living enemy in the cone and
	/// within 600 units, speed becomes half the base speed, replacing rather than multiplying the
	/// speed-control factor.
	/// </summary>
	void ControlPosition() {	
		if(turningPressed) {
			turningControl = normalTurningFactor * speedControlTurningFactor;
		}
		else {
			turningControl = speedControlTurningFactor;
		}
		
		currentSpeed = speed * speedControlDistanceFactor;
		
		for(int i = 0; i < enemies.Length; i++) {
			if(enemyControls[i] != null && enemyControls[i].currentHp > 0 && enemyAngles[i] <= targetAngle && enemyDistances[i] <= 600f) {
				currentSpeed = speed / 2;
				break;
			}
		}
	}
	
	private int moveDirection = 0;
	
	/// <summary>
	/// Stick or tilt input applies torque around the ship's up and right axes. Angular drag falls
	/// from 20 with no input to 1 at full input: an input of 0.5 gives 15.25. Forward force is
	/// applied every step at currentSpeed.
	/// </summary>
	void FixedUpdate () {
		float xAxis = isJoystick ? joystick.position.x : acceleratorControl.position.x;
		float yAxis = isJoystick ? -joystick.position.y * yaxisAdjust : -acceleratorControl.position.y * yaxisAdjust;
		float totalAxis = Mathf.Clamp(Mathf.Abs(xAxis) + Mathf.Abs(yAxis), 0f, 1f);
		rigidbody.centerOfMass = Vector3.zero;
		rigidbody.AddTorque((transform.up * xAxis + transform.right * yAxis).normalized * turningSpeed * turningControl);
		rigidbody.angularDrag = -19f * Mathf.Pow(Mathf.Min(totalAxis, 1f), 2) + 20f;
		rigidbody.AddForce(transform.forward * currentSpeed);
	}
	
	/// <summary>
	/// Once the current target is dead, scans every tagged enemy ship and marks the battle won only
	/// when none remains not killed.
	/// </summary>
	private void CheckEnemyStatus() {
		if(enemyComputer != null) {
			if(enemyComputer.currentHp <= 0 && !isAllEnemyKilled) {
				bool allKilled = true;
				GameObject[] enemyShips = GameObject.FindGameObjectsWithTag("EnemyShip");
				
				foreach(GameObject enemyShip in enemyShips) {
					ComputerControlNew computerControl = enemyShip.GetComponent<ComputerControlNew>();
					if(computerControl != null) {
						if(!computerControl.killed) {
							allKilled = false;
							break;
						}
					}
				}
				
				isAllEnemyKilled = allKilled;
			}
		}
	}
	
	/// <summary>
	/// Tracks an incoming weapon for the caution banner; the first one in the battle also
	/// broadcasts an event.
	/// </summary>
	public void WeaponComing(Transform _weapon) {
		weaponComing++;
		
		if(!weaponComingForTheFirstTime) {
			weaponComingForTheFirstTime = true;
			
			sceneManager.BroadcastMessage("OnEvent", "OnWeaponComingForTheFirstTime");
		}
		
		comingWeapons.Add(_weapon);
	}
	
	public void WeaponDestroying(Transform _weapon) {
		weaponComing--;
		
		for(int i=0; i<comingWeapons.Count; i++) {
			Transform comingWeapon = (Transform)comingWeapons[i];
			if(comingWeapon == _weapon) {
				comingWeapons.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the battle UI. Buttons with no MP cost stay hidden. Among the first two, an
	/// unused button gets a full grey fill while active. The defense button is shown only when the
	/// ship has armor, but is always hidden on deactivation.
	/// </summary>
	private void SetBattleUIActive(bool _active) {
		guiActive = _active;
		
		for(int i=0; i < 5; i++) {
			if(eqMp[i] > 0) {
				btnObject[i].SetActiveRecursively(_active);
			} else {
				btnObject[i].SetActiveRecursively(false);
			}
			
			if(_active && eqMp[i] <= 0 && i < 2) {
				weaponGreyBG[i].fillAmount = 1f;
			} else {
				weaponGreyBG[i].fillAmount = 0f;
			}
		}

		for(int i=0; i<weaponButtonMisc.Length; i++) {
			weaponButtonMisc[i].SetActiveRecursively(_active);
		}
		
		uiPlayer.gameObject.SetActiveRecursively(_active);
		joystickPanel.SetActiveRecursively(_active);
		
		guiTurnBtn.SetActiveRecursively(_active);
		if(dmMax > 0 || !_active) { // active atau nonactive
		guiDefenseBtn.SetActiveRecursively(_active);
		}
		guiPauseBtn.SetActiveRecursively(_active);
		greyCircle.renderer.enabled = _active;
	}
	
	private void SetMove(bool _status) {
		uiPlayer.gameObject.SetActiveRecursively(_status);
	}
	
	public void BattleFinished() {
		SetEnemy(null);
		
		SetMove(false);
		DestroyDebuffEffect();
		ClearBodyEffect();
		CancelRangeAttack();
	}
	
	public void WarpingStarted() {
		if(meteorEmitter != null) {
			// Warp makes the meteors stream five times faster, and WarpingEnded restores the
			// normal speed.
			meteorEmitter.localVelocity = new Vector3(0, 0, emitterSpeed * 5);
		}
	}
	
	public void WarpingEnded() {
		if(meteorEmitter != null) {
			meteorEmitter.localVelocity = new Vector3(0, 0, emitterSpeed);
		}
	}
	
	private void OnSfxSetttingUpdated(bool _sfxEnabled) {
		sfxEnabled = _sfxEnabled;
		
		if(!sfxEnabled) {
			chargeSound.Stop();
		}
	}
	
	/// <summary>
	/// Sets the enemy list and sizes the lock arrays to match; the new arrays start at zero, so all
	/// locks reset.
	/// </summary>
	public void SetEnemies(GameObject[] _enemies) {
		enemies = _enemies;
		accumulatedTimeToLock = new float[_enemies.Length];
		accumulatedTimeToLaser = new float[_enemies.Length];
		laserLocked = new int[_enemies.Length];
	}
	
	/// <summary>
	/// A period of 0 leaves the factors in place until the next call, since LateUpdate counts down
	/// only positive periods. The camera drag follows the turning factor.
	/// </summary>
	public void ControlSpeed(float _distanceFactor, float _turningFactor, float _period) {
		speedControlPeriod = _period;
		speedControlDistanceFactor = _distanceFactor;
		
		speedControlTurningFactor = _turningFactor;
		freeCameraNew.cameraDragFactor = _turningFactor;
	}
	
	/// <summary>
	/// Puts an area attack into the first free slot, spreading its total damage over its duration:
	/// 300 over 6 s gives 50 per second. If all three slots are busy, no slot is filled. A duration
	/// of zero or below does nothing.
	/// </summary>
	public void RangeAttack(float _totalDamage, float _range, float _duration) {
		if(_duration > 0) {
			
			if (rangeAttackObject == null) {
				if(Constant.inChristmas == 1) {
					rangeAttackObject = (GameObject) Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect DOT 2 xmas"), transform.position, transform.rotation);
				} else {
					rangeAttackObject = (GameObject) Instantiate(Resources.Load("BattleEffects/Effect DOT 2"), transform.position, transform.rotation);
				}
				
				rangeAttackObject.transform.parent = transform;
			}
			
			rangeAttackInProgress = true;
			for(int i=0; i < rangeAttackDamagePerSec.Length; i++) {
				if(rangeAttackDamagePerSec[i] <= 0) {
					rangeAttackDamagePerSec[i] = _totalDamage / _duration;
					rangeAttackDuration[i] = _duration;
					rangeAttackRange[i] = _range;
					break;
				}
			}
			
			for(int i=0; i < enemyControls.Length; i++) {
				if(enemyControls[i] != null && enemyControls[i].currentHp > 0) {
					enemyControls[i].EnemyDotActive(true);
				}
			}
		}
	}
	
	void OnCollisionStay(Collision collision) {
		Rigidbody body = GetComponent<Rigidbody>();
		// Each physics step in contact, the ship is pushed along the first contact normal with a
		// force scaled by speed.
		body.AddForce(collision.contacts[0].normal * speed);
	}
	
	/// <summary>
	/// Each indicator stays up for one second and is hidden by UpdateInjury.
	/// </summary>
	public void ShowInjury(int i) {
		injuredTime[i] = 1f;
		injuries[i].SetActiveRecursively(true);
	}
	
	private void UpdateInjury() {
		for(int i = 0; i < injuredTime.Length; i++) {
			if(injuredTime[i] > 0) {
				injuredTime[i] -= Time.deltaTime;
				
				if(injuredTime[i] <= 0) {
					injuries[i].SetActiveRecursively(false);
				}
			}
		}
	}

	/// <summary>
	/// Replaces any current debuff visuals with those for _type. Speed_Up spawns a turbo effect at
	/// each engine. Super_Drain only plays a sound.
	/// </summary>
	public void ApplyDebuffEffect(int _type) {
		DestroyDebuffEffect();

		switch(_type) {
			case (int)EqType.Super_Drain:
				loadScene.PlaySfx(33);
				break;
			
			case (int)EqType.Slowdown:
				debuffEffects = new GameObject[1]{
					(GameObject) Instantiate(Resources.Load("BattleEffects/Effect debuff slow"), transform.position, transform.rotation)
				};
				debuffEffects[0].transform.parent = transform;
				guiSlow.SetActiveRecursively(true);
				loadScene.PlaySfx(34);
				break;
				
			case (int)EqType.Laser_Drain:
				debuffEffects = new GameObject[1]{
					(GameObject) Instantiate(Resources.Load("BattleEffects/Effect debuff stun"), transform.position, transform.rotation)
				};
				debuffEffects[0].transform.parent = transform;
				guiStun.SetActiveRecursively(true);
				loadScene.PlaySfx(40);
				break;
				
			case (int)EqType.Speed_Up:
				EngineFire[] engines = GetComponentsInChildren<EngineFire>();
				if(engines != null) {
					debuffEffects = new GameObject[engines.Length];
					
					for(int i=0; i < debuffEffects.Length; i++) {
						debuffEffects[i] = (GameObject) Instantiate(Resources.Load("BattleEffects/Effect ship turbo"), engines[i].transform.position, transform.rotation);
						debuffEffects[i].transform.parent = transform;
					}
				}
				comeraSpeedEffect.SetActiveRecursively(true);
				loadScene.PlaySfx(38);
				break;
			default:
				break;
		}
	}
	
	private GameObject[] debuffEffects;
	public GameObject comeraSpeedEffect;
	
	/// <summary>
	/// Destroys the debuff effects and hides the camera speed effect. The array is kept, so later
	/// calls find destroyed entries, which read as null and are skipped.
	/// </summary>
	private void DestroyDebuffEffect() {
		if(debuffEffects != null) {
			comeraSpeedEffect.SetActiveRecursively(false);
			for(int i=0; i < debuffEffects.Length; i++) {
				if(debuffEffects[i] != null) {
					Destroy(debuffEffects[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Turning mode doubles the target cone and pulls the camera in to 70% of its distance. The
	/// toggle is ignored while stunned.
	/// </summary>
	private void OnTurningChange() {
		if(isStunned) return;
		
		turningPressed = !turningPressed;
		Debug.Log(String.Format("OnTurningChange {0}", turningPressed));
		if(turningPressed) {
			freeCameraNew.SetCameraDistance(shipModel.distanceFromCamera * 0.7f, 0.3f);
			targetAngle = ship.targetAngle * 2;
			freeCameraNew.SetTargetAngle(targetAngle);
			turnBtnSprite.spriteName = "u01_btn_direction";
		}
		else {
			freeCameraNew.SetCameraDistance(shipModel.distanceFromCamera, 0.3f);
			targetAngle = ship.targetAngle;
			freeCameraNew.SetTargetAngle(targetAngle);
			turnBtnSprite.spriteName = "u01_btn_direction_big";
		}
	}
	
	/// <summary>
	/// Raising the shield is refused while dmOverheatTime is positive or while stunned, but
	/// lowering it is always allowed. The raise visual and sound appear only when there is armor
	/// left.
	/// </summary>
	private void OnToggleDefense() {
		if(dmOverheatTime > 0 && !defenseNow) {
			return;
		}
		
		if(isStunned && !defenseNow) {
			return;
		}
		
		defenseNow = !defenseNow;
		
		if(defenseNow) {
			defenseBtnSprite.spriteName = "u01_shield_on";
			if(currentDm > 0) {
				if(Constant.inChristmas == 1) {
					dmEffectObject = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect shield toggle xmas"), transform.position, transform.rotation);
				}
				else {
					dmEffectObject = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect shield toggle"), transform.position, transform.rotation);
				}
				
				dmEffectObject.transform.parent = transform;
				loadScene.PlaySfx(52);
			}
		}
		else {
			defenseBtnSprite.spriteName = "u01_shield_off";
			if(dmEffectObject != null) {
				Destroy(dmEffectObject);
				dmEffectObject = null;
			}
		}
	}
	
	/// <summary>
	/// Clears all three slots, removes the area visual and tells living enemies the effect has
	/// ended. It does nothing when no attack is running.
	/// </summary>
	private void CancelRangeAttack() {
		if(rangeAttackInProgress) {
			rangeAttackInProgress = false;
			for(int i=0; i < rangeAttackDamagePerSec.Length; i++) {
				rangeAttackDuration[i] = 0;
				rangeAttackDamagePerSec[i] = 0;
				rangeAttackRange[i] = 0;
			}
			
			if(rangeAttackObject != null) {
				Destroy(rangeAttackObject);
				rangeAttackObject = null;
			}
			
			for(int i=0; i < enemyControls.Length; i++) {
				if(enemyControls[i] != null && enemyControls[i].currentHp > 0) {
					enemyControls[i].EnemyDotActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Stunning drops a raised shield. Both stun and unstun cancel any area attack.
	/// </summary>
	public void Stun(bool _status = true) {
		isStunned = _status;
		
		if(onPlayerStunEvent != null) {
			onPlayerStunEvent(isStunned);
		}

		if(isStunned && defenseNow) {
			OnToggleDefense();
		}

		CancelRangeAttack();
	}
	
	/// <summary>
	/// Refills a button's ammo after its 10-second reload and shows progress meanwhile: 4 s
	/// remaining shows 0.6.
	/// </summary>
	private void UpdateReloading() {
		for(int i=0; i < eqReloadingTime.Length; i++) {
			if(eqReloadingTime[i] > 0) {
				eqReloadingTime[i] -= Time.deltaTime;
				
				if(eqReloadingTime[i] <= 0) {
					eqAmmo[i] = eqAmmoOri[i];
					eqBtn[i].SetCount(string.Format("{0}/{1}", eqAmmo[i], eqAmmoOri[i]));
					uiPlayer.SetReloading(i, false, 0f);
				}
				else {
					uiPlayer.SetReloading(i, true, 1.0f - eqReloadingTime[i] / 10f);
				}
			}
		}
	}
	
	private void OnYaxisChanged() {
		// A stored value above zero keeps the vertical axis as is (1), and anything else,
		// including the default 0, gives -1.
		yaxisAdjust = PlayerPrefs.GetInt("YAXIS", 0) > 0 ? 1 : -1;
	}
	
	private void OnJoystickActive() {
		isJoystick = true;
	}	

	private void OnAcceleratorActive() {
		isJoystick = false;
	}
}
