/*
 * Drives a galaxy map in one of two modes, chosen by isMap3D. In 3D mode, Start calls the public
 * ReloadMapItems to load sun and location prefabs around a position and destroy those out of
 * range. Update then finds the nearest location each frame and drives the landing UI and the
 * close/far events. In 2D mode, Start builds static widgets for every location and sun, places
 * player and mission markers after a short delay, and OnZoomIn/OnZoomOut rescale the map. Awake
 * must run first because both modes read the grid cells it fills, and nearestItem, set by Update
 * and ReloadMapItems, is what GetMinimumAccessLevel and SaveLocationName read.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Xml.Serialization;

public class GMMap : MonoBehaviour {
	/// <summary>
	/// Location transforms; index i lines up with names, mapItemSystem, mapLabelOffset and every
	/// per-location array, so all must be ordered alike, and the count must not exceed 62, the
	/// fixed size of those arrays.
	/// </summary>
	public Transform[] locations;
	/// <summary>
	/// Drag offset per sun, indexed like sunLocations; AssignInitialPosition reads the entry of the
	/// sun nearest the player marker.
	/// </summary>
	public Vector2[] initialSystemOffset;
	public Transform player;
	public UILanding uiLanding;
	public string[] systemNames;
	public bool forceUpdateLandingStatus;
	public bool isMapScene;
	public Transform mapParent;
	public Transform mapPlayer;
	/// <summary>
	/// System number of each location, compared with the 1-based playerCurrentSystem, so locations
	/// of sun index 0 hold the value 1.
	/// </summary>
	public int[] mapItemSystem = new int[62];
	public Transform[] sunLocations;
	/// <summary>
	/// Display name per location; also compared with allowedPortForDocking and written to
	/// PlayerPrefs by SaveLocationName.
	/// </summary>
	public string[] names = new string[62];

	private const int ObjectCount = 62;
	/// <summary>
	/// World units per grid cell for locations; x and z are each divided by this to get a cell.
	/// </summary>
	private const int RegionLength = 1000;
	private const int SunCount = 10;
	/// <summary>
	/// Cell size for suns, used the same way as RegionLength but with 1200 units.
	/// </summary>
	private const int SunLength = 1200;

    /// <summary>
    /// 1-based index of the sun nearest the last position given to ReloadMapItems.
    /// </summary>
    public int playerCurrentSystem = 1;
    /// <summary>
    /// Empty allows landing at any location; otherwise Update sets landing status only when the
    /// nearest location's name equals this.
    /// </summary>
    public string allowedPortForDocking = string.Empty;

    /// <summary>
    /// Index into locations of the last nearest one found; it keeps its old value when no location
    /// is in range.
    /// </summary>
    private int nearestItem;
    /// <summary>
    /// Grid cell of each location, filled once in Awake.
    /// </summary>
    private int[] regionX = new int[62];
    private int[] regionY = new int[62];

    private GameObject sceneManager;
    private GMManager gmManager;
	
	/// <summary>
	/// Loaded prefab per location; these, labels and extraLabels exist only for locations in the
	/// current system.
	/// </summary>
	private GameObject[] objects = new GameObject[62];
	private GameObject[] labels = new GameObject[62];
	private GameObject[] extraLabels = new GameObject[62];
	private GameObject[] mapItems = new GameObject[62];

    public GameObject btnZoomIn;
    public GameObject btnZoomOut;
    public Transform uiParent;
    public bool displayUI = true;
    public bool isMap3D = true;

    /// <summary>
    /// Records which event fired last so each fires once per crossing of the 120-unit range.
    /// </summary>
    private bool closeToBuilding;
    /// <summary>
    /// Local position of the player marker in the 2D map, read by AssignInitialPosition.
    /// </summary>
    public Vector3 playerCurrentPosition;

    /// <summary>
    /// Marker widgets written by index in CreateMissionTarget; the array has SunCount slots.
    /// </summary>
    public GameObject[] misionTargets = new GameObject[SunCount];

    /// <summary>
    /// Grid cell of each sun, filled once in Awake.
    /// </summary>
    public int[] sunRegionX = new int[SunCount];
    public int[] sunRegionY = new int[SunCount];
    private GameObject[] sunObjects = new GameObject[SunCount];

    private Rect minimapPlayerPI = new Rect(84f, 71f, 16f, 20f);
    private Vector2 playerRotationPivot = new Vector2(92, 81);
    private Vector2 minimapPlanetSize = new Vector2(32, 32);

	/// <summary>
	/// Starts true so the first OnZoomIn, called from Start in 2D mode, passes its guard.
	/// </summary>
	public bool isZoomOut = true;

	public GameObject[] mapItems2D;
	public GameObject[] mapItemSuns2D;
	public Vector3[] mapLabelOffset;
	public Vector3[] systemLabelOffset;

	public Vector3 cameraLocationPostZoomOut = new Vector3(0f, 360f, 0f);
	public Vector3 cameraLocationPostZoomIn = new Vector3(0f, 100f, 0f);
	
	public Vector3 playerOffset = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Raised by Update when entering and leaving 120 units of the nearest location; static, so
    /// every GMMap instance shares the subscribers.
    /// </summary>
    public static event Action onCloseToBuilding;
    public static event Action onFarFromBuilding;
	
	void Awake() {
		for (int i = 0; i < locations.Length; i++) {
			// Float division then truncation toward zero: x = 2500 gives cell 2, x = -2500 gives
			// -2, and any x strictly between -1000 and 1000 gives 0, so cell 0 is twice as wide as
			// the others.
			regionX[i] = (int)(locations[i].position.x/RegionLength);
			regionY[i] = (int)(locations[i].position.z/RegionLength);
		}
		
		for (int i = 0; i < sunLocations.Length; i++) {
			sunRegionX[i] = (int)(sunLocations[i].position.x/SunLength);
			sunRegionY[i] = (int)(sunLocations[i].position.z/SunLength);
		}

		// In 2D mode the zoom-in button starts visible; Start's OnZoomIn then swaps both buttons.
		if(!isMap3D) {
			btnZoomIn.SetActiveRecursively(true);
			btnZoomOut.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Picks the sun whose local position is nearest the player marker and moves the draggable map
	/// to that sun's preset offset; it does nothing without a Draggable2D, and with no suns the
	/// index stays 0. It must run after playerCurrentPosition is set, which CreateMissionTarget
	/// does just before calling it.
	/// </summary>
	void AssignInitialPosition() {
		var draggable = GetComponent<Draggable2D>();
		if (draggable != null) {
			float maxDist = 10000000f;
			int sIndex = 0;
			for (int i = 0; i < sunLocations.Length; i++) {
				var distance = Vector3.Distance(sunLocations[i].localPosition, playerCurrentPosition);
				if (distance < maxDist) {
					maxDist = distance;
					sIndex = i;
				}
			}

			draggable.offset = initialSystemOffset[sIndex];
		}
	}

	void Start() {
		sceneManager = GameObject.FindWithTag("GameController");
		// ReloadMapItems reads gmManager.isActive, so this lookup must come before the 3D branch
		// below.
		gmManager = sceneManager.GetComponent<GMManager>();
		
		if(!isMap3D) {
			Create2DMap();
			StartCoroutine(CreateMissionTarget());
			OnZoomIn();
		} else {
			ReloadMapItems(player.position);
		}
	}

	/// <summary>
	/// Returns the closest location, first checking only those within two cells on each axis (a 5x5
	/// block), then every location if none is there. Example: a position at x = 2300 is in cell 2,
	/// so locations in cells 0 to 4 are checked. It returns null when locations is empty or none is
	/// within 1000000 units.
	/// </summary>
	public Transform GetNearestLocation(Vector3 _myCurrentPosition) {
		Transform returnLocation = null;
		float nearestDist = 1000000f;
		int currentRegionX = (int) _myCurrentPosition.x / RegionLength;
		int currentRegionY = (int) _myCurrentPosition.z / RegionLength;
		//If found in 5x5 region, remember nearest location in the region.
		for (int i = 0; i < locations.Length; i++) {
			if (regionX[i] >= currentRegionX-2 && regionX[i] <= currentRegionX+2 &&
				regionY[i] >= currentRegionY-2 && regionY[i] <= currentRegionY+2) {
				var distance = Vector3.Distance(_myCurrentPosition, locations[i].position);
				if (distance < nearestDist) {
					returnLocation = locations[i];
					nearestDist = distance;
				}			
			}
		}
		//If not found in 5x5 region, remember the locations in the whole map.
		if (returnLocation == null) {
			for (int i = 0; i < locations.Length; i++) {
				var distance = Vector3.Distance(_myCurrentPosition, locations[i].position);
				if (distance < nearestDist) {
					returnLocation = locations[i];
					nearestDist = distance;
				}
			}			
		}
		return returnLocation;
	}

    /// <summary>
    /// Instantiates the resource (the ship widget by default), parents it under _location at scale
    /// 30 and stores it in misionTargets[i], replacing any reference already in that slot.
    /// </summary>
    private void CreateMissionTargetHelper(int i, Transform _location, Vector3 localPosition, string resource = "UI/Widgets/ShipInGalaxyMap") {
        misionTargets[i] = (GameObject)Instantiate(Resources.Load(resource), Vector3.zero, Quaternion.identity);
        misionTargets[i].transform.parent = _location;
        misionTargets[i].transform.localScale = Vector3.one * 30f;
        misionTargets[i].transform.localPosition = localPosition;
        misionTargets[i].transform.rotation = Quaternion.Euler(0, 0, 0);
    }

	/// <summary>
	/// After a 0.2 second wait, places the 2D map markers. With a GMManager, the player marker goes
	/// in slot 0 and there is one marker per tracked NPC of a mission or boss type. When no NPC
	/// marker results, saved data supplies a player marker if none was made, then story and
	/// mission-step markers placed at location positions plus offsets.
	/// </summary>
	private IEnumerator CreateMissionTarget() {
        yield return new WaitForSeconds(0.2f);

        int i = 0;
        bool missionTargetCreated = false;
        bool playerCreated = false;
        Vector3 _temp;
        Npc _npc;
        if (gmManager != null) {
            var _player = GameObject.FindGameObjectWithTag("Player");
            //Add player marker
            _temp = _player.transform.localPosition;
            // The player marker sits at y = -700 while the others use 100; only x and z follow the
            // player's local position.
            CreateMissionTargetHelper(i, this.transform, new Vector3(_temp.x, -700, _temp.z), "UI/Widgets/PlayerInGalaxyMap");

            playerCurrentPosition = misionTargets[i].transform.localPosition;
            if(!isMap3D) AssignInitialPosition();

            playerCreated = true;

            // Turns the marker about z by minus the player's heading, so a heading of 90 degrees
            // gives -90.
            misionTargets[i].transform.rotation = Quaternion.Euler(0f, 0f, -_player.transform.rotation.eulerAngles.y);

            // gmNpcs is read as a non-generic dictionary whose values are cast to GMNpc; NPC types
            // not listed below get no marker.
            foreach (System.Collections.DictionaryEntry de in gmManager.gmNpcs) {
                var _gmNpc = (GMNpc)de.Value;
                if (_gmNpc != null) {
                    _npc = DataManager.Instance.GetNpc(_gmNpc.npcId);
                    switch (_npc.type) {
                        case NpcType.SmugglingFrom:
                        case NpcType.SmugglingTo:
                        case NpcType.FollowTarget:
                        case NpcType.SearchTarget:
                        case NpcType.RobTargetTrader:
                        case NpcType.RobTargetCargo:
                        case NpcType.RobTargetPirate:
                            _temp = _gmNpc.transform.localPosition;
                            // Mission-type NPCs use the default ship widget; i advances so the
                            // next marker takes the next slot.
                            CreateMissionTargetHelper(i, this.transform, new Vector3(_temp.x, 100f, _temp.z));

                            missionTargetCreated = true;

                            i++;
                            break;
                        case NpcType.IdleBoss:
                        case NpcType.ActiveBoss:
                            _temp = _gmNpc.transform.localPosition;
                            CreateMissionTargetHelper(i, this.transform, new Vector3(_temp.x, 100f, _temp.z), "UI/Widgets/StoryInGalaxyMap");

                            missionTargetCreated = true;

                            i++;
                            break;
                    }
                }
            }
        }

        // This block also runs when a GMManager exists but tracks none of the listed NPC types;
        // then playerCreated is true and only the story and step markers are added.
        if (!missionTargetCreated) {
            if (!playerCreated) {
                // Each saved axis is scaled by -0.7/0.49, about -1.4286, so a saved x of 49 maps
                // to -70.
                mapPlayer.localPosition = new Vector3(SavedDataManager.Instance.lastPosition.x * -0.7f / 0.49f, SavedDataManager.Instance.lastPosition.y * -0.7f / 0.49f, SavedDataManager.Instance.lastPosition.z * -0.7f / 0.49f);
                //Add player marker
                _temp = mapPlayer.localPosition;
                CreateMissionTargetHelper(i, this.transform, new Vector3(_temp.x, 100f, _temp.z), "UI/Widgets/PlayerInGalaxyMap");

                playerCurrentPosition = misionTargets[i].transform.localPosition;
                if(!isMap3D) AssignInitialPosition();
            }

            if (SavedDataManager.Instance.storyMissionStep != null) {
                var _step = SavedDataManager.Instance.storyMissionStep;
                // Only the first NPC of the story step is placed, offset from the location at its
                // locationIndexFrom with the same scaling.
                var _npcId = _step.npcs[0];
                _npc = DataManager.Instance.GetNpc(_npcId);
                i = _npc.locationIndexFrom;
                _temp = locations[i].localPosition + new Vector3(_npc.storyCoordinateX * -0.7f / 0.49f, 100f, _npc.storyCoordinateY * -0.7f / 0.49f);
                // Story and mission-step markers all use slot 0 of misionTargets.
                CreateMissionTargetHelper(0, this.transform, _temp, "UI/Widgets/StoryInGalaxyMap");
            }

            if (SavedDataManager.Instance.missionStep != null) {
                switch (SavedDataManager.Instance.missionStep.type) {
                    case StepType.Smuggling:
                        // An NPC id of 0 or less skips that end; npcs[0] is placed relative to the
                        // start location, npcs[1] relative to the end location.
                        if (SavedDataManager.Instance.missionStep.npcs[0] > 0) {
                            _npc = DataManager.Instance.GetNpc(SavedDataManager.Instance.missionStep.npcs[0]);
                            i = SavedDataManager.Instance.missionStep.start;
                            _temp = locations[i].localPosition + new Vector3(_npc.posRelativeToLocation.x * -0.7f / 0.49f, 100f, _npc.posRelativeToLocation.y * -0.7f / 0.49f);
                            CreateMissionTargetHelper(0, this.transform, _temp);
                        }
                        if (SavedDataManager.Instance.missionStep.npcs[1] > 0) {
                            _npc = DataManager.Instance.GetNpc(SavedDataManager.Instance.missionStep.npcs[1]);
                            i = SavedDataManager.Instance.missionStep.end;
                            _temp = locations[i].localPosition + new Vector3(_npc.posRelativeToLocation.x * -0.7f / 0.49f, 100f, _npc.posRelativeToLocation.y * -0.7f / 0.49f);
                            CreateMissionTargetHelper(0, this.transform, _temp);
                        }
                        break;

                    // Following and Robbing mark the start location itself at its own height;
                    // Searching offsets the start location by parameter1 and parameter2 with the
                    // same scaling.
                    case StepType.Following:
                        i = SavedDataManager.Instance.missionStep.start;
                        _temp = locations[i].localPosition;
                        CreateMissionTargetHelper(0, this.transform, _temp);
                        break;

                    case StepType.Searching:
                        i = SavedDataManager.Instance.missionStep.start;
                        _temp = locations[i].localPosition + new Vector3(SavedDataManager.Instance.missionStep.parameter1 * -0.7f / 0.49f, 100f, SavedDataManager.Instance.missionStep.parameter2 * -0.7f / 0.49f);
                        CreateMissionTargetHelper(0, this.transform, _temp);
                        break;

                    case StepType.Robbing:
                        i = SavedDataManager.Instance.missionStep.start;
                        _temp = locations[i].localPosition;
                        CreateMissionTargetHelper(0, this.transform, _temp);
                        break;
                }
            }
        }
	}
	
	/// <summary>
	/// Builds one widget per location and per sun, each parented at zero local position. A mapLinks
	/// value of -1 gives a planet widget and any other value a stargate, the same split Update uses
	/// for starport versus stargate. Location labels start empty and are filled by OnZoomIn, while
	/// sun labels get systemNames at once. mapLabelOffset, systemLabelOffset and systemNames must
	/// be at least as long as their location arrays.
	/// </summary>
	void Create2DMap() {
		//Create Location items
		mapItems2D = new GameObject[locations.Length];
		for (int i = 0; i < locations.Length; i++)
		{			
			if (DataManager.Instance.mapLinks[i] == -1) {
				mapItems2D[i] = (GameObject)Instantiate(Resources.Load("UI/Widgets/PlanetInGalaxyMap"), Vector3.zero, Quaternion.identity);
			} else {
				mapItems2D[i] = (GameObject)Instantiate(Resources.Load("UI/Widgets/StargateInGalaxyMap"), Vector3.zero, Quaternion.identity);
			}
			mapItems2D[i].transform.parent = locations[i];
			mapItems2D[i].transform.localScale = Vector3.one*0.015f;
			mapItems2D[i].transform.localPosition = Vector3.zero;
			// Rotation is set in world space after parenting, facing each widget 180 degrees about
			// y.
			mapItems2D[i].transform.rotation = Quaternion.Euler(0, 180f, 0);
			mapItems2D[i].GetComponentInChildren<UILabel>().text = string.Empty;

			var component = mapItems2D[i].GetComponentInChildren<UILabel>().transform;
			component.localPosition = component.localPosition + mapLabelOffset[i];
		}
		
		//Create System items
		mapItemSuns2D = new GameObject[sunLocations.Length];
		for (int i = 0; i < sunLocations.Length; i++) {
			mapItemSuns2D[i] = (GameObject)Instantiate(Resources.Load("UI/Widgets/SystemInGalaxyMap"), Vector3.zero, Quaternion.identity);
			mapItemSuns2D[i].transform.parent = sunLocations[i];
			mapItemSuns2D[i].transform.localScale = Vector3.one*0.015f;
			mapItemSuns2D[i].transform.localPosition = Vector3.zero;
			mapItemSuns2D[i].transform.rotation = Quaternion.Euler(0, 180f, 0);
			mapItemSuns2D[i].GetComponentInChildren<UILabel>().text = systemNames[i];

			var component = mapItemSuns2D[i].GetComponentInChildren<UILabel>().transform;
			component.localPosition = component.localPosition + systemLabelOffset[i];
		}
	}
	
	/// <summary>
	/// Streams 3D content around a position. Suns within three sun cells on each axis (a 7x7 block)
	/// are loaded and others destroyed, while the nearest of all suns sets playerCurrentSystem.
	/// Each location in that system then gets its map widget, prefab object and label, and those
	/// outside it have theirs destroyed. nearestItem becomes the closest in-system location on the
	/// x-z plane, and an unused-asset unload starts last.
	/// </summary>
	public void ReloadMapItems(Vector3 _playerPosition) {
		Debug.Log("ReloadMapItems");
		int currentSunRegionX = (int) _playerPosition.x / SunLength;
		int currentSunRegionY = (int) _playerPosition.z / SunLength;
		
		Debug.Log(string.Format("my location: ({0},{1})", _playerPosition.x, _playerPosition.z));

		//Now loop through Sun items
		float sundistance = 10000000f;
		for (int i = 0; i < sunLocations.Length; i++) {
			// Example: a position at x = 4000 is in sun cell 3, so suns in cells 0 to 6 on that
			// axis are kept.
			if (sunRegionX[i] >= currentSunRegionX-3 && sunRegionX[i] <= currentSunRegionX+3 &&
				sunRegionY[i] >= currentSunRegionY-3 && sunRegionY[i] <= currentSunRegionY+3) {
				//Create a Sun
				if (sunObjects[i] == null) {
                    UnityEngine.Object _obj;
                    if (Constant.isHighQualityDevice) {
                        // Prefab names are 1-based with two digits: index 0 loads
                        // GM_system_sun01_p, or GM_system_sun01_low_p otherwise. A missing
                        // resource leaves the slot null, and it is tried again on the next reload.
                        _obj = Resources.Load(string.Format("Galaxy Map/Sun/GM_system_sun{0:00}_p", i + 1));
                    } else {
                        _obj = Resources.Load(string.Format("Galaxy Map/Sun/GM_system_sun{0:00}_low_p", i + 1));
                    }
					if (_obj != null) {						
						sunObjects[i] = (GameObject)Instantiate(_obj, sunLocations[i].position, Quaternion.identity);
						sunObjects[i].transform.parent = this.transform;
						sunObjects[i].transform.localScale = Vector3.one;
					}
				}				
			} else {
				//Destroy the Sun
				if (sunObjects[i] != null) {
					Destroy(sunObjects[i]);
					sunObjects[i] = null;	
				}
			}
			
			// Distance is checked for every sun, loaded or not, so the current system can be one
			// whose sun prefab is absent.
			var distance = Vector3.Distance(sunLocations[i].position, _playerPosition);
			if (distance < sundistance) {
				sundistance = distance;
				playerCurrentSystem = i+1;
                Debug.Log(string.Format("changed to system {0}", playerCurrentSystem));
			}
		}
		
		int currentRegionX = (int) _playerPosition.x / RegionLength;
		int currentRegionY = (int) _playerPosition.z / RegionLength;
		
		float distance2 = 100000000f;
		for (int i = 0; i < locations.Length; i++) {
			if (playerCurrentSystem == mapItemSystem[i]) {
				//Create a map item
				if (mapItems[i] == null) {
					if (DataManager.Instance.mapLinks[i] == -1) {
						mapItems[i] = (GameObject)Instantiate(Resources.Load("UI/Widgets/PlanetInMap"), Vector3.zero, Quaternion.identity);
					} else {
						mapItems[i] = (GameObject)Instantiate(Resources.Load("UI/Widgets/StargateInMap"), Vector3.zero, Quaternion.identity);
					}
					mapItems[i].transform.parent = mapParent;
					mapItems[i].transform.localScale = Vector3.one*22f;
					mapItems[i].GetComponent<UIMapItem>().target = locations[i];
					
					// While the manager is inactive, the first UISprite found in the widget is
					// hidden.
					if (!gmManager.isActive) {
						var component = mapItems[i].GetComponentInChildren<UISprite>();
						if (component != null) {
							component.enabled = false;
						}
					}
				}
			} else {
				//Destroy the map item
				if (mapItems[i] != null) {
					Destroy(mapItems[i]);
					mapItems[i] = null;	
				}
			}
		
			//Handles the objects near the player.
			if (playerCurrentSystem == mapItemSystem[i]) {
					//Create an Object
					if (objects[i] == null) {
                        Debug.Log(string.Format("Galaxy Map/Objects/GM_Object_{0:000}_p", i + 1));
						// Index 4 loads GM_Object_005_p; the object is spawned with the location's
						// x rotation minus 270 degrees.
						UnityEngine.Object _obj = Resources.Load(string.Format("Galaxy Map/Objects/GM_Object_{0:000}_p", i + 1));
						if (_obj != null) {
							objects[i] = (GameObject)Instantiate(_obj, locations[i].position, Quaternion.Euler(locations[i].rotation.eulerAngles.x - 270f, locations[i].rotation.eulerAngles.y, locations[i].rotation.eulerAngles.z));
							objects[i].transform.parent = this.transform;
							objects[i].AddComponent("DisplayOnceOnStart");
						}
						
						// The label is created even when the prefab failed to load, and in that
						// case it gets no follow target.
						if (labels[i] == null) {
							labels[i] = (GameObject)Instantiate(Resources.Load("UI/Widgets/Panel PlanetIndicator"), Vector3.zero, Quaternion.identity);
							labels[i].transform.parent = uiParent;
							labels[i].transform.localScale = Vector3.one;
						}
	
						var followObject = labels[i].GetComponent<UIFollowObject>();
						if (objects[i] != null) {
							followObject.target = objects[i].transform;
						}
						
						var uiLabel = labels[i].GetComponentInChildren<UILabel>();
						if (uiLabel != null) {
							uiLabel.text = names[i];
						}
					}
					// Height is ignored, and only locations in the current system can become
					// nearestItem here.
					var buildingDistance = Vector2.Distance(new Vector2(_playerPosition.x, _playerPosition.z), new Vector2(locations[i].position.x, locations[i].position.z));
					if (distance2 > buildingDistance) {
						nearestItem = i;
						distance2 = buildingDistance;
					}
			} else {
				//Destroy the Object
				if (objects[i] != null) {
					Destroy(objects[i]);
					objects[i] = null;	
				}
				
				//Destroy the labels
				if (labels[i] != null) {
					Destroy(labels[i]);
					labels[i] = null;	
				}
				
				//Destroy the labels
				if (extraLabels[i] != null) {
					Destroy(extraLabels[i]);
					extraLabels[i] = null;	
				}
			}
		}

		StartCoroutine(UnloadResources());
	}

	/// <summary>
	/// The static flag in Constant keeps a second unload from starting while one runs; it is
	/// cleared only after the unload operation completes.
	/// </summary>
	protected static IEnumerator UnloadResources() {
		if (!Constant.releasingMemory) {
			Constant.releasingMemory = true;
			yield return Resources.UnloadUnusedAssets();
			Constant.releasingMemory = false;
		}
	}
	
	/// <summary>
	/// Each frame in 3D mode, finds the nearest location within two location cells (5x5) of the
	/// player and drives the landing UI. If none is in range, distance stays 100000000, so the far
	/// branch runs while nearestItem keeps its old value.
	/// </summary>
	void Update() {
		if (!isMap3D) return;
		
		//Handle nearestItem
		int currentRegionX = (int) player.position.x / RegionLength;
		int currentRegionY = (int) player.position.z / RegionLength;
		
		var distance = 100000000f;
		for (int i = 0; i < locations.Length; i++) {
			if (regionX[i] >= currentRegionX-2 && regionX[i] <= currentRegionX+2 &&
				regionY[i] >= currentRegionY-2 && regionY[i] <= currentRegionY+2) {
				  
				var buildingDistance = Vector2.Distance(new Vector2(player.position.x, player.position.z), new Vector2(locations[i].position.x, locations[i].position.z));
				if (distance > buildingDistance) {
					nearestItem = i;
					distance = buildingDistance;
				}
			}
		}
		
		
		//Handle UILanding
		if (uiLanding != null) {
			// The events fire only on a change and only with subscribers; with none,
			// closeToBuilding stays as it was.
			if (distance < 120f) {
				if (onCloseToBuilding != null && !closeToBuilding) {
					closeToBuilding = true;
					onCloseToBuilding();
				}

				// When a docking restriction does not match, the landing status is left as last
				// set.
				if (allowedPortForDocking == string.Empty || allowedPortForDocking == names[nearestItem]) {
					// -1 in mapLinks marks a starport, any other value a stargate; only the
					// stargate branch calls SetActive.
					if (DataManager.Instance.mapLinks[nearestItem] == -1) {
						uiLanding.SetStatus(UILandingStatus.Starport, names[nearestItem], forceUpdateLandingStatus);
					} else {
						uiLanding.SetStatus(UILandingStatus.Stargate, names[nearestItem], forceUpdateLandingStatus);
						if (SavedDataManager.Instance.myData.nextSubTitleId <= 78 && nearestItem == 3) {
							uiLanding.SetActive(false);
						} else {
							uiLanding.SetActive(true);
						}
					}
					// The force flag is used by one SetStatus call, then cleared.
					if (forceUpdateLandingStatus) 
						forceUpdateLandingStatus = false;
				}
			} else {
				// Out of range, the status is cleared without forcing on every frame.
				uiLanding.SetStatus(UILandingStatus.None, string.Empty, false);
				if (onFarFromBuilding != null && closeToBuilding) {
					closeToBuilding = false;
					onFarFromBuilding();
				}
			}
		}
	}

	/// <summary>
	/// Uses nearestItem, so the result reflects the last Update or ReloadMapItems.
	/// </summary>
	public int GetMinimumAccessLevel() {
		return DataManager.Instance.starMapMinimumLevel[nearestItem];
	}
	
	/// <summary>
	/// Records the nearest location in PlayerPrefs; for a name X the scene keys become Space_X and
	/// StarPort_X.
	/// </summary>
	public void SaveLocationName() {
		PlayerPrefs.SetString("StarportOutScene", string.Format("Space_{0}",names[nearestItem]));
		PlayerPrefs.SetString("StarportScene", string.Format("StarPort_{0}",names[nearestItem]));
		// Must come before CurrentLocation is overwritten, so ArrivedFrom captures the previous
		// value.
		PlayerPrefs.SetString("ArrivedFrom", PlayerPrefs.GetString("CurrentLocation"));
		PlayerPrefs.SetString("Destination", names[nearestItem]);
		PlayerPrefs.SetString("CurrentLocation", names[nearestItem]);
	}
	
	/// <summary>
	/// Affects only map widgets that exist; locations outside the current system have none.
	/// </summary>
	public void SetMapItemActive(bool _status) {
		for (int i = 0; i < locations.Length; i++) {
			if (mapItems[i] != null) {
				mapItems[i].SetActiveRecursively(_status);
			}
		}
	}

	/// <summary>
	/// Zooms the 2D map in: map scale 0.03, tighter drag bounds, swapped buttons, icons shrunk to
	/// 0.02 and location labels filled. It returns at once if already zoomed in. Create2DMap must
	/// have run, since this indexes mapItems2D and mapItemSuns2D.
	/// </summary>
	public void OnZoomIn() {
		if (! isZoomOut) return;

		isZoomOut = false;
		transform.localScale = Vector3.one * 0.03f;
		Draggable2D draggable = GetComponent<Draggable2D>();
		if (draggable != null) {
			draggable.upperRight = new Vector2(300, -730);
			draggable.bottomLeft = new Vector2(-600, 860);
		}
		
		btnZoomIn.SetActiveRecursively(false);
		btnZoomOut.SetActiveRecursively(true);

		for (int i=0; i<locations.Length; i++) {
			mapItems2D[i].transform.localScale = Vector3.one*0.02f;
			// Lobby labels append colour-tagged letters per facility present; with only a shipyard
			// and a mine plant, a name X becomes X ([FF0DEB]S[-][FF9A0D]M[-]), and with none, X
			// ().
			if (DataManager.Instance.mapTypes[i] == (int) MapType.Lobby) {
				var mapName = string.Empty;
				if (DataManager.Instance.mapShipyards[i] > 0) {
					mapName += "[FF0DEB]S[-]";
				} 
				if (DataManager.Instance.mapIAs[i] > 0) {
					mapName += "[BEFF0D]I[-]";
				}
				if (DataManager.Instance.mapMinePlants[i] > 0) {
					mapName += "[FF9A0D]M[-]";
				}
				
				mapItems2D[i].GetComponentInChildren<UILabel>().text = string.Format("{0} ({1})", names[i], mapName);
			} else {
				mapItems2D[i].GetComponentInChildren<UILabel>().text = names[i];
			}
		}
		
		for (int i=0; i<sunLocations.Length; i++) {
			mapItemSuns2D[i].transform.localScale = Vector3.one*0.02f;
		}
	}
	
	/// <summary>
	/// Reverse of OnZoomIn: map scale 0.017, icons enlarged to 0.03 and location labels cleared,
	/// while sun labels keep their text. Does nothing when already zoomed out.
	/// </summary>
	public void OnZoomOut() {
		if (isZoomOut) return;
		
		isZoomOut = true;
		transform.localScale = Vector3.one * 0.017f;
		Draggable2D draggable = GetComponent<Draggable2D>();
		if (draggable != null) {
			draggable.upperRight = new Vector2(-100, -80);
			draggable.bottomLeft = new Vector2(-100, 460);			
		}
		btnZoomIn.SetActiveRecursively(true);
		btnZoomOut.SetActiveRecursively(false);

		for (int i=0; i<locations.Length; i++) {
			mapItems2D[i].transform.localScale = Vector3.one*0.03f;
			
			mapItems2D[i].GetComponentInChildren<UILabel>().text = string.Empty;
		}
		
		for (int i=0; i<sunLocations.Length; i++) {
			mapItemSuns2D[i].transform.localScale = Vector3.one*0.03f;
		}
	}
		
	/// <summary>
	/// Returns the first location whose name matches, with y set to 0. With no match it returns
	/// Vector3.zero, the same value as a match on a location whose x and z are both zero.
	/// </summary>
	public Vector3 GetLocationByName(string _name) {
		for (int i = 0; i<names.Length; i++) {
			if (_name == names[i]) {
				return new Vector3(locations[i].position.x, 0f, locations[i].position.z);
			}
		}
		return Vector3.zero;
	}
}

/// <summary>
/// Serializable float triple with a parameterless constructor, which serializers such as
/// XmlSerializer need to create instances.
/// </summary>
[Serializable]
public class V3
{
	public float x;
	public float y;
	public float z;
	
	public V3() {}
	public V3 (float _x, float _y, float _z) {
		x = _x; y = _y; z = _z;
	}
	
	public int OID { get; set; }
}

/// <summary>
/// Serializable snapshot of an NPC's movement state. The full constructor copies every value in
/// parameter order, so the initial values of npcId, speedMultiple and angularSpeed apply only
/// through the parameterless constructor.
/// </summary>
[Serializable]
public class NpcSave
{
    public int npcId = 1;
    public int system;
    public int[] route;
    public float speed;
	public float speedMultiple = 0.1f;
	public float angularSpeed = 60f;
    public float totalDist;
    public V3 lastPosition;
    public V3 eulerAngles;
    public int currentSystem;
    public int roundId;
    public bool round1Created;
    public bool round2Created;
    public bool forLooting;
	public float accumulatedTimeOverall;
    public PirateMode mode;
    public int nextI;

    public int OID { get; set; }

    public NpcSave() {}
    public NpcSave(int _npcid, int _system, int[] _route, float _speed, float _speedMultiple, float _angularSpeed, float _totalDist, V3 _lastPosition, V3 _eulerAngles, int _currentSystem, int _roundId,
        bool _round1Created, bool _round2Created, bool _forLooting, float _accumulatedTimeOverall, PirateMode _mode, int _nextI) {
        npcId = _npcid;
	    system = _system;
	    // Stores the caller's array reference, not a copy, so later changes to that array show
	    // here.
	    route = _route;
	    speed = _speed;
		speedMultiple = _speedMultiple;
		angularSpeed = _angularSpeed;
	    totalDist = _totalDist;
	    lastPosition = _lastPosition;
	    eulerAngles = _eulerAngles;
	    currentSystem = _currentSystem;
	    roundId = _roundId;
	    round1Created = _round1Created;
	    round2Created = _round2Created;
	    forLooting = _forLooting;
		accumulatedTimeOverall = _accumulatedTimeOverall;
	    mode = _mode;
	    nextI = _nextI;
    }
}
