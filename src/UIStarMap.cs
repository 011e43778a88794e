/*
 * Builds and drives a pannable star map. On Start it switches rendering to the map camera and
 * spawns a scaled map root under this object. It then creates a screen marker for each star-map
 * spot found in the scene, link lines between spots, and markers for the player's position, the
 * active mission's destination and the core mission. Markers are tracked by name in two
 * Hashtables, with the fixed keys "MyPosition", "MyDestination" and "MyCoreMission" read by the
 * home, mission and story buttons. Those buttons only set mapOffset; Update adds touch drags to it
 * and eases the map root toward its original position plus that offset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class UIStarMap : MonoBehaviour {

    /// <summary>
    /// Target pan in world units, added to mapOriginalPos in Update; touches and the focus buttons
    /// change it, and the map eases toward it rather than jumping.
    /// </summary>
    private Vector2 mapOffset = new Vector2(0, 0);

    private Transform sceneCamera;
    private Transform mapCamera;

    public UIAnimatedWidget missionPanel;

    public UIMenuButton missionBtn;
    public UIMenuButton storyBtn;

    public Transform guiRoot;

    /// <summary>
    /// World position of the map root right after it is spawned; the fixed base that mapOffset is
    /// measured from.
    /// </summary>
    private Vector3 mapOriginalPos;

    /// <summary>
    /// Screen markers keyed by spot name or by one of the fixed keys; a Hashtable returns null for
    /// a missing key, and the null checks below rely on that.
    /// </summary>
    private Hashtable starMapItems;
    /// <summary>
    /// Scene objects under the same keys as starMapItems; AddMapLinks takes link endpoints from
    /// here and the focus buttons take target positions.
    /// </summary>
    private Hashtable starMapItems3D;
    /// <summary>
    /// Link markers keyed by link id, read by AddCoreMission when a core mission sits on a link.
    /// </summary>
    private Hashtable guiMapConnections;
    private ArrayList connections;

    private GameObject mapPosition;
    private GameObject currentMissionSign;

    private GameObject sceneManager;

    /// <summary>
    /// Converts touch movement in pixels to world offset; Start doubles it when Constant.guiFactor
    /// is below 1.
    /// </summary>
    float touchFactor = 0.025f;
    float movementToIgnore = 5f;

    /// <summary>
    /// Mission marker objects under guiRoot; RemoveAllMissions destroys them together.
    /// </summary>
    ArrayList missionUI;

    /// <summary>
    /// Scene objects spawned for missions placed on a link; destroyed along with the markers.
    /// </summary>
    ArrayList missionMapItems;

    LoadScene loadScene;

    public bool showAvailableMission = true;

    // Use this for initialization
    void Start() {
        GameObject gameController = GameObject.FindWithTag("GameController");
        loadScene = gameController.GetComponent<LoadScene>();

        missionUI = new ArrayList();
        missionMapItems = new ArrayList();

        missionBtn.SetActive(false);
        storyBtn.SetActive(false);

        sceneCamera = GameObject.FindWithTag("MainCamera").transform;
        mapCamera = GameObject.Find("MapCamera").transform;

        // Only the map camera renders while the map is shown.
        sceneCamera.camera.enabled = false;
        mapCamera.camera.enabled = true;

        starMapItems = new Hashtable();
        starMapItems3D = new Hashtable();
        guiMapConnections = new Hashtable();
        connections = new ArrayList();

        // The rotation applies 180° about Y first and then -90° about X; with the 0.1 scale this
        // fits the map prefab to the map camera, and its position at this point becomes
        // mapOriginalPos.
        mapPosition = (GameObject)Instantiate(Resources.Load("Main Game UI/u09 Map/GalaxyMap_Starport_Positionp"), Vector3.zero, Quaternion.AngleAxis(-90f, Vector3.right) * Quaternion.AngleAxis(180f, Vector3.up));
        mapPosition.transform.parent = this.transform;
        mapPosition.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        mapOriginalPos = mapPosition.transform.position;

        // OnHomeHelper reads starMapItems3D["MyPosition"], so InstantiateMap must run first and
        // the saved current location must match a spot found in the scene.
        InstantiateMap();

        OnHomeHelper();

        missionPanel.Show(0f, 0.3f);

        sceneManager = GameObject.FindWithTag("GameController");
        // Lets every component under the game controller react to the map opening.
        sceneManager.BroadcastMessage("OnEvent", "OnMapStarted");

        if (Constant.guiFactor < 1)
        {
            touchFactor *= 2;
        }

    }

    /// <summary>
    /// Offered missions are listed only when no mission is active (missionType 0) and
    /// showAvailableMission is set.
    /// </summary>
    private void AddAvailableMissions()
    {
        if (SavedDataManager.Instance.missionType == 0 && showAvailableMission)
        {
            AddMissionSmuggle();
            AddMissionRobbery();
            AddMissionMercenary();
        }
    }

    /// <summary>
    /// Spots come first because links look up their endpoints in starMapItems3D, and the core
    /// mission comes last because its link form reads guiMapConnections. missionType 1, 2 and 3
    /// pick the smuggling, robbery and mercenary step; any other value adds none.
    /// </summary>
    private void InstantiateMap()
    {
        Debug.Log("InitFittingMap");

        AddMapItems();
        AddMapLinks();

        switch (SavedDataManager.Instance.missionType)
        {
            case 1:
                AddCurrentMissionSmuggling();
                break;
            case 2:
                AddCurrentMissionRobbery();
                break;
            case 3:
                AddCurrentMissionMercenary();
                break;
        }

        AddCoreMission();
        
    }

    /// <summary>
    /// For each spot in DataManager, finds a scene object with the spot's name and skips the spot
    /// if there is none. Types 2 and 3 register in both tables, check for the position and
    /// destination markers, and start with a disabled button carrying the spot name, which
    /// AddMapLinks may enable. Other types get no marker.
    /// </summary>
    private void AddMapItems()
    {
        foreach (DictionaryEntry item in DataManager.Instance.starMapSpots)
        {
            StarMapItem starMapItem = (StarMapItem)item.Value;
            string missionDestination = SavedDataManager.Instance.GetMissionDestination();

            switch (starMapItem.type)
            {
                case 2:
                    GameObject s = GameObject.Find(starMapItem.name);
                    if (s != null)
                    {
                        GameObject guiObject = (GameObject)Instantiate(Resources.Load("StarMap/GUI StarPort"), new Vector3(0f, 0f, 60f), Quaternion.identity);
                        guiObject.transform.parent = this.guiRoot;
                        UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                        mapItem.mapItem = s.transform;
                        mapItem.name = starMapItem.name;
                        // The shared name key ties the screen marker to its scene object.
                        starMapItems[starMapItem.name] = mapItem;
                        starMapItems3D[starMapItem.name] = s;
                        this.AddMyPositionIfMatch(starMapItem.name, s.transform);
                        AddDestinationIfMatch(starMapItem.name, s.transform);


                        UIMenuButton menuButton = guiObject.GetComponent<UIMenuButton>();
                        menuButton.commandParamString = starMapItem.name;

                        menuButton.SetActive(false);

                    }
                    break;
                case 3:
                    GameObject s2 = GameObject.Find(starMapItem.name);
                    if (s2 != null)
                    {
                        GameObject guiObject = (GameObject)Instantiate(Resources.Load("StarMap/GUI StarGate"), new Vector3(0f, 0f, 60f), Quaternion.identity);
                        guiObject.transform.parent = this.guiRoot;
                        UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                        mapItem.mapItem = s2.transform;
                        mapItem.name = starMapItem.name;

                        starMapItems[starMapItem.name] = mapItem;
                        starMapItems3D[starMapItem.name] = s2;
                        this.AddMyPositionIfMatch(starMapItem.name, s2.transform);
                        AddDestinationIfMatch(starMapItem.name, s2.transform);

                        StarportOwnerShip ownership = (StarportOwnerShip)SavedDataManager.Instance.starportOwnerships[starMapItem.id];
                        
                        UIMenuButton menuButton = guiObject.GetComponent<UIMenuButton>();
                        menuButton.commandParamString = starMapItem.name;

                        menuButton.SetActive(false);
                    }
                    break;
                case 4:
                    GameObject s4 = GameObject.Find(starMapItem.name);
                    if (s4 != null)
                    {
                        GameObject guiObject = (GameObject)Instantiate(Resources.Load("StarMap/GUI Sun"), new Vector3(0f, 0f, 60f), Quaternion.identity);
                        guiObject.transform.parent = this.guiRoot;
                        UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                        mapItem.mapItem = s4.transform;
                        // Type 4 gets only a screen marker and no starMapItems3D entry, so
                        // AddMapLinks skips any link that touches it.
                        starMapItems[starMapItem.name] = mapItem;                        
                    }
                    break;


            }
        }
    }

    /// <summary>
    /// For each link whose endpoints exist in the data and in starMapItems3D, spawns a connection
    /// under the map root so it pans with the map, and records it by link id. Links listed in the
    /// saved starMapLinks are drawn bright and enable the buttons on their endpoints.
    /// </summary>
    private void AddMapLinks()
    {
        string startId = SavedDataManager.Instance.myData.currentLocation;
        // links             
        foreach (DictionaryEntry item in DataManager.Instance.starMapLinks)
        {
            StarMapItem starMapLink = (StarMapItem)item.Value;
            StarMapItem from = (StarMapItem)DataManager.Instance.starMapSpots[starMapLink.from];
            StarMapItem to = (StarMapItem)DataManager.Instance.starMapSpots[starMapLink.to];

            // The Hashtable indexer yields null for unknown ids, so links to spots missing from
            // the scene fall through here.
            if (from != null && to != null && starMapItems3D[starMapLink.from] != null && starMapItems3D[starMapLink.to] != null)
            {
                GameObject s3 = (GameObject)Instantiate(Resources.Load("StarMap/GUI MapConnection"), Vector3.zero, Quaternion.identity);
                s3.transform.parent = mapPosition.transform;
                UIMapConnection uiMapConnection = s3.GetComponent<UIMapConnection>();
                uiMapConnection.from = ((GameObject)starMapItems3D[starMapLink.from]).transform;
                uiMapConnection.to = ((GameObject)starMapItems3D[starMapLink.to]).transform;

                guiMapConnections[starMapLink.id] = uiMapConnection;

                float distance = Vector3.Distance(uiMapConnection.from.position, uiMapConnection.to.position);
                // The distance is stored both ways: endpoints at (0,0,0) and (3,4,0) give 5 for
                // from→to, to→from and the link itself.
                from.mapItemDistances[starMapLink.to] = distance;
                to.mapItemDistances[starMapLink.from] = distance;
                starMapLink.linkDistance = distance;

                // modify the material
                if (SavedDataManager.Instance.starMapLinks[item.Key] != null)
                {
                    // The key is formatted to three digits, so a numeric key 7 looks up a scene
                    // object named "Link007".
                    GameObject link = GameObject.Find(String.Format("Link{0:000}", item.Key));
                    if (link != null)
                    {
                        // Splitting on runs of non-word characters keeps the first word, so
                        // "LinkBlue (Instance)" becomes "LinkBlue" and "LinkBlue_bright" is
                        // loaded.
                        string[] arrayOfStrings = Regex.Split(link.renderer.material.name, @"\W+");
                        link.renderer.material = (Material)Resources.Load("Main Game UI/u09 Map/Materials/" + arrayOfStrings[0] + "_bright");
                    }

                    // The spot the player is at keeps its button disabled.
                    if (startId != starMapLink.from)
                    {
                        // add btn
                        StargateStatus stargateStatus = SavedDataManager.Instance.GetStargateStatus(starMapLink.from);
                        if (stargateStatus == null || (stargateStatus != null && !stargateStatus.locked)) // no stargate status => default (not locked)
                        {
                            ((UIStarMapItem)starMapItems[starMapLink.from]).GetComponent<UIMenuButton>().SetActive(true);
                        }
                    }

                    if (startId != starMapLink.to)
                    {
                        // add btn
                        StargateStatus stargateStatus = SavedDataManager.Instance.GetStargateStatus(starMapLink.to);
                        if (stargateStatus == null || (stargateStatus != null && !stargateStatus.locked))
                        {
                            ((UIStarMapItem)starMapItems[starMapLink.to]).GetComponent<UIMenuButton>().SetActive(true);
                        }


                    }
                }

                connections.Add(uiMapConnection);
            }
        }
    }

    /// <summary>
    /// Places a marker over each offered smuggling mission's destination starport. starportTo must
    /// name a registered spot, otherwise destination is null. The button's commandParam carries the
    /// mission id, and completed missions switch to the "_cp" icon textures.
    /// </summary>
    private void AddMissionSmuggle()
    {
        foreach (DictionaryEntry item in StarPortDataManager.Instance.missionSmuggle)
        {
            MissionSmuggling missionSmuggling = (MissionSmuggling)item.Value;

            UIStarMapItem destination = (UIStarMapItem)starMapItems[missionSmuggling.starportTo];
            Debug.Log("StarPortDataManager.Instance.missionSmuggle found");
                GameObject guiObject = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI Smuggling"), Vector3.forward * 10, Quaternion.identity);
                guiObject.transform.parent = this.guiRoot;

                // copy
                UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                // Sharing the destination's scene transform makes both markers follow the same
                // point as the map pans.
                mapItem.mapItem = destination.mapItem;

                UIMenuButton menuButton = guiObject.GetComponent<UIMenuButton>();
                menuButton.commandParam = missionSmuggling.id;
                if(SavedDataManager.Instance.IsMissionCompleted(missionSmuggling.starport, "201", missionSmuggling.id))
                {
                    menuButton.normalTexture = (Texture2D)Resources.Load("Main Game UI/u09 Map/u09_icon_smuggling_cp");
                    menuButton.pressedTexture = (Texture2D)Resources.Load("Main Game UI/u09 Map/u09_icon_smuggling_cp_press");
                }

                missionUI.Add(guiObject);
        }
    }

    /// <summary>
    /// Destroys all mission markers and link-placed objects and removes their named entries from
    /// starMapItems. It also removes and destroys the "MyDestination" marker.
    /// </summary>
    private void RemoveAllMissions()
    {
        foreach (GameObject item in missionUI)
        {
            UIStarMapItem uiStarMapItem = item.GetComponent<UIStarMapItem>();
            if (uiStarMapItem != null && starMapItems[uiStarMapItem.name] != null)
            {
                starMapItems.Remove(uiStarMapItem.name);
            }
            DestroyObject(item);
        }

        missionUI = new ArrayList();

        foreach (GameObject item in missionMapItems)
        {
            DestroyObject(item);
        }

        missionMapItems = new ArrayList();

        UIStarMapItem destination = (UIStarMapItem)starMapItems["MyDestination"];
        if (destination != null)
        {
            starMapItems.Remove("MyDestination");
            DestroyObject(destination.gameObject);
        }
    }

    /// <summary>
    /// Looks up the core mission for the saved mission id; if there is none, nothing is added.
    /// Types 2 and 3 attach to an existing spot's screen marker, while 303 treats starMapItem as a
    /// link id and places a new scene object on that link. Each path adds a large marker and a
    /// small sign registered as "MyCoreMission" for OnStory.
    /// </summary>
    private void AddCoreMission()
    {
        CoreMission c = (CoreMission)DataManager.Instance.coreMissions[SavedDataManager.Instance.myData.missionId];
        if (c != null) {
            switch (c.starMapType)
            {
                case 2: // ship
                case 3: // planet
                    Debug.Log("AddCoreMission 2 or 3");
                    Debug.Log(c.starMapItem);
                    // A spot name that is not registered leaves destination null and adds nothing.
                    UIStarMapItem destination = (UIStarMapItem)starMapItems[c.starMapItem];
                    if(destination != null)
                    {                        
                        GameObject guiObject = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI CoreMission"), Vector3.forward * 10, Quaternion.identity);
                        guiObject.transform.parent = this.guiRoot;
                        UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                        mapItem.mapItem = destination.mapItem;

                        GameObject smallGui = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI CurrentCoreMission"), Vector3.forward * 10, Quaternion.identity);
                        GUITexture guiTexture = smallGui.GetComponent<GUITexture>();
                        // The small sign is parented to this object, not guiRoot, so SetMapActive
                        // does not toggle it.
                        smallGui.transform.parent = this.transform;
                        UIStarMapItem smallMapItem = smallGui.GetComponent<UIStarMapItem>();
                        smallMapItem.mapItem = destination.mapItem;
                        currentMissionSign = smallGui;

                        starMapItems["MyCoreMission"] = smallMapItem;
                        starMapItems3D["MyCoreMission"] = smallMapItem.mapItem.gameObject;

                        missionBtn.SetActive(true);

                        missionUI.Add(guiObject);

                        storyBtn.SetActive(true);
                    }

                    break;
                case 303:
                    try
                    {
                        // A non-numeric value or an unknown link id throws before anything is
                        // spawned, and the empty catch leaves the map without a core-mission
                        // marker.
                        int link = int.Parse(c.starMapItem);

                        UIMapConnection uiMapConnection = (UIMapConnection)guiMapConnections[link];

                        // Midpoint of the link: endpoints at (0,0,0) and (10,2,0) give (5,1,0).
                        Vector3 position = (uiMapConnection.from.position + uiMapConnection.to.position) / 2;

                        GameObject mapItem = (GameObject)Instantiate(Resources.Load("StarMap/MapItem"), position, Quaternion.identity);
                        // Parented to the map root so the marker point moves with panning.
                        mapItem.transform.parent = mapPosition.transform;



                        GameObject guiObject = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI CoreMissionInLink"), Vector3.forward * 10, Quaternion.identity);
                        guiObject.transform.parent = this.guiRoot;
                        // Reuses the destination variable declared in the case above; a switch
                        // shares one scope across cases.
                        destination = guiObject.GetComponent<UIStarMapItem>();
                        destination.mapItem = mapItem.transform;

                        GameObject smallGui = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI CurrentMission"), Vector3.forward * 10, Quaternion.identity);
                        GUITexture guiTexture = smallGui.GetComponent<GUITexture>();
                        // Shifts the sign by Constant.missionIconOffset while keeping its size.
                        guiTexture.pixelInset = new Rect(Constant.missionIconOffset.x, Constant.missionIconOffset.y, guiTexture.pixelInset.width, guiTexture.pixelInset.height);                        
                        smallGui.transform.parent = this.transform;
                        UIStarMapItem smallMapItem = smallGui.GetComponent<UIStarMapItem>();
                        smallMapItem.mapItem = destination.mapItem;

                        starMapItems["MyCoreMission"] = smallMapItem;
                        starMapItems3D["MyCoreMission"] = smallMapItem.mapItem.gameObject;

                        missionBtn.Show(0f, 0.5f);

                        missionUI.Add(guiObject);
                        missionMapItems.Add(mapItem);

                        storyBtn.SetActive(true);
                    }
                    catch
                    {
                    }

                    break;

            }
        }
    }

    private void AddCurrentMissionSmuggling()
    {
    }

    private void AddCurrentSmugglingDestination()
    {
    }

    private void AddCurrentRobberyDestination()
    {
    }

    private void AddCurrentMercenaryDestination()
    {
    }

    /// <summary>
    /// Destroys the current mission sign if one exists, clears the reference and hides the mission
    /// button over 0.5 s.
    /// </summary>
    private void RemoveDestination()
    {
        if (currentMissionSign != null)
        {
            DestroyObject(currentMissionSign);
        }
        currentMissionSign = null;

        missionBtn.Hide(0f, 0.5f);
    }

    private void AddCurrentMissionRobbery()
    {
        Debug.Log("AddCurrentMissionRobbery");
    }

    private void AddCurrentMissionMercenary()
    {
    }

    private void AddMissionRobbery()
    {
        // robbery need mission item
        foreach (MissionRobbery item in StarPortDataManager.Instance.missionRobbery)
        {
            if (SavedDataManager.Instance.missionType == 0)
            {
            }
        }
    }

    private void AddMissionMercenary()
    {
    }

    /// <summary>
    /// Runs once per spot found; the spot whose name equals the saved current location becomes
    /// "MyPosition" in both tables. If several spots share that name, the last one wins.
    /// </summary>
    private void AddMyPositionIfMatch(string _mapItemName, Transform _position)
    {
        if (SavedDataManager.Instance.myData.currentLocation == _mapItemName)
        {
            GameObject guiObject = (GameObject)Instantiate(Resources.Load("StarMap/GUI MyPosition"), Vector3.zero, Quaternion.identity);
            guiObject.transform.parent = this.guiRoot;

            UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
            mapItem.mapItem = _position;

            starMapItems["MyPosition"] = mapItem;
            starMapItems3D["MyPosition"] = _position.gameObject;
        }
    }

    /// <summary>
    /// Checks the spot against the active mission's target, chosen by missionType: starportTo for
    /// 1, destination for 2 and 3. On a match it spawns that mission's marker, registers
    /// "MyDestination" for OnMission and enables the mission button.
    /// </summary>
    private void AddDestinationIfMatch(string _mapItemName, Transform _position)
    {
        switch (SavedDataManager.Instance.missionType)
        {
            case 1:
                MissionSmuggling missionSmuggling = SavedDataManager.Instance.missionSmuggling;
                if (missionSmuggling != null && missionSmuggling.starportTo == _mapItemName)
                {
                    GameObject guiObject = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI Smuggling"), Vector3.forward, Quaternion.identity);
                    guiObject.transform.parent = this.guiRoot;
                    UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                    mapItem.mapItem = _position;

                    starMapItems["MyDestination"] = mapItem;
                    starMapItems3D["MyDestination"] = _position.gameObject;

                    missionBtn.SetActive(true);

                }
                break;
            case 2:
                MissionRobbery missionRobbery = SavedDataManager.Instance.missionRobbery;
                if (missionRobbery != null && missionRobbery.destination == _mapItemName)
                {
                    GameObject guiObject = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI Robbery"), Vector3.forward, Quaternion.identity);
                    guiObject.transform.parent = this.guiRoot;
                    UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                    mapItem.mapItem = _position;

                    starMapItems["MyDestination"] = mapItem;
                    starMapItems3D["MyDestination"] = _position.gameObject;

                    missionBtn.SetActive(true);
                }
                break;
            case 3:
                MissionMercenary missionMercenary = SavedDataManager.Instance.missionMercenary;
                if (missionMercenary != null && missionMercenary.destination == _mapItemName)
                {
                    GameObject guiObject = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI Mercenary"), Vector3.forward, Quaternion.identity);
                    guiObject.transform.parent = this.guiRoot;
                    UIStarMapItem mapItem = guiObject.GetComponent<UIStarMapItem>();
                    mapItem.mapItem = _position;

                    starMapItems["MyDestination"] = mapItem;
                    starMapItems3D["MyDestination"] = _position.gameObject;

                    missionBtn.SetActive(true);
                }
                break;
        }
    }

    // Update is called once per frame
    void Update() {
        // With input disabled the map neither pans nor eases toward its target.
        if (Constant.inputDisabled)
        {
            return;
        }

        Vector2 offset = Vector2.zero;
        int count = Input.touchCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Touch t = Input.GetTouch(i);

                // Only touches moving more than 10 px in a frame count.
                if (t.deltaPosition.magnitude > 10f)
                {
                    // A delta of (20,0) with factor 0.025 adds (0.5,0); qualifying touches are
                    // summed, so two fingers moving together pan twice as far.
                    offset = offset + (t.deltaPosition * touchFactor);
                }
            }
            mapOffset += offset;

        }

        Vector3 converted = mapOriginalPos;
        // Moves a fraction deltaTime*2 of the remaining gap each frame (about 3.3% at 60 fps),
        // which gives an exponential ease; z stays fixed. Lerp clamps, so a frame of 0.5 s or
        // longer snaps straight to the target.
        mapPosition.transform.position = (Vector3.Lerp(mapPosition.transform.position, new Vector3(converted.x + mapOffset.x, converted.y + mapOffset.y, converted.z), Time.deltaTime * 2));


    }

    #region button event
    /// <summary>
    /// Chooses mapOffset so the target point comes to rest at mapOriginalPos in x and y, whatever
    /// the current pan. Example: original (0,0), map now at (2,1), target at (5,3) gives offset
    /// (-3,-2); the map moves by (-5,-3), which carries the target to (0,0).
    /// </summary>
    void OnHomeHelper()
    {
        Vector3 converted = ((GameObject)starMapItems3D["MyPosition"]).transform.position;
        mapOffset = new Vector2(-converted.x + mapPosition.transform.position.x, -converted.y + mapPosition.transform.position.y);

        Debug.Log(String.Format("mapOriginalPos:{0} home:{1}", mapPosition.transform.position, converted));
    }

    void OnHome()
    {
        loadScene.PlaySfx(0);
        OnHomeHelper();

        Debug.Log("onhome");
    }

    /// <summary>
    /// Centres on "MyDestination" the same way; does nothing when no destination is registered.
    /// </summary>
    void OnMission()
    {
        loadScene.PlaySfx(0);

        if (starMapItems3D["MyDestination"] != null)
        {
            Debug.Log("OnDestination");
            Vector3 converted = ((GameObject)starMapItems3D["MyDestination"]).transform.position;
            mapOffset = new Vector2(-converted.x + mapPosition.transform.position.x, -converted.y + mapPosition.transform.position.y);

            Debug.Log(String.Format("mapOriginalPos:{0} home:{1}", mapPosition.transform.position, converted));
        }
    }

    /// <summary>
    /// Centres on "MyCoreMission"; does nothing when no core-mission sign is registered.
    /// </summary>
    void OnStory()
    {
        loadScene.PlaySfx(0);

        if (starMapItems3D["MyCoreMission"] != null)
        {
            Debug.Log("MyCoreMission");
            Vector3 converted = ((GameObject)starMapItems3D["MyCoreMission"]).transform.position;
            mapOffset = new Vector2(-converted.x + mapPosition.transform.position.x, -converted.y + mapPosition.transform.position.y);

            Debug.Log(String.Format("mapOriginalPos:{0} home:{1}", mapPosition.transform.position, converted));
        }
    }



    #endregion

    /// <summary>
    /// Shows or hides the map root and all screen markers under guiRoot, skipping either one if it
    /// is null.
    /// </summary>
    public void SetMapActive(bool _status)
    {
        if (mapPosition != null)
        {
            mapPosition.SetActiveRecursively(_status);
        }

        if (guiRoot != null)
        {
            guiRoot.gameObject.SetActiveRecursively(_status);
        }
    }
}
