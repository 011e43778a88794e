/*
 * Drives one non-player ship or loot drop on the galaxy map as a Unity physics object. Start reads
 * the NPC, ship and model data, places the object on its route, and spawns its model, screen label
 * and minimap icon. OnDisable removes the label and icon, which live under UI anchors rather than
 * under this object. FixedUpdate measures the flat distance to the player and hands off by
 * npc.type to one role routine, and most of those routines end in MoveToNextPositionHelper or
 * MoveTowardNextPosition, which steer the rigidbody with torque and forward force. Pirates run a
 * small state machine in mode; a beaten ship is turned into loot by SetLootInd, after which Update
 * fills the loot bar and ReceiveLoot credits the saved data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GMNpc : MonoBehaviour 
{
	/// <summary>
	/// Static, so one handler subscription covers every instance. Update raises this when the
	/// player enters the 80-unit loot radius and onFarFromLoot when the player leaves it, when the
	/// player finishes looting, or when loot expires with the player close.
	/// </summary>
	static public event System.Action onCloseToLoot;
	static public event System.Action onFarFromLoot;
	/// <summary>
	/// Raised by ReceiveLoot after cargo items are added and the hold is recalculated.
	/// </summary>
	static public event System.Action onUpdateCargo;
	static public event System.Action onCloseToMissionNpc;
	static public event System.Action onFarFromMissionNpc;
	
	/// <summary>
	/// Supplies the locations that route entries index, and GetNearestLocation for fleeing traders.
	/// </summary>
	public GMMap map;
	
	/// <summary>
	/// Combined with npcId into index, and compared with npc.rounds to tell whether a trader or rob
	/// target still has rounds to go.
	/// </summary>
	public int roundId;
	public int appearedRound;
	public int system;
	public bool round1Created = false;
	public bool round2Created = false;
	
	public int npcId = 1;
	/// <summary>
	/// Location indices into map.locations. Movement starts from route[1], so route[0] is never a
	/// movement target; the last entry is recorded as npc.lastLocation on removal.
	/// </summary>
	public int[] route;
	
	public float speed = 0.0f;
	/// <summary>
	/// Scales the forward force in MoveTowardNextPosition: 1 in Normal mode, 1.4 when chasing, 2
	/// when a followed target escapes.
	/// </summary>
	public float speedMultiple = 0.1f;
	public float angularSpeed = 60.0f;
	public GMManager gmManager;
	
	/// <summary>
	/// An all-zero value means no saved position; Start then spawns near a route location instead.
	/// </summary>
	public V3 initialPosition;
	public V3 euler;
	
	public ArrayList neighbor = new ArrayList();
	public Vector3 lastPosition = Vector3.zero;
	public Vector3 nextPosition = Vector3.zero;
	public Vector3 forwardNoSkew = Vector3.zero;
	/// <summary>
	/// State of the pirate-style state machine; other NPCs write it too, since a pirate sets its
	/// target's mode to Fighting or Looting.
	/// </summary>
	public PirateMode mode;
	/// <summary>
	/// Set on a trader or cargo ship once a pirate picks it, so no second pirate picks the same
	/// one.
	/// </summary>
	public bool isTargeted = false;
	/// <summary>
	/// Countdown in seconds shared by the Fighting and Looting phases.
	/// </summary>
	public float remainingFightTime = 0;
	/// <summary>
	/// Set on a loot drop to the pirate that made it; while it is set, the finished loot is not
	/// given to the player.
	/// </summary>
	public Transform attacker = null;
	
	/// <summary>
	/// npcId * 1000 + roundId, used by other pirates as the key of their otherNpcs cache.
	/// </summary>
	public int index = 0;
	/// <summary>
	/// Per-neighbour attack decision keyed by index, so each trader is rolled for once rather than
	/// on every physics step.
	/// </summary>
	public Hashtable otherNpcs;
	/// <summary>
	/// Rolled once in Start from battleStrength; PirateLogic starts a chase on the player when it
	/// is true.
	/// </summary>
	public bool willAttackPlayer = false;
	/// <summary>
	/// True once this ship has turned on the player, which makes Chasing head for the player
	/// instead of falling back to Normal.
	/// </summary>
	public bool attackingPlayer = false;
	public GameObject ring;
	
	public GameObject missionIndicator;
    private GameObject shipObject;
	private GameObject shipLabel;
	private GMControl playerControl;
	private UIShipIndicator shipIndicator;
	public GameObject mapItem;
	
	/// <summary>
	/// Marks this object as a loot drop: FixedUpdate skips all AI and Update runs the loot timer
	/// instead.
	/// </summary>
	public bool forLooting = false;
	/// <summary>
	/// Seconds of looting, clamped to 0..7; reaching 7 completes the loot.
	/// </summary>
	public float accumulatedLootTime = 0f;
	/// <summary>
	/// Seconds since spawn or since becoming loot. Pirates wait until it exceeds 8 before
	/// attacking, and loot vanishes at 40 unless the player is nearby.
	/// </summary>
	public float accumulatedTimeOverall = 0f;
	
	/// <summary>
	/// Length of the current leg, refreshed each time nextPosition is taken from the route.
	/// </summary>
	public float totalDist = 0;
	/// <summary>
	/// Index into route of the location now being approached.
	/// </summary>
	public int nextI = 1;
	private Transform playerTransform;
	public Npc npc;
	/// <summary>
	/// Starts true because spawned renderers are enabled; ShowObject compares against it to skip
	/// repeated toggles.
	/// </summary>
	public bool isShowingObject = true;
	/// <summary>
	/// Flat XZ distance to the player, refreshed in Update and FixedUpdate before any role logic
	/// reads it.
	/// </summary>
	private float distFromPlayer=0;
	/// <summary>
	/// The trader this pirate chose to attack; LootingLogic also reads it to find the wreck to
	/// loot.
	/// </summary>
	public GMNpc targetNpc;

	private GameObject effect;
	/// <summary>
	/// Height used for every route point, so movement stays in a flat plane.
	/// </summary>
	public float y   = 0.0f;
	public float skewAngle = 0f;
	/// <summary>
	/// -1 means no strength was computed; values of 1 or more, 0, and anything else map to the
	/// three indicator sprites.
	/// </summary>
	public int battleStrength = -1;
	public bool isTutorial = false;
	/// <summary>
	/// isPirate as seen on the previous physics step; comparing it with the live value detects the
	/// step on which the player's status changed.
	/// </summary>
	public bool playerLastStatus;
	
	/// <summary>
	/// Seconds an idle boss waits after spawn before it starts checking for the player.
	/// </summary>
	private float timeForBossToIdle = 5f;
	
	/// <summary>
	/// Filled lazily by the first ShowObject call that changes visibility.
	/// </summary>
	private MeshRenderer[] meshRenderers;
	private MeleeWeaponTrail[] trailRenderers;
	private EngineFire[] engineFires;
	private CameraFacingBillboard[] billboards;
	
	public enum PlayerDistance {Normal, TooClose, TooFar, NoticedPlayer, Disappeared}
	
	/// <summary>
	/// The label and map icon are parented to UI anchors, not to this object, so destroying this
	/// object alone would leave them behind.
	/// </summary>
	public void OnDisable()
	{
		if(shipLabel != null)
			Destroy(shipLabel);
		if(mapItem != null)
			Destroy(mapItem);
	}

	/// <summary>
	/// Order matters: ship data must be read before speed and mass are set, and the map icon and
	/// battleStrength need npc.type and the player's current ship.
	/// </summary>
	void Start ()
	{	

		// init
		uiParent = GameObject.FindGameObjectWithTag("AnchorBottomLeft").transform;
		// npcId may have been set by SetNpcNRoute or by the spawner before Start runs.
		npc = DataManager.Instance.GetNpc(npcId);
		
		Ship npcShip = DataManager.Instance.GetNpcShip(npc.npcId);
		ShipModel shipModel = DataManager.Instance.GetShipModel(npcShip.id);
		
		y = 0.0f;
		speed = npcShip.warpSpeed;
		angularSpeed = npcShip.warpTurningSpeed;
		// Model mass feeds the rigidbody, so the same force and torque move heavy ships more
		// slowly.
		rigidbody.mass = shipModel.mass;
		
		// Heavier ships get strong angular damping so the torque pushes from
		// MoveTowardNextPosition do not leave them spinning.
		if(rigidbody.mass > 1f)
			rigidbody.angularDrag = 8f;
		
		// Initial Position/Rotation
		if(initialPosition.x == 0 && initialPosition.y == 0 && initialPosition.z == 0)
		{
			// With no saved position, the ship spawns at an offset of -200..199 units on each axis
			// (integer Random.Range excludes the max) from route[1], then aims at route[2]. With a
			// saved position it aims at route[1].
			transform.position = new Vector3(map.locations[route[nextI]].position.x + Random.Range(-200, 200), 0.0f, map.locations[route[nextI]].position.z + Random.Range(-200, 200));
			nextI++;
		}
		else
		{
			transform.position = new Vector3(initialPosition.x, initialPosition.y, initialPosition.z);
		}
		// euler is applied in both cases, so a saved rotation is restored even for a fresh spawn.
		transform.rotation = Quaternion.Euler(euler.x, euler.y, euler.z);
        GameObject obj = GameObject.FindWithTag("GM_position");
		// Without the tagged container the ship stays at the scene root.
		if(obj != null)
		{
    		transform.parent = obj.transform;
		}

		// First target and leg length; MoveToNextPositionHelper replaces them each time the ship
		// gets within 50 units.
		nextPosition = new Vector3(map.locations[route[nextI]].position.x, y, map.locations[route[nextI]].position.z);
		lastPosition = transform.position;
		totalDist = Vector3.Distance(nextPosition, lastPosition);
		if(route != null)
		{
			string routeStr = string.Empty;
			for(int i = 0; i < route.Length; i ++)
			{
				routeStr += string.Format(">>{0}", route[i]);
			}
			Debug.Log(routeStr);
		}
		
		Debug.Log(string.Format("GMNPC::Start forlooting:{0}", forLooting));
		// Loot drops get a crate model and a progress bar label; ships get their own model, engine
		// trails, mission marker and a name label.
		if(forLooting)
		{
			shipObject = (GameObject)Instantiate(Resources.Load("SpaceAssets/GM Loot"), transform.position, Quaternion.Euler(euler.x, euler.y, euler.z));
			shipObject.transform.parent = transform;
			// Both branches give the first collider found the same physics material, so crates and
			// ships bounce alike.
			shipObject.GetComponentInChildren<Collider>().sharedMaterial = (PhysicMaterial)Resources.Load("Physics/Ship Physics Material");			
			
			shipLabel = (GameObject)Instantiate(Resources.Load("UI/Widgets/LootProgress"), Vector3.zero, Quaternion.identity);
			shipLabel.transform.parent = uiParent;
			shipLabel.transform.localScale = Vector3.one;
			UIFollowObject follow = shipLabel.GetComponentInChildren<UIFollowObject>();
			follow.target = this.transform;
			lootBar = shipLabel.GetComponentInChildren<UIFilledSprite>();
		}
		else
		{
			shipObject = (GameObject)Instantiate(Resources.Load("Ships/" + shipModel.prefabName), transform.position, Quaternion.Euler(euler.x, euler.y, euler.z));
			shipObject.transform.parent = transform;
			// sizeFactorInMap scales the model uniformly for the map view; rigidbody mass is set
			// separately from the model data.
			shipObject.transform.localScale = new Vector3(shipModel.sizeFactorInMap, shipModel.sizeFactorInMap, shipModel.sizeFactorInMap);
			shipObject.GetComponentInChildren<Collider>().sharedMaterial = (PhysicMaterial)Resources.Load("Physics/Ship Physics Material");
			
			EngineFire[] engines = shipObject.GetComponentsInChildren<EngineFire>();
			if(engines != null)
			{
				for(int i = 0; i < engines.Length; i ++)
				{
					// Engine trails are switched on at once so moving ships show exhaust from the
					// first frame.
					engines[i].SetTrailActive(true, 0.2f);
				}
			}
			
			// Only mission roles get a marker; other types leave missionIndicator null.
			CreateMissionIndicator();
			
			shipLabel = (GameObject)Instantiate(Resources.Load("UI/Widgets/Panel ShipIndicator"), Vector3.zero, Quaternion.identity);
			UIFollowObject follow = shipLabel.GetComponent<UIFollowObject>();
			follow.target = this.transform;
			shipLabel.transform.parent = uiParent;
			shipLabel.transform.localScale = Vector3.one;
			// shipIndicator stays null for loot drops, which is why later writes to it in Start
			// check for null.
			shipIndicator = shipLabel.GetComponent<UIShipIndicator>();
			shipIndicator.name.text = npc.name;
		}
		
		if(forLooting)
			mapItem = (GameObject)Instantiate(Resources.Load("UI/Widgets/LootInMap"), new Vector3(0,0,0), Quaternion.identity);
		else
			mapItem = (GameObject)Instantiate(Resources.Load("UI/Widgets/ShipInMap"), new Vector3(0,0,0), Quaternion.identity);
		// The map item tracks this transform, so the icon follows the ship without further updates
		// here.
		UIMapItem obj1 = mapItem.GetComponentInChildren<UIMapItem>();
		obj1.target = transform;
		mapItem.transform.parent = GameObject.FindGameObjectWithTag("AnchorCenter").transform;
		if(forLooting)
			mapItem.transform.localScale = new Vector3(11f, 11f, 0f);
		else
		{
			// The minimap icon is chosen by role; any type not listed, such as the smuggling,
			// follow and search roles, gets the mission icon.
			mapItem.transform.localScale = new Vector3(12f, 16f, 0f);
			switch(npc.type)
			{
			case NpcType.Pirate:
			case NpcType.RobTargetPirate:
				obj1.GetComponent<UISprite>().spriteName = "u14_minimap_ship";
				break;
			case NpcType.IdleBoss:
			case NpcType.ActiveBoss:
				obj1.GetComponent<UISprite>().spriteName = "u14_minimap_story";
				break;
			case NpcType.Trader:
			case NpcType.Cargo:
				obj1.GetComponent<UISprite>().spriteName = "u14_minimap_ship";
				break;
			default:
				obj1.GetComponent<UISprite>().spriteName = "u14_minimap_mission";
				break;
			}
		}
		// A restored NPC never resumes a chase or fight; it starts back in Normal mode.
		if(mode == PirateMode.Chasing || mode == PirateMode.Fighting)
		{
			mode = PirateMode.Normal;
		}
		
		playerControl = GameObject.FindWithTag("Player").GetComponent<GMControl>();
		// Seeding the last status with the current value keeps the first FixedUpdate from seeing a
		// status change.
		playerLastStatus = SavedDataManager.Instance.isPirate;
		
		playerTransform = playerControl.transform;
		
		// Example: npcId 7 in round 3 gives 7003; keys stay distinct while roundId is under 1000.
		index = npcId * 1000 + roundId;
		otherNpcs = new Hashtable();
		
		// battle strength
		if(npcId != SavedDataManager.Instance.lastBattleNpcId || roundId != SavedDataManager.Instance.lastBattleNpcRound)
		{
			// Skipped for the NPC and round of the most recent battle, so that ship keeps
			// willAttackPlayer and battleStrength at their current values and does not re-roll an
			// attack on the player.
			int shipTypeId = SavedDataManager.Instance.GetCurrentShipType();
			battleStrength = npc.GetStrength(shipTypeId);
			// Strength 1 or more: attack with probability 0.7. Strength 0: probability 0.3, and
			// only in systems above 1. Anything else: never attack.
			if(battleStrength >= 1)
			{
				float attackRate = UnityEngine.Random.value;
				Debug.Log(string.Format("big attack? {0} < {1}", attackRate, 0.7f));
				willAttackPlayer = attackRate < 0.7f;
				if(shipIndicator != null)
					shipIndicator.sprite.spriteName = "u14_ship_type_hard";
			}
			else if(battleStrength == 0)
			{
				float attackRate = UnityEngine.Random.value;
				Debug.Log(string.Format("small attack? {0} < {1}", attackRate, 0.2f));
				willAttackPlayer = attackRate < 0.3f && this.system > 1;
				if(shipIndicator != null)
					shipIndicator.sprite.spriteName = "u14_ship_type_normal";
			}
			else
			{
				Debug.Log(string.Format("no attack battle strength = {0}", battleStrength));
				willAttackPlayer = false;
				if(shipIndicator != null)
					shipIndicator.sprite.spriteName = "u14_ship_type_easy";
			}
			
		}
	}
	
    /// <summary>
    /// Reassigns identity and route after spawn; like NewRoute, it aims at route[1] from the
    /// current position, so map must be set and the route needs at least two entries.
    /// </summary>
    public void SetNpcNRoute(Npc _npc, int[] _route)
    {
        npc = _npc;
        npcId = npc.id;
		index = npcId * 1000+ roundId;
        route = _route;
        nextI = 1;
        nextPosition = new Vector3(map.locations[route[nextI]].position.x, y, map.locations[route[nextI]].position.z);
        lastPosition = transform.position;
        totalDist = Vector3.Distance(nextPosition, lastPosition);
    }
	
	/// <summary>
	/// Destroys any existing marker first, so a role change never leaves two markers.
	/// </summary>
	public void ChangeMissionIndicator()
	{
		if(missionIndicator != null)
			Destroy(missionIndicator);
		CreateMissionIndicator();
	}
	
	/// <summary>
	/// Types not listed create nothing and leave the field as it was. Each marker is parented to
	/// this ship so it moves with it.
	/// </summary>
	private void CreateMissionIndicator()
	{
		switch(npc.type)
		{
		case NpcType.SmugglingFrom:
		case NpcType.SmugglingTo:
			missionIndicator = (GameObject)Instantiate(Resources.Load("Galaxy Map/GM Mission Indicator/GM_mission_02a_p"), transform.position, Quaternion.identity);
			missionIndicator.transform.parent = transform;
			break;
		case NpcType.RobTargetTrader:
		case NpcType.RobTargetCargo:
		case NpcType.RobTargetPirate:
		case NpcType.IdleBoss:
		case NpcType.ActiveBoss:
			missionIndicator = (GameObject)Instantiate(Resources.Load("Galaxy Map/GM Mission Indicator/GM_mission_04a_p"), transform.position, Quaternion.identity);
			missionIndicator.transform.parent = transform;
			break;
		case NpcType.FollowTarget:
			missionIndicator = (GameObject)Instantiate(Resources.Load("Galaxy Map/GM Mission Indicator/GM_mission_03a_p"), transform.position, Quaternion.identity);
			missionIndicator.transform.parent = transform;
			break;
		case NpcType.SearchTarget:
			missionIndicator = (GameObject)Instantiate(Resources.Load("Galaxy Map/GM Mission Indicator/GM_mission_01a_p"), transform.position, Quaternion.identity);
			missionIndicator.transform.parent = transform;
			break;
		}
	}
	
	/// <summary>
	/// The early return means the child arrays are gathered only on the first real change;
	/// components added to the hierarchy afterwards are not in the cache.
	/// </summary>
	private void ShowObject(bool _status)
	{
		if(_status == isShowingObject)
			return;
		
		isShowingObject = _status;
		if(meshRenderers == null)
		{
			meshRenderers = GetComponentsInChildren<MeshRenderer>();
			trailRenderers = GetComponentsInChildren<MeleeWeaponTrail>();
			engineFires = GetComponentsInChildren<EngineFire>();
			billboards = GetComponentsInChildren<CameraFacingBillboard>();
		}
		// Null checks cover children destroyed since the cache was built, such as a removed ring.
		for(int i = 0; i < meshRenderers.Length; i ++)
		{
			if(meshRenderers[i] != null)
				meshRenderers[i].enabled = _status;
		}
		if(trailRenderers != null)
		{
			for(int i = 0; i < trailRenderers.Length; i ++)
			{
				if(trailRenderers[i] != null)
					trailRenderers[i].Emit = _status;
			}
		}
		if(engineFires != null)
		{
			for(int i = 0; i < engineFires.Length; i ++)
			{
				if(engineFires[i] != null)
					engineFires[i].enabled = _status;
			}
		}
		if(billboards != null)
		{
			for(int i = 0; i < billboards.Length; i ++)
			{
				if(billboards[i] != null)
					billboards[i].enabled = _status;
			}
		}
	}
	
	/// <summary>
	/// Latches the first contact for search targets and idle bosses, so their reactions fire once.
	/// </summary>
	private bool playerReachedTarget = false;
	
	/// <summary>
	/// State of the follow mission: Normal, a five-second TooClose or TooFar warning, then
	/// NoticedPlayer, where the target escapes, or Disappeared, where it is lost.
	/// </summary>
	private PlayerDistance playerDistance = PlayerDistance.Normal;
	private bool noticedPlayer;
	/// <summary>
	/// Seconds spent in the current warning state; reset on entry.
	/// </summary>
	private float alertTime;
	
	private bool followingStarted;
	/// <summary>
	/// The target stands still until the player is within 200 units; from then on it travels its
	/// route while the player's distance is graded.
	/// </summary>
	private void FollowTargetLogic()
	{
		if(!followingStarted)
		{
			if(distFromPlayer < 200)
			{
				followingStarted = true;
				gmManager.StartZoomNpc();
			}
			return;
		}
		
		MoveToNextPositionHelper();
		
		// Example: after 2 seconds TooClose, the warning shows 3 seconds left. Moving beyond 110
		// returns to Normal; staying for the full 5 seconds makes the target flee.
		switch(playerDistance)
		{
		case PlayerDistance.Normal:
			if(distFromPlayer < 110)
			{
				playerDistance = PlayerDistance.TooClose;
				alertTime = 0;
				gmManager.ShowFollowingTooClose(true, 5f);
			}
			else if(distFromPlayer > 360)
			{
				playerDistance = PlayerDistance.TooFar;
				alertTime = 0;
				gmManager.ShowFollowingTooFar(true, 5f);
			}
			break;
			
		case PlayerDistance.TooClose:
			alertTime += Time.deltaTime;
			if(alertTime >= 5)
			{
				playerDistance = PlayerDistance.NoticedPlayer;
				// Doubles the forward force as the target escapes; it keeps following its route,
				// now faster.
				speedMultiple = 2f;
				gmManager.FollowTargetEscape();
			}
			else if(distFromPlayer > 110)
			{
				playerDistance = PlayerDistance.Normal;
				gmManager.ShowFollowingTooClose(false, 5f - alertTime);
			}
			else
			{
				gmManager.ShowFollowingTooClose(true, 5f - alertTime);
			}
			break;
			
		case PlayerDistance.TooFar:
			alertTime += Time.deltaTime;
			if(alertTime >= 5)
			{
				Debug.Log("PlayerDistance.TooFar 1");
				playerDistance = PlayerDistance.Disappeared;
				gmManager.FollowTargetLost();
			}
			else if(distFromPlayer < 360)
			{
				Debug.Log("PlayerDistance.TooFar 2");
				playerDistance = PlayerDistance.Normal;
				gmManager.ShowFollowingTooFar(false, 5f - alertTime);
			}
			else
			{
				gmManager.ShowFollowingTooFar(true, 5f - alertTime);
			}
			break;
		case PlayerDistance.NoticedPlayer:
			break;
		case PlayerDistance.Disappeared:
			// Reached one step after FollowTargetLost, so the loss is reported before the ship is
			// removed.
			DestroyMyself();
			break;
		}
		
	}
	
	private bool dialogTriggered;
	/// <summary>
	/// With no mission step or at status 1, the contact sails on for timeToDestroy seconds, counted
	/// in physics steps, and is then removed. At status 0 it waits for the player to come within 80
	/// units.
	/// </summary>
	private void SmugglingFromLogic()
	{
		if(SavedDataManager.Instance.missionStep == null || SavedDataManager.Instance.missionStep.status == 1)
		{
			MoveToNextPositionHelper();
			timeToDestroy -= Time.deltaTime;
			if(timeToDestroy <= 0)
				DestroyMyself();
			return;
		}
		
		switch(SavedDataManager.Instance.missionStep.status)
		{
		case 0:
			distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));
			if(distFromPlayer < 80)
			{
				// dialogTriggered makes the prompt fire once per approach; it re-arms only after
				// the player moves beyond 80 units.
				if(!dialogTriggered)
				{
					dialogTriggered = true;
					gmManager.ConfirmSmugglingStart();
				}
			}
			else
			{
				if(dialogTriggered)
				{
					dialogTriggered = false;
				}
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Mirrors SmugglingFromLogic for the delivery end: only a missing mission step sends it away,
	/// and the end prompt is raised at status 1.
	/// </summary>
	private void SmugglingToLogic()
	{
		if(SavedDataManager.Instance.missionStep == null)
		{
			MoveToNextPositionHelper();
			timeToDestroy -= Time.deltaTime;
			if(timeToDestroy <= 0)
				DestroyMyself();
			return;
		}
			
		switch(SavedDataManager.Instance.missionStep.status)
		{
		case 1:
			distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));
			if(distFromPlayer < 80)
			{
				if(!dialogTriggered)
				{
					dialogTriggered = true;
					gmManager.ConfirmSmugglingEnd();
				}
			}
			else
			{
				if(dialogTriggered)
				{
					dialogTriggered = false;
				}
			}
			break;
		}
		
	}
	
	/// <summary>
	/// In Normal mode, after the idle delay, the first time the player is within 360 units the boss
	/// announces itself and, through the coroutine, starts chasing. In Chasing it homes on the
	/// player and asks the manager for a battle once close enough.
	/// </summary>
	private void IdleBossLogic()
	{
		switch(mode)
		{
		case PirateMode.Normal:			
			if(!playerReachedTarget)
			{
				timeForBossToIdle -= UnityEngine.Time.deltaTime;
				if(timeForBossToIdle > 0)
					return;				
				
				distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));
				if(distFromPlayer < 360)
				{
					playerReachedTarget = true;
					gmManager.BroadcastMessage("OnEvent", "OnStoryNpcFound");
					StartCoroutine(ChangeToPirateModeAsync());
				}
			}
			break;
			
		case PirateMode.Chasing:
			float _distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));
			if(_distFromPlayer <= 67.48f)
			{
				gmManager.TriggerBattleFromPirate(this);
			}
			else
			{
				nextPosition = playerTransform.position;
				MoveTowardNextPosition();
			}
			break;
		}
	}
	
	/// <summary>
	/// Waits half a second, then polls every physics step until the manager is active again, so the
	/// chase does not begin while the map is inactive.
	/// </summary>
	private IEnumerator ChangeToPirateModeAsync()
	{
		yield return new WaitForSeconds(0.5f);
		while(!gmManager.isActive)
			yield return new WaitForFixedUpdate();		
		ChangeToPirateMode();
		attackingPlayer = true;
	}
	
	/// <summary>
	/// The search completes once, the first time the player comes within 75 units; the target then
	/// leaves the map.
	/// </summary>
	private void SearchTargetLogic()
	{
		if(!playerReachedTarget)
		{
			distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));
			if(distFromPlayer < 75)
			{
				playerReachedTarget = true;
				gmManager.SearchCompleted();
				DestroyMyself();
			}
		}
	}
	
	/// <summary>
	/// Normal mode both checks for an attack on the player and scans neighbours for a weaker
	/// trader. Chasing heads for the target trader or the player and gives up beyond 1400 units.
	/// Fighting and Looting run their timers.
	/// </summary>
	private void PirateLogic()
	{
		switch(mode)
		{
		case PirateMode.Normal:
			// Example: a ship with willAttackPlayer true, 10 seconds on the map and the player 900
			// units away switches to Chasing.
			if(willAttackPlayer && accumulatedTimeOverall > 8f && distFromPlayer < 1400)
			{
				ChangeToPirateMode();
				attackingPlayer = true;
			}
			foreach(GMNpc npc in neighbor)
			{
				if(npc.npc.type == NpcType.Trader || npc.npc.type == NpcType.Cargo)
				{
					if(!npc.isTargeted)
					{	
						// calculate random
						if(!otherNpcs.ContainsKey(npc.index))
						{
							// Rolled only when this pirate has more total HP; 0.19999999 gives
							// about a one-in-five chance. The outcome is stored whether true or
							// false.
							if(this.npc.totalHp > npc.npc.totalHp && UnityEngine.Random.value <= 0.19999999f)
								otherNpcs[npc.index] = true;
							else
								otherNpcs[npc.index] = false;
						}
						bool willAttackOtherNpc = (bool)otherNpcs[npc.index];
						// decide enable to get attracted by other npc. or not based on the random rate.										
						if(willAttackOtherNpc)
						{
							targetNpc = npc;									
							ChangeToPirateMode();
							npc.isTargeted = true;
							// Stops at the first chosen trader; the route step below still runs
							// this frame.
							break;
						}
					}
				}
			}		
			
            MoveToNextPositionHelper();
			break;
			
		case PirateMode.Chasing:
			// A trader target takes precedence over the player, even if attackingPlayer is also
			// true.
			if(targetNpc != null) // go to targetting npc.
			{
				float _distFromPlayer = Vector2.Distance(new Vector2(targetNpc.transform.position.x, targetNpc.transform.position.z), new Vector2(transform.position.x, transform.position.z));
				if(_distFromPlayer > 1400)
				{
					ChangeToNormalMode();
				}
				else if(_distFromPlayer <= 67.48f)
				{
					// Within striking distance the fight starts, and FightingLogic sets both ships
					// to Fighting.
					FightingLogic();
				}
				else
				{
					nextPosition = targetNpc.transform.position;
					MoveTowardNextPosition();
				}
			}
			else if(attackingPlayer) // go to player position
			{
				// Distance to the player here, despite sharing its name with the trader branch's
				// variable.
				float _distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));
				if(_distFromPlayer <= 67.48f)
				{
					gmManager.TriggerBattleFromPirate(this);
				}
				else if(_distFromPlayer > 1400)
				{
					ChangeToNormalMode();
				}
				else
				{
					nextPosition = playerTransform.position;
					MoveTowardNextPosition();
				}
			}
			else
			{
				// Chasing with neither a target nor an attack on the player falls back to Normal
				// and a fresh route.
				ChangeToNormalMode();
			}
			break;
		case PirateMode.Fighting: // return to chasing if win or return to normal mode if lose
			FightingLogic();
			break;
		case PirateMode.Looting:
			LootingLogic();
			break;
		} 
	}
	
	/// <summary>
	/// Called with mode still Fighting when a fight ends: it switches to Looting, starts a 7-second
	/// timer and turns the target into a loot drop tied to this pirate. In Looting it closes to
	/// within 80 units, counts down, then returns to Normal.
	/// </summary>
	private void LootingLogic()
	{
		if(mode != PirateMode.Looting)
		{
			if(targetNpc != null)
			{
				mode = PirateMode.Looting;
				remainingFightTime = 7f;
				targetNpc.mode = PirateMode.Looting;
				targetNpc.attacker = this.transform;
				// The target becomes loot; attacker being set keeps the player from receiving it.
				targetNpc.SetLootInd();
			}
			else
			{
				ChangeToNormalMode();
			}
		}
		else
		{
			if(targetNpc != null)
			{
				float _distFromPlayer = Vector2.Distance(new Vector2(targetNpc.transform.position.x, targetNpc.transform.position.z), new Vector2(transform.position.x, transform.position.z));
				if(_distFromPlayer > 80)
				{
					nextPosition = targetNpc.transform.position;
					MoveTowardNextPosition();
				
				}
				else
				{
					remainingFightTime -= UnityEngine.Time.deltaTime;
					if(remainingFightTime <= 0)
					{
						ChangeToNormalMode();
					}
				}
			}
			else
			{
				ChangeToNormalMode();
			}
		}
	}
	
	/// <summary>
	/// The first call switches both ships to Fighting for 15 to 19 whole seconds (integer
	/// Random.Range) and spawns an effect midway between them. The target's own logic does nothing
	/// while Fighting, so it stops steering.
	/// </summary>
	private void FightingLogic()
	{		
		if(mode != PirateMode.Fighting)
		{
			mode = PirateMode.Fighting;
			remainingFightTime = Random.Range(15, 20);
			targetNpc.mode = PirateMode.Fighting;
			effect = (GameObject)Instantiate(Resources.Load(@"New Effects/Effects/Defend01_p"), (transform.position + targetNpc.transform.position)/2, Quaternion.identity);
		}
		else
		{
			// Do Fighting
			remainingFightTime -= UnityEngine.Time.deltaTime;
			if(remainingFightTime <= 0)
			{
				SetRingActive(false);
				if(effect != null)
					Destroy(effect);
				// Fight over: remove the ring and effect, then hand over to LootingLogic, which
				// sees mode still Fighting and starts the loot phase.
				LootingLogic();
			}
		}
			
	}
	
	/// <summary>
	/// Guarded so repeated calls do nothing. On entry it restores the strength sprite and ship
	/// icon, resets speed and builds a new route from the current position.
	/// </summary>
	private void ChangeToNormalMode()
	{
		if(mode != PirateMode.Normal)
		{
			mode = PirateMode.Normal;
			if(battleStrength >= 1)
				shipIndicator.sprite.spriteName = "u14_ship_type_hard";
			else if(battleStrength == 0)
				shipIndicator.sprite.spriteName = "u14_ship_type_normal";
			else
				shipIndicator.sprite.spriteName = "u14_ship_type_easy";
			UIMapItem obj = mapItem.GetComponentInChildren<UIMapItem>();
			obj.GetComponent<UISprite>().spriteName = "u14_minimap_ship";
			speedMultiple = 1f;
			
			NewRoute();
			SetRingActive(false);
		}
	}
	
	/// <summary>
	/// A route between the NPC's configured end locations, followed from where the ship is now
	/// toward route[1].
	/// </summary>
	private void NewRoute()
	{
		route = gmManager.GenerateRoute(npc.locationIndexFrom, npc.locationIndexTo, -1, 0);
		nextI = 1;
		nextPosition = new Vector3(map.locations[route[nextI]].position.x, y, map.locations[route[nextI]].position.z);
		lastPosition = transform.position;
		totalDist = Vector3.Distance(nextPosition, lastPosition);
	}
	
    /// <summary>
    /// Guarded like ChangeToNormalMode. Rob targets keep their mission icon on the minimap; all
    /// others switch to the pirate icon.
    /// </summary>
    private void ChangeToPirateMode()
	{
		if(mode != PirateMode.Chasing)
		{
			mode = PirateMode.Chasing;
			shipIndicator.sprite.spriteName = "u14_ship_type_hard";
			if(this.npc.type != NpcType.RobTargetCargo && this.npc.type != NpcType.RobTargetPirate && this.npc.type != NpcType.RobTargetTrader)
			{
				UIMapItem obj = mapItem.GetComponentInChildren<UIMapItem>();
				obj.GetComponent<UISprite>().spriteName = "u14_minimap_pirate";
			}
			speedMultiple = 1.4f;
			SetRingActive(true);
		}
	}
	
	/// <summary>
	/// While robbingWaitForPlayer is set, the target waits for the player to come within 200 units,
	/// then zooms in and switches to Chasing. While chasing it keeps to its route and starts a
	/// battle when the player gets close; reaching the end of the route fails the mission.
	/// </summary>
	private void RobTargetLogic()
	{
		if(robbingWaitForPlayer)
		{
			if(distFromPlayer < 200)
			{
				robbingWaitForPlayer = false;
				gmManager.StartZoomNpc();
				ChangeToPirateMode();
			}
			return;
		}
		
		switch(mode)
		{
		case PirateMode.Normal:
			ChangeToPirateMode();
			break;
		case PirateMode.Chasing:
			float _distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));
			if(_distFromPlayer <= 67.48f)
			{
				gmManager.TriggerBattleFromPirate(this);
			}
			else
				MoveToNextPositionHelper();
			break;
		case PirateMode.Fighting:
			break;
		}
		
		// Fires on the step the player stops being a pirate; while rounds remain, the ship drops
		// its current leg and takes a new route.
		if(playerLastStatus != SavedDataManager.Instance.isPirate && !SavedDataManager.Instance.isPirate)
		{
			if(roundId != this.npc.rounds) // not finished
			{
				playerLastStatus = SavedDataManager.Instance.isPirate;
				NewRoute();
			}
		}
	}
	
	/// <summary>
	/// Traders react to a pirate player through PirateComing and otherwise sail their route; in
	/// Fighting they hold still while a pirate NPC attacks them.
	/// </summary>
	private void TraderLogic()
	{
		switch(mode)
		{
		  case PirateMode.Normal:
		  case PirateMode.Chasing:
			if(SavedDataManager.Instance.isPirate)
			{
				PirateComing();
			}
			else
				MoveToNextPositionHelper();
			break;
		  case PirateMode.Fighting:
			break;
		}
		
		if(playerLastStatus != SavedDataManager.Instance.isPirate && !SavedDataManager.Instance.isPirate)
		{
			if(roundId != this.npc.rounds) // not finished
			{
				playerLastStatus = SavedDataManager.Instance.isPirate;
				NewRoute();
			}
		}
	}
	
	/// <summary>
	/// While rounds remain, the ship heads for the player: nextPosition is the player, so
	/// MoveToNextPositionHelper steers there until within 50 units, then takes the next route
	/// point. On the final round it flees to the nearest location, retargeting only on the step the
	/// player became a pirate.
	/// </summary>
	private void PirateComing()
	{
		if(roundId != this.npc.rounds) // not finished
		{			
			nextPosition = playerTransform.position;
			MoveToNextPositionHelper();
		}
		else
		{
			if(playerLastStatus != SavedDataManager.Instance.isPirate)
			{
				Debug.Log("Pirate Appears, let's escape");
				Transform _near = map.GetNearestLocation(this.transform.position);
				lastPosition = transform.position;
				nextPosition = new Vector3(_near.position.x, y, _near.position.z);
				totalDist = Vector3.Distance(nextPosition, lastPosition);
			}
			else
			{
				MoveToNextPositionHelper();
			}
		}
	}

	/// <summary>
	/// Skips loot drops and tutorial ships, and skips everything while the manager is inactive or a
	/// battle is loading. Time.deltaTime inside FixedUpdate is the fixed step, so the role timers
	/// run in physics time.
	/// </summary>
	void FixedUpdate()
	{
		if(!gmManager.isActive || gmManager.loadingBattleScene) return;
		if(forLooting) return;
		if(isTutorial) return;
		
		// Computed on the XZ plane, so height differences do not affect any range check.
		distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));		
		switch(npc.type)
		{
		case NpcType.Trader:
		case NpcType.Cargo:
			TraderLogic();
			break;
		case NpcType.RobTargetTrader:
		case NpcType.RobTargetCargo:
		case NpcType.RobTargetPirate:
			RobTargetLogic();
			break;
		case NpcType.Pirate:
			PirateLogic();
			break;
		case NpcType.SmugglingFrom:
			SmugglingFromLogic();
			break;
		case NpcType.SmugglingTo:
			SmugglingToLogic();
			break;
		case NpcType.FollowTarget:
			FollowTargetLogic();
			break;
		case NpcType.SearchTarget:
			SearchTargetLogic();
			break;
		case NpcType.IdleBoss:
		case NpcType.ActiveBoss:
			IdleBossLogic();
			break;
		}
		
		// Must run after the role logic, which compares this stored value with the live one to
		// detect a change.
		playerLastStatus = SavedDataManager.Instance.isPirate;
	}
	
	/// <summary>
	/// Turns by torque only when more than 4 degrees off course, picking the direction from the
	/// sign of the cross product's y. Forward force is applied on every call, so a ship facing the
	/// wrong way still moves ahead while turning. Example: speed 100 and speedMultiple 1.4 push
	/// with 140 along forward.
	/// </summary>
	private void MoveTowardNextPosition()
	{
		Vector3 destination = (nextPosition- transform.position).normalized; // does not include skewAngle, only forward direction with no angle
		if(transform.forward != destination)
	    {
			float angle = Vector3.Angle (transform.forward, destination);
			float multiple = 1f;
			if(npc.type == NpcType.FollowTarget)
			{
				// Gives a followed target between 0 and 10 times the normal turning torque each
				// step, which makes its path erratic.
				multiple = UnityEngine.Random.value * 10f;
			}
			if(angle > 4.0f)
			{
				if ( Vector3.Cross (transform.forward , destination).y > 0){
					rigidbody.AddTorque(transform.up * angularSpeed * multiple);
				} else {					
					rigidbody.AddTorque(transform.up * -angularSpeed * multiple);
				}
			}
		}
		rigidbody.AddForce(transform.forward * speed * speedMultiple);
	}
	
    /// <summary>
    /// Records the final route location on the NPC data and saves the pose of mission NPCs so they
    /// can be placed again. It then tells the manager and destroys the object, which runs OnDisable
    /// and removes the label and map icon.
    /// </summary>
    public void DestroyMyself()
    {
        if(route != null && npc != null)
        {
            npc.lastLocation = route[route.Length - 1];
			switch(npc.type)
			{
			case NpcType.FollowTarget:
			case NpcType.SearchTarget:
			case NpcType.RobTargetTrader:
			case NpcType.RobTargetCargo:
			case NpcType.RobTargetPirate:
				SavedDataManager.Instance.lastMissionNpcPosition = transform.position;
				SavedDataManager.Instance.lastMissionNpcEuler = transform.rotation.eulerAngles;
				break;
			}
        }
		gmManager.OnNpcSelfDestroy(npcId, roundId);
        Destroy(gameObject);
    }

    /// <summary>
    /// Follows the route point by point. Within 50 units of a point, it takes the next one. At the
    /// end of the route, what happens depends on the role: ordinary ships are removed, a followed
    /// target completes the step and is removed, and rob targets count as a failed mission.
    /// </summary>
    private void MoveToNextPositionHelper()
    {
        float _distance = Vector3.Distance(transform.position, nextPosition);
        if (_distance > 50f)
        {
            MoveTowardNextPosition();
        }
        else
        {
            // Advances while a later entry exists; once nextI is the last index, the route is
            // done.
            if (nextI + 1 < route.Length)
            {
                nextI += 1;
                lastPosition = transform.position;
                nextPosition = new Vector3(map.locations[route[nextI]].position.x, y, map.locations[route[nextI]].position.z);
                totalDist = Vector3.Distance(nextPosition, lastPosition);
            }
            else
            {
				
				switch(npc.type)
				{
				case NpcType.Trader:
				case NpcType.Cargo:
				case NpcType.Pirate:
				case NpcType.SmugglingFrom:
				case NpcType.SmugglingTo:
					Debug.Log("Arrived");
					DestroyMyself();
					break;
				case NpcType.FollowTarget:
					gmManager.FollowTargetFinished();
					DestroyMyself();
					break;
				// A search target applies no more force at its last point and waits there for the
				// player.
				case NpcType.SearchTarget:
					break;
				case NpcType.RobTargetTrader:
				case NpcType.RobTargetCargo:
				case NpcType.RobTargetPirate:
					gmManager.RobTargetFailed();
					DestroyMyself();
					break;
				}
               
            }
        }
    }
	
	/// <summary>
	/// Converts this ship into a loot drop in place: the model, label and map icon are replaced
	/// with loot versions, and forLooting stops the AI. Resetting accumulatedTimeOverall restarts
	/// the 40-second expiry.
	/// </summary>
	public void SetLootInd()
	{
		if(mapItem != null)
			Destroy(mapItem);
		if(shipLabel != null)
			Destroy(shipLabel);
		if(shipObject != null)
        	Destroy(shipObject);
		
		shipObject = (GameObject)Instantiate(Resources.Load("SpaceAssets/GM Loot"), transform.position, Quaternion.Euler(euler.x, euler.y, euler.z));
		shipObject.transform.parent = transform;
		shipObject.GetComponentInChildren<Collider>().sharedMaterial = (PhysicMaterial)Resources.Load("Physics/Ship Physics Material");			
		
		shipLabel = (GameObject)Instantiate(Resources.Load("UI/Widgets/LootProgress"), Vector3.zero, Quaternion.identity);
		shipLabel.transform.parent = uiParent;
		shipLabel.transform.localScale = Vector3.one;
		UIFollowObject follow = shipLabel.GetComponentInChildren<UIFollowObject>();
		follow.target = this.transform;
		lootBar = shipLabel.GetComponentInChildren<UIFilledSprite>();
		
		mapItem = (GameObject)Instantiate(Resources.Load("UI/Widgets/LootInMap"), new Vector3(0,0,0), Quaternion.identity);
		UIMapItem lootMapItem = mapItem.GetComponentInChildren<UIMapItem>();
		lootMapItem.target = transform;
		mapItem.transform.parent = GameObject.FindGameObjectWithTag("AnchorCenter").transform;
		mapItem.transform.localScale = new Vector3(11f, 11f, 0f);
		this.forLooting = true;
		accumulatedTimeOverall = 0;
	}

    void OnCollisionStay(Collision collision)
    {
        //This is called while the colliders are touching.
        Rigidbody rigidbody = GetComponent<Rigidbody>(); //Fetch the rigidbody on this GameObject.
        // Applied on every physics step while touching, so overlapping ships are pushed apart
        // steadily rather than once.
        rigidbody.AddForce(collision.contacts[0].normal * 600); //Push the Rigidbody in the direction of the normal, which is the opposite direction from where it is colliding.
    }
    /// <summary>
    /// Drag of 100 heavily damps both movement and rotation.
    /// </summary>
    void FreezeImmediately()
    {
        rigidbody.drag = 100f;
        rigidbody.angularDrag = 100f;
    }

	void SetMapItemActive(bool _status)
	{
		if(mapItem != null)
		{
			// Affects the icon and all its children.
			mapItem.SetActiveRecursively(_status);
		}
	}
	
	/// <summary>
	/// Idempotent: turning on keeps an existing ring, and turning off clears the reference so the
	/// next activation creates a new one.
	/// </summary>
	public void SetRingActive(bool _status)
	{
		if(_status)
		{
			if(ring == null)
			{
				ring = (GameObject)Instantiate(Resources.Load(@"Galaxy Map/Objects/Space_battle_circle_pirate_p"), transform.position, Quaternion.identity);
				ring.transform.parent = transform;
			}
		}
		else
		{
			if(ring != null)
			{
				Destroy(ring.gameObject);
				ring = null;
			}
		}
	}
	
	/// <summary>
	/// While true, RobTargetLogic holds the target in place until the player comes within 200
	/// units.
	/// </summary>
	public bool robbingWaitForPlayer = false;
	/// <summary>
	/// Seconds a departing smuggling contact stays before removal.
	/// </summary>
	private float timeToDestroy = 3;
	
	/// <summary>
	/// Assigned only for loot drops, where Update writes its fill amount.
	/// </summary>
	private UIFilledSprite lootBar;
	/// <summary>
	/// Edge flag, so the loot events are raised once per entry or exit rather than every frame.
	/// </summary>
	public bool closeToLoot;
	public Transform uiParent;

	#region Looting
	/// <summary>
	/// Runs for ships and loot alike. It hides ships beyond 400 units and advances the overall
	/// timer; for loot, it fills the bar while the player or the attacking pirate is within 80
	/// units.
	/// </summary>
	void Update()
	{
		if(!gmManager.isActive || gmManager.loadingBattleScene) return;
		
		distFromPlayer = Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.z), new Vector2(transform.position.x, transform.position.z));		
		// Relies on enum order: only types declared up to Pirate are hidden by distance.
		if(npc.type <= NpcType.Pirate)
			ShowObject(distFromPlayer <= 400f);
		
		accumulatedTimeOverall += Time.deltaTime;
		
		if(forLooting)
		{
			if(distFromPlayer <= 80f)
			{
				// Cancels the increment above, so time spent near the loot does not count toward
				// the 40-second expiry.
				accumulatedTimeOverall -= Time.deltaTime;
				// Example: 3.5 seconds near the loot gives a fill of 0.5. Progress is kept, not
				// reset, when the player leaves.
				accumulatedLootTime = Mathf.Clamp(accumulatedLootTime + Time.deltaTime, 0, 7);
				lootBar.fillAmount = accumulatedLootTime / 7f;
				if(!closeToLoot)
				{
					closeToLoot = true;
					if(onCloseToLoot != null)
						onCloseToLoot();
				}
			}
			else if(attacker != null && Vector3.Distance(attacker.position, transform.position) <= 80)
			{
				// A pirate NPC standing by also advances the bar, but the player gets nothing when
				// it completes.
				accumulatedLootTime = Mathf.Clamp(accumulatedLootTime + Time.deltaTime, 0, 7);
				lootBar.fillAmount = accumulatedLootTime / 7f;
			}
			else
			{
				if(closeToLoot)
				{
					closeToLoot = false;
					if(onFarFromLoot != null)
						onFarFromLoot();
				}
			}
			// When the player completes the loot, it pays out and counts a robbery; when an
			// attacker is set, completion only removes the loot.
			if(accumulatedLootTime >= 7f)
			{				
				if(attacker == null)
				{
					if(onFarFromLoot != null)
						onFarFromLoot();
					ReceiveLoot();
					SavedDataManager.Instance.robberyCount ++;
					gmManager.BroadcastMessage("OnEvent", "OnFinishLoot");
				}
				Debug.Log("Looting Finished");
				DestroyMyself();
			}
			else if(accumulatedTimeOverall >= 40f && !isTutorial)
			{
				// On expiry, the far event is raised only if the player was close, so the UI never
				// gets an unmatched notification.
				if(closeToLoot)
				{
					if(onFarFromLoot != null)
						onFarFromLoot();
				}
				DestroyMyself();
			}
		}
	}

    /// <summary>
    /// Credits money, then makes two independent drop rolls from the NPC's loot tables. Each hit is
    /// added to saved data, and a line for it is posted to the loot queue when one exists.
    /// </summary>
    void ReceiveLoot()
    {
		UITextQueue queue = null;
        GameObject queueObj = GameObject.FindWithTag("LootQueue");
		if(queueObj != null)
		{
			queue = queueObj.GetComponent<UITextQueue>();
		}
        if (npc.money > 0)
        {
            SavedDataManager.Instance.myData.money += npc.money;
			if(queue != null)
			{
            	queue.AddText(string.Format("{1} [ffd030]+${0:N0}[-]", npc.money, Language.Get("Obtained")));
			}
			
			GameObject obj = GameObject.FindWithTag("GameController");
			obj.SendMessage("UpdateMoney");
        }
        // Two loot slots, indexed 0 and 1 in lootType, lootItemId and lootDropRate.
        for (int i = 0; i < 2; i++)
        {
            // Values run from 0.00 to 0.99 in steps of 0.01; a rate of 0.25 passes for 25 of the
            // 100 values, and a rate of 1 always passes.
            float rand = Random.Range(0, 100) / 100f;
            Debug.Log(string.Format("loot drop rate {0}, random = {1}", npc.lootDropRate[i], rand));

            // A type of 0 or less marks an empty slot.
            if (npc.lootType[i] > 0 && rand < npc.lootDropRate[i])
            {
                int type = npc.lootType[i];
                int itemId = npc.lootItemId[i];
                // Integer Random.Range excludes the max, so min 1 and max 4 give 1 to 3.
                int quantity = Random.Range(npc.lootQuantityMin, npc.lootQuantityMax);
                string itemString = string.Empty;

                ItemBought equipment = null;
				// Each equipment type raises the shared uniqueId before building the item, so
				// every looted piece gets a new id. It then records the count, the type's list and
				// the display list; quantity is not used, and one piece is granted.
				switch (type)
                {
                    case 3:                        
						SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);                        
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.defendMatrices.Add(equipment);						
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						DefendMatrix defend = DataManager.Instance.GetDefendMatrix(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", defend.name, Language.Get("DEFENSE MATRIX"), Language.Get("Obtained"));
                        break;
                    case 4:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);						
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.extraArmors.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						ExtraArmor armor = DataManager.Instance.GetExtraArmor(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", armor.name, Language.Get("EXTRA ARMOR"), Language.Get("Obtained"));
                        break;
                    case 5:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);						
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.extendedCapacitors.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						ExtendedCapacitor c = DataManager.Instance.GetExtendedCapacitor(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", c.name, Language.Get("EXTENDED CAPACITOR"), Language.Get("Obtained"));
                        break;
                    case 6:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);						
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.extendedCargos.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						ExtendedCargo ec = DataManager.Instance.GetExtendedCargo(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", ec.name, Language.Get("EXTENDED CARGO"), Language.Get("Obtained"));
                        break;
                    case 7:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);						
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.scanners.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Scanner scan = DataManager.Instance.GetScanner(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", scan.name, Language.Get("SCANNER"), Language.Get("Obtained"));
                        break;
                    case 8:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);						
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.afterBurners.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						AfterBurner bstr = DataManager.Instance.GetAfterBurner(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", bstr.name, Language.Get("AFTER BURNER"), Language.Get("Obtained"));
                        break;
                    case 9:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.amplifiers.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Amplifier ab = DataManager.Instance.GetAmplifier(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", ab.name, Language.Get("AMPLIFIER"), Language.Get("Obtained"));
                        break;
                    case 10:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);						
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.missiles.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Weapon m = DataManager.Instance.GetWeapon(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", m.name, Language.Get("MISSILE"), Language.Get("Obtained"));
                        break;
                    case 11:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.lasers.Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Weapon l = DataManager.Instance.GetWeapon(itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", l.name, Language.Get("LASER"), Language.Get("Obtained"));
                        break;
                    case 21:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						// Types 21 to 32 share the equipments array, offset so type 21 uses slot 0
						// and type 32 uses slot 11.
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq1 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq1.name, Language.Get("MISSILE INTERFERENCE"), Language.Get("Obtained"));
                        break;
                    case 22:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq2 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq2.name, Language.Get("LASER INTERFERENCE"), Language.Get("Obtained"));
                        break;
                    case 23:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq3 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq3.name, Language.Get("LASER - BREAK SHIELD"), Language.Get("Obtained"));
                        break;
                    case 24:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq4 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq4.name, Language.Get("LASER - ABSORB ENERGY"), Language.Get("Obtained"));
                        break;
                    case 25:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq5 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq5.name, Language.Get("LASER - SLOW DOWN OPPONENT"), Language.Get("Obtained"));
                        break;
                    case 26:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq6 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq6.name, Language.Get("LASER - STUN OPPONENT"), Language.Get("Obtained"));
                        break;
                    case 27:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq7 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq7.name, Language.Get("BACKUP ENGINE"), Language.Get("Obtained"));
                        break;
                    case 28:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq8 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq8.name, Language.Get("RANGE ATTACK"), Language.Get("Obtained"));
                        break;
                    case 29:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq9 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq9.name, Language.Get("SPEED UP"), Language.Get("Obtained"));
                        break;
                    case 30:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq0 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq0.name, Language.Get("REPAIR SHIP"), Language.Get("Obtained"));
                        break;
                    case 31:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq10 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq10.name, Language.Get("REPAIR DEFENSE MATRIX"), Language.Get("Obtained"));
                        break;
                    case 32:
                        SavedDataManager.Instance.uniqueId++;
                        equipment = new ItemBought(itemId, type, 1, false, false, 1, 0f, null, -1, -1, SavedDataManager.Instance.uniqueId);
						SavedDataManager.Instance.AddEquipmentCount(type, itemId, false);
						SavedDataManager.Instance.equipments[type - 21].Add(equipment);
						SavedDataManager.Instance.AddOrUpdateDisplaylist(type, equipment);
						Equipment eq11 = DataManager.Instance.GetEquipment(type, itemId);
						itemString = string.Format("{2} [1cffc7]{1}: {0}[-]", eq11.name, Language.Get("REFILL ENERGY"), Language.Get("Obtained"));
                        break;
					// Cargo goods stack by itemId, limited by free hold space.
					case 101:
						Item it = DataManager.Instance.GetItem(itemId);
						if(itemId >= 108 && itemId <= 147 || itemId >= 308 && itemId <= 311) // thing to buy
						{
                            // These ids always arrive as a single unit, bypassing the hold check.
                            quantity = 1;
						}
						else if(it.size * quantity > SavedDataManager.Instance.myData.cargoHoldRemaining // has no space
							&& it.size > 0) // has size i.e. not trade item
						{							
                            // Integer division: 25 free with size 10 fits 2. With less free space
                            // than one unit, the quantity becomes 0 and nothing is loaded.
                            quantity = SavedDataManager.Instance.myData.cargoHoldRemaining / it.size;
						}
						if(quantity > 0)
						{
							if (SavedDataManager.Instance.items.ContainsKey(itemId))
	                        {
	                            ItemBought ib = (ItemBought)SavedDataManager.Instance.items[itemId];
	                            // Looted units count as cost zero in the average: 10 units bought
	                            // at 100 plus 5 looted gives 100 * 10 / 15, a third lower.
	                            ib.boughtPrice = ib.boughtPrice* ib.amount / (ib.amount + quantity);
	                            ib.amount += quantity;
	                            SavedDataManager.Instance.items[itemId] = ib;
	                        }
	                        else
	                        {
	                            Hashtable variation = new Hashtable();
	                            // A new stack with no recorded price.
	                            SavedDataManager.Instance.items[itemId] = new ItemBought(itemId, 101, quantity, false, false, it.size, 0, variation, -1, -1, 1);
	                        }
							// Recomputes free space before listeners are told, so they read the
							// new value.
							SavedDataManager.Instance.UpdateCargoHold();
							if(onUpdateCargo != null)
							{
								onUpdateCargo();
							}
	                        itemString = string.Format("{2} {0} x {1}", it.name, quantity, Language.Get("Obtained"));
	                    }
	                    else
	                    {
	                        // Shown when the hold has no room for even one unit.
	                        itemString = string.Format(Language.Get("Unable to load"), it.name);
	                    }
						break;
                }
				// A type not handled above grants nothing and leaves itemString empty.
				if(queue != null)
				{
                	queue.AddText(itemString);
				}
            }
        }
    }
	#endregion
}
