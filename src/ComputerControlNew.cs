/*
 * Runs one computer-controlled ship in battle, either on the enemy side or as an allied wingman.
 * LoadModel builds the ship from NPC or saved data, fills up to five equipment slots and creates
 * its UI widgets, and StartBattle then supplies the tag used to look for targets. Each Update
 * either plays the death sequence once HP reaches zero or, while alive, keeps or picks a target
 * and lets AI() try defense, then one support item, then weapons after a start-up delay. The same
 * frame then advances cooldowns, MP recharge, shield (DM) regeneration, body effects and reloads.
 * Incoming damage arrives through DeductHp, which applies missile or laser reduction and routes
 * hits into the shield while defense is on. Static counters per side stagger each ship's first
 * shot, and a static list of all instances is shared by every ship.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

public class ComputerControlNew : MonoBehaviour {
	/// <summary>
	/// Shared by every instance and created by the first Awake. Entries are only ever added here,
	/// so destroyed components stay in the list and readers must skip null entries.
	/// </summary>
	private static ArrayList allControls = null;
	/// <summary>
	/// Registers this ship and syncs the low-HP effect. lowHpEffect must already be assigned,
	/// because CheckLowHpEffect reads it without a null check. With the default 100 of 100 HP, the
	/// ratio is 1, so the effect is switched off.
	/// </summary>
	public void Awake() {
		if(allControls == null) {
			allControls = new ArrayList();
		}
		
		allControls.Add(this);
		CheckLowHpEffect();
	}

	private UnityEngine.Transform dummy;
	private FreeCameraNew freeCamera;
	private Ship ship;	
	
	public int shipId;
	public float battleDistanceMax;
	
	public const int weaponArraySize = 5;
	public const int buttonArraySize = 5;
	
	//for cannons that can fire simultaneously 
	public UnityEngine.Transform[] weaponStart = new UnityEngine.Transform[weaponArraySize];
	
	//for projectile weapon
	public Object[] weaponPrefab = new Object[weaponArraySize];
	
	public GameObject explosionEffect;
	public GameObject explosionEffectSimple;
	public GameObject shieldBreakEffect;
	private GameObject shipBody;
	
	public ShipModel shipModel;
	public ShipProperty shipProperty;
	private GameObject shipObject;
	
	/// <summary>
	/// Exactly one of enemyComputer and battleControl describes this object after FindEnemy: the
	/// AI-controller branch clears battleControl, and the player-controller branch clears
	/// enemyComputer.
	/// </summary>
	public GameObject enemy;
	public ComputerControlNew enemyComputer;
	public BattleControlNew battleControl;
	public BattleControlNew playerControl;
	public UITargetShip uiTargetShip;
	public UITargetShip uiTargetShipStatic;
	private UITargetOutNew uiTargetOut;
	private UITargetOut uiShipOut;
	public GameObject[] enemies;
	public float currentArmor;
	public float currentMp;
	public float currentDm;
		
	//In percentage
	public float pFireOnEnemyWeapon = 0;
	public float pDefenseOnEnemyWeapon = 1.0f;
	public float pChargeOnEnemyWeapon = 0;
	public float pDefenseOnEnemyIdle = 0;
	public float pChargeOnEnemyIdle = 0;
	public float pDefenseOnEnemyDefensing = 0;
	public float pFireOnEnemyDefensing = 0;
	public float pChargeOnEnemyDefensing = 1.0f;
	
	public float pDefenseOnEnemyCharging = 0;
	public float pChargeOnEnemyCharging = 0;
	public float pFireOnEnemyCharging = 1.0f;
	public float defenseMpRate = 0;
	
	public float battleDistanceFactor = 0.7f; // battle distance = battleDistance * battleDistanceFactor
	public float chargePeriod1 = 3;
	public float chargePeriod2 = 7.5f; 
	
	/// <summary>
	/// Fraction of MP used, recomputed on every MP change. For example, mpMax 200 and currentMp 150
	/// give 0.25.
	/// </summary>
	private float consumedMpInPercent;
	public float defensePeriod = 5;
	private float turnPeriod = 0.5f;
	public float laserStatusDelay = 1f;
	
	public bool attackFreezed = false;
	public bool freezeAttackIfEnemyDieing = false;
	
	/// <summary>
	/// Copied from defenseMpRate in LoadModel. When it is positive, it also lowers minMp.
	/// </summary>
	private float defenseMpNeeded;
	
	public ShipMoveCircleNew shipMoveCircle;
	
	private float timeAfterExplosion;
	
	private UnityEngine.Transform leader;
	private UnityEngine.Vector3 positionOffsetToLeader;
	public Material[] bodyEffectMaterials;
	private float distanceFromEnemy;
	private bool allEnemyKilled;
	private UnityEngine.Transform playerTransform;
	private bool targetDisabled = false;
	public bool killed;
	public float targetedDuration;
	private float currentSpeed;
	public AudioSource sfxAudio;
	
	/// <summary>
	/// Per-slot cooldown in seconds. A slot can fire or be used only at 0 or below, and each use
	/// sets it to cooldown + duration + launch delay.
	/// </summary>
	private float[] weaponTimeRemaining = new float[weaponArraySize];
	public int enemyDotOn;
	private string enemyTag;
	
	/// <summary>
	/// WeaponComing hands an incoming weapon to the first piece, among the first armorCount
	/// entries, that has nothing approaching yet.
	/// </summary>
	private MovableArmor[] movableArmor = new MovableArmor[weaponArraySize];
	private int weaponComing;
	private int armorCount;
	/// <summary>
	/// AI() decides nothing while this is not None. ControlAllWeapon sets Attack, and
	/// UpdateWeaponStatus returns it to None.
	/// </summary>
	public BattleCommand currentCommand = BattleCommand.None;
	private GameObject guiDestroyMessage;
	private float enemyShipRadius;
	public float accumulatedTurnTime;
	
	private bool isNpc;
	private bool changedAction;
	
	private GameObject sceneManager;
	
	bool armorOperating;
	private LoadScene loadScene;
	private bool shipObjectDestroyed;
	private GameObject currentEffect;
	private float distanceControlRate = 0.7f; // control speed here
	
	/// <summary>
	/// Per-enemy timers, allocated by SetEnemies to match the enemies array. They must exist before
	/// ControlAllWeapon runs.
	/// </summary>
	private float[] accumulatedTimeToLock;
	private float[] accumulatedTimeToLaser;
	/// <summary>
	/// Per-enemy missile damage multiplier. Start sets each entry to 1, every missile shot adds
	/// that slot's comboIncrement, and the entry returns to 1 when the enemy leaves focus. Like the
	/// other size-10 per-enemy arrays, it holds at most ten enemies.
	/// </summary>
	private float[] enemyComoboIncrement = new float[10];
	/// <summary>
	/// -1 means no attack is in progress. ControlAllWeapon fires only while it is -1.
	/// </summary>
	private int currentWeapon = -1;
	private ArrayList comingWeapons = new ArrayList();
	private UnityEngine.Vector3 cameraPos = UnityEngine.Vector3.zero;
	
	/// <summary>
	/// Counts of loaded ships per side, shared by all instances. LoadModel increments them and the
	/// first death frame decrements them. They scale the random start value of timeSinceLastFire.
	/// </summary>
	private static int enemyCount;
	private static int playerCount;
	private bool isShipDestoryedOnClone;
	private bool firingLaser;
	private float dmRegenTimeAccumulated;
	private float dmDeductPeriod;
	private float dmDeductPerSec;
	/// <summary>
	/// Seconds that AI() counts down before it ever calls ControlAllWeapon. It only decreases on
	/// frames where defense and equipment did nothing.
	/// </summary>
	private float attackDelay = 8f;
	
	/// <summary>
	/// The flag makes this run at most once. Armor children are destroyed together with the ship
	/// model, and the array is replaced with an empty one.
	/// </summary>
	private void DestroyShipObject() {
		if(!shipObjectDestroyed && shipObject != null) {
			shipObjectDestroyed = true;
			Destroy(shipObject);
			shipObject = null;
			for(int i = 0; i < movableArmor.Length;i++) {
				if(movableArmor[i] != null) {
					Destroy(movableArmor[i].gameObject);
				}
			}
			movableArmor = new MovableArmor[weaponArraySize];
		}
	}
	
	public float distanceFromCamera = 20f;
	public float targetAngle = 20f;
	private bool isEnemySide = true;
	/// <summary>
	/// Starts far above any cost so that the first Mathf.Min in LoadModel replaces it.
	/// </summary>
	private float minMp = 100000;
	
	/// <summary>
	/// Creates the hidden probe camera and the cubemap render texture only on the first call and
	/// reuses them later. Each call moves the camera to this ship and renders only the faces set in
	/// faceMask.
	/// </summary>
	void GenerateCubemap(int faceMask) {
	// If the camera is null, create a game object with a camera component
		if (!cam) {
		GameObject go = new GameObject("CubemapCamera", typeof(Camera));
		// HideAndDontSave objects are not cleaned up with the scene, so OnDisable destroys them
		// explicitly.
		go.hideFlags = HideFlags.HideAndDontSave;
		go.transform.position = transform.position;
		go.transform.rotation = Quaternion.identity;
		cam = go.camera;
		cam.farClipPlane = 100; // don't render very distant objects
		cam.enabled = false;
		}
		// Create a render texture if necessary.
		if (!rtex) {
		rtex = new RenderTexture(cubemapSize, cubemapSize, 16);
		rtex.isPowerOfTwo = true;
		rtex.isCubemap = true;
		rtex.hideFlags = HideFlags.HideAndDontSave;
		}
		// Place the probe object centered on the sphere.
		cam.transform.position = transform.position;
		// Render into cubemap.
		// If the second function parameter is a bitmask, only the specified faces are rendered.
		cam.RenderToCubemap(rtex, faceMask);
	}
	
	void OnDisable() {
		// Frees the probe camera and render texture made by GenerateCubemap. Both may still be
		// null if GenerateCubemap never ran.
		DestroyImmediate(cam);
		DestroyImmediate(rtex);
	}
	
	public bool isActive = true;
	/// <summary>
	/// Acts only when the state really changes. It switches mesh renderers, EngineFire components
	/// and trails in all children, then makes the move circle enter or leave. A ShipMoveCircleNew
	/// must be on this object, because its result is used without a null check.
	/// </summary>
	public void SetActive(bool _status) {
		if(isActive != _status) {
			isActive = _status;
			MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
			for(int i=0;i<renderers.Length;i++) {
				renderers[i].enabled = _status;
			}
			EngineFire[] engines = gameObject.GetComponentsInChildren<EngineFire>();
			for(int i=0;i < engines.Length;i++) {
				engines[i].enabled = _status;
			}
			
			TrailRenderer[] trailRenderers = gameObject.GetComponentsInChildren<TrailRenderer>();
			for(int i=0;i<trailRenderers.Length;i++) {
				trailRenderers[i].enabled = _status;
			}
			
			ShipMoveCircleNew moveCircle = gameObject.GetComponent<ShipMoveCircleNew>();
			if(_status) {
				moveCircle.ForceEnter();
			}else {
				moveCircle.ForceLeave();
			}
		}	
	}
	
	/// <summary>
	/// 128 is a power of two, which matches isPowerOfTwo on the render texture.
	/// </summary>
	private int cubemapSize = 128;
	private Camera cam;
	private RenderTexture rtex;
	public float timeToDestroyAfterExplosion = 4;
	
	public float speed = 1;
	public float turningSpeed = 0.4f;
	
	public float battleDistance = 2200f;
	
	/// <summary>
	/// Reuses a ship model kept from an earlier scene when the ship has a slot: slot 1 looks for
	/// tag "Ship0", slot 2 for "Ship1", and so on. Otherwise it loads "Ships/" + prefabName, and
	/// only slotted ships get that tag and survive scene loads. Ships with slot 0 or less are
	/// always created fresh and never tagged.
	/// </summary>
	private GameObject LoadShipHelper(Ship _ship) {
		GameObject go = null;
		if(_ship.slot > 0) {
			go = GameObject.FindWithTag(string.Format("Ship{0}",_ship.slot-1));
		}
		if(go != null) {
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;
			Debug.Log(string.Format("Existing Ship {0} found", _ship.slot - 1));
			if(Constant.useMetallicMaterial) {
				Collider col = go.GetComponentInChildren<Collider>();
				if(col != null && col.gameObject.renderer != null) {
					string _materialName = go.GetComponentInChildren<Collider>().renderer.material.name.Replace(" (Instance)", string.Empty);
				}
			}
		}else {
			Debug.Log(string.Format("Existing Ship {0} not found", _ship.slot - 1));
			go = (GameObject)Instantiate(Resources.Load("Ships/" + shipModel.prefabName),
				transform.position, transform.rotation);
			if(_ship.slot > 0) {
				go.tag = string.Format("Ship{0}",_ship.slot-1);
				// Keeps the new model alive into the next scene, so a later LoadShipHelper finds
				// it by its tag.
				DontDestroyOnLoad(go);
			}
			
			// Material swapping happens only for newly created models. The suffix " (Instance)" is
			// stripped and "M" is appended. For example, "Hull (Instance)" loads
			// "Ships/Materials/HullM", and the renderer keeps its material when that asset does
			// not exist.
			if(Constant.useMetallicMaterial) {
				Collider col = go.GetComponentInChildren<Collider>();
				if(col != null && col.gameObject.renderer != null) {
					string _materialName = go.GetComponentInChildren<Collider>().renderer.material.name.Replace(" (Instance)", string.Empty);
				
					Material material = Resources.Load("Ships/Materials/" + _materialName + "M") as Material;
					if(material != null) {
						go.GetComponentInChildren<Collider>().renderer.material = material;
					}
				}
			}
		}
		return go;
	}
	
	
	/// <summary>
	/// Minimum seconds between volleys. It only applies once ControlAllWeapon checks it, and the
	/// end of LoadModel overwrites it with 1 for enemies and 0.6 for allies.
	/// </summary>
	public float timeBetweenFire = 3;
	
	/// <summary>
	/// Must run before battle logic: it fills ship, shipModel, shipProperty, shipMoveCircle, the
	/// slot arrays and the UI widgets, and Update, Start and StartBattle read them. _side 1 means
	/// enemy side; any other value means ally.
	/// </summary>
	public void LoadModel(int _shipID, Vector2 _position, int _side = 1, string tagName = "EnemyShip", bool _isNpc = false, int _positionIndex = 0, float _flagShipTargetAngle = 20, bool _isPlayerUsinglaser = false) {
		isNpc = _isNpc;
		shipId = _shipID;
		// NPC ships come from static data and the others from saved player data. Model and
		// property are both looked up by ship.id.
		if(isNpc) {
			ship = DataManager.Instance.GetNpcShip(_shipID);
		}else {
			ship = SavedDataManager.Instance.GetShip(_shipID);
		}
		shipModel = DataManager.Instance.GetShipModel(ship.id);
		shipProperty = DataManager.Instance.GetShipProperty(ship.id);
		
		speed = ship.battleSpeed;
		currentSpeed = speed;
		shipMoveCircle = this.gameObject.GetComponent<ShipMoveCircleNew>();
		
		shipMoveCircle.movingSpeed = speed;
		shipMoveCircle.moveModeChance = shipProperty.moveModeChance;
		//controlled speed
		turningSpeed = ship.turningSpeed;
		shipMoveCircle.turningSpeed = ship.turningSpeed;
		// Keeps the ship from closing in to less than half its camera distance.
		shipMoveCircle.minDistanceFromEnemy = this.shipModel.distanceFromCamera / 2;
		shipMoveCircle.shootingAngle = ship.targetAngle;
		shipMoveCircle.normalTurningFactor = shipProperty.normalTurningFactor;
		
		shipObject = LoadShipHelper(ship);
		shipObject.transform.parent = this.transform;
		
		shipObject.GetComponentInChildren<Collider>().sharedMaterial = Resources.Load("Physics/Ship Physics Material") as PhysicMaterial;
		rigidbody.mass = shipModel.battleMass;
		distanceFromCamera = shipModel.distanceFromCamera; 
		// EnemyDummy is a child turned toward the target when a missile is fired.
		dummy = this.gameObject.transform.Find("EnemyDummy");
		
		//clear up parameters
		for(int i=0; i < eqAvailable.Length; i++) {
			eqAvailable[i] = false;
		}
		
		for(int i=0;i < eqAmmo.Length;i++) {
			eqAmmo[i] = 0;
		}
		
		for(int i=0; i < eqType.Length; i++) {
			eqType[i] = -1;
		}
		
		GameObject me = GameObject.Find("Me");
		playerTransform = me.transform;
		
		// Both fields point at the player's controller at first. FindEnemy later replaces
		// battleControl with the current target, while playerControl stays on the player for focus
		// syncing.
		battleControl = me.GetComponentInChildren<BattleControlNew>();
		playerControl = me.GetComponentInChildren<BattleControlNew>();
					
		// load HP data needed
		dmMax = ship.currentArmor;
		hpMax = ship.hpMax;
		mpMax = ship.mpMax;
		currentHp = ship.currentHp;
		currentMp = ship.mpMax;
		currentDm = dmMax;
		consumedMpInPercent = 0;
		mpRechargeRate = ship.mpRechargeRate;
		dmRegenRate = ship.dmRegenRate;
		dmDeductionRate = ship.dmDeductionRate;
		targetAngle = ship.targetAngle;
		// A ship already at 0 HP when loaded skips the wingman-defeated message and the death
		// sound when its death sequence runs.
		isShipDestoryedOnClone = currentHp <= 0 ? true : false;
		if(_side == 1) {	
			isEnemySide = true;
	        enemyCount++;
			// Staggers first shots. The third enemy, for example, starts with 0 to 3 seconds
			// already counted. Because firing needs timeSinceLastFire of at least timeBetweenFire,
			// a higher start lets the ship fire sooner.
			timeSinceLastFire = UnityEngine.Random.Range(0f, 1 * enemyCount);
			uiTargetShip = ((GameObject)Instantiate(Resources.Load("UI/Widgets/Panel TargetEnemy"), Vector3.zero, Quaternion.identity)).GetComponent<UITargetShip>();
			uiTargetShip.target = transform;
			uiTargetShip.playerTargetAngle = _flagShipTargetAngle;
			uiTargetShip.player = playerTransform;
			// Two-digit rank index from the ship type plus one. For example, type 0 gives
			// "u01_rank_enemy_01".
			uiTargetShip.rank.spriteName = string.Format("u01_rank_enemy_{0:00}", shipProperty.type+1);
			// The enemy's DM bar starts either full or empty; no partial value is shown here.
			if(currentDm > 0) {
				uiTargetShip.SetDmLength(1);
			}else {
				uiTargetShip.SetDmLength(0);
			}
			uiTargetShip.GetComponent<UIFollowObject>().target = transform;
			uiTargetShip.transform.parent = GameObject.FindGameObjectWithTag("AnchorBottomLeft").transform;
			uiTargetShip.transform.localScale = Vector3.one;
			
			uiTargetOut = ((GameObject)Instantiate(Resources.Load("UI/Widgets/EnemyOut"), Vector3.zero, Quaternion.identity)).GetComponent<UITargetOutNew>();
			uiTargetOut.target = transform;
			uiTargetOut.transform.parent = GameObject.FindGameObjectWithTag("AnchorBottomLeft").transform;
			
			uiTargetShip.isPlayerUsingLaser = _isPlayerUsinglaser;
		}else {
			isEnemySide = false;
			playerCount++;
			// Allies stagger with a smaller step of 0.6 seconds per loaded ally.
			timeSinceLastFire = UnityEngine.Random.Range(0f, 0.6f * playerCount);
			uiTargetShip = ((GameObject)Instantiate(Resources.Load("UI/Widgets/Panel TargetAlly"), Vector3.zero, Quaternion.identity)).GetComponent<UITargetShip>();
			uiTargetShip.target = transform;
			uiTargetShip.GetComponent<UIFollowObject>().target = transform;
			uiTargetShip.transform.parent = GameObject.FindGameObjectWithTag("AnchorBottomLeft").transform;
			uiTargetShip.transform.localScale = Vector3.one;
			
			uiTargetOut = ((GameObject)Instantiate(Resources.Load("UI/Widgets/AllyOut"), Vector3.zero, Quaternion.identity)).GetComponent<UITargetOutNew>();
			uiTargetOut.target = transform;
			uiTargetOut.transform.parent = GameObject.FindGameObjectWithTag("AnchorBottomLeft").transform;
			
			// The static ally panel exists only if it was assigned on the object.
			if(uiTargetShipStatic != null) {
				uiTargetShipStatic.rank.spriteName = string.Format("u01_fleet_type_{0:00}", shipProperty.type + 1);	
				uiTargetShipStatic.target = transform;
				// Mathf.Max(hpMax, 1) keeps the division defined when hpMax is 0.
				uiTargetShipStatic.SetHpLength(currentHp / Mathf.Max(hpMax, 1));
			}
			
			uiTargetShip.isPlayerUsingLaser = _isPlayerUsinglaser;
		}
		
		uiTargetShip.SetHpLength(currentHp / Mathf.Max(hpMax, 1));
		//set weapon
		eqCount = 0;
		armorCount = 0;
		Weapon _weapon;
		DefendMatrix _armor;
		Equipment _eq;
		Crew crew;
		// Enemies look up the level for 0 and allies look it up with the player's experience. The
		// level id scales crew boosts.
		Level level = DataManager.Instance.GetLevel(_side == 1 ? 0 : SavedDataManager.Instance.myData.exp);
		// Reads 16 facility entries. Type 10 becomes a missile slot (eqType 0), 11 a laser slot
		// (eqType 1), and 21 to 32 equipment slots that keep their facility type as eqType.
		// Facilities with a negative crew value are skipped.
		for(int i=0; i < 16; i++) {
			switch(ship.facilityType[i]) {
				case 10:
				_weapon = DataManager.Instance.GetWeapon(ship.facilityId[i]);
				if(ship.crew[i] >= 0) {
					// The clamp holds eqCount at 5. A sixth accepted facility therefore writes
					// into slot index 4 again, replacing the fifth.
					eqCount = Mathf.Clamp(eqCount + 1, 0, 5);
					crew = DataManager.Instance.GetCrew(ship.crew[i]);
					// The prefab depends on the machine-speed and seasonal flags.
					if(Constant.isFastestMachine) {
						if(Constant.inChristmas == 1) {
							this.weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileNewXmas") as Object;
						}else {
							this.weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileNew") as Object;
						}
					}else {
						if(Constant.inChristmas == 1) {
							this.weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileSimpleXmas") as Object;
						}else {
							this.weaponPrefab[eqCount-1] = Resources.Load("Effects/MissileSimple") as Object;
						}
					}
					this.eqType[eqCount-1] = 0;
					this.eqCoolDownTime[eqCount-1] = _weapon.coolDownTime;
					eqLaunchDelay[eqCount-1] = _weapon.chargeTime;
					eqDuration[eqCount -1] = 0;
					this.eqMp[eqCount-1] = _weapon.mp;
					eqAmmo[eqCount-1] = _weapon.ammo;
					eqAmmoOri[eqCount-1] = _weapon.ammo;
					// Crew boost scales the damage, and the result is truncated to an int. For
					// example, damage 100 with boost 0.25 gives 125.
					eqEffect1[eqCount-1] = (int)(_weapon.damage * (1 + crew.GetWeaponBoost(level.id)));
					comboIncrement[eqCount-1] = _weapon.comboIncrement;
					modelCount[eqCount-1] = _weapon.modelCount;
					minMp = Mathf.Min(minMp, _weapon.mp);
				}
				break;
				case 11:
				_weapon = DataManager.Instance.GetWeapon(ship.facilityId[i]);
				if(ship.crew[i] >= 0) {
					eqCount = Mathf.Clamp(eqCount + 1, 0, 5);
					crew = DataManager.Instance.GetCrew(ship.crew[i]);
					if(Constant.inChristmas == 1) {
						this.weaponPrefab[eqCount-1] = Resources.Load("Effects/LaserXmas") as Object;
					}else {
						this.weaponPrefab[eqCount-1] = Resources.Load("Effects/Laser") as Object;
					}
					this.eqType[eqCount-1] = 1;
					eqCoolDownTime[eqCount-1] = _weapon.coolDownTime;
					eqLaunchDelay[eqCount-1] = _weapon.chargeTime;
					eqDuration[eqCount -1] = 2;
					this.eqMp[eqCount-1] = _weapon.mp;
					eqAmmo[eqCount-1] = _weapon.ammo;
					eqAmmoOri[eqCount-1] = _weapon.ammo;
					eqEffect1[eqCount-1] = (int)(_weapon.damage * (1 + crew.GetWeaponBoost(level.id)));
					comboIncrement[eqCount-1] = _weapon.comboIncrement;
					modelCount[eqCount-1] = _weapon.modelCount;
					minMp = Mathf.Min(minMp, _weapon.mp);
					// The lock time is the largest across all lasers. laserMax adds up beam counts
					// and caps how many laser locks can be held at once.
					laserLockTime = Mathf.Max(_weapon.lockTime, laserLockTime);
					laserMax += _weapon.modelCount;
				}
				break;
				case 23:
				case 24:
				case 25:
				case 26:
					if(ship.crew[i] >= 0) {
						eqCount = Mathf.Clamp(eqCount + 1, 0, 5);
						// Availability index is facility type minus 21, so 21 maps to 0 and 32
						// maps to 11, which fits the 12-entry eqAvailable array.
						eqAvailable[ship.facilityType[i] - 21] = true;
						Debug.Log(string.Format("Computer Control Equipment {0} loaded on button {1} eqAvailable{2}, btn = {3}", 
							ship.facilityType[i], eqCount-1, ship.facilityType[i] - 21, eqCount));
						crew = DataManager.Instance.GetCrew(ship.crew[i]);
						_eq = DataManager.Instance.GetEquipment(ship.facilityType[i], ship.facilityId[i]);
						buttonType[eqCount-1] = ship.facilityType[i];
						// These types need the target inside the aiming cone; the support types
						// below set false.
						buttonAffectByAngle[eqCount-1] = true;
						eqDisplayType[eqCount-1] = _eq.type;
						// Negative effect values are kept as they are. Positive values are scaled
						// by the crew weapon boost: effect1 50 with boost 0.2 gives 60.
						eqEffect1[eqCount-1] = (_eq.effect1 < 0) ? _eq.effect1 : (_eq.effect1 * (1 + crew.GetWeaponBoost(level.id)));
						eqEffect2[eqCount-1] = (_eq.effect2 < 0) ? _eq.effect2 : (_eq.effect2 * (1 + crew.GetWeaponBoost(level.id)));
						eqEffect3[eqCount-1] = (_eq.effect3 < 0) ? _eq.effect3 : (_eq.effect3 * (1 + crew.GetWeaponBoost(level.id)));
						comboIncrement[eqCount-1] = _eq.criticalHitChance;
						modelCount[eqCount-1] = 1;
						eqDuration[eqCount-1] = _eq.duration;
						eqType[eqCount-1] = ship.facilityType[i];
						eqMp[eqCount-1] = _eq.mp;
						minMp = Mathf.Min(minMp, _eq.mp);
						eqLaunchDelay[eqCount-1] = _eq.launchTime;
						// coolDownIncrease lengthens cooldowns. For example, 10 seconds with 0.2
						// becomes 12.
						eqCoolDownTime[eqCount-1] = _eq.coolDownTime * (1 + ship.coolDownIncrease);
						eqAmmo[eqCount-1] = _eq.count;
						eqAmmoOri[eqCount-1] = _eq.count;
						if(ship.facilityType[i] == 24 || ship.facilityType[i] == 26) {
							// Laser equipment scales with ship type. For type 1 this gives
							// 0 beams, and for type 3 it gives 2.
							modelCount[eqCount-1] = shipProperty.type - 1;
							laserMax += modelCount[eqCount-1];
						}else if(ship.facilityType[i] == 23 || ship.facilityType[i] == 25) {
							// Missile-type equipment uses ship type plus one, clamped to 1 to 4.
							// Type 0 gives 1, type 2 gives 3, and type 5 is capped at 4.
							modelCount[eqCount-1] = Mathf.Clamp(shipProperty.type + 1, 1, 4);
						}
					}
				break;
				
				case 21:
				case 22:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
					if(ship.crew[i] >= 0) {
						eqCount = Mathf.Clamp(eqCount + 1, 0, 5);
						eqAvailable[ship.facilityType[i] - 21] = true;
						Debug.Log(string.Format("Computer Control Equipment {0} loaded on button {1} eqAvailable{2}, btn = {3}", 
							ship.facilityType[i], eqCount-1, ship.facilityType[i] - 21, eqCount));
						crew = DataManager.Instance.GetCrew(ship.crew[i]);
						_eq = DataManager.Instance.GetEquipment(ship.facilityType[i], ship.facilityId[i]);
						buttonType[eqCount-1] = ship.facilityType[i];
						buttonAffectByAngle[eqCount-1] = false;
						
						//assign 21 and 22 2x effect1
						if(ship.facilityType[i] == 21 || ship.facilityType[i] == 22){
							// Example: effect1 0.1 with support boost 0.5 becomes 0.1 × 1.5 × 2 =
							// 0.3.
							eqEffect1[eqCount-1] = (_eq.effect1 < 0) ? _eq.effect1 : (_eq.effect1 * (1 + crew.GetSupportBoost(level.id)) * 2);
						}else {
							eqEffect1[eqCount-1] = (_eq.effect1 < 0) ? _eq.effect1 : (_eq.effect1 * (1 + crew.GetSupportBoost(level.id)));
						}
						
						eqEffect2[eqCount-1] = (_eq.effect2 < 0) ? _eq.effect2 : (_eq.effect2 * (1 + crew.GetSupportBoost(level.id)));
						eqEffect3[eqCount-1] = (_eq.effect3 < 0) ? _eq.effect3 : (_eq.effect3 * (1 + crew.GetSupportBoost(level.id)));
						comboIncrement[eqCount-1] = _eq.criticalHitChance;
						modelCount[eqCount-1] = 1;
						if(ship.facilityType[i] == 28) {
							// This replaces the default range of 100000 that ControlAllWeapon uses
							// both to count enemies in range and to decide focus, so it limits
							// every weapon's targeting, not just the range attack.
							rangeAttackRangeAll = eqEffect2[eqCount-1];
						}
						eqDuration[eqCount-1] = _eq.duration;
						eqType[eqCount-1] = ship.facilityType[i];
						eqMp[eqCount-1] = _eq.mp;
						minMp = Mathf.Min(minMp, _eq.mp);
						eqLaunchDelay[eqCount-1] = _eq.launchTime;
						eqCoolDownTime[eqCount-1] = _eq.coolDownTime * (1 + ship.coolDownIncrease);
						eqAmmo[eqCount-1] = _eq.count;
						eqAmmoOri[eqCount-1] = _eq.count;
					}
				break;
			}
		}
		// Each cannon is found by the child path "{prefabName}(Clone)/{cannon name}", which
		// depends on the name Unity gives an instantiated prefab. Five entries are always looked
		// up, whatever eqCount is.
		for(int i = 0; i < weaponArraySize; i++) {
			weaponStart[i] = this.transform.Find(String.Format("{0}(Clone)/{1}", this.shipModel.prefabName, this.shipModel.cannons[i]));
		}
		defenseMpNeeded = defenseMpRate;
		// A defense cost is counted into minMp only when it is positive, so a zero rate never sets
		// the minimum to 0.
		if(defenseMpNeeded > 0) {
			// not counting the mp used by weapons
			minMp = Mathf.Min(minMp, defenseMpNeeded);
		}
		
		// Passed to missiles aimed at the player-controlled ship.
		freeCamera = GameObject.FindWithTag("FreeCamera").GetComponent<FreeCameraNew>();
		
		// The body's second material is remembered, so StartBodyEffect can swap slot 1 and
		// UpdateBodyEffectStatus can put it back. The body renderer therefore needs at least two
		// materials.
		shipBody =  this.transform.Find(String.Format("{0}(Clone)/{1}", shipModel.prefabName, shipModel.body)).gameObject;
		bodyTransparent = shipBody.renderer.materials[1];
		// Sent only after the ship model is parented, so components on this object can find the
		// engine fires inside it.
		SendMessage("FindEngineFires");
		// Ships of the other side search for this tag in FindEnemy, and IsAllyBlocking compares it
		// to find ships on the same side.
		this.gameObject.tag = tagName;

		if(isEnemySide) {
			timeBetweenFire = 1f;	
		}else {
			timeBetweenFire = 0.6f;	
		}
		
	}
	
	// HP management
	public float hpMax = 100f;
	public float currentHp = 100f;
	public float mpMax = 100f;
	public float mpRechargeRate = 2;
	public float dmMax = 100f;
	public float dmRegenRate = 100f;
	public float dmDeductionRate = 100f;
	
	/// <summary>
	/// Full ammo per slot, used to refill in ResetHp and after a reload.
	/// </summary>
	int[] eqAmmoOri = new int[5]; 
	
	/// <summary>
	/// Parallel per-slot arrays indexed 0 to eqCount - 1 and filled by LoadModel; eqType -1 marks
	/// an empty slot.
	/// </summary>
	public int[] eqType = new int[5];
	public float[] eqCoolDownTime = new float[5];
	public int[] eqMp = new int[5];
	public float[] eqLaunchDelay = new float[5];
	public int[] eqAmmo = new int[5];
	public int[] eqDisplayType = new int[5];
	public float[] eqEffect1 = new float[5];
	public float[] eqEffect2 = new float[5];
	public float[] eqEffect3 = new float[5];
	public float[] eqDuration = new float[5];
	public int[] buttonType = new int[5];
	public bool[] buttonAffectByAngle = new bool[5];
	public float[] comboIncrement = new float[5];
	public int[] modelCount = new int[5];
	
	
	/// <summary>
	/// Resets weapon timers and sets combo multipliers to 1. UI visibility follows targetDisabled,
	/// so a DisableTarget call made before Start still hides the widgets. An object tagged
	/// GameController with a LoadScene component must exist, because its result is used without a
	/// null check.
	/// </summary>
	private void Start() {
		for(int i = 0 ; i < weaponArraySize; i++) {
			weaponTimeRemaining[i] = 0;
		}
		
		for(int i=0;i<enemyComoboIncrement.Length;i++) {
			enemyComoboIncrement[i] = 1;	
		}
		
		if(!targetDisabled) {
			SetUIActive(true);
		}else {
			SetUIActive(false);	
		}
		
		sceneManager = GameObject.FindWithTag("GameController");
		// Announces the battle to every component under the GameController object.
		sceneManager.BroadcastMessage("OnEvent", "OnBattle");	
		guiDestroyMessage = GameObject.Find("Panel Caution");
		loadScene =  GameObject.FindWithTag("GameController").GetComponent<LoadScene>();
		
		for(int i = 0; i < eqReloadingTime.Length; i++) {
			eqReloadingTime[i] = 0;
		}
	}
	
	public void SetUIActive(bool _status) {
		Debug.Log("SetUIActive");
		if(uiTargetShip != null) {
			uiTargetShip.gameObject.SetActiveRecursively(_status);
		}
		
		if(uiTargetOut != null) {
			uiTargetOut.gameObject.SetActiveRecursively(_status);	
		}
		
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.gameObject.SetActiveRecursively(_status);
		}
	}

	private void Update () {
		// This branch runs every frame once HP is 0. timeAfterExplosion is still 0 only on the
		// first such frame, so the message, explosion, sounds and side counter happen once.
		if(currentHp <= 0) {
			killed = true;	
			if(currentEffect != null) {
				Destroy(currentEffect);
				currentEffect = null;
			}
			if(timeAfterExplosion == 0) {
				if(guiDestroyMessage != null) {
					Debug.Log("Destroyed");
					GuiCaution guiCaution = guiDestroyMessage.GetComponent<GuiCaution>();
					guiCaution.SetActive(true);
					if(isEnemySide) {
						guiCaution.SetText(string.Format("Enemy {0} destroyed", ship.name));
						loadScene.PlaySfx(SfxData.enemy_destroyed);
					}else {
						// Allies that were loaded already dead stay silent here.
						if(!isShipDestoryedOnClone) {
							guiCaution.SetText(string.Format("Wingman {0} defeated", ship.name));
							loadScene.PlaySfx(SfxData.ship_defeated_on_winning);
						}
					}
					CancelRangeAttack();
				}
				if(shipMoveCircle != null) {
					shipMoveCircle.enabled = false;	
				}
				SetUIActive(false);
				if(Constant.isFastestMachine) {
					if(Constant.inChristmas == 1) {
						Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect ship explosion xmas"), this.transform.position, this.transform.rotation);
					}else {
						Instantiate(explosionEffect, this.transform.position, this.transform.rotation);	
					}
				}else {
					Instantiate(explosionEffectSimple, this.transform.position, this.transform.rotation);	
				}
				if(!isShipDestoryedOnClone) {
					loadScene.PlaySfx(SfxData.death);
				}
				if(isEnemySide) {
					enemyCount--;
				}else {
					playerCount--;
				}
			}
			// After timeToDestroyAfterExplosion seconds (4 by default), debuff visuals and the
			// ship model are removed. DestroyShipObject's guard keeps later frames from repeating
			// it.
			timeAfterExplosion += Time.deltaTime;
			if(timeAfterExplosion > timeToDestroyAfterExplosion) {
				DestroyDebuffEffect();
				DestroyShipObject();
			}
		}else {
			UpdateTargetedDuration();
			UpdateSpeed();
			
			// enemyTag stays null until StartBattle, so before that no target is chosen and AI
			// never runs, although the status updates below still advance.
			if(enemyTag != null) {
				if(freezeAttackIfEnemyDieing) {
					FreezeIfNeeded();
				}
				
				// When the target dies, both references are cleared and the frame ends early,
				// skipping this frame's status updates. The next frame finds enemy null and calls
				// FindEnemy.
				if(enemyComputer != null && enemyComputer.currentHp <= 0) {
						enemy = null;
						enemyComputer = null;
						return;
				}
				
				// battleControl starts as the player's controller from LoadModel, so the player's
				// death also triggers a new search.
				if(battleControl != null && battleControl.currentHp <= 0) {
						enemy = null;
						battleControl = null;
						return;
				}
				if(enemy != null) {
						AI();
				}else {
					FindEnemy(enemyTag);
				}
			}
			UpdateWeaponStatus();
			updateMp();
			UpdateFacilityStatus();
			UpdateDefenseStatus();
			UpdateBodyEffectStatus();
			UpdateReloading();
			ChangeEnemyForFlagShipInNeeded();
		}
		
		// Runs in both branches. At 0 HP the ratio fails the above-zero test, so the effect is
		// switched off after death.
		CheckLowHpEffect();
	}
	
	/// <summary>
	/// Allies only. If the current enemy is not among the player's live focused targets, the ally
	/// switches to the last live focused target in list order. It keeps its target when that target
	/// is focused, or when no focused target is alive.
	/// </summary>
	private void ChangeEnemyForFlagShipInNeeded() {
		if(isEnemySide) {
			return;	
		}
		
		if(playerControl == null) {
			return;
		}
	
		bool _hasEnemyInFocus = false;
		
		ComputerControlNew _inFocusComputer = null;
	
		for(int i = 0;i < playerControl.targetInFocus.Length; i++) {
			if(playerControl.targetInFocus[i] != null &&
			 playerControl.targetInFocus[i].currentHp > 0) {
				if(enemy == playerControl.targetInFocus[i].gameObject) {
					_hasEnemyInFocus = true;
					break;
				}else {
					_inFocusComputer = playerControl.targetInFocus[i];
				}
			}
		}
	 
		if(!_hasEnemyInFocus && _inFocusComputer != null) {
			Debug.Log("ChangeEnemyForFlagShipInNeeded");
			enemy = _inFocusComputer.gameObject;
			enemyComputer = _inFocusComputer;
			shipMoveCircle.SetEnemy(enemy.transform);
		}
	}
	
	/// <summary>
	/// One-shot check. Once the target is at or below half HP (for example, 400 of 1000 gives 0.4),
	/// attacks freeze and the flag is cleared, so this never runs again unless the flag is set once
	/// more.
	/// </summary>
	private void FreezeIfNeeded() {
		if((enemyComputer != null && enemyComputer.currentHp / enemyComputer.hpMax <= 0.5f) ||
		 (battleControl != null && battleControl.currentHp / battleControl.hpMax <= 0.5f)) {
			FreezeAttack(true);	
			freezeAttackIfEnemyDieing = false;
		}
	}
	
	/// <summary>
	/// Searches again only when the current target has died and not every enemy has been found
	/// dead.
	/// </summary>
	private void FindEnemyIfNecessary() {
		if((enemyComputer != null && enemyComputer.currentHp <= 0 && !allEnemyKilled) ||
		 (battleControl != null && battleControl.currentHp <= 0 && !allEnemyKilled)) {
			Debug.Log("FindEnemyIfNecessary");
			
			FindEnemy(enemyTag);	
		}
	}
	
	/// <summary>
	/// Needs shipMoveCircle, so LoadModel must run first. Setting the tag is what lets Update start
	/// targeting.
	/// </summary>
	public void StartBattle(string _enemyTag) {
		enemyTag = _enemyTag;
		shipMoveCircle.enabled = true;
	}
	
	/// <summary>
	/// Looks for a living ship with the same tag, that is on the same side, whose command is
	/// Charge. Null entries, this ship and dead ships are skipped.
	/// </summary>
	private bool IsAllyBlocking() {
		foreach(ComputerControlNew c in allControls) {
			//tag is either EnemyShip or WingShip
			if(c == null) {
				continue;
			}
			if(c == this) {
				continue;
			}
			if(c.currentHp <= 0) {
				continue;	
			}
			if(c.gameObject.tag != gameObject.tag) {
				continue;	
			}
			if(c.currentCommand == BattleCommand.Charge) {
				return true;
			}
		}
		return false;
	}
	
	
	//If no equipment, return false
	//else return true and set control
	
	bool ControlEquipment(int i) {
		
		if(eqType[i] == (int)BaseType.GoMax) {
			// The engine boost is held back unless a speed change is still running or the speed
			// factor is below 1. It is also held back while stunned.
			if(speedControlPeriod <= 0 && speedControlDistanceFactor >= 1) {
				return false;	
			}
			if(isStunned) {
				return false;
			}
		}
		
		
		if(eqType[i] == (int)BaseType.Screenshot) {
			// inRangeAttackEnemies was counted by the last ControlAllWeapon pass, so the range
			// attack needs at least one live enemy within range from that pass.
			if(inRangeAttackEnemies <= 0) {
				return false;
			}
		}
		
		if(eqType[i] == (int)BaseType.Gospeed) {
			// Not used while a boost factor above 1 is already active.
			if(speedControlDistanceFactor > 1) {
				return false;
			}
		}
		
		if(eqType[i] == (int)BaseType.SpKit) {
			// Used only if the missing share of HP reaches effect1. For example, 750 of 1000 HP is
			// 0.25 missing, which is enough for effect1 0.2, and heals 0.2 × 1000 = 200.
			if((hpMax - currentHp) / Mathf.Max(hpMax, 1) < eqEffect1[i]) {
				return false;
			}
		}
		
		if(eqType[i] == (int)BaseType.DmKit) {
			if((dmMax - currentDm) / Mathf.Max(dmMax, 1) < eqEffect1[i]) {
				return false;
			}
		}
		
		if(eqType[i] == (int)BaseType.EnergyKit) {
			if((mpMax - currentMp) / Mathf.Max(mpMax, 1) < eqEffect1[i]) {
				return false;
			}
		}
		
		GameObject _object;
		int _ui;
		BattleEquipment _battleEq;
		
		bool _result = false;
		
		// Gates shared by every item: cooldown finished, MP strictly above the cost, alive and
		// ammo left.
		if(weaponTimeRemaining[i] <= 0 && eqMp[i] < currentMp && currentHp > 0 && eqAmmo[i] > 0) {
			switch(eqType[i]) {
				case (int)BaseType.GoMax:
					Debug.Log("computer Fire backup Engine");
					weaponTimeRemaining[i] = eqCoolDownTime[i] + eqDuration[i] + eqLaunchDelay[i];
					// Of these cases, only the engine boost deducts MP here. The range attack
					// below also leaves ammo unchanged.
					DeductMp(eqMp[i]);
					eqAmmo[i]--;
					_object = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect ship turbo"), this.transform.position, this.transform.rotation);
					_object.transform.parent = transform;
					// Clears the stun, removes debuff visuals and sets both speed factors to 1
					// with a period of 0, so the next UpdateSpeed treats the speed change as over.
					Stun(false);
					DestroyDebuffEffect();
					ControlSpeed(1, 1, 0);
					_result = true;
				break;
				
				case (int)BaseType.Screenshot:
					Debug.Log("computer fire range attack");
					weaponTimeRemaining[i] = eqCoolDownTime[i] + eqDuration[i] + eqLaunchDelay[i];
					// effect1 is the total damage, effect2 the radius and duration the time over
					// which the damage is spread.
					RangeAttack(eqEffect1[i], eqEffect2[i], eqDuration[i]);
					_result = true;
				break;
				
				case (int)BaseType.Gospeed:
					Debug.Log("computer fire Speed up");
					weaponTimeRemaining[i] = eqCoolDownTime[i] + eqDuration[i] + eqLaunchDelay[i];
					eqAmmo[i]--;
					this.SendMessage("SetEngineFireToMaxInBattle");
					// For the speed type, this spawns a turbo effect at every engine fire. The
					// factors then run for eqDuration seconds.
					ApplyDebuffEffect(buttonType[i]);
					ControlSpeed(eqEffect1[i], eqEffect2[i], eqDuration[i]);
					_result = true;
				break;
				
				case (int)BaseType.SpKit:
					Debug.Log("computer fire SP Kit");
					weaponTimeRemaining[i] = eqCoolDownTime[i] + eqDuration[i] + eqLaunchDelay[i];
					eqAmmo[i]--;
					// Body material 0 is used for HP, 1 for DM and 2 for MP, each for one second.
					StartBodyEffect(0, 1);
					if(Constant.inChristmas == 1) {
						_object = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect repair HP xmas"), 
							this.transform.position, this.transform.rotation);						
					}else {
						_object = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect repair HP"), 
							this.transform.position, this.transform.rotation);
					}
					_object.transform.parent = this.transform;
					// Kits restore a fraction of the maximum, such as effect1 0.3 of hpMax 1000,
					// which gives 300.
					IncreaseHp(eqEffect1[i] * hpMax);
					_result = true;
				break;
				case (int)BaseType.DmKit:
					Debug.Log("computer fire DM Kit");
					weaponTimeRemaining[i] = eqCoolDownTime[i] + eqDuration[i] + eqLaunchDelay[i];
					eqAmmo[i]--;
					StartBodyEffect(1, 1);
					if(Constant.inChristmas == 1) {
						_object = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect repair dm xmas"), 
							this.transform.position, this.transform.rotation);
					}else {
						_object = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect repair dm"), 
							this.transform.position, this.transform.rotation);
					}
					_object.transform.parent = this.transform;
					IncreaseDm(eqEffect1[i] * dmMax);
					_result = true;
				break;
				case (int)BaseType.EnergyKit:
					Debug.Log("computer fire MP Kit");
					weaponTimeRemaining[i] = eqCoolDownTime[i] + eqDuration[i] + eqLaunchDelay[i];
					eqAmmo[i]--;
					StartBodyEffect(2, 1);
					if(Constant.inChristmas == 1) {
						_object = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect repair en xmas"), 
							this.transform.position, this.transform.rotation);	
					}else {	
						_object = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect repair en"), 
							this.transform.position, this.transform.rotation);
					}
					_object.transform.parent = this.transform;
					IncreaseMp(eqEffect1[i] * mpMax);
					_result = true;
				break;
			}
		}
		return _result;
	}
	//return true if control equipments
	//else return false control weapons
	
	int roundRobbin = 0;
	//AI()-> Equipments and Weapons
	
	bool ControlEquipments() {
		if(isStunned) {
			return false;	
		}
		bool _result = false;
		for(int i=0;i < eqCount; i++) {
			int _i = (i + roundRobbin) % eqCount;
			
			//only one will be controlled per round
			if(ControlEquipment(_i)) {
				roundRobbin++;
				_result = true;
				break;
			}
		}
		return _result;
	}
	
	
	public float pFireOnEnemyIdle = 1.0f;

	//if use crew's skill, don't go into weapons
	void AI() {
		
		// While an attack command is running, the AI makes no new decisions.
		if(currentCommand != BattleCommand.None) {
			return;
		}
		
		// ControlAllWeapon stops all weapon work when this distance is above 3500.
		distanceFromEnemy = Vector3.Distance(transform.position, enemy.transform.position);
	 	
		float i = UnityEngine.Random.value;
		
		if(ControlDefense()) {
			return;
		}
		
		if(ControlEquipments()) {
			return;
		}
		// The delay only counts down on frames where neither defense nor items acted.
		if(attackDelay > 0) {
			attackDelay -= Time.deltaTime;
			return;
		}else {
			ControlAllWeapon();
		}
	}
	
	/// <summary>
	/// Refills the bars and ammo of the used slots. The saved ship values are left untouched.
	/// </summary>
	public void ResetHp() {
		currentHp = hpMax;	
		currentMp = mpMax;
		currentDm = dmMax;
		
		if(uiTargetShip != null) {
			uiTargetShip.SetHpLength(1);	
			uiTargetShip.SetMpLength(1);	
		}
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.SetHpLength(1);
			uiTargetShipStatic.SetMpLength(1);
		}
		
		for(int i = 0 ; i < eqCount; i++) {
			eqAmmo[i] = eqAmmoOri[i];
		}
	}
	
	/// <summary>
	/// Places a virtual camera behind the ship, distanceFromCamera along the move circle's camera
	/// forward. It measures the angle between the camera-to-enemy direction and the ship's forward.
	/// targetedDuration grows while that angle is within targetAngle and resets to 0 as soon as it
	/// leaves the cone.
	/// </summary>
	void UpdateTargetedDuration() {
		//Idea - calculate the position of camera and compare with targeted angle
		//Can only start this work properly on battle start
		if(enemy != null) {
			cameraPos = transform.position - shipMoveCircle.vcamForward * distanceFromCamera;
			float _angle =  Vector3.Angle(enemy.transform.position - cameraPos, transform.forward); 
			if(_angle <= targetAngle) {
				targetedDuration += Time.deltaTime;
			}else {
				targetedDuration = 0;
			}
		}
	}
	
	
	public float speedControlPeriod;
	public float speedControlDistanceFactor = 1;
	public float speedControlTurningFactor = 1;
	
	/// <summary>
	/// The period is floored at -1. Once it runs out, the factors return to 1 and a stun with
	/// distance factor 0 or below ends. The factors are applied every frame: speed 50 with factor
	/// 0.5 moves at 25.
	/// </summary>
	private void UpdateSpeed() {
		speedControlPeriod = Mathf.Max(speedControlPeriod - Time.deltaTime, -1);
		if(speedControlPeriod <= 0) {
			if(speedControlDistanceFactor <= 0) {
				isStunned = false;
			}
			DestroyDebuffEffect();
			speedControlDistanceFactor = 1;
			speedControlTurningFactor = 1;
		}
		
		shipMoveCircle.movingSpeed = currentSpeed * speedControlDistanceFactor;
		shipMoveCircle.turningSpeed = turningSpeed * speedControlTurningFactor;
	}
	
	public float timeSinceLastFire;
	/// <summary>
	/// Set by Stun. It is cleared when a speed change with factor 0 or below expires, or by the
	/// engine boost.
	/// </summary>
	public bool isStunned = false;
	
	/// <summary>
	/// Updates focus, laser locks and range-attack damage for every enemy, then fires at most one
	/// weapon slot per frame.
	/// </summary>
	private void ControlAllWeapon() {
		
		// Beyond 3500 units nothing happens, including range-attack ticks and the fire timer.
		if(distanceFromEnemy > 3500) {
			return;	
		}
		
		if(isStunned) {
			return;	
		}
		
		int _cId = -1;
		// The fire timer advances even while attacks are frozen.
		timeSinceLastFire += Time.deltaTime;
		if(!attackFreezed) {
			inRangeAttackEnemies = 0;
			anyEnemyInFocus = false;
			
			for(int j = 0; j < enemyInFocus.Length; j++) {
				enemyInFocus[j] = false;
				enemyInActive[j] = false;
			}
			int _inFocusCount = 0;
			// Every entry of enemies must carry one of the two controllers. An entry with neither
			// is treated as dead.
			for(int i = 0; i < enemies.Length; i++) {
				ComputerControlNew computerControl = enemies[i].GetComponent<ComputerControlNew>();
				BattleControlNew battleControl = enemies[i].GetComponent<BattleControlNew>();
				if((computerControl != null && computerControl.currentHp > 0)  
					|| (battleControl != null && battleControl.currentHp > 0)) {
					enemyInActive[i] = true;	
					distanceFromEnemies[i] = Vector3.Distance(enemies[i].transform.position, transform.position);
					if(distanceFromEnemies[i] <= rangeAttackRangeAll) {
						inRangeAttackEnemies++;
					}
					// Range damage is applied inside this scan, so it only ticks on frames that
					// reach it.
					if(rangeAttackInProgress) {
						if(computerControl != null) {
							RangeAttackUpdate(computerControl, distanceFromEnemies[i]);	
						}
						if(battleControl != null) {
							RangeAttackUpdate (battleControl, distanceFromEnemies[i]);
						}
					}
					float _angle = Vector3.Angle(enemies[i].transform.position - transform.position, transform.forward);
					enemyAngle[i] = _angle;
					// An enemy is focused when it is both inside the aiming cone and within
					// rangeAttackRangeAll.
					if(_angle <= targetAngle && distanceFromEnemies[i] <= rangeAttackRangeAll) {
						accumulatedTimeToLock[i] += Time.deltaTime;
						if(!firingLaser) {
							accumulatedTimeToLaser[i] += Time.deltaTime;
						}
						// The timer is never negative here, so an enemy counts as focused from its
						// first frame inside the cone.
						if(accumulatedTimeToLock[i] >= 0) {
							enemyInFocus[i] = true;
							anyEnemyInFocus = true;
							_inFocusCount++;
						}
						
						// Laser time keeps accumulating only while no laser burst is firing. Each
						// lock needs the time listed in Constant.laserLockTime for the current
						// total number of locks. After a lock, the timer restarts for the next
						// one, and the total never exceeds laserMax.
						if(accumulatedTimeToLaser[i] >= Constant.laserLockTime[totalLaserLocked] && totalLaserLocked < laserMax) {
							totalLaserLocked++;
							laserLocked[i]++;
							accumulatedTimeToLaser[i] = 0;
						}
					}else {
						// Leaving the cone gives this enemy's locks back to the total and resets
						// its timers and combo multiplier.
						totalLaserLocked -= laserLocked[i];
						laserLocked[i] = 0;
						accumulatedTimeToLock[i] = 0;
						accumulatedTimeToLaser[i] = 0.0f;
						enemyComoboIncrement[i] = 1;
					}
				}else {
					// Dead enemies get a huge distance so they are never counted in range.
					distanceFromEnemies[i] = 1000000;
					accumulatedTimeToLock[i] = 0;
					enemyComoboIncrement[i] = 1;
				}	
			}
			
			if(rangeAttackInProgress) {
				// Each of the three range-attack slots takes one off this count when its time runs
				// out or when it is empty. When the count reaches 0, no slot is active any more
				// and the attack is cancelled, which removes the shared effect.
				int _attackCount = 3;
				for(int j = 0; j < rangeAttackDamagePerSec.Length; j++) {
					if(rangeAttackDuration[j] > 0) {
						rangeAttackDuration[j] -= Time.deltaTime;
						if(rangeAttackDuration[j] <= 0) {
							_attackCount--;
							rangeAttackDamagePerSec[j] = 0;
						}
					}else {
						_attackCount--;	
					}
					if(_attackCount <= 0) {
						CancelRangeAttack();
					}
				}
			}
			
			// Weapons share roundRobbin with equipment, so each success moves the start slot of
			// both rotations.
			for(int k = 0; k < eqCount ;k++) {
				int i = (k + roundRobbin) % eqCount;
				int _count = 0;
				
				// A slot is tried against at most as many enemies as are focused or as its model
				// count allows. For example, 2 focused enemies and modelCount 3 give 2 tries.
				int _remainingTimes = Mathf.Min(_inFocusCount, modelCount[i]);
				
				// Blocking types and every type from GoMax upward are left out here;
				// ControlDefense and ControlEquipment handle them.
				if(eqType[i] != (int)BaseType.Defense && eqType[i] != (int)BaseType.Amm && eqType[i] < (int)BaseType.GoMax) {
					
					for(int j = 0;  j < enemies.Length && _remainingTimes > 0; j++) {
						//for laser, modelCount is different for different enemies
						int _modelCount2 = (eqType[i] == 1 || eqType[i] == 24 || eqType[i] == 26) ?  laserLocked[j] : modelCount[i];
						
						if(enemyInActive[j]) {
							// Missiles need the enemy in focus, types 23 and 25 can fire at any
							// live enemy, and laser types need at least two locks on that enemy.
							if(( enemyInFocus[j] && eqType[i] == 0) || eqType[i] == 23 || eqType[i] == 25 || 
								(eqType[i] == 1 && laserLocked[j] >= 2)
								||(eqType[i] == 24 && laserLocked[j] >= 2)
								||(eqType[i] == 26  && laserLocked[j] >= 2)
							){
								// The cooldown and currentWeapon are only set after this loop, so
								// within one frame the same slot can fire at several enemies until
								// its tries run out.
								if(weaponTimeRemaining[i] <= 0 && eqMp[i] < currentMp && eqAmmo[i] > 0 && currentWeapon == -1
									&& timeSinceLastFire >= timeBetweenFire) {
									if(ControlWeapon(i, j, enemies[j],  _modelCount2)) {
										roundRobbin++;
										_count++;
										_cId = i;
									}
									// A try is used up whether or not ControlWeapon launched
									// anything.
									_remainingTimes --;
									_modelCount2 --;
								}
							}
						}
					}
					// The first slot that fired starts its cooldown and the Attack command, and
					// the break stops other slots this frame. With cooldown 5, duration 2 and
					// delay 1 (8 seconds), the command clears after 6 seconds, when 2 seconds
					// remain.
					if(_count > 0) {
						timeSinceLastFire = 0;
						weaponTimeRemaining[_cId] = eqCoolDownTime[_cId] + eqDuration[_cId] + eqLaunchDelay[_cId];
						currentWeapon = _cId;
						currentCommand = BattleCommand.Attack;
						break;
					}
				}
			}
		}
		
	}
	/// <summary>
	/// Seconds left on a missile or laser block. While they are above 0, DeductHp reduces matching
	/// hits by miReductionRate or liReductionRate.
	/// </summary>
	public float missileBlocking;
	public float laserBlocking;
	
	
	/// <summary>
	/// First raises the shield when missiles, lasers or a damage-over-time effect are aimed at this
	/// ship, provided DM is above 30% and no overheat applies. If the shield is still down, it uses
	/// the first affordable Defense slot against missiles, or else the first Amm slot against
	/// lasers. That choice looks only at slot type and MP.
	/// </summary>
	bool ControlDefense() {
		bool _suc = false;
		int _dId = 0;
		if(isStunned) {
			return _suc;
		}
		
		if((missileComing > 0 || laserComing > 0 || enemyDotOn > 0)  && !defenseNow){
			// For example, 200 of 500 DM is 0.4, which is enough to raise the shield.
			if(!defenseNow && currentDm / dmMax > 0.3f && dmOverheatTime <= 0) {
				OnToggleDefense();
				_suc = true;
			}
		}
		if(!defenseNow) {
			if(missileComing > 0 && missileBlocking <= 0) {
				for(int i=0;i < eqCount; i++) {			
					if(eqType[i] == (int)BaseType.Defense && eqMp[i] <= currentMp) {
						_suc = true;
						_dId = i;
						break;
					}
				}
				if(_suc) {
					// A rate of 0.6 lets missile hits through at 40% until missileBlocking runs
					// out.
					miReductionRate = eqEffect1[_dId];
					DeductMp(eqMp[_dId]);
					missileBlocking = eqDuration[_dId];
					// Both blocks use the same visual. ApplyEffect replaces any current effect,
					// and UpdateFacilityStatus removes it when the block ends.
					ApplyEffect("BattleEffects/Effect missile absolute block");
				}
			}else if(laserComing > 0 && laserBlocking <= 0) {
				for(int i=0;i < eqCount; i++) {			
					if(eqType[i] == (int)BaseType.Amm && eqMp[i] <= currentMp) {
						_dId = i;
						_suc = true;
						break;
					}
				}
				if(_suc) {
					liReductionRate = eqEffect1[_dId];
					DeductMp(eqMp[_dId]);
					laserBlocking = eqDuration[_dId];
					ApplyEffect("BattleEffects/Effect missile absolute block");
				}
			}
		}
		return _suc;
	}
	
	private void ResetBattleCommand() {
		currentCommand = BattleCommand.None;	
	}
	
	/// <summary>
	/// Ticks every used slot's cooldown down to 0. The Attack command ends once the firing slot's
	/// remaining time drops to its duration, which is after cooldown plus launch delay have passed.
	/// </summary>
	private void UpdateWeaponStatus() {
		for(int i = 0; i < eqCount; i++) {
			if(weaponTimeRemaining[i] > 0) {
				weaponTimeRemaining[i] = Mathf.Max(weaponTimeRemaining[i] - Time.deltaTime, 0);	
				if(currentCommand == BattleCommand.Attack && currentWeapon == i && weaponTimeRemaining[i] <= eqDuration[i]) {
					currentWeapon = -1;
					ResetBattleCommand();
				}
			}
		}
	}
	
	/// <summary>
	/// When a block expires, its reduction rate returns to 0 and the shared effect object is
	/// destroyed.
	/// </summary>
	private void UpdateFacilityStatus() {
		if(missileBlocking > 0) {
			missileBlocking = Mathf.Max(missileBlocking - Time.deltaTime, 0);	
			if(missileBlocking <= 0) {
				if(currentEffect != null) {
					Destroy(currentEffect);
				}
				miReductionRate = 0;
			}
		}
		
		if(laserBlocking > 0) {
			laserBlocking = Mathf.Max(laserBlocking - Time.deltaTime, 0);
			if(laserBlocking <= 0) {
				if(currentEffect != null) {
					Destroy(currentEffect);
				}
				liReductionRate = 0;
			}
		}
	}
	
	/// <summary>
	/// Clamps to 0 to mpMax and stores the value truncated to an int on the ship, for NPC ships
	/// too.
	/// </summary>
	public void IncreaseMp(float increment) {
		currentMp = Mathf.Clamp(currentMp + increment, 0, mpMax);
		ship.currentMp = (int)currentMp;
		consumedMpInPercent = (mpMax - currentMp) / mpMax;
		if(uiTargetShip != null) {
			uiTargetShip.SetMpLength(currentMp / mpMax);
		}
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.SetMpLength(currentMp / mpMax);
		}
	}
	
	/// <summary>
	/// Not clamped, so MP can drop below 0. The saved ship value is updated only for non-NPC ships.
	/// </summary>
	public void DeductMp(float deduct) {
		currentMp -= deduct;
		if(!isNpc) {
			ship.currentMp = (int)currentMp;
		}
		consumedMpInPercent = (mpMax - currentMp) / mpMax;
		if(uiTargetShip != null) {
			uiTargetShip.SetMpLength(currentMp / mpMax);
		}
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.SetMpLength(currentMp / mpMax);
		}
	}
	
	/// <summary>
	/// Recharges at mpRechargeRate per second. For example, rate 2 over a 0.5-second frame adds 1,
	/// capped at mpMax.
	/// </summary>
	private void updateMp() {
		if(currentMp < mpMax) {
			currentMp = Mathf.Clamp(currentMp + mpRechargeRate * Time.deltaTime, 0, mpMax);
			if(!isNpc) {
				ship.currentMp = (int)currentMp;
			}
			consumedMpInPercent = (mpMax - currentMp) / mpMax;
			if(uiTargetShip != null) {
				uiTargetShip.SetMpLength(currentMp / mpMax);
			}
			if(uiTargetShipStatic != null) {
				uiTargetShipStatic.SetMpLength(currentMp / mpMax);
			}
		}
	}
	
	public GameObject lowHpEffect;
	/// <summary>
	/// The effect is on only above 0 and up to 30% HP: 300 of 1000 turns it on, while 0 or 301
	/// turns it off. It is switched only when its state differs.
	/// </summary>
	void CheckLowHpEffect() {
		float _hpInPercent = currentHp / hpMax;
		if(_hpInPercent <= 0.3f && _hpInPercent > 0) {
			if(lowHpEffect.active == false) {
				lowHpEffect.SetActiveRecursively(true);	
			}
		}else {
			if(lowHpEffect.active == true) {
				lowHpEffect.SetActiveRecursively(false);	
			}
		}
	}
	
	/// <summary>
	/// Types 0, 23 and 25 count as missiles and 1, 24 and 26 as lasers. For example, a hit of 100
	/// with miReductionRate 0.6 becomes 40. With the shield down, HP drops and is clamped to 0 to
	/// hpMax.
	/// </summary>
	public void DeductHp(float deduct, int weaponType) {
		if(missileBlocking > 0) {
			if(weaponType == 0 || weaponType == 23 || weaponType == 25) {
				deduct *= (1 - miReductionRate);	
			}
		}
		
		if(laserBlocking > 0) {
			if(weaponType == 1 || weaponType == 24 || weaponType == 26) {
				deduct *= (1 - liReductionRate);		
			}
		}
		
		if(!defenseNow) {
			Debug.Log(string.Format("{0} DeductHp {1}", name, deduct));
			currentHp = Mathf.Clamp(currentHp - deduct, 0, hpMax);
			if(!isNpc) {
				ship.currentHp = (int)currentHp;
			}
		}else {
			// While the shield is up, the whole hit goes into DM and any overflow reaches HP. For
			// example, DM 30 and a hit of 50 leave DM at -20, so HP loses 20, DM is set to 0 and
			// the shield drops. Hits of 0 or less are ignored.
			if(deduct > 0) {
				//DM first
				currentDm = currentDm - deduct;
				
				if(currentDm <= 0) {
					currentHp = Mathf.Clamp(currentHp + currentDm, 0, hpMax);
					currentDm = 0;
					OnToggleDefense();
				}
			}
		}
		
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.SetHpLength(currentHp / Mathf.Max(hpMax, 1));	
		}
		if(uiTargetShip != null) {
			uiTargetShip.SetHpLength(currentHp / Mathf.Max(hpMax, 1));	
			uiTargetShip.SetDmLength(currentDm / dmMax);
		}
	}
	
	public void IncreaseHp(float increment) {		
		currentHp = Mathf.Clamp(currentHp + increment, 0, hpMax);
		ship.currentHp = (int)currentHp;
		if(uiTargetShip != null) {
			uiTargetShip.SetHpLength(currentHp / hpMax);	
		}
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.SetHpLength(currentHp / hpMax);	
		}
	}
	
	/// <summary>
	/// Floors at 0 but does not drop the shield itself; UpdateDefenseStatus does that on its next
	/// pass.
	/// </summary>
	public void DeductDm(float deduct) {
		currentDm = Mathf.Max(currentDm - deduct, 0);
		if(uiTargetShip != null) {
			uiTargetShip.SetDmLength(currentDm / Mathf.Max(dmMax, 1));
		}
	}
	
	/// <summary>
	/// Lowers the shield only if it is up; calling it with the shield down does nothing.
	/// </summary>
	public void BreakShield() {
		if(defenseNow) {
			OnToggleDefense();	
		}	
	}
	
	/// <summary>
	/// The result is clamped to 0 to dmMax and truncated to an int.
	/// </summary>
	public void IncreaseDm(float increment) {
		currentDm = (int)Mathf.Clamp(currentDm + increment, 0, dmMax);
		if(uiTargetShip != null) {
			uiTargetShip.SetDmLength(currentDm / dmMax);
		}
	}
	
	
	/// <summary>
	/// Fires one beam per lock held on this enemy when the burst starts, from cannons 0, 1, 2 and
	/// so on, 0.25 seconds apart. Each beam uses up a lock and the slot's MP cost. The burst stops
	/// early if the enemy is gone or its locks run out. firingLaser pauses lock building until one
	/// physics step after the last beam.
	/// </summary>
	private IEnumerator FireLaser(int i, int enemyIndex, GameObject _enemy, Object prefab) {
		firingLaser = true;
		int _enemyIndex = enemyIndex;
			int _locks = laserLocked[_enemyIndex];
			for(int j = 0;  j < _locks; j++) {
				if(_enemy == null || laserLocked[_enemyIndex] <= 0) {
					break;	
				}
				GameObject _object = (GameObject)Instantiate(prefab, weaponStart[j].position, transform.rotation);
				_object.transform.parent = this.transform;
				BattleEquipment _battleEq = _object.GetComponent<BattleEquipment>();
				_battleEq.to = _enemy.transform;
				_battleEq.timeToStart = eqLaunchDelay[i];
				// Each beam lives for two seconds past its launch delay.
				_battleEq.timeToDestroy = eqLaunchDelay[i] + 2;
				_battleEq.from = weaponStart[j];
				_battleEq.computerControl = this;
				_battleEq.equipmentType = eqType[i];
				_battleEq.duration = eqDuration[i];
				_battleEq.type = eqType[i];
				_battleEq.effect1 = eqEffect1[i];
				_battleEq.effect2 = eqEffect2[i];
				_battleEq.effect3 = eqEffect3[i];
			
				laserLocked[enemyIndex]--;
				totalLaserLocked --;
				DeductMp(eqMp[i]);
				yield return new WaitForSeconds(0.25f);
			}
		yield return new WaitForFixedUpdate();
		firingLaser = false;
	}
	
	//for laser, i is eqIndex, enemyIndex is enemy.
	// charged cannons = weaponStart[0, 1, 2 ... _times - 1]
	bool ControlWeapon(int i, int enemyIndex, GameObject _enemy, int _times) {
		ComputerControlNew _computerControl = _enemy.GetComponent<ComputerControlNew>();
		BattleControlNew _battleControl = _enemy.GetComponent<BattleControlNew>();
		if(eqType[i] == 24) {
			if(currentMp / mpMax > 0.5f) {
				return false;
			}
		}
		
		if(eqType[i] == (int)BaseType.Stun || eqType[i] == (int)BaseType.LaserStun) {
			if((_computerControl != null && _computerControl.speedControlDistanceFactor < 1) 
				|| (_battleControl != null && _battleControl.speedControlDistanceFactor < 1)) {
				return false;	
			}
		}
			
		GameObject _object;
		int _ui;
		int _toInt;
		switch(eqType[i]) {
			case 0:
				DeductMp(eqMp[i]);
				// Turns the EnemyDummy child toward the target.
				dummy.LookAt(_enemy.transform.position);
				eqAmmo[i]--;
				_object = (GameObject)Instantiate(weaponPrefab[i], this.transform.position, this.transform.rotation);
				_object.transform.parent = this.transform;
				BattleEquipment _battleEq;
				
				MissileNew _missile = _object.GetComponent<MissileNew>();
				_missile.to = _enemy.transform;
				_missile.from = this.transform;
				// The offset places the missile start half the camera distance behind the ship,
				// spread sideways and up by up to that same amount.
				Vector2 _v = UnityEngine.Random.insideUnitCircle;
				
				// Arrives almost at the same time, so the effect is the same
				_missile.offset = (-transform.forward + transform.right * _v.x + transform.up * _v.y) 
					* shipModel.distanceFromCamera / 2;
				_missile.timeToWait = eqLaunchDelay[i]; //_combo itself is the time
				// The combo multiplier grows after each shot. For example, effect1 100 with
				// multiplier 1.5 gives 150, and comboIncrement 0.2 then raises the multiplier to
				// 1.7.
				_missile.effect1 = eqEffect1[i] * enemyComoboIncrement[enemyIndex];
				_missile.targetTag = _enemy.tag;
				
				_missile.effectFactor = 1.0f; //for shooting cannon (not using charged shoot)
				// The free camera is passed only when the target is the player-controlled ship.
				if(_battleControl != null ) {
					_missile.freeCamera = freeCamera;
				}
				
				enemyComoboIncrement[enemyIndex] = enemyComoboIncrement[enemyIndex] + comboIncrement[i];
				// An empty slot starts a 10-second reload, after which UpdateReloading refills its
				// ammo.
				if(eqAmmo[i] <= 0) {
					eqReloadingTime[i] = 10;
				}
				return true;
			case 1:
				if(_enemy != null) {
					// MP is deducted per beam inside FireLaser, not here.
					StartCoroutine(FireLaser(i, enemyIndex,_enemy,  weaponPrefab[i]));
					return true;
				}
				break;
			case 23:
				if(_enemy != null) {
					DeductMp(eqMp[i]);
					Debug.Log("computer fires shield neutralizer");
					eqAmmo[i]--;
					if(Constant.inChristmas == 1) {
						_object = (GameObject)Instantiate(Resources.Load("Effects/MissileDMBreakerXmas"), this.transform.position, this.transform.rotation);
					}else {
						_object = (GameObject)Instantiate(Resources.Load("Effects/MissileDMBreaker"), this.transform.position, this.transform.rotation);
					}
					_object.transform.parent = this.transform;
					MissileNew _missile2 = _object.GetComponent<MissileNew>();
					_missile2.to = _enemy.transform;
					_missile2.from = transform;
					Vector2 _v2 = UnityEngine.Random.insideUnitCircle;
				
					_missile2.offset = (-transform.forward + transform.right * _v2.x + transform.up * _v2.y) 
						* shipModel.distanceFromCamera / 2;
					_missile2.timeToWait = eqLaunchDelay[i]; //_combo itself is the time
					_missile2.effect1 = eqEffect1[i] * enemyComoboIncrement[enemyIndex];
					_missile2.targetTag = _enemy.tag;
				
					if(_battleControl != null ) {
						_missile2.freeCamera = freeCamera;
					}
					
					//EFFECT Starts
					_missile2.computerControl = this;
					_missile2.equipmentType =  eqType[i];
					_missile2.effect1 = eqEffect1[i];
					_missile2.effect2 = eqEffect2[i];
					_missile2.effect3 = eqEffect3[i];
					
					_missile2.effectFactor = 1.0f; //for shooting cannon (not using charged shoot)
					
					if(eqAmmo[i] <= 0) {
						eqReloadingTime[i] = 10;
					}
					return true;
				}
				break;
			case 24:
				if(_enemy != null) {
					// Types 24 and 26 also go through FireLaser, so the number of locks decides
					// the number of beams; only the prefab differs.
					StartCoroutine(FireLaser(i, enemyIndex,_enemy,  Resources.Load("Effects/MPAbsorber")));
					return true;
				}
				break;
			case 26:
				if(_enemy != null) {
					StartCoroutine(FireLaser(i, enemyIndex,_enemy,  Resources.Load("Effects/Laser Stun")));
					return true;
				}
				break;
			case 25:
				if(_enemy != null) {
					Debug.Log("computer fire Stun");
					DeductMp(eqMp[i]);
					eqAmmo[i]--;
					_object = (GameObject)Instantiate(Resources.Load("Effects/MissileSlowDown"), this.transform.position, this.transform.rotation);
					_object.transform.parent = this.transform;
					MissileNew _missile2 = _object.GetComponent<MissileNew>();
					_missile2.to = _enemy.transform;
					_missile2.from = transform;
					Vector2 _v2 = UnityEngine.Random.insideUnitCircle;
				
					_missile2.offset = (-transform.forward + transform.right * _v2.x + transform.up * _v2.y)
						*  shipModel.distanceFromCamera / 2;
					_missile2.timeToWait = eqLaunchDelay[i]; //_combo itself is the time
					_missile2.effect1 = eqEffect1[i] * enemyComoboIncrement[enemyIndex];
					_missile2.targetTag = _enemy.tag;
				
					if(_battleControl != null ) {
						_missile2.freeCamera = freeCamera;
					}
					
					//EFFECT Starts
					_missile2.computerControl = this;
					_missile2.equipmentType =  eqType[i];
					_missile2.effect1 = eqEffect1[i];
					_missile2.effect2 = eqEffect2[i];
					_missile2.effect3 = eqEffect3[i];
					// Of the missile types, only 25 passes a duration.
					_missile2.duration = eqDuration[i];
					
					_missile2.effectFactor = 1.0f; //for shooting cannon (not using charged shoot)
					
					if(eqAmmo[i] <= 0) {
						eqReloadingTime[i] = 10;
					}
					
					return true;
				}
				break;
		}
		return false;
	}
	
	/// <summary>
	/// Counts active damage-over-time sources aimed at this ship, floored at 0. Any nonzero count
	/// lets ControlDefense raise the shield.
	/// </summary>
	public void EnemyDotActive(bool _status) {
		if(_status) {
			enemyDotOn++;
		}else {
			enemyDotOn = Mathf.Max(enemyDotOn - 1, 0);	
		}
	}
	
	/// <summary>
	/// Registers an incoming projectile. It counts as a laser if it has a BattleEquipment component
	/// and as a missile otherwise, and ControlDefense reacts to those counts. Armor pieces are
	/// assigned only while currentArmor is above 0.
	/// </summary>
	public void WeaponComing(Transform _weapon) {
		weaponComing++;
		if(currentArmor > 0) {
			for(int i=0;i<armorCount;i++) {
				if(movableArmor[i] != null && movableArmor[i].objectApproaching == null) {
					Debug.Log("weapon coming OK");
					movableArmor[i].SetObjectApproaching(_weapon);
					break;
				}
			}
		}
		
		if(_weapon.GetComponent<BattleEquipment>() != null) {
			laserComing ++;
		}else {
			missileComing ++;
		}
		
		comingWeapons.Add(_weapon);
	}
	
	/// <summary>
	/// Counts are floored at 0. The classification matches WeaponComing, so every projectile moves
	/// the same counter both ways.
	/// </summary>
	public void WeaponDestroying(Transform _weapon) {	
		weaponComing--;
		
		for(int i=0; i < comingWeapons.Count; i++) {
			Transform _compare = (Transform)comingWeapons[i];
			if(_compare == _weapon) {
				comingWeapons.RemoveAt(i);
			}
		}
		
		
		if(_weapon.GetComponent<BattleEquipment>() != null) {
			laserComing = Mathf.Max(laserComing - 1, 0);
		}else {
			missileComing = Mathf.Max(missileComing - 1, 0);
		}
	}
	
	/// <summary>
	/// A coin flip picks either the highest-HP or the lowest-HP living target whose ship type is
	/// not 1; ties keep the first one found. For example, with HP 300, 800 and 500, max picks 800
	/// and min picks 300. Type-1 ships are taken only when nothing else is alive, a
	/// player-controlled one first. If nothing is alive, allEnemyKilled is set and the range attack
	/// stops.
	/// </summary>
	public void FindEnemy(string tagName) {
		enemy = null;
		GameObject[] _enemies = GameObject.FindGameObjectsWithTag(tagName);
		
		ComputerControlNew _computerControl = null;
		BattleControlNew _battleControl = null;
		float _maxHp = 0;
		float _minHp = 2000000;
		
		GameObject _outputObject = null;
		
		//Maximum Pick up : pickup the one with maximum HP
		//Minimum Pick up : pickup the one with minimum HP
		float _dice = UnityEngine.Random.value;
		bool _maxPickUp = false;
		if(_dice > 0.5) {
			_maxPickUp = true;
		}
		
		//Flag ship will not get pick
		BattleControlNew _battleControlOnFlagShip = null;
		ComputerControlNew _computerControlOnFlagShip = null;
		GameObject _outputOnFlagShip = null;
		GameObject _outputOnFlagShip2 = null;
		
		foreach(GameObject _object in _enemies) {
			ComputerControlNew _computerControl2 = _object.GetComponent<ComputerControlNew>();
			BattleControlNew _battleControl2 = _object.GetComponent<BattleControlNew>();
			if(_computerControl2 != null) {
				if(_computerControl2.currentHp > 0) {
					if(_computerControl2.shipProperty.type != 1) {
						if(_maxPickUp && _maxHp < _computerControl2.currentHp) {
							_maxHp = _computerControl2.currentHp;
							_outputObject = _object;
							_computerControl = _computerControl2;
							_battleControl = null;
						}else if(!_maxPickUp && _minHp > _computerControl2.currentHp) {
							_minHp = _computerControl2.currentHp;
							_outputObject = _object;
							_computerControl = _computerControl2;
							_battleControl = null;
						}
					}else {
						_computerControlOnFlagShip = _computerControl2;
						_outputOnFlagShip = _object;
					}
				}		
			}else if(_battleControl2 != null) {
				if(_battleControl2.currentHp > 0) {
					if(_battleControl2.shipProperty.type != 1) {
						if(_maxPickUp && _maxHp < _battleControl2.currentHp) {
							_maxHp = _battleControl2.currentHp;
							_outputObject = _object;
							_battleControl = _battleControl2;
							_computerControl = null;
						}else if(!_maxPickUp && _minHp > _battleControl2.currentHp) {
							_minHp = _battleControl2.currentHp;
							_outputObject = _object;
							_battleControl = _battleControl2;
							_computerControl = null;
						}
					}else {
						_battleControlOnFlagShip = _battleControl2;
						_outputOnFlagShip2 = _object;
					}
				}		
			}
		}
		
		if(_battleControl != null) {
			enemy = _outputObject;
			enemyComputer = null;
			battleControl = _battleControl;
			shipMoveCircle.SetEnemy(enemy.transform);
			if(shipObject != null) {
				// Sent only while the ship model still exists, to every component on this object
				// and its children.
				this.gameObject.BroadcastMessage("MinToMax");
			}
		}else if(_computerControl != null) {
			enemy = _outputObject;
			enemyComputer = _computerControl;
			battleControl = null;
			shipMoveCircle.SetEnemy(enemy.transform);
			if(shipObject != null) {
				this.gameObject.BroadcastMessage("MinToMax");
			}
		}else if(_battleControlOnFlagShip != null) {
			enemy = _outputOnFlagShip2;
			enemyComputer = null;
			battleControl = _battleControlOnFlagShip;
			shipMoveCircle.SetEnemy(enemy.transform);
			if(shipObject != null) {
				this.gameObject.BroadcastMessage("MinToMax");
			}
		}else if(_computerControlOnFlagShip != null) {
			enemy = _outputOnFlagShip;
			enemyComputer = _computerControlOnFlagShip;
			battleControl = null;
			shipMoveCircle.SetEnemy(enemy.transform);
			if(shipObject != null) {
				this.gameObject.BroadcastMessage("MinToMax");
			}
		}else {
			shipMoveCircle.SetEnemy(null);
			enemyComputer = null;
			battleControl = null;
			allEnemyKilled = true;
			CancelRangeAttack ();
		}
		
	}
	
	public void FreezeAttack(bool _status) {
		Debug.Log(string.Format("FreezeAttack {0}", _status));
		attackFreezed = _status;
	}
	
	/// <summary>
	/// Hides every target widget. targetDisabled also makes Start keep them hidden.
	/// </summary>
	public void DisableTarget() {
		targetDisabled = true;
		if(uiTargetShip != null) {
			uiTargetShip.gameObject.SetActiveRecursively(false);
		}
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.gameObject.SetActiveRecursively(false);
		}
		
		if(uiShipOut != null) {
			uiShipOut.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Shows the floating panel and the off-screen marker again, but leaves the static panel
	/// hidden.
	/// </summary>
	public void EnableTarget() {
		targetDisabled = false;
		if(uiTargetShip != null) {
			uiTargetShip.gameObject.SetActiveRecursively(true);
		}
		if(uiTargetShipStatic != null) {
			uiTargetShipStatic.gameObject.SetActiveRecursively(false);
		}
		
		if(uiShipOut != null) {
			uiShipOut.gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Allocates the per-enemy arrays to match the given list. It must be called before
	/// ControlAllWeapon or RangeAttack runs, and the list should hold at most ten ships because of
	/// the fixed-size per-enemy arrays.
	/// </summary>
	public void SetEnemies(GameObject[] _enemies) {
		enemies = _enemies;
		accumulatedTimeToLock = new float[_enemies.Length];
		distanceFromEnemies = new float[_enemies.Length];
		accumulatedTimeToLaser = new float[_enemies.Length];
		laserLocked = new int[_enemies.Length];
		for(int i=0;i<_enemies.Length;i++) {
			accumulatedTimeToLock[i] = 0;
			distanceFromEnemies[i] = 0;
			accumulatedTimeToLaser[i] = 0;
			laserLocked[i] = 0;
		}
	}
	
	/// <summary>
	/// A period of 0 or less makes the next UpdateSpeed reset both factors to 1.
	/// </summary>
	public void ControlSpeed(float _distancefactor, float _turningfactor, float _period) {
		speedControlPeriod = _period;
		speedControlDistanceFactor = _distancefactor;
		speedControlTurningFactor = _turningfactor;
	}
	
	
	/// <summary>
	/// Three range-attack slots can run at once, each with its own damage per second, time left and
	/// radius.
	/// </summary>
	private float[] rangeAttackDamagePerSec = new float[3];
	private float[] rangeAttackDuration = new float[3];
	
	private float[] rangeAttackRange = new float[3];
	
	/// <summary>
	/// Effectively unlimited unless a type 28 item sets a range.
	/// </summary>
	private float rangeAttackRangeAll = 100000;
	private bool rangeAttackInProgress = false;
	
	private bool[] enemyInFocus = new bool[10];
	private float[] enemyAngle = new float[10];
	private bool[] enemyInActive = new bool[10];
	
	private float[] distanceFromEnemies;
	
	private int inRangeAttackEnemies;
	
	private bool anyEnemyInFocus;
	float laserLockTime = 1f;
	
	/// <summary>
	/// One flag per equipment type from 21 to 32.
	/// </summary>
	bool[] eqAvailable = new bool[12];
	int eqCount;
	
	/// <summary>
	/// Reload countdown per slot, set to 10 seconds when ammo runs out.
	/// </summary>
	public float[] eqReloadingTime = new float[5];
		
	/// <summary>
	/// Durations of 0 or less are ignored. The first free slot gets total damage divided by
	/// duration: 600 over 6 seconds gives 100 per second. If all three slots are busy, no slot is
	/// added, but living AI enemies still have their damage-over-time counters raised.
	/// </summary>
	public void RangeAttack(float _totalDamage, float _range, float _duration) {
		if(_duration > 0 ) {
			if(rangeAttackObject == null) {
				if(isEnemySide) {
					if(Constant.inChristmas == 1) {
						rangeAttackObject = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect DOT enemy xmas"), 
								this.transform.position, this.transform.rotation);
					}else {
						rangeAttackObject = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect DOT enemy"), 
							this.transform.position, this.transform.rotation);
					}
				}else {
					if(Constant.inChristmas == 1) {
						rangeAttackObject = (GameObject)Instantiate(Resources.Load("BattleEffects/BattleEffects xmas/Effect DOT ally xmas"), 
							this.transform.position, this.transform.rotation);
					}else {
						rangeAttackObject = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect DOT ally"), 
							this.transform.position, this.transform.rotation);
					}
				}
				EffectDotAssign _dot = rangeAttackObject.GetComponent<EffectDotAssign>();
				_dot.from = transform;
				// The shared effect runs from this ship to the player's transform.
				_dot.to = playerTransform;
				rangeAttackObject.transform.parent = this.transform;
			}
			
			rangeAttackInProgress = true;
			
			for(int i=0;i<rangeAttackDamagePerSec.Length;i++) {
				if(rangeAttackDamagePerSec[i] <= 0) {
					rangeAttackDamagePerSec[i] = _totalDamage/_duration;
					rangeAttackDuration[i] = _duration;
					rangeAttackRange[i] = _range;
					break;	
				}
			}
			
			for(int i=0;i<enemies.Length;i++) {
				ComputerControlNew _computerControl = enemies[i].GetComponent<ComputerControlNew>();
				if(_computerControl != null)
				if(_computerControl.currentHp > 0) {
					_computerControl.EnemyDotActive(true);
				}	
			}
		}
	}
	
	/// <summary>
	/// Each slot whose radius exceeds the distance deals its per-second damage times the frame
	/// time: 100 per second over 0.02 seconds gives 2. Type 1 is passed, so laser blocking reduces
	/// this damage.
	/// </summary>
	private void RangeAttackUpdate(ComputerControlNew _computerControl, float _distance) {
		for(int i=0;i<rangeAttackDamagePerSec.Length;i++) {
			if(_distance < rangeAttackRange[i]) {
				if(rangeAttackDamagePerSec[i] > 0) {
					_computerControl.DeductHp(Time.deltaTime * rangeAttackDamagePerSec[i], 1); 		
				}
			}
		}
	
	}
	
	private void RangeAttackUpdate(BattleControlNew _battleControl, float _distance) {
		for(int i=0;i<rangeAttackDamagePerSec.Length;i++) {
			if(_distance < rangeAttackRange[i]) {
				if(rangeAttackDamagePerSec[i] > 0) {
					_battleControl.DeductHp(Time.deltaTime * rangeAttackDamagePerSec[i], 1, transform.position);
				}
			}
					
		}
	}
	
	
	public GameObject rangeAttackObject;
	
	private GameObject dmEffectObject;
	private GameObject effect;
	/// <summary>
	/// While this is above 0, the shield cannot be raised.
	/// </summary>
	private float dmOverheatTime;
	public bool defenseNow = false;
	
	public float miReductionRate;
	public float liReductionRate;
	private float bodyEffectRemainingTime = 0;
	Material bodyTransparent;
	
	private GameObject[] debuffEffects;
	
	
	/// <summary>
	/// Swaps the body's second material for the chosen effect material and starts UV scrolling for
	/// the given number of seconds.
	/// </summary>
	private void StartBodyEffect(int _effectIndex, float _effectDuration) {
		Material[] _materials = shipBody.renderer.materials;
		_materials[1] =  bodyEffectMaterials[_effectIndex];
		shipBody.renderer.materials = _materials;
		bodyEffectRemainingTime = _effectDuration;
		shipBody.GetComponent<ScrollingUVs>().enabled = true;
	}
	
	/// <summary>
	/// When the time runs out, scrolling stops and the stored original material goes back into slot
	/// 1.
	/// </summary>
	private void UpdateBodyEffectStatus() {
		if(bodyEffectRemainingTime > 0) {
			bodyEffectRemainingTime -= Time.deltaTime;	
			if(bodyEffectRemainingTime <= 0) {
				shipBody.GetComponent<ScrollingUVs>().enabled = false;
				Material[] _materials = shipBody.renderer.materials;
				_materials[1] = bodyTransparent;
				shipBody.renderer.materials = _materials;
			}
		}
	}
	
	/// <summary>
	/// Removes earlier visuals first. Only the slow, stun and speed types spawn new ones; other
	/// types leave just the cleared set.
	/// </summary>
	public void ApplyDebuffEffect(int _type) {
		DestroyDebuffEffect();
		switch(_type) {
			case (int)BaseType.Stun:
				Debug.Log("has slow down");
				debuffEffects = new GameObject[1];
				string _debuffEffectPath = "BattleEffects/Effect debuff slow";
				debuffEffects[0] = (GameObject)Instantiate(Resources.Load(_debuffEffectPath), 
					transform.position, transform.rotation);
				debuffEffects[0].transform.parent = this.transform;
			break;
			case (int)BaseType.LaserStun:
				Debug.Log("has stun");
				debuffEffects = new GameObject[1];
				string _debuffEffectPath2 = "BattleEffects/Effect debuff stun";
				debuffEffects[0] = (GameObject)Instantiate(Resources.Load(_debuffEffectPath2), 
					transform.position, transform.rotation);
				debuffEffects[0].transform.parent = this.transform;
			break;
			case (int)BaseType.Gospeed:
				EngineFire[] _engineFires = gameObject.GetComponentsInChildren<EngineFire>();
				if(_engineFires != null) {
					debuffEffects = new GameObject[_engineFires.Length];
					for(int i=0; i < debuffEffects.Length; i++) {
						string _debuffEffectPath3 = "BattleEffects/Effect ship turbo";
						debuffEffects[i] = (GameObject)Instantiate(Resources.Load(_debuffEffectPath3), 
							_engineFires[i].transform.position, transform.rotation);	
						debuffEffects[i].transform.parent = this.transform;
					}
				}
			break;
		}
	}
	
	/// <summary>
	/// Destroys the objects but keeps the array. Destroyed entries compare as null in Unity, so
	/// repeated calls are harmless.
	/// </summary>
	private void DestroyDebuffEffect() {
		if(debuffEffects != null) {
			for(int i=0;i<debuffEffects.Length;i++) {
				if(debuffEffects[i] != null) {
					Destroy(debuffEffects[i]);	
				}
			}
		}
	}
	
	/// <summary>
	/// Raising the shield is refused during overheat or stun, but lowering it is always allowed.
	/// The shield visual appears only if there is DM left.
	/// </summary>
	private void OnToggleDefense() {
		if((dmOverheatTime > 0) && !defenseNow) {
			return;
		}
		if(isStunned && !defenseNow) {
			return;
		}
		
		defenseNow = !defenseNow;
		
		if(defenseNow) {
			if(currentDm > 0) {
				dmEffectObject = (GameObject)Instantiate(Resources.Load("BattleEffects/Effect shield toggle"), 
					this.transform.position, this.transform.rotation);
				dmEffectObject.transform.parent = this.transform;
			}
		}else {
			if(dmEffectObject != null) {
				Destroy(dmEffectObject);
				dmEffectObject = null;
			}
		}
	}
	
	/// <summary>
	/// DM regenerates only while the shield is down: at 20 per second, a 0.5-second frame adds 10,
	/// up to dmMax. A raised shield with no DM left is dropped.
	/// </summary>
	private void UpdateDefenseStatus() {
		if(!defenseNow && currentDm < dmMax && dmMax > 0) {
			currentDm = Mathf.Min(currentDm + dmRegenRate * Time.deltaTime, dmMax);
			if(uiTargetShip != null) {
				uiTargetShip.SetDmLength(currentDm / dmMax);
			}
		}
		
		if(defenseNow && currentDm <= 0) {
			OnToggleDefense();	
		}
	}
	
	/// <summary>
	/// Only one such effect exists at a time; a new one replaces the old.
	/// </summary>
	private void ApplyEffect(string effectName) {
		if(currentEffect != null) {
			Destroy(currentEffect);	
		}
		
		currentEffect = (GameObject)Instantiate(Resources.Load(effectName), 
			this.transform.position, this.transform.rotation);
		currentEffect.transform.parent = transform;
	}
	
	/// <summary>
	/// Sum of laserLocked across enemies, capped by laserMax when locks are added.
	/// </summary>
	private int totalLaserLocked;
	public int[] laserLocked;
	public int laserMax;
	
	private int laserComing;
	
	private int missileComing;
	
	/// <summary>
	/// Does nothing unless an attack is running. It clears all three slots and the shared visual,
	/// and lowers the damage-over-time counter of each living AI enemy; dead ones keep theirs.
	/// </summary>
	private void CancelRangeAttack() {
		if (rangeAttackInProgress) {
			rangeAttackInProgress = false;
			for (int i = 0; i < rangeAttackDamagePerSec.Length; i++) {
				rangeAttackDuration[i] = 0;
				rangeAttackDamagePerSec[i] = 0;
				rangeAttackRange[i] = 0;
			}

			if (rangeAttackObject != null) {
				Destroy(rangeAttackObject);
				rangeAttackObject = null;
			}

			for (int i = 0; i < enemies.Length; i++) {
				ComputerControlNew _computerControl = enemies[i].GetComponent<ComputerControlNew>();
				if (_computerControl != null) {
					if (_computerControl.currentHp > 0) {
						_computerControl.EnemyDotActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stunning also drops a raised shield. Any call, including un-stunning, cancels a running
	/// range attack.
	/// </summary>
	public void Stun(bool _status = true) {
		isStunned = _status;
		if (isStunned && defenseNow) {
			OnToggleDefense();
		}
		CancelRangeAttack();
	}
	
	/// <summary>
	/// Covers all five slots, not just eqCount. Reaching 0 restores the slot's full ammo.
	/// </summary>
	private void UpdateReloading() {
		for(int i = 0; i < eqReloadingTime.Length; i++) {
			if(eqReloadingTime[i] > 0) {
				eqReloadingTime[i] -= Time.deltaTime;
				if(eqReloadingTime[i] <= 0) {
					eqAmmo[i] = eqAmmoOri[i];
				}
			}
		}
	}
}
