/*
 * Runs the space scene outside a starport. Awake and Start load the saved fleet into slot anchors,
 * add random NPC ships and preload the destination scene additively. Docking at the starport or at
 * a facility follows one pattern. A dock handler sets isDocking and stores a method name in
 * pendingCommand, then plays an entrance cutscene. AnimationFinished then sends that name, and the
 * facility panel is stored in SceneController.currentControl. Undocking reverses this through
 * "OnUndockEnd". Most dialog, map, pause and purchase handlers toggle two things together: the
 * ships' movement and colliders through SetPlayerActive, and the widget set through SetUIActive.
 * When testMessage is assigned, a tuning mode lets held buttons change a test ship's speed,
 * turning, drag and mass.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helpers such as SetWidgetActive, EnableWidget, InstantiateObject, CreateHelpArrow and
/// MessageDialog, and the static currentControl and helpArrow slots, are used here without being
/// declared, so they come from SceneController.
/// </summary>
public class StarportOutManager : SceneController {
    public float distanceToFadeOut = 100.0f;
    public float fadeOutTime = 0.5f;
    private const float distanceFromStarport = 12000.0f;
    public const int moveStraightRatio = 574000;

    // arrived time
    private float arrivedDestinationTime = 0.1f;
    /// <summary>
    /// Scene name passed with "AsyncLoad" by LoadSceneAsync; OnLeave sets it to "MapScene" just
    /// before starting that coroutine.
    /// </summary>
    public string targetScene;
    /// <summary>
    /// Overwritten in Awake from the "Destination" PlayerPrefs key (default "Freeport"), then
    /// loaded additively into this scene.
    /// </summary>
    public string sceneToLoad = "Freeport";

    public UILabel level;
    public UILabel cargoHold;
    public UILabel money;
    public UILabel credit;
    public UILabel starport;

    /// <summary>
    /// Anchor objects for fleet slots, indexed by Ship.slot - 1, so index 0 is the player and 1 and
    /// 2 are allies; Awake sizes shipMove, shipProperty and shipModel to this length.
    /// </summary>
    public GameObject[] player;

    #region UI components
    public GameObject topBar;
    public GameObject topButtonBar;
    public GameObject dockDialog;
    public GameObject meteorEffect;

    public DisplayObjectOnce displayObjectOnce;

    public AnimatedCamera cameraDockStarport;
    public AnimatedCamera cameraUndockStarport;

    public AnimatedCamera cameraDockMinePlant;
    public AnimatedCamera cameraUndockMinePlant;

    public AnimatedCamera cameraDockMarket;
    public AnimatedCamera cameraUndockMarket;

    public AnimatedCamera cameraDockIA;
    public AnimatedCamera cameraUndockIA;

    public AnimatedCamera cameraDockFactory;
    public AnimatedCamera cameraUndockFactory;

    public AnimatedCamera cameraPlayerLeave;

    public GameObject map;
    public GameObject aimCenter;
    public GuiCaution uiMessage;
    public Transform uiParent;

    public Camera spaceCamera;
    public GameObject spaceParent;
    /// <summary>
    /// Set by this class's own onDockStarport event, which OnStarport raises, and cleared by
    /// StarportSceneManagerNew.onUndockStarport; most UI handlers do nothing while it is true.
    /// </summary>
    private bool inStarport = false;
    public UICamera uiCamera;

    /// <summary>
    /// Movement components that LoadNpcShips fills with random ship models; SetPlayerActive
    /// switches their whole GameObjects on and off.
    /// </summary>
    public ShipMoveSpace[] npcShips;
    public GameObject christmasHint;
    public Transform christmasBtn;

    #endregion

    /// <summary>
    /// The next three arrays run parallel to player: movement script, stats and model for each
    /// slot, with null for an empty slot.
    /// </summary>
    private ShipMoveSpace[] shipMove;
    private ShipProperty[] shipProperty;
    private ShipModel[] shipModel;

    private bool isTargeted = false;
    private bool isLoading = false;
    private Transform target;
    private FollowCamera followCamera;
    private bool isFadingOut = false;
    public bool isArrival = true;
    private Vector3 playerPositionBeforeWarp;
    private float accumulatedFadeOutTime = 0.0f;
    private Ship ship;

    private float accumulatedTime;
    private bool isWarping = false;
    private bool missionExpired = false;

    private Transform mainCamera;

    /// <summary>
    /// Once OnUIHideExceptLeaveNJoystick sets this, Update calls that method again every frame, so
    /// its widget and building states are reapplied and cannot be undone by other handlers.
    /// </summary>
    private bool isHideAllExceptJoystickAndLeave = false;

    /// <summary>
    /// Lets OnPause tell whether it is resuming or pausing, and records when the galaxy map is
    /// open.
    /// </summary>
    private Command currentCommand;
    private bool isAutoPilot;
    private UIMissionNew uiMission;
    /// <summary>
    /// isDocking is true from a dock request until its undock; dock handlers need it false and
    /// undock handlers need it true, and both need isAnimating false, so no second cutscene can
    /// start during one.
    /// </summary>
    private bool isDocking;
    private bool isAnimating;
    /// <summary>
    /// Update builds the building labels once while this is false; each facility undock clears it
    /// so the level numbers are rebuilt.
    /// </summary>
    private bool labelCreated;
    private bool quited;
    private GameObject sceneParent;

    private Vector2 messageboxSize = new Vector2(482f, 322f);
    private Vector2 buttonMargin = new Vector2(48f, 12f);
    private string[] cameraShipType = new string[] { "Ship_Frigate_A01p", "Ship_Transport_A01p", "Ship_Destroyer_A01p", "Ship_Cruiser_A01p", "Ship_Battleship_B01p", "Ship_Battlecruiser_A01p" };

    enum Command {
        None,
        Paused,
        Map
    }

    #region Control event

    /// <summary>
    /// onDockStarport is raised by OnStarport; onUndockStarport by OnUndockStarport;
    /// onUndockFacility by each facility undock handler.
    /// </summary>
    public static event System.Action onDockStarport;
    public static event System.Action onUndockStarport;
    public static event System.Action onUndockFacility;

    #endregion

    /// <summary>
    /// Each subscription here is removed in OnDisable. onGoldenRouteFound drives two handlers, so
    /// it both hides the UI and refreshes cargo. StarportSceneManagerNew.onUndockStarport gets
    /// OnUndockStarport before OutStarport, and delegates run in the order they were added. So
    /// inStarport is still true while OnUndockStarport runs.
    /// </summary>
    void OnEnable() {
        GalaxyMapController.onGalaxyEvent += SetGalaxy;
        StoryController.onMoneyUpdatedEvent += UpdateMoneyNShowUI;
        FittingController.onFleetNInventoryDialogOn += OnFittingDialog;
        FittingController.onFleetNInventoryDialogOff += OnFittingDialogCancel;
        FittingController.onGoldenRouteOff += OnGoldenRouteCancel;
        FittingController.onGoldenRouteFound += OnGoldenRouteFound;
        FittingController.onGoldenRouteFound += UpdateCargoHold;
        FittingController.onGoldenRouteFoundFinished += OnGoldenRouteFoundCancel;
        IapController.iapDialogOn += OnIAPOn;
        IapController.iapDialogOff += OnIAPOff;
        IapController.moneyOrCreditChanged += UpdateMoney;
        FacebookController.moneyOrCreditChanged += UpdateMoney;
        StarportSceneManagerNew.onUndockStarport += OnUndockStarport;
        StarportOutManager.onDockStarport += InStarport;
        StarportSceneManagerNew.onUndockStarport += OutStarport;
        ShipMoveSpace.onCollision += OnPlayerCollided;
        UIMissionNew.onUpdateCargo += UpdateCargoHold;
    }

    /// <summary>
    /// Also destroys the cubemap camera and render texture made by GenerateCubemap. They carry
    /// HideAndDontSave flags, and nothing else in this class releases them.
    /// </summary>
    void OnDisable() {
        GalaxyMapController.onGalaxyEvent -= SetGalaxy;
        StoryController.onMoneyUpdatedEvent -= UpdateMoneyNShowUI;
        DestroyImmediate(cam);
        DestroyImmediate(rtex);
        FittingController.onFleetNInventoryDialogOn -= OnFittingDialog;
        FittingController.onFleetNInventoryDialogOff -= OnFittingDialogCancel;
        FittingController.onGoldenRouteOff -= OnGoldenRouteCancel;
        FittingController.onGoldenRouteFound -= OnGoldenRouteFound;
        FittingController.onGoldenRouteFound -= UpdateCargoHold;
        FittingController.onGoldenRouteFoundFinished -= OnGoldenRouteFoundCancel;
        IapController.iapDialogOn -= OnIAPOn;
        IapController.iapDialogOff -= OnIAPOff;
        IapController.moneyOrCreditChanged -= UpdateMoney;
        FacebookController.moneyOrCreditChanged -= UpdateMoney;
        StarportSceneManagerNew.onUndockStarport -= OnUndockStarport;
        StarportOutManager.onDockStarport -= InStarport;
        StarportSceneManagerNew.onUndockStarport -= OutStarport;
        ShipMoveSpace.onCollision -= OnPlayerCollided;
        UIMissionNew.onUpdateCargo -= UpdateCargoHold;
    }

    void InStarport() {
        inStarport = true;
    }

    void OutStarport() {
        inStarport = false;
    }

    void OnSfxSetttingUpdated(bool _status) {
        sfxEnabled = _status;
    }

    private Camera cam;
    public RenderTexture rtex;

    /// <summary>
    /// Renders the surroundings at this object's position into rtex, the cubemap that
    /// LoadShipHelper binds as "_Cube" on ship materials when Constant.useMetallicMaterial is set.
    /// faceMask follows Camera.RenderToCubemap: one bit per cube face. The camera and texture are
    /// created on the first call only and reused afterwards. The camera stays disabled so it
    /// renders only on this explicit call.
    /// </summary>
    void GenerateCubemap(int faceMask) {
        if (!cam) {
            GameObject go = new GameObject("CubemapCamera");
            go.AddComponent("Camera");
            go.hideFlags = HideFlags.HideAndDontSave;
            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;
            cam = go.camera;
            cam.farClipPlane = 100; // don't render very far into cubemap
            cam.enabled = false;
        }

        if (!rtex) {
            // Square cubemapSize texture (128 by default) with a 16-bit depth buffer; isCubemap
            // must be set before the texture is first used.
            rtex = new RenderTexture(cubemapSize, cubemapSize, 16);
            rtex.isPowerOfTwo = true;
            rtex.isCubemap = true;
            rtex.hideFlags = HideFlags.HideAndDontSave;
        }

        // Moved on every call because the object may have moved since the camera was created.
        cam.transform.position = transform.position;
        cam.RenderToCubemap(rtex, faceMask);
    }

    /// <summary>
    /// Loaded from the "SFX" PlayerPrefs key in Start, default 1 meaning on.
    /// </summary>
    private bool sfxEnabled = true;
    /// <summary>
    /// Slot (0 or 1) that the tuning buttons and ChangeModel act on; ChangeTestShip cycles it.
    /// </summary>
    private int testShip;

    /// <summary>
    /// Instantiated ship models per slot. SetPlayerActive indexes this with shipMove's length, so
    /// it must be at least as long as player.
    /// </summary>
    public GameObject[] shipObjects = new GameObject[3];

    private int cubemapSize = 128;

    #region Shipyard

    /// <summary>
    /// Steps the tuning model id up by one; no upper bound is applied here before DataManager is
    /// asked for that id.
    /// </summary>
    void ChangeModelAdd() {
        i++;
        ChangeModel();

    }

    /// <summary>
    /// Steps the id down and clamps at 0, so the first model is the lowest reachable.
    /// </summary>
    void ChangeModelMinus() {
        i--;
        if (i < 0) {
            i = 0;
        }
        ChangeModel();
    }

    /// <summary>
    /// Puts the ally 500 units ahead of the player's anchor and turns it to face back toward the
    /// player.
    /// </summary>
    void RepositionAlly() {
        player[1].transform.position = player[0].transform.position + player[0].transform.forward * 500;
        player[1].transform.forward = -player[0].transform.forward;
    }

    /// <summary>
    /// Swaps the model in slot testShip for ship id i. The old model is destroyed and the prefab
    /// "Ships/" + prefabName is instantiated under the slot's anchor. It gets the shared physics
    /// material, and speed, turning speed and mass are copied onto the slot's ShipMoveSpace. The
    /// "Ship{n}" tag is what LoadShipHelper and SetShipParentToNull later search for.
    /// OnToggoleChristmas reuses this to reskin the player.
    /// </summary>
    void ChangeModel() {

        ShipModel sm = DataManager.Instance.GetShipModel(i);
        shipModel[testShip] = sm;
        if (shipObjects[testShip] != null) {
            Destroy(shipObjects[testShip]);
        }

        // if this is the ally ship, set the new ship's transform after change model
        if (testShip == 1) {
            player[testShip].transform.position = player[0].transform.position + player[0].transform.forward * 500;
            player[testShip].transform.forward = -player[0].transform.forward;
        }

        shipObjects[testShip] = Instantiate(Resources.Load("Ships/" + sm.prefabName), player[testShip].transform.position, player[testShip].transform.rotation) as GameObject;
        shipObjects[testShip].transform.parent = player[testShip].transform;
        shipObjects[testShip].GetComponentInChildren<Collider>().sharedMaterial = (PhysicMaterial)Resources.Load("Physics/Ship Physics Material");

        // For the player, EngineFireControl rescans one fixed step later. Destroy only takes
        // effect at the end of the frame, so scanning at once could still find the old model's
        // engine fires.
        if (testShip == 0) {
            followCamera.SetCameraDistance(shipModel[testShip].distanceFromCamera);
            StartCoroutine(FindEngineFireForTestingShip());
        }

        ShipProperty osp = DataManager.Instance.GetShipProperty(i);
        // Storing the property makes UpdateModelSpeed stop returning early.
        _sp = osp;
        shipMove[testShip].shipObject = shipObjects[testShip].transform;
        shipMove[testShip].speed = osp.battleSpeed;
        shipMove[testShip].turningSpeed = osp.turningSpeed;
        shipMove[testShip].GetComponent<Rigidbody>().mass = sm.battleMass;

        shipObjects[testShip].tag = string.Format("Ship{0}", testShip);
        // Runs for ally slots too, so tuning slot 1 moves the follow camera to the ally model's
        // distance.
        followCamera.SetCameraDistance(sm.distanceFromCamera);

        // Every engine fire on the new model is marked as a player fire with its trail on,
        // whichever slot it is in.
        EngineFire[] ef = shipObjects[testShip].GetComponentsInChildren<EngineFire>();
        for (int j = 0; j < ef.Length; j++) {
            ef[j].isPlayer = true;
            ef[j].SetTrailActive(true);
        }

    }
    #endregion

    #region toggle Christmas
    /// <summary>
    /// Picks the on or off sprite from Constant.inChristmas; only the value 1 counts as on.
    /// </summary>
    void UpdateXmasButton() {
        UISlicedSprite v = christmasBtn.GetComponentInChildren<UISlicedSprite>();

        if (Constant.inChristmas == 1) {
            if (v != null) {
                v.spriteName = "u14_xmas_on";
            }
        } else {
            if (v != null) {
                v.spriteName = "u14_xmas_off";
            }
        }
    }

    public static event System.Action onChristmasSetting;

    /// <summary>
    /// The first press in this install sets a PlayerPrefs flag and removes the hint object; the
    /// flag keeps that from happening again. Inside the starport the toggle stops there. Otherwise
    /// the flag flips between 0 and 1 and is saved under "InChristmas". The fleet's slot-1 ship is
    /// recalculated and its model swapped through ChangeModel. Only the first slot-1 ship found is
    /// used. Resources are then unloaded and onChristmasSetting fires.
    /// </summary>
    void OnToggoleChristmas() {

        if (PlayerPrefs.GetInt("TriedChristmas2012", 0) == 0) {
            PlayerPrefs.SetInt("TriedChristmas2012", 1);
            if (christmasHint != null) {
                Destroy(christmasHint);
                christmasHint = null;
            }
        }

        // don't update christmas if in starport
        if (inStarport) {
            return;
        }

        // Any value other than 0, not just 1, is turned into 0.
        if (Constant.inChristmas == 0) {
            Constant.inChristmas = 1;
        } else {
            Constant.inChristmas = 0;
        }

        PlayerPrefs.SetInt("InChristmas", Constant.inChristmas);

        if (Constant.inChristmas == 1) {
            foreach (DictionaryEntry de in SavedDataManager.Instance.ships) {
                Ship s = (Ship)de.Value;
                if (s.slot == 1) {
                    s.Recalculate(true);
                    ShipProperty sp = DataManager.Instance.GetShipProperty(s.id);

                    // Festive look: the model id comes from Constant.shipIdXmas indexed by the
                    // ship's type, not from the ship's own id.
                    i = Constant.shipIdXmas[sp.type];
                    ChangeModel();
                    break;
                }
            }
        } else {
            foreach (DictionaryEntry de in SavedDataManager.Instance.ships) {
                Ship s = (Ship)de.Value;
                if (s.slot == 1) {
                    s.Recalculate(true);

                    // Normal look: the saved ship's own id.
                    i = s.id;
                    ChangeModel();
                    break;
                }
            }
        }

        UpdateXmasButton();
        StartCoroutine(SceneController.UnloadResources());
        if (onChristmasSetting != null) {
            onChristmasSetting();
        }
    }

    #endregion

    IEnumerator FindEngineFireForTestingShip() {
        yield return new WaitForFixedUpdate();
        player[0].GetComponent<EngineFireControl>().FindEngineFires();
    }

    /// <summary>
    /// Pauses or resumes the ally's movement script; nothing happens when slot 1 has no mover.
    /// </summary>
    void ToggleShipMove() {
        if (shipMove[1] != null) {
            shipMove[1].isActive = !shipMove[1].isActive;
        }
    }

    /// <summary>
    /// Cycles testShip between 0 and 1, e.g. 1 becomes 2 % 2 = 0. If the newly chosen slot has no
    /// model yet, the current id is loaded into it. An id still at its initial -1 is raised to 0
    /// first.
    /// </summary>
    void ChangeTestShip() {

        testShip++;
        testShip = testShip % 2;

        if (shipModel[testShip] == null) {
            if (i < 0) {
                i = 0;
            }
            ChangeModel();
        }

        UpdateTestMessage(testShip);
    }

    /// <summary>
    /// Model id used by ChangeModel; starts at -1, meaning none has been chosen.
    /// </summary>
    private int i = -1;
    /// <summary>
    /// Acceleration factor for held tuning buttons: it grows while a button is held and drops back
    /// to 1 as soon as none is.
    /// </summary>
    private float _multplier = 1.0f;
    private ShipProperty _sp;

    public UILabel testMessage;
    public UIButtonMessageProp btnAddSpeed;
    public UIButtonMessageProp btnMinusSpeed;
    public UIButtonMessageProp btnAddTurn;
    public UIButtonMessageProp btnMinusTurn;
    public UIButtonMessageProp btnAddDrag;
    public UIButtonMessageProp btnMinusDrag;
    public UIButtonMessageProp btnAddMass;
    public UIButtonMessageProp btnMinusMass;

    /// <summary>
    /// Each frame only the first pressed button in the chain applies. The multiplier grows by
    /// deltaTime * 10, then the value is scaled by 1 ± deltaTime * multiplier / 100. At 60 fps (dt
    /// ≈ 0.0167) the first frame scales by about 1.0002; after three seconds held the multiplier is
    /// about 31 and each frame scales by about 1.005. Mathf.Max keeps values at 0 or above. A value
    /// that reaches 0 stays 0, since later scaling multiplies zero.
    /// </summary>
    void UpdateModelSpeed() {

        if (_sp == null) {
            return;
        }

        if (btnAddSpeed.isPressed) {

            _multplier += Time.deltaTime * 10;
            shipMove[testShip].speed = Mathf.Max(shipMove[testShip].speed * (1 + Time.deltaTime * _multplier / 100), 0);
            UpdateTestMessage(testShip);

        } else if (btnMinusSpeed.isPressed) {

            _multplier += Time.deltaTime * 10;
            shipMove[testShip].speed = Mathf.Max(shipMove[testShip].speed * (1 - Time.deltaTime * _multplier / 100), 0);
            UpdateTestMessage(testShip);

        } else if (btnAddTurn.isPressed) {

            _multplier += Time.deltaTime * 10;
            shipMove[testShip].turningSpeed = Mathf.Max(shipMove[testShip].turningSpeed * (1 + Time.deltaTime * _multplier / 100), 0);

            UpdateTestMessage(testShip);


        } else if (btnMinusTurn.isPressed) {

            _multplier += Time.deltaTime * 10;
            shipMove[testShip].turningSpeed = Mathf.Max(shipMove[testShip].turningSpeed * (1 - Time.deltaTime * _multplier / 100), 0);

            UpdateTestMessage(testShip);


        } else if (btnAddDrag.isPressed) {

            _multplier += Time.deltaTime * 10;
            // The Rigidbody on the slot's mover object is where drag and mass live for physics.
            Rigidbody r = (Rigidbody)shipMove[testShip].GetComponent("Rigidbody");
            r.drag = Mathf.Max(r.drag * (1 + Time.deltaTime * _multplier / 100), 0);
            UpdateTestMessage(testShip);


        } else if (btnMinusDrag.isPressed) {

            _multplier += Time.deltaTime * 10;
            Rigidbody r = (Rigidbody)shipMove[testShip].GetComponent("Rigidbody");
            r.drag = Mathf.Max(r.drag * (1 - Time.deltaTime * _multplier / 100), 0);
            UpdateTestMessage(testShip);


        } else if (btnAddMass.isPressed) {

            _multplier += Time.deltaTime * 10;
            Rigidbody r = (Rigidbody)shipMove[testShip].GetComponent("Rigidbody");
            r.mass = Mathf.Max(r.mass * (1 + Time.deltaTime * _multplier / 100), 0);
            UpdateTestMessage(testShip);


        } else if (btnMinusMass.isPressed) {

            _multplier += Time.deltaTime * 10;
            Rigidbody r = (Rigidbody)shipMove[testShip].GetComponent("Rigidbody");
            r.mass = Mathf.Max(r.mass * (1 - Time.deltaTime * _multplier / 100), 0);
            UpdateTestMessage(testShip);


        } else {
            _multplier = 1.0f;
        }

    }

    /// <summary>
    /// The parameter i hides the field i here. The {5} slot prints the testShip field first, then
    /// the model name, speed, turning speed, drag and mass of slot i.
    /// </summary>
    void UpdateTestMessage(int i) {
        testMessage.text = string.Format("{5}, {0}: b.Speed:{1:0.00}, Torque:{2:0.00} drag:{3:0.00} mass:{4:0.000}", shipModel[i].prefabName, shipMove[i].speed, shipMove[i].turningSpeed, shipMove[i].rigidbody.drag, shipMove[i].rigidbody.mass, testShip);
    }

    #region ship loading

    /// <summary>
    /// Builds an NPC model for a ship id at the world origin with the shared physics material; the
    /// caller parents and positions it.
    /// </summary>
    private GameObject LoadNpcShipHelper(int shipId) {
        GameObject shipObject;
        ShipModel shipModel = DataManager.Instance.GetShipModel(shipId);
        ShipProperty sp = DataManager.Instance.GetShipProperty(shipId);


        Debug.Log(shipModel.prefabName);


        shipObject = Instantiate(Resources.Load("Ships/" + shipModel.prefabName), Vector3.zero, Quaternion.identity) as GameObject;
        shipObject.GetComponentInChildren<Collider>().sharedMaterial = (PhysicMaterial)Resources.Load("Physics/Ship Physics Material");

        return shipObject;
    }

    /// <summary>
    /// Reuses an existing object tagged "Ship{slot-1}" if one exists, resetting it to the anchor's
    /// position and rotation at unit scale. Otherwise it instantiates shipModel[slot - 1], so the
    /// caller must fill that entry first. In both paths the cubemap is bound when metallic
    /// materials are on. SetActiveRecursively then switches the whole model hierarchy on, in case a
    /// reused one was left inactive.
    /// </summary>
    private GameObject LoadShipHelper(Ship _ship, bool isPlayer) {

        GameObject shipObject = GameObject.FindWithTag(string.Format("Ship{0}", _ship.slot - 1));

        if (shipObject != null) {
            shipObject.transform.position = player[_ship.slot - 1].transform.position;
            shipObject.transform.rotation = player[_ship.slot - 1].transform.rotation;
            shipObject.transform.localScale = new Vector3(1, 1, 1);

            if (Constant.useMetallicMaterial) {
                Collider c = shipObject.GetComponentInChildren<Collider>();

                // The material belongs to the renderer on the same object as the first child
                // collider; ships without one keep their material unchanged.
                if (c != null && c.gameObject.renderer != null) {
                    Debug.Log(c.renderer.material.name);
                    c.renderer.material.SetTexture("_Cube", rtex);
                }
            }
        } else {

            Debug.Log(shipModel[_ship.slot - 1].prefabName);
            shipObject = Instantiate(Resources.Load("Ships/" + shipModel[_ship.slot - 1].prefabName), player[_ship.slot - 1].transform.position, player[_ship.slot - 1].transform.rotation) as GameObject;
            shipObject.tag = string.Format("Ship{0}", _ship.slot - 1);

            if (Constant.useMetallicMaterial) {
                Collider c = shipObject.GetComponentInChildren<Collider>();

                if (c != null && c.gameObject.renderer != null) {
                    Debug.Log(c.renderer.material.name);

                    c.renderer.material.SetTexture("_Cube", rtex);
                }
            }

        }

        shipObject.GetComponentInChildren<Collider>().sharedMaterial = (PhysicMaterial)Resources.Load("Physics/Ship Physics Material");
        shipObject.SetActiveRecursively(true);

        return shipObject;

    }
    #endregion

    /// <summary>
    /// Order matters here. The follow camera and per-slot arrays must exist before Start calls
    /// LoadOrAssignShips. The destination scene is loaded additively and the button bar preference
    /// restored. The broadcast then reaches this object's own SpaceDataLoaded, which starts the
    /// loading fade-in. loadScene is not set yet at this point, so SpaceDataLoaded finds it itself.
    /// </summary>
    void Awake() {
        Debug.Log(SavedDataManager.Instance.myData.name);

        // Needs an object tagged "FreeCamera" carrying a FollowCamera, or the cast below fails.
        followCamera = (FollowCamera)GameObject.FindWithTag("FreeCamera").GetComponent("FollowCamera");
        shipMove = new ShipMoveSpace[player.Length];

        for (int i = 0; i < player.Length; i++) {
            shipMove[i] = (ShipMoveSpace)player[i].GetComponent("ShipMoveSpace");
        }

        shipProperty = new ShipProperty[player.Length];
        shipModel = new ShipModel[player.Length];

        // if it's release version, update the UI
        if (testMessage == null) {
            UpdateSavedDataToScreen(false);
        }

        #region Load targeted scene
        sceneToLoad = PlayerPrefs.GetString("Destination", "Freeport");
        Debug.Log(sceneToLoad);

        // preload spaceport
        Application.LoadLevelAdditive(sceneToLoad);
        // A stored 0 hides the optional top buttons; a missing key counts as shown.
        buttonBarDisplaying = PlayerPrefs.GetInt("ButtonBarDisplaying", 1) > 0 ? true : false;
        ButtonBarDisplayHelper();

        #endregion

        BroadcastMessage("SpaceDataLoaded");
    }

    /// <summary>
    /// Maps a building tag to its floating label object; created in Start and reused, so each
    /// building gets one label.
    /// </summary>
    public Hashtable buildingLabels;

    /// <summary>
    /// Does nothing when no object has the tag. On the first call for a tag a label prefab is
    /// instantiated; later calls reuse it and only retarget and rewrite its text. A Hashtable
    /// returns null for a missing key, which is what the first-call check relies on.
    /// </summary>
    void UpdateLabelForBuild(string _buildingTag, string name) {

        GameObject go = GameObject.FindWithTag(_buildingTag);

        if (go != null) {

            GameObject buildingLabel;

            if (buildingLabels[_buildingTag] == null) {
                buildingLabel = Instantiate(Resources.Load("UI/Widgets/BuildingLabel"), Vector3.zero, Quaternion.identity) as GameObject;
            } else {
                buildingLabel = (GameObject)buildingLabels[_buildingTag];
            }

            UIFollowObject uio = buildingLabel.GetComponent<UIFollowObject>();
            uio.target = go.transform;
            UILabel ul = buildingLabel.GetComponentInChildren<UILabel>();
            ul.text = name;

            buildingLabels[_buildingTag] = buildingLabel;
        }
    }

    /// <summary>
    /// Picks random NPC models and puts them 1000 units ahead of the player's model, facing back
    /// toward it. The first offset is a random point 300 units out; the second adds a further 600
    /// in another random direction, so two NPCs land apart. One device generation gets a single
    /// NPC, others get one per npcShips entry. Nothing loads until the player's model exists.
    /// </summary>
    void LoadNpcShips() {
        GameObject go = GameObject.FindWithTag("Entrance4");

        Vector3[] offset = new Vector3[2]; // available slot
        offset[0] = UnityEngine.Random.onUnitSphere * 300;
        offset[1] = offset[0] + UnityEngine.Random.onUnitSphere * 600;
        int availableNpc = iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen ? 1 : npcShips.Length; // number of available slot

        if (shipObjects[0] == null) {
            return;
        }

        for (int i = 0; i < availableNpc; i++) {

            // Integer Random.Range excludes the upper bound, so ids 0 to 45 can be picked.
            int selectedNpc = UnityEngine.Random.Range(0, 46);
            GameObject shipObject = LoadNpcShipHelper(selectedNpc);
            shipObject.transform.parent = npcShips[i].transform;
            shipObject.transform.localPosition = Vector3.zero;
            shipObject.transform.localRotation = Quaternion.identity;

            // Without an "Entrance4" object the models are parented but the movers are neither
            // placed, enabled nor given speed and mass.
            if (go != null) {
                npcShips[i].transform.position = shipObjects[0].transform.position + shipObjects[0].transform.forward * 1000 + offset[i];
                npcShips[i].transform.forward = -shipObjects[0].transform.forward;
                npcShips[i].enabled = true;


                ShipProperty shipProperty = DataManager.Instance.GetShipProperty(selectedNpc);
                ShipModel shipModel = DataManager.Instance.GetShipModel(selectedNpc);
                npcShips[i].speed = shipProperty.battleSpeed;
                npcShips[i].turningSpeed = shipProperty.turningSpeed;
                npcShips[i].GetComponent<Rigidbody>().mass = shipModel.battleMass;


            }
        }
    }

    /// <summary>
    /// Draws new random offsets on each call, so NPCs reappear in a fresh spread ahead of the
    /// player after each undock.
    /// </summary>
    void RepositionNpcShips() {

        Vector3[] offset = new Vector3[2]; // available slot
        offset[0] = UnityEngine.Random.onUnitSphere * 300;
        offset[1] = offset[0] + UnityEngine.Random.onUnitSphere * 600;

        for (int i = 0; i < npcShips.Length; i++) {
            npcShips[i].transform.position = shipObjects[0].transform.position + shipObjects[0].transform.forward * 1000 + offset[i];
            npcShips[i].transform.forward = -shipObjects[0].transform.forward;
        }
    }

    /// <summary>
    /// Builds the fleet from saved ships. Slot 1 is the player, 2 and 3 are allies, and any other
    /// slot is ignored. The player's model depends on the Christmas flag. Its speeds come from the
    /// saved Ship while mass comes from the model. It is turned toward "Entrance4". A second pass
    /// places allies beside the player and, outside tuning mode, makes them follow it. Start calls
    /// this and OnUndockStarport calls it again; LoadShipHelper then reuses the tagged models.
    /// </summary>
    void LoadOrAssignShips() {
        // load the ship for the player
        foreach (DictionaryEntry de in SavedDataManager.Instance.ships) {
            Ship s = (Ship)de.Value;

            switch (s.slot) {
                case 1:
                    shipProperty[0] = (ShipProperty)DataManager.Instance.GetShipProperty(s.id);
                    if (Constant.inChristmas == 0) {
                        shipModel[0] = (ShipModel)DataManager.Instance.GetShipModel(s.id);
                    } else {
                        shipModel[0] = (ShipModel)DataManager.Instance.GetShipModel(Constant.shipIdXmas[shipProperty[0].type]);
                    }

                    shipObjects[0] = LoadShipHelper(s, true);
                    EngineFire[] ef = shipObjects[0].GetComponentsInChildren<EngineFire>();
                    for (int i = 0; i < ef.Length; i++) {
                        ef[i].isPlayer = true;
                        ef[i].SetTrailActive(true);
                        ef[i].gameObject.SetActiveRecursively(true);
                    }
                    shipObjects[0].transform.parent = player[0].transform;

                    shipMove[0].speed = s.battleSpeed;
                    shipMove[0].turningSpeed = s.turningSpeed;
                    shipMove[0].shipObject = shipObjects[0].transform;
                    shipMove[0].GetComponent<Rigidbody>().mass = shipModel[0].battleMass;

                    followCamera.SetCameraDistance(shipModel[s.slot - 1].distanceFromCamera);

                    GameObject go = GameObject.FindWithTag("Entrance4");

                    if (go != null) {
                        player[0].transform.forward = (go.transform.position - player[0].transform.position).normalized;
                    }
                    break;
                case 2:
                    shipModel[1] = (ShipModel)DataManager.Instance.GetShipModel(s.id);
                    shipProperty[1] = (ShipProperty)DataManager.Instance.GetShipProperty(s.id);

                    shipObjects[1] = LoadShipHelper(s, false);
                    shipObjects[1].transform.parent = player[1].transform;

                    shipMove[1].speed = s.battleSpeed;
                    shipMove[1].turningSpeed = s.turningSpeed;
                    shipMove[1].shipObject = shipObjects[1].transform;
                    if (displayObjectOnce != null) {
                        displayObjectOnce.DisplayObjectAWhile(player[1].transform, 1000.0f);
                    }
                    break;
                case 3:
                    shipModel[2] = (ShipModel)DataManager.Instance.GetShipModel(s.id);
                    shipProperty[2] = (ShipProperty)DataManager.Instance.GetShipProperty(s.id);

                    shipObjects[2] = LoadShipHelper(s, false);
                    shipObjects[2].transform.parent = player[2].transform;

                    shipMove[2].speed = s.battleSpeed;
                    shipMove[2].turningSpeed = s.turningSpeed;
                    shipMove[2].shipObject = shipObjects[2].transform;
                    if (displayObjectOnce != null) {
                        displayObjectOnce.DisplayObjectAWhile(player[2].transform, 1000.0f);
                    }
                    break;
            }
        }

        // Update ship move for ally ships
        for (int i = 0; i < player.Length; i++) {
            if (shipMove[i] != null
            && player[i] != null
            && player[0] != null
            && shipModel[0] != null
            && shipModel[i] != null) {
                shipMove[i].shipModel = shipModel[i];

                if (i == 1 && shipModel[i] != null) {
                    // Slot 2 goes to the player's right and slot 3 to the left, at 0.7 times the
                    // sum of both camera distances; e.g. distances 40 and 30 give 0.7 × 70 = 49
                    // units.
                    player[i].transform.position = player[0].transform.position + player[0].transform.right * (shipModel[0].distanceFromCamera + shipModel[i].distanceFromCamera) * 0.7f;
                } else if (i == 2 && shipModel[i] != null) {
                    player[i].transform.position = player[0].transform.position - player[0].transform.right * (shipModel[0].distanceFromCamera + shipModel[i].distanceFromCamera) * 0.7f;
                }

                // Test mode has btnAddSpeed assigned, so allies there are left free instead of
                // following the leader.
                if (i != 0 && btnAddSpeed == null)
                    shipMove[i].SetLeader(player[0].transform);
            }
        }
    }

    /// <summary>
    /// LoadOrAssignShips must run before LoadNpcShips because NPC placement reads shipObjects[0].
    /// When the "ToStarport" PlayerPrefs flag is 1, UI and ships are hidden and the scene goes
    /// straight into the starport. The flag is then reset to 0 so this happens once per arrival.
    /// </summary>
    void Start() {
        storyController = GetComponent("StoryController") as StoryController;
        buildingLabels = new Hashtable();
        LoadOrAssignShips();

        // get the remaining data from gameController
        GameObject gameObjectAll = GameObject.FindWithTag("GameController") as GameObject;
        // Requires a "GameController" object with a LoadScene component; sounds, fades and docking
        // all use loadScene.
        loadScene = gameObjectAll.GetComponent("LoadScene") as LoadScene;

        mainCamera = GameObject.FindWithTag("MainCamera").transform;

        #region Set UI Enabled
        mainCamera.camera.enabled = true;
        SetUIActive(true);
        BroadcastMessage("OnEvent", "OnStart", SendMessageOptions.DontRequireReceiver);
        #endregion

        if (testMessage == null) {
            UpdateCargoHold();
        }

        sfxEnabled = PlayerPrefs.GetInt("SFX", 1) > 0 ? true : false;
        OnSfxSetttingUpdated(sfxEnabled);
        // load npc
        LoadNpcShips();

        // the next scene is concrete
        if (PlayerPrefs.GetInt("ToStarport") == 1) {
            SetUIActive(false);
            SetPlayerActive(false);
            OnStarport();
        }

        // reset it to 0
        PlayerPrefs.SetInt("ToStarport", 0);

        // Money and credit are set with no duration argument here; UpdateMoney later passes 2
        // seconds.
        starport.text = StarPortDataManager.Instance.starPortName;
        money.GetComponent<UIAnimatedText>().SetValue(SavedDataManager.Instance.myData.money, "${0:N0}");
        credit.GetComponent<UIAnimatedText>().SetValue(SavedDataManager.Instance.myData.credit, "{0:N0}");

        UpdateCargoHold();
    }

    public GameObject btnHideSprite;
    public GameObject btnMainMenu;

    /// <summary>
    /// If the entrance object exists, the UI is hidden and the cutscene prefab
    /// "Camera/&lt;name&gt;" is spawned with the entrance tag, e.g.
    /// "Cutscene_&lt;prefab&gt;_Enter". isAnimating is then set until AnimationFinished arrives.
    /// Without the entrance the pending command runs at once, so docking still completes without a
    /// cutscene.
    /// </summary>
    void PlayCamera(string _objectTag, string _sceneName) {
        GameObject go = GameObject.FindWithTag(_objectTag);

        if (go != null) {
            Debug.Log(_sceneName);
            SetUIActive(false);
            GameObject cc = Instantiate(Resources.Load(string.Format("Camera/{0}", _sceneName)), Vector3.zero, Quaternion.identity) as GameObject;
            cc.GetComponent<CutSceneAssign>().parentTag = _objectTag;
            isAnimating = true;
        } else if (pendingCommand != string.Empty) {
            SendMessage(pendingCommand);
            pendingCommand = string.Empty;
        }
    }

    /// <summary>
    /// Clears isAnimating and shows the UI, then sends the stored method name to this object and
    /// empties it so it runs once. For example OnDockMarket stores "OnMarket", so the market panel
    /// opens when its cutscene ends and may hide parts of the UI again.
    /// </summary>
    void AnimationFinished() {
        isAnimating = false;
        SetUIActive(true);

        if (pendingCommand != string.Empty) {
            SendMessage(pendingCommand);
            pendingCommand = string.Empty;
        }
    }

    /// <summary>
    /// Switches one fixed list of anchors, panels and buttons together. Showing reapplies the
    /// button-bar preference, since some of those buttons sit inside the TopBar just switched on.
    /// Multi-touch is allowed only while the UI is shown.
    /// </summary>
    void SetUIActive(bool _topBarStatus) {

        if (aimCenter != null) {
            aimCenter.SetActiveRecursively(_topBarStatus);
        }

        // -->Show buttons
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom IA", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom Market", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Fleet", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Market(Clone)", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel IA(Clone)", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", _topBarStatus);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", _topBarStatus);
        // <-- Show buttons

        if (_topBarStatus) {
            ButtonBarDisplayHelper();
        }

        uiCamera.allowMultiTouch = _topBarStatus;
    }

    /// <summary>
    /// Key is the starport name followed by the type, e.g. "Freeport2". A missing record is created
    /// with zero investment and written into saved data. Thresholds add up cumulatively. With
    /// levelInvestment {100, 200, 300} and 350 invested, the sums are 100 (level 1), 300 (level 2)
    /// and 600 (not reached), so the result is 2. Below the first threshold, or with no level
    /// table, the result is 1.
    /// </summary>
    int GetFacilityLevel(int investmentType) {

        int facilityLevel = 1;
        FacilityInvestment facilityInvestment = (FacilityInvestment)SavedDataManager.Instance.facilityInvestment[string.Format("{0}{1}", StarPortDataManager.Instance.starPortName, investmentType)];

        if (facilityInvestment == null) {
            facilityInvestment = new FacilityInvestment(StarPortDataManager.Instance.starPortName, investmentType, 0, 0);
            SavedDataManager.Instance.facilityInvestment[string.Format("{0}{1}", StarPortDataManager.Instance.starPortName, investmentType)] = facilityInvestment;
        }

        FacilityLevel facilityReq = (FacilityLevel)StarPortDataManager.Instance.facilityLevels[investmentType];

        int sum = 0;

        // total investment required for each level
        if (facilityReq != null) {
            for (int i = 0; i < facilityReq.levelInvestment.Length; i++) {
                sum += facilityReq.levelInvestment[i];

                if (facilityInvestment.currentInvestment >= sum) {
                    facilityLevel = i + 1;
                }
            }
        }

        return facilityLevel;
    }

    /// <summary>
    /// Labels are built only when outside the starport, so the building objects of the loaded scene
    /// are present. Tags Building0 to Building3 get the IA, Factory, Mine Plant and Market texts
    /// with their current levels.
    /// </summary>
    void Update() {
        if (!labelCreated && !inStarport) {

            labelCreated = true;

            UpdateLabelForBuild("Starport", StarPortDataManager.Instance.starPortName);
            UpdateLabelForBuild("Building0", string.Format(Language.Get("IA with Level"), GetFacilityLevel(0)));
            UpdateLabelForBuild("Building1", string.Format(Language.Get("Factory with Level"), GetFacilityLevel(1)));
            UpdateLabelForBuild("Building2", string.Format(Language.Get("Mine Plant with Level"), GetFacilityLevel(2)));
            UpdateLabelForBuild("Building3", string.Format(Language.Get("Market  with Level"), GetFacilityLevel(3)));
        }

        if (isHideAllExceptJoystickAndLeave) {
            OnUIHideExceptLeaveNJoystick();
        }

        if (testMessage != null) {
            UpdateModelSpeed();
        }
    }
    /// <summary>
    /// Starts the fade and waits 0.8 seconds before asking for the async load. WaitForSeconds uses
    /// scaled time, so the wait does not end while Time.timeScale is 0.
    /// </summary>
    IEnumerator LoadSceneAsync() {
        BroadcastMessage("FadeOutOnQuit", false);

        yield return new WaitForSeconds(0.8f);

        // load scene async
        BroadcastMessage("AsyncLoad", targetScene);
    }

    /// <summary>
    /// Switches the collider of the building's CommandOnCollision component so flying into it can
    /// or cannot trigger its command; a missing building or component is only logged.
    /// </summary>
    void SetTargetStatusHelper(string buildingName, bool _status) {
        GameObject go = (GameObject)GameObject.FindGameObjectWithTag(buildingName);

        if (go != null) {
            CommandOnCollision cc = go.GetComponentInChildren<CommandOnCollision>();
            if (cc != null) {
                cc.collider.enabled = _status;
            } else {
                Debug.Log("scritp not found");
            }
        } else {
            Debug.Log(buildingName);
        }
    }

    /// <summary>
    /// Same four building tags as the labels in Update.
    /// </summary>
    void SetAllBuildingStatus(bool _status) {
        SetTargetStatusHelper("Building0", _status);
        SetTargetStatusHelper("Building1", _status);
        SetTargetStatusHelper("Building2", _status);
        SetTargetStatusHelper("Building3", _status);
    }

    /// <summary>
    /// Marks the "CurrentLocation" spot as visited, then records each of its links once both ends
    /// are visited. Arriving at B records link A–B only if A was visited before; a later visit to A
    /// records it otherwise. Relies on Hashtable returning null for spots never visited.
    /// </summary>
    void UpdateMyStarMap() {

        string curId = PlayerPrefs.GetString("CurrentLocation");

        SavedDataManager.Instance.starMapNames[curId] = 1;
        StarMapItem sm = (StarMapItem)DataManager.Instance.starMapSpots[curId];

        foreach (DictionaryEntry de in sm.mapLinks) {
            StarMapItem or = (StarMapItem)de.Value;

            if (SavedDataManager.Instance.starMapNames[or.from] != null &&
                SavedDataManager.Instance.starMapNames[or.to] != null) {
                SavedDataManager.Instance.starMapLinks[or.id] = or;
            }

        }
    }

    /// <summary>
    /// Puts player and camera back under their saved parents at local zero and returns the camera
    /// to free mode. CancelAutoPilot below does the same but restores the saved relative positions
    /// instead of zero.
    /// </summary>
    void RestorePlayerPosition() {
        player[0].transform.parent = this.playerParentOri;
        player[0].transform.localPosition = Vector3.zero;
        player[0].transform.localRotation = Quaternion.identity;

        followCamera.transform.parent = this.cameraParentOri;
        followCamera.transform.localPosition = Vector3.zero;
        followCamera.transform.localRotation = Quaternion.identity;

        followCamera.SetTarget(null);
        followCamera.SetMode(WarpCameraMode.Free);

        isTargeted = false;
        isAutoPilot = false;
    }

    /// <summary>
    /// Original parents and local positions that RestorePlayerPosition and CancelAutoPilot return
    /// the player and camera to.
    /// </summary>
    Transform cameraParentOri;
    Transform playerParentOri;
    Vector3 cameraPosRelativeParentOri;
    Vector3 playerPosRelativeParentOri;

    void CancelAutoPilot() {
        player[0].transform.parent = this.playerParentOri;
        player[0].transform.localPosition = this.playerPosRelativeParentOri;
        player[0].transform.localRotation = Quaternion.identity;

        followCamera.transform.parent = this.cameraParentOri;
        followCamera.transform.localPosition = this.cameraPosRelativeParentOri;
        followCamera.transform.localRotation = Quaternion.identity;

        followCamera.SetTarget(null);
        followCamera.SetMode(WarpCameraMode.Free);

        isTargeted = false;
        isAutoPilot = false;
    }

    /// <summary>
    /// Keeps at most one screen in SceneController.currentControl. The old one is destroyed and
    /// replaced. A null resource just clears the slot.
    /// </summary>
    void LoadScreen(string resource) {
        GameObject newScreen = null;
        if (resource != null) {
            newScreen = Instantiate(Resources.Load(resource), Vector3.zero, Quaternion.identity) as GameObject;
        }

        if (SceneController.currentControl != null)
            Destroy(SceneController.currentControl);

        SceneController.currentControl = newScreen;
    }

    GameObject messageBox;
    LoadScene loadScene;

    StoryController storyController;

    /// <summary>
    /// Ignored inside the starport. Opening the map hides UI and ships and deactivates
    /// "SceneParent" so it does not show behind the map. Closing reactivates it and restores the
    /// UI. If the map never found SceneParent, the activation step is skipped.
    /// </summary>
    void SetGalaxy(bool _status) {
        if (!inStarport) {
            if (_status) {

                loadScene.PlaySfx(0);
                currentCommand = Command.Map;
                OnUIHide();

                sceneParent = GameObject.Find("SceneParent");

            } else {
                loadScene.PlaySfx(1);
                currentCommand = Command.None;
                OnUIShow();
            }

            if (sceneParent) {
                sceneParent.SetActiveRecursively(!_status);
            }

        }
    }

    /// <summary>
    /// Freezes game time by setting Time.timeScale to 0 and hides the UI on the first call; the
    /// next call restores both. Pausing from the map state counts as a fresh pause.
    /// </summary>
    void OnPause() {
        loadScene.PlaySfx(0);
        Debug.Log("OnPause");
        if (currentCommand != Command.Paused) {
            OnUIHide();
            Time.timeScale = 0.0f;
            currentCommand = Command.Paused;
        } else {
            OnUIShow();
            Time.timeScale = 1.0f;
            currentCommand = Command.None;
        }
    }

    /// <summary>
    /// Starts at -1 so the first comparison differs from any experience value of 0 or more.
    /// </summary>
    int expOnScreen = -1;

    /// <summary>
    /// Animated calls move the shown value a tenth of the remaining gap, at least 1. Exp 250 with
    /// 200 shown gives 205; exp 0 from -1 gives Max(0, 1) = 1, clamped back to 0. The level label
    /// uses the saved experience directly, not expOnScreen. Awake passes false to jump straight to
    /// the saved value.
    /// </summary>
    void UpdateSavedDataToScreen(bool _animate = true) {

        int diff = 0;

        if (SavedDataManager.Instance.myData.exp != expOnScreen) {

            diff = Mathf.Max((SavedDataManager.Instance.myData.exp - expOnScreen) / 10, 1);

            if (_animate) {
                expOnScreen = Mathf.Clamp(expOnScreen + diff, 0, SavedDataManager.Instance.myData.exp);
            } else {
                expOnScreen = SavedDataManager.Instance.myData.exp;
            }

            Level l = DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);
            level.text = string.Format("{0:00}", l.name);
        }
    }

    void SpaceDataLoaded() {

        Debug.Log("SpaceDataLoaded");

        if (loadScene == null) {
            GameObject gameObjectAll = GameObject.FindWithTag("GameController") as GameObject;
            loadScene = gameObjectAll.GetComponent("LoadScene") as LoadScene;
        }

        loadScene.FadeInLoading(2f);
    }

    /// <summary>
    /// Animates both counters over 2 seconds; the sound plays only outside the starport.
    /// </summary>
    void UpdateMoney() {
        money.GetComponent<UIAnimatedText>().SetValue(SavedDataManager.Instance.myData.money, "${0:N0}", 2f);
        credit.GetComponent<UIAnimatedText>().SetValue(SavedDataManager.Instance.myData.credit, "{0:N0}", 2f);

        if (!inStarport) {
            loadScene.PlaySfx(17);
        }
    }

    /// <summary>
    /// Story money updates first restore the normal UI, then switch off the flight controls, dock,
    /// leave and fleet buttons, the top button bar and the ships, leaving just the money display
    /// and top bar.
    /// </summary>
    void UpdateMoneyNShowUI() {

        Debug.Log("UpdateMoneyNShowUI");

        UpdateMoney();
        OnUIShow();
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button Fleet", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel", false);

        topButtonBar.SetActiveRecursively(false);
        SetPlayerActive(false);
    }

    /// <summary>
    /// Refreshes cargo in saved data, then sums over fleet ships, looking each one up by index 0 to
    /// Count-1. Ships at 100 with 40 free and at 80 with 80 free show "60/180".
    /// </summary>
    void UpdateCargoHold() {

        SavedDataManager.Instance.UpdateCargoHold();

        int cargoMax = 0;
        int cargoFree = 0;
        for (int i = 0; i < SavedDataManager.Instance.ships.Count; i++) {
            Ship ship = (Ship)SavedDataManager.Instance.ships[i];
            if (ship.inFleet) {
                cargoMax += ship.cargoHoldMax;
                cargoFree += ship.cargoHoldFree;
            }
        }

        int totalCargo = cargoMax - cargoFree;

        cargoHold.text = string.Format("{0}/{1}", totalCargo, cargoMax);
    }

    /// <summary>
    /// Detaches models tagged Ship0 to Ship2 from their anchors. LoadShipHelper finds models by
    /// these tags, so a detached model can be reused on a later load.
    /// </summary>
    void SetShipParentToNull() {
        // set parents to null in case
        for (int i = 0; i < 3; i++) {
            GameObject go = GameObject.FindWithTag(string.Format("Ship{0}", i));

            if (go != null) {
                Debug.Log(string.Format("SetShipParentToNull {0} found", i));
                go.transform.parent = null;
            }
        }
    }

    void OnQuit() {
        SetShipParentToNull();
    }

    /// <summary>
    /// Outside the starport, restores the UI, and the ships too unless a dock is in progress.
    /// </summary>
    void OnUIShow() {

        if (!inStarport) {
            Debug.Log("OnUIShow");

            if (!isDocking) {
                SetPlayerActive(true);
            }
            SetUIActive(true);
        }
    }

    /// <summary>
    /// Shows top bar and facility panels while keeping flight controls, dock, leave and fleet
    /// buttons hidden.
    /// </summary>
    void OnUIShowNoPlayer() {
        if (aimCenter != null) {
            aimCenter.SetActiveRecursively(false);
        }
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom Market", true);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom IA", true);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar", true);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Market(Clone)", true);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel IA(Clone)", true);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button Fleet", false);
    }

    /// <summary>
    /// Disables everything but the Leave button and the joystick, turns off building colliders and
    /// points a help arrow at Leave. The Leave button must exist, since its transform is used
    /// without a check.
    /// </summary>
    void OnUIHideExceptLeaveNJoystick() {
        isHideAllExceptJoystickAndLeave = true;
        EnableWidget("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", true);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottomLeft/UI AdjustPosition/Button Fleet", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameCredit", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameMoney", false);

        SetAllBuildingStatus(false);

        GameObject go = GameObject.Find("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave");
        CreateHelpArrow(go.transform, 2f, string.Empty);
    }

    /// <summary>
    /// Outside the starport, switches off ships and UI together.
    /// </summary>
    void OnUIHide() {

        Debug.Log("OnUIHide");

        if (!inStarport) {
            SetPlayerActive(false);
            SetUIActive(false);
        }
    }

    void OnStoryLog() {
        if (!inStarport) {
            loadScene.PlaySfx(0);
            SetUIActiveAll(false);
        }
    }

    void OnStoryLogBack() {
        if (!inStarport) {
            loadScene.PlaySfx(1);
            SetUIActiveAll(true);
        }
    }

    void FreezeWarping() {
        SetUIActive(false);
        SetAllBuildingStatus(false);
    }

    void ContinueWarping() {

    }

    void OnUnlockAllStargates() {
        SavedDataManager.Instance.UnlockAllStargates();
    }

    bool leaving = false;

    /// <summary>
    /// One-shot. The leaving flag blocks repeats, and the game is saved first unless the current
    /// mission is a tutorial. Then the map scene is loaded after the fade in LoadSceneAsync.
    /// </summary>
    void OnLeave() {
        if (!leaving) {

            loadScene.PlaySfx(0);
            leaving = true;
            BroadcastMessage("OnEvent", "OnLeave");

            // leave to map.
            targetScene = "MapScene";

            if (!StoryController.getCurrentMission().isTutorial) {
                SavedDataManager.Instance.Save(SaveOption.ToRepo);
            }
            StartCoroutine(LoadSceneAsync());
        }
    }

    /// <summary>
    /// Whether the dock dialog is open; OnDock toggles it, OnDockCancel and OnDockIA force it
    /// closed.
    /// </summary>
    bool dockPanelActive = false;

    /// <summary>
    /// Each press flips the dock dialog. Ships and UI go off while it is open and come back when it
    /// closes. The dialog is told its new state and rechecks which functions it offers.
    /// </summary>
    void OnDock() {
        loadScene.PlaySfx(0);
        dockPanelActive = !dockPanelActive;
        SetPlayerActive(!dockPanelActive);
        SetUIActive(!dockPanelActive);
        dockDialog.SendMessage("OnActivate", dockPanelActive);
        dockDialog.SendMessage("DetermineFunctionsAvailable");
    }

    void SetUIActiveAll(bool status) {
        SetPlayerActive(status);
        SetUIActive(status);
    }

    /// <summary>
    /// Closes the dock dialog and reenables ships and UI. The dock handlers call this and then
    /// disable ships or UI again, so that order must be kept.
    /// </summary>
    void OnDockCancel() {
        dockPanelActive = false;
        dockDialog.SendMessage("OnActivate", dockPanelActive);
        SetPlayerActive(true);
        SetUIActive(true);
    }

    /// <summary>
    /// Runs while inStarport is still true. The starport panel is removed and the space root and
    /// space camera return. Ships are reloaded by tag, and "OnUndockStarportEnd" is queued to run
    /// when the leave cutscene at Entrance4 finishes. This class's own onUndockStarport is raised
    /// before the cutscene starts.
    /// </summary>
    void OnUndockStarport() {

        SetPlayerActive(true);
        if (SceneController.currentControl != null) {
            Destroy(SceneController.currentControl);
        }
        OnDockCancel();
        topButtonBar.SetActiveRecursively(true);
        isDocking = false;
        pendingCommand = "OnUndockStarportEnd";

        if (spaceParent != null) {
            spaceParent.SetActiveRecursively(true);
        }

        if (onUndockStarport != null) {
            onUndockStarport();
        }

        spaceCamera.enabled = true;
        LoadOrAssignShips();

        Debug.Log("before play cam");
        if (shipModel[0] != null) {
            PlayCamera("Entrance4", String.Format("Cutscene_{0}_Leave", shipModel[0].prefabName));
        }

    }

    /// <summary>
    /// Final undock step: restores ships and UI, briefly disables UI input through a broadcast,
    /// reports "OnUndock" and scatters the NPCs again.
    /// </summary>
    void OnUndockStarportEnd() {
        Debug.Log("after play cam");
        SetPlayerActive(true);
        SetUIActive(true);
        topButtonBar.SetActiveRecursively(true);

        BroadcastMessage("DisableUIForAWhile", SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("OnEvent", "OnUndock");

        RepositionNpcShips();
    }

    /// <summary>
    /// Queues "OnStarport" and plays the entry cutscene at Entrance4. Without a player model it
    /// enters at once. OnDockCancel reenables the ships, so they are turned off again right after.
    /// </summary>
    void OnDockStarport() {
        if (!isDocking && !isAnimating) {
            loadScene.PlaySfx(0);
            Debug.Log("OnDockConfirm");
            isDocking = true;
            pendingCommand = "OnStarport";
            OnDockCancel();
            SetPlayerActive(false);
            if (shipModel[0] != null) {
                PlayCamera("Entrance4", String.Format("Cutscene_{0}_Enter", shipModel[0].prefabName));
            } else {
                OnStarport();
            }
        }
    }

    /// <summary>
    /// Hides the space scene root and camera, then raises onDockStarport, whose InStarport handler
    /// sets inStarport.
    /// </summary>
    void OnStarport() {
        SetUIActive(false);

        if (spaceParent == null) {
            spaceParent = GameObject.Find("SceneParent");
        }

        if (spaceParent != null) {
            spaceParent.SetActiveRecursively(false);
        }

        spaceCamera.enabled = false;


        if (onDockStarport != null) {
            onDockStarport();
        }
    }

    /// <summary>
    /// Player and ally ships keep their GameObjects but lose movement script and first child
    /// collider; NPC ships are switched off entirely.
    /// </summary>
    void SetPlayerActive(bool _status) {
        for (int i = 0; i < shipMove.Length; i++) {
            if (shipMove[i] != null) {
                shipMove[i].enabled = _status;
            }

            if (shipObjects[i] != null) {
                Collider ch = shipObjects[i].GetComponentInChildren<Collider>();

                if (ch != null) {
                    ch.enabled = _status;
                }
            }
        }

        for (int i = 0; i < npcShips.Length; i++) {
            if (npcShips[i] != null) {
                npcShips[i].gameObject.SetActive(_status);
            }
        }

    }

    /// <summary>
    /// Factory dock: hides the main menu button until OnUndockEnd, queues "OnFactory" and plays the
    /// entry cutscene at Entrance1. Unlike the starport dock, it reads shipModel[0] with no null
    /// check.
    /// </summary>
    void OnDockFactory() {

        if (!isDocking && !isAnimating) {

            btnMainMenu.SetActive(false);

            loadScene.PlaySfx(0);
            isDocking = true;
            pendingCommand = "OnFactory";
            OnDockCancel();

            SetUIActive(false);
            SetPlayerActive(false);
            PlayCamera("Entrance1", String.Format("Cutscene_{0}_Enter", shipModel[0].prefabName));
        }
    }

    /// <summary>
    /// Runs after the factory cutscene: hides flight controls and the top button bar, opens the
    /// factory panel as currentControl, then may show the tutorial arrow.
    /// </summary>
    void OnFactory() {

        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button Fleet", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel", false);

        topButtonBar.SetActiveRecursively(false);

        SceneController.currentControl = InstantiateObject("UI/Widgets/Panel Factory", uiParent, new Vector3(0, 0, 0), Vector3.zero, Vector3.one, false);
        SetPlayerActive(false);

        CreateShipyardTutorialIfNecessary();
    }

    /// <summary>
    /// Shows the help arrow at most once per install, and only with a story controller, a level id
    /// of 9 or lower (id + 1 must not exceed 10) and no story wait for "OnEnterShipyard". The flag
    /// is saved before the arrow is created, so a missing Help object still uses up the chance.
    /// </summary>
    void CreateShipyardTutorialIfNecessary() {

        // first, check if we are in tutorial
        if (storyController == null) {
            return;
        }

        // second, check if the tutorial has been taken before
        if (PlayerPrefs.GetInt("ShipyardTutorial", 0) > 0) {
            return;
        }

        // the only tutorial available before level 10
        if (DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp).id + 1 > 10) {
            return;
        }

        if (storyController.IsWaitingEvent("OnEnterShipyard")) {
            return;
        }

        PlayerPrefs.SetInt("ShipyardTutorial", 1);
        GameObject collider = GameObject.Find("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Factory(Clone)/Panel Bottom Factory/Help");
        if (collider != null) {
            CreateHelpArrow(collider.transform, 2, Language.Get("Tap for tutorial"));
        }

    }

    /// <summary>
    /// Removes the factory panel, queues "OnUndockEnd" and plays the leave cutscene at Entrance1.
    /// Clearing labelCreated makes Update rebuild the building labels with fresh levels once
    /// undocked.
    /// </summary>
    void OnUndockFactory() {
        if (isDocking && !isAnimating) {

            loadScene.PlaySfx(0);
            labelCreated = false;
            if (SceneController.currentControl != null) {
                Destroy(SceneController.currentControl);
            }

            pendingCommand = "OnUndockEnd";
            OnDockCancel();
            isDocking = false;


            PlayCamera("Entrance1", String.Format("Cutscene_{0}_Leave", shipModel[0].prefabName));

            if (onUndockFacility != null) {
                onUndockFacility();
            }

            SetPlayerActive(false);

        }
    }

    /// <summary>
    /// Unlike the other facility docks, this closes the dock dialog directly rather than through
    /// OnDockCancel. Ships are not switched off here, and the UI is hidden only by PlayCamera.
    /// </summary>
    void OnDockIA() {
        if (!isDocking && !isAnimating) {

            btnMainMenu.SetActive(false);

            loadScene.PlaySfx(0);
            isDocking = true;
            pendingCommand = "OnIA";
            dockPanelActive = false;
            dockDialog.SendMessage("OnActivate", dockPanelActive);
            PlayCamera("Entrance0", String.Format("Cutscene_{0}_Enter", shipModel[0].prefabName));

        }
    }

    /// <summary>
    /// Runs after the IA cutscene and mirrors OnFactory with the IA panel.
    /// </summary>
    void OnIA() {

        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button Fleet", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel", false);

        topButtonBar.SetActiveRecursively(false);
        SceneController.currentControl = InstantiateObject("UI/Widgets/Panel IA", uiParent, new Vector3(0, 0, 0), Vector3.zero, Vector3.one, false);
        SetPlayerActive(false);

        CreateIATutorialIfNecessary();
    }

    /// <summary>
    /// Same once-per-install rules as the shipyard tutorial, using the "IATutorial" flag and the
    /// "OnEnterInformationCenter" story event.
    /// </summary>
    void CreateIATutorialIfNecessary() {

        // first, check if we are in tutorial
        if (storyController == null) {
            return;
        }

        // second, check if the tutorial has been taken before
        if (PlayerPrefs.GetInt("IATutorial", 0) > 0) {
            return;
        }

        // the only tutorial available before level 10
        if (DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp).id + 1 > 10) {
            return;
        }

        if (storyController.IsWaitingEvent("OnEnterInformationCenter")) {
            return;
        }

        PlayerPrefs.SetInt("IATutorial", 1);
        GameObject collider = GameObject.Find("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel IA(Clone)/Panel Bottom IA/Help");
        if (collider != null) {
            CreateHelpArrow(collider.transform, 1, Language.Get("Tap for tutorial"));
        }

    }

    /// <summary>
    /// Mirrors OnUndockFactory for the IA at Entrance0.
    /// </summary>
    void OnUndockIA() {
        if (isDocking && !isAnimating) {

            labelCreated = false;
            if (SceneController.currentControl != null) {
                Destroy(SceneController.currentControl);
            }
            OnDockCancel();

            pendingCommand = "OnUndockEnd";
            isDocking = false;

            PlayCamera("Entrance0", String.Format("Cutscene_{0}_Leave", shipModel[0].prefabName));

            if (onUndockFacility != null) {
                onUndockFacility();
            }

            SetPlayerActive(false);

            loadScene.PlaySfx(0);
        }
    }

    /// <summary>
    /// Queues "OnMarket" and plays the entry cutscene at Entrance3.
    /// </summary>
    void OnDockMarket() {

        if (!isDocking && !isAnimating) {

            btnMainMenu.SetActive(false);

            loadScene.PlaySfx(0);
            isDocking = true;
            pendingCommand = "OnMarket";
            OnDockCancel();
            SetUIActive(false);
            SetPlayerActive(false);
            PlayCamera("Entrance3", String.Format("Cutscene_{0}_Enter", shipModel[0].prefabName));
        }
    }

    /// <summary>
    /// Runs after the market cutscene and mirrors OnFactory with the market panel.
    /// </summary>
    void OnMarket() {

        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button Fleet", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel", false);

        topButtonBar.SetActiveRecursively(false);
        SceneController.currentControl = InstantiateObject("UI/Widgets/Panel Market", uiParent, new Vector3(0, 0, 0), Vector3.zero, Vector3.one, false);
        SetPlayerActive(false);

        CreateMarketTutorialIfNecessary();

    }

    /// <summary>
    /// Same once-per-install rules, using the "MarketTutorial" flag and the "OnEnterMarket" story
    /// event.
    /// </summary>
    void CreateMarketTutorialIfNecessary() {

        // first, check if we are in tutorial
        if (storyController == null) {
            return;
        }

        // second, check if the tutorial has been taken before
        if (PlayerPrefs.GetInt("MarketTutorial", 0) > 0) {
            return;
        }

        // the only tutorial available before level 10
        if (DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp).id + 1 > 10) {
            return;
        }

        if (storyController.IsWaitingEvent("OnEnterMarket")) {
            return;
        }

        PlayerPrefs.SetInt("MarketTutorial", 1);
        GameObject collider = GameObject.Find("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Market(Clone)/Panel Bottom Market/Help");
        if (collider != null) {
            CreateHelpArrow(collider.transform, 2, Language.Get("Tap for tutorial"));
        }

    }

    /// <summary>
    /// Mirrors the other undocks at Entrance3. SetUIActive(false) after OnDockCancel keeps the UI
    /// hidden while the leave cutscene plays.
    /// </summary>
    void OnUndockMarket() {

        if (isDocking && !isAnimating) {

            labelCreated = false;
            if (SceneController.currentControl != null) {
                Destroy(SceneController.currentControl);
            }
            OnDockCancel();
            SetUIActive(false);

            isDocking = false;
            pendingCommand = "OnUndockEnd";

            PlayCamera("Entrance3", String.Format("Cutscene_{0}_Leave", shipModel[0].prefabName));

            if (onUndockFacility != null) {
                onUndockFacility();
            }

            SetPlayerActive(false);

            loadScene.PlaySfx(0);
        }
    }

    /// <summary>
    /// Shared final step for facility undocks: restores the main menu button, ships, UI and top
    /// bar, then scatters the NPCs again.
    /// </summary>
    void OnUndockEnd() {
        btnMainMenu.SetActive(true);
        SetPlayerActive(true);
        SetUIActive(true);
        topButtonBar.SetActiveRecursively(true);

        RepositionNpcShips();

    }

    /// <summary>
    /// Queues "OnMinePlant" and plays the entry cutscene at Entrance2.
    /// </summary>
    void OnDockMinePlant() {
        if (!isDocking && !isAnimating) {

            btnMainMenu.SetActive(false);

            loadScene.PlaySfx(0);
            isDocking = true;
            pendingCommand = "OnMinePlant";
            OnDockCancel();

            SetUIActive(false);
            SetPlayerActive(false);
            PlayCamera("Entrance2", String.Format("Cutscene_{0}_Enter", shipModel[0].prefabName));
        }
    }

    /// <summary>
    /// Runs after the mine plant cutscene and opens its panel. Because "MinePlantTutorial" is reset
    /// to 0 just before the check, the arrow is offered on every entry that meets the other
    /// conditions.
    /// </summary>
    void OnMinePlant() {
        topButtonBar.SetActiveRecursively(false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button Fleet", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel", false);

        SceneController.currentControl = InstantiateObject("UI/Widgets/Panel MinePlant", uiParent, new Vector3(0, 0, 0), Vector3.zero, Vector3.one, false);
        SetPlayerActive(false);

        PlayerPrefs.SetInt("MinePlantTutorial", 0);
        CreateMinePlantTutorialIfNecessary();
    }

    /// <summary>
    /// Same level and story-controller rules as the other tutorials, but with no story-event check.
    /// </summary>
    void CreateMinePlantTutorialIfNecessary() {

        // first, check if we are in tutorial
        if (storyController == null) {
            return;
        }

        // second, check if the tutorial has been taken before
        if (PlayerPrefs.GetInt("MinePlantTutorial", 0) > 0) {
            return;
        }

        // the only tutorial available before level 10
        if (DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp).id + 1 > 10) {
            return;
        }

        PlayerPrefs.SetInt("MinePlantTutorial", 1);
        GameObject collider = GameObject.Find("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel MinePlant(Clone)/Panel Bottom MinePlant/Help");
        if (collider != null) {
            CreateHelpArrow(collider.transform, 2, Language.Get("Tap for tutorial"));
        }

    }

    /// <summary>
    /// Mirrors the other undocks for the mine plant at Entrance2.
    /// </summary>
    void OnUndockMinePlant() {
        if (isDocking && !isAnimating) {

            labelCreated = false;
            if (SceneController.currentControl != null) {
                Destroy(SceneController.currentControl);
            }

            OnDockCancel();
            pendingCommand = "OnUndockEnd";
            isDocking = false;
            PlayCamera("Entrance2", String.Format("Cutscene_{0}_Leave", shipModel[0].prefabName));

            if (onUndockFacility != null) {
                onUndockFacility();
            }

            SetPlayerActive(false);

            loadScene.PlaySfx(0);

        }
    }

    /// <summary>
    /// Shows a dialog whose OK goes to "OnOK", then refreshes cargo and money because the purchase
    /// changed both.
    /// </summary>
    void OnItemBought(string boughtDetail) {
        MessageDialog(Language.Get("Info"), string.Format(Language.Get("BOUGHT_SOMETHING"), boughtDetail), "OnOK");
        UpdateCargoHold();
        UpdateMoney();
    }

    void OnItemSold(string _detail) {
        MessageDialog(Language.Get("Info"), string.Format(Language.Get("SOLD_SOMETHING"), _detail), "OnOK");
        UpdateCargoHold();
        UpdateMoney();
    }

    #region Check Mission

    /// <summary>
    /// Outside the starport, ships and UI are hidden first. With no mission or step, a message
    /// dialog calls back OnCheckMissionOK; otherwise the mission panel becomes currentControl and
    /// OnCheckMissionFinished closes it.
    /// </summary>
    void OnCheckMission() {

        if (!inStarport) {

            loadScene.PlaySfx(0);
            SetPlayerActive(false);
            SetUIActive(false);

            // if player doesn't have any mission
            if (SavedDataManager.Instance.mission == null || SavedDataManager.Instance.missionStep == null) {
                UIDialogController.MessageDialog(Language.Get("Info"), Language.Get("NO_MISSION"), gameObject, uiParent, "OnCheckMissionOK");
            } else // if player has mission
            {
                SceneController.currentControl = InstantiateObject("UI/Widgets/Panel CurrentMission", uiParent, new Vector3(0, 0, 0), Vector3.zero, Vector3.one, false);
            }
        }
    }

    /// <summary>
    /// The unused parameter lets the dialog call back with an int. It restores ships and UI, then
    /// passes OK on to the dialog controller on this object.
    /// </summary>
    void OnCheckMissionOK(int dummy = 0) {

        if (!inStarport) {
            loadScene.PlaySfx(0);
            SetPlayerActive(true);
            SetUIActive(true);

            UIDialogController uidc = gameObject.GetComponent<UIDialogController>();
            if (uidc != null) {
                uidc.OnOK(0);
            }
        }

    }

    /// <summary>
    /// Destroys the mission panel, clears its stored name and resets isDocking before showing ships
    /// and UI again.
    /// </summary>
    void OnCheckMissionFinished() {
        if (!inStarport) {

            loadScene.PlaySfx(0);

            if (SceneController.currentControl != null) {
                Destroy(SceneController.currentControl);
                SceneController.currentControlName = string.Empty;
            }

            SetUIActive(true);
            SetPlayerActive(true);
            isDocking = false;
        }
    }

    void OnOption() {
        if (!inStarport) {
            SetPlayerActive(false);
            SetUIActive(false);
        }
    }

    void OnOptionOK() {
        if (!inStarport) {
            SetPlayerActive(true);
            SetUIActive(true);
        }
    }

    #endregion

    void OnFittingDialog() {
        SetPlayerActive(false);
        SetUIActive(false);
    }

    /// <summary>
    /// Ships and UI return only if no facility panel is open; a panel open underneath keeps them
    /// hidden.
    /// </summary>
    void OnFittingDialogCancel() {

        // The dialog's purchases, recycling and recruits changed money and credit.
        UpdateMoney();

        if (SceneController.currentControl == null) {
            SetPlayerActive(true);
            SetUIActive(true);
        }

    }

    void OnGoldenRouteCancel() {
        SetPlayerActive(true);
        SetUIActive(true);
    }

    void OnGoldenRouteFound() {
        SetUIActive(false);
    }

    /// <summary>
    /// Shows the UI, then keeps flight controls, dock, leave and fleet buttons off.
    /// </summary>
    void OnGoldenRouteFoundCancel() {
        SetUIActive(true);

        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomLeft", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button AfterBurner", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button Fleet", false);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel", false);
    }

    /// <summary>
    /// With no panel open, outside the starport, ships and UI are hidden. With a panel open, it is
    /// moved 3000 units away and deactivated, and so are the objects listed in its DestroyObject
    /// component. The top bar is always hidden.
    /// </summary>
    void OnIAPOn() {

        if (SceneController.currentControl == null) {
            if (!inStarport) {
                SetPlayerActive(false);
                SetUIActive(false);
            }
        } else {
            SceneController.currentControl.transform.localPosition = Vector3.one * 3000;
            SceneController.currentControl.SetActive(false);

            DestroyObject d = SceneController.currentControl.GetComponentInChildren<DestroyObject>();
            if (d != null) {
                for (int j = 0; j < d.objectsToDestroy.Length; j++) {
                    d.objectsToDestroy[j].transform.localPosition = Vector3.one * 3000;
                }
            }
        }

        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar", false);

    }

    /// <summary>
    /// Reverses OnIAPOn. Panels and their listed objects go back to local zero, which matches where
    /// InstantiateObject placed them. Inside the starport only the button bar returns, without the
    /// fleet button. While docked at a facility, the top bar returns but its button bar stays
    /// hidden.
    /// </summary>
    void OnIAPOff() {

        if (SceneController.currentControl == null) {
            if (!inStarport) {
                SetPlayerActive(true);
                SetUIActive(true);
            } else {
                SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar", true);
                SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Fleet", false);
                SetWidgetActive("UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition", true);
            }
        } else {
            SceneController.currentControl.transform.localPosition = Vector3.zero;
            SceneController.currentControl.SetActive(true);

            DestroyObject d = SceneController.currentControl.GetComponentInChildren<DestroyObject>();
            if (d != null) {
                for (int j = 0; j < d.objectsToDestroy.Length; j++) {
                    d.objectsToDestroy[j].transform.localPosition = Vector3.zero;
                }
            }
        }

        if (!inStarport && isDocking) {
            SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar", true);
            SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar", false);
        }
    }

    bool playerCollided = false;

    /// <summary>
    /// The playerCollided flag ignores further collisions until the current response ends.
    /// </summary>
    void OnPlayerCollided() {
        if (!playerCollided) {
            playerCollided = true;
            StartCoroutine(PlayerCollidedAsync());
        }
    }

    /// <summary>
    /// Turns the player's anchor to face the opposite way and hides the UI for three seconds of
    /// scaled time before allowing the next collision response.
    /// </summary>
    IEnumerator PlayerCollidedAsync() {
        SetUIActive(false);
        player[0].transform.forward = -player[0].transform.forward;
        yield return new WaitForSeconds(3);
        SetUIActive(true);
        playerCollided = false;
    }

    #region toggle button bar
    bool buttonBarDisplaying = true;

    /// <summary>
    /// Flips the optional-button preference, saves it in PlayerPrefs and applies it.
    /// </summary>
    void OnToggleButtonBar() {
        buttonBarDisplaying = !buttonBarDisplaying;
        PlayerPrefs.SetInt("ButtonBarDisplaying", buttonBarDisplaying ? 1 : 0);
        ButtonBarDisplayHelper();
    }

    /// <summary>
    /// Shows or hides five top buttons. The bar slides to y 110 when shown or 165 when hidden over
    /// 0.3 seconds, and the toggle sprite turns 180 degrees for the shown state.
    /// </summary>
    void ButtonBarDisplayHelper() {
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Galaxy", buttonBarDisplaying);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button GetMore", buttonBarDisplaying);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Log", buttonBarDisplaying);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Mission", buttonBarDisplaying);
        SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Options", buttonBarDisplaying);

        if (buttonBarDisplaying) {
            if (topButtonBar != null) {
                TweenPosition.Begin(topButtonBar, 0.3f, new Vector3(0, 110, 0));
            }
            if (btnHideSprite != null) {
                btnHideSprite.transform.rotation = Quaternion.Euler(0, 0, 180);
            }
        } else {
            if (topButtonBar != null) {
                TweenPosition.Begin(topButtonBar, 0.3f, new Vector3(0, 165, 0));
            }
            if (btnHideSprite != null) {
                btnHideSprite.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }
    #endregion

    /// <summary>
    /// Name of the method that AnimationFinished or PlayCamera sends; empty means nothing is
    /// queued.
    /// </summary>
    string pendingCommand = string.Empty; // put command here

    #region Hint
    GameObject panelHint;

    /// <summary>
    /// Opens the hint panel, hiding ships and UI first when outside the starport.
    /// </summary>
    void OnHint() {
        loadScene.PlaySfx(0);
        if (!inStarport) {
            OnUIHide();
            SetPlayerActive(false);
        }

        panelHint = InstantiateObject("UI/Widgets/Panel Hint", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
    }

    /// <summary>
    /// Also resets Time.timeScale to 1 whatever set it before.
    /// </summary>
    void OnHintFinish() {
        loadScene.PlaySfx(0);

        if (!inStarport) {
            OnUIShow();
            SetPlayerActive(true);
        }

        Destroy(panelHint);
        Time.timeScale = 1.0f;
    }
    #endregion

    /// <summary>
    /// Help panel shared by every facility help; opening another replaces the reference, and the
    /// finish handlers destroy whatever it holds.
    /// </summary>
    GameObject help;

    /// <summary>
    /// Removes any help arrow, freezes time and opens the help panel with the market's tutorial
    /// index; OnMarketHelpFinish unfreezes it.
    /// </summary>
    void OnMarketHelp() {

        if (SceneController.helpArrow != null) {
            Destroy(SceneController.helpArrow);
            SceneController.helpArrow = null;
        }

        Time.timeScale = 0.0f;

        help = InstantiateObject("UI/Widgets/Panel HelpNoBG", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
        help.SendMessage("CreateBattleTutorial", 4, SendMessageOptions.DontRequireReceiver);
    }

    void OnMarketHelpFinish() {
        Time.timeScale = 1.0f;

        if (help != null) {
            Destroy(help);
        }
    }

    /// <summary>
    /// Greys out the market panel and the money and credit buttons; enableMarketUI reverses exactly
    /// these three.
    /// </summary>
    void disableMarketUI() {
        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Market(Clone)", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameCredit", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameMoney", false);
    }

    void enableMarketUI() {
        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Market(Clone)", true);
        EnableWidget("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameCredit", true);
        EnableWidget("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameMoney", true);
    }

    #region Mineplant
    /// <summary>
    /// As OnMarketHelp, with the mine plant's index; it also disables its panels until
    /// OnMinePlantHelpFinish.
    /// </summary>
    void OnMinePlantHelp() {

        if (SceneController.helpArrow != null) {
            Destroy(SceneController.helpArrow);
            SceneController.helpArrow = null;
        }

        Time.timeScale = 0.0f;

        help = InstantiateObject("UI/Widgets/Panel HelpNoBG", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
        help.SendMessage("CreateBattleTutorial", 5, SendMessageOptions.DontRequireReceiver);

        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel MinePlant(Clone)", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom MinePlant", false);

    }

    /// <summary>
    /// Unfreezes time, removes the help panel and reenables the mine plant panels.
    /// </summary>
    void OnMinePlantHelpFinish() {

        Time.timeScale = 1.0f;

        if (help != null) {
            Destroy(help);
        }

        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel MinePlant(Clone)", true);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom MinePlant", true);
    }
    #endregion

    /// <summary>
    /// As OnMinePlantHelp for the IA, disabling its panels until OnIAHelpFinish.
    /// </summary>
    void OnIAHelp() {

        Debug.Log("OnIAHelp");

        if (SceneController.helpArrow != null) {
            Destroy(SceneController.helpArrow);
            SceneController.helpArrow = null;
        }

        Time.timeScale = 0.0f;

        help = InstantiateObject("UI/Widgets/Panel HelpNoBG", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
        help.SendMessage("CreateBattleTutorial", 7, SendMessageOptions.DontRequireReceiver);

        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel IA(Clone)", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom IA", false);

    }

    void OnIAHelpFinish() {
        Debug.Log("OnIAHelp");

        Time.timeScale = 1.0f;

        if (help != null) {
            Destroy(help);
        }

        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel IA(Clone)", true);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom IA", true);
    }

    /// <summary>
    /// As the other help openers for the factory, but time is frozen before the arrow is removed
    /// and the panels disabled.
    /// </summary>
    void OnShipyardHelp() {

        Time.timeScale = 0.0f;

        if (SceneController.helpArrow != null) {
            Destroy(SceneController.helpArrow);
            SceneController.helpArrow = null;
        }

        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Factory(Clone)", false);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom Factory", false);

        help = InstantiateObject("UI/Widgets/Panel HelpNoBG", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
        help.SendMessage("CreateBattleTutorial", 6, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unfreezes time, removes the help panel and reenables the factory panels.
    /// </summary>
    void OnShipyardHelpFinish() {

        Time.timeScale = 1.0f;

        if (help != null) {
            Destroy(help);
        }

        EnableWidget("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Factory(Clone)", true);
        EnableWidget("UI Root StarportOut/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom Factory", true);

    }

}
