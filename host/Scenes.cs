// The start's scene table: what Unity would load from a scene file. Loading a scene by name creates
// its root objects with the controller components that run it, and the UI root under which its
// panels open; each controller's empty inspector fields get a component of the field's type found
// on that object, else a blank one. Nothing else of a scene is written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Register gives Engine the Load method and the build order. Load turns a scene's table lines into
/// objects in three passes: it creates objects, tags and components line by line, then applies
/// every "&gt; " bind, then fills the remaining null component fields of each component it added,
/// and only then activates the new roots. Tap, Where and Show serve the command line's taps and
/// read the live scene through GameObject lookups, so they work on whatever Load built.
/// </summary>
public static class Scenes
{
	/// <summary>A port loaded additively into StarportOutScene: its buildings and the interior's controller.</summary>
	static readonly string[] port = {
		"SceneParent/Starport #Starport",
		"SceneParent/Starport/Entrance #Entrance4",
		"SceneParent/IA #Building0",
		"SceneParent/IA/Entrance #Entrance0",
		"SceneParent/IA/Dock | BoxCollider CommandOnCollision",
		"SceneParent/Factory #Building1",
		"SceneParent/Factory/Entrance #Entrance1",
		"SceneParent/Factory/Dock | BoxCollider CommandOnCollision",
		"SceneParent/MinePlant #Building2",
		"SceneParent/MinePlant/Entrance #Entrance2",
		"SceneParent/MinePlant/Dock | BoxCollider CommandOnCollision",
		"SceneParent/Market #Building3",
		"SceneParent/Market/Entrance #Entrance3",
		"SceneParent/Market/Dock | BoxCollider CommandOnCollision",
		"GameController | StarportSceneManagerNew",
	};

	/// <summary>
	/// One line an object: "path [#Tag] [| Component ...] [> Controller.field ...]"; parents come first.
	/// "> Controller.field" sets that inspector field of the scene's controller (the one above this
	/// object, else the first listed) to this object (or its component of the field's type); an array
	/// field gets it in its first empty element, else added. "- Controller.field ..." leaves those fields empty: the controller opens
	/// them itself.
	/// </summary>
	static readonly Dictionary<string, string[]> table = new Dictionary<string, string[]>
	{
		{ "NewTitleScene", WithLoadingPanels("UI Root Title/Camera", new[] {
			"GameController #GameController | TitleSceneManager LoadScene",
			"UI Root Title/Camera/AnchorCenter/UI AdjustPosition #Center",
			"UI Root Title/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom > TitleSceneManager.panelBottom",
			"UI Root Title/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom/Button Continue | UIButton UIButtonMessageProp > UIButtonMessageProp.triggerMethod=OnClick > UIButtonMessageProp.functionName=OnContinue",
		}) },
		{ "PreloadScene", new[] {
			"Preload | PreloadSceneTestManager",
		} },
		{ "Freeport", port },
		{ "Newport", port },
		{ "MapScene", WithLoadingPanels("UI Root Map/Camera", new[] {
			"GameController #GameController | GMManager LoadScene StoryController FuelCalculator UIDateCalculator > FuelCalculator.autoUpdate=true > StoryController.currentScene=MapScene",
			"- StoryController.uiSubTitle StoryController.uiMissionObjective",
			"GameController | UIDialogController",
			"Main Camera #FreeCamera | Camera MapSceneCamera",
			"Player #Player | GMControl Rigidbody > GMMap.player > MapSceneCamera.player",
			"Galaxy Map #GM_position | GMMap > GMMap.names=Freeport,Gate Alpha,Newport,Ironhold",
			"Galaxy Map/Freeport > GMMap.locations > Transform.localPosition=0,0,0",
			"Galaxy Map/Gate Alpha > GMMap.locations > Transform.localPosition=0,0,1500",
			"Galaxy Map/Newport > GMMap.locations > Transform.localPosition=1500,0,0",
			"Galaxy Map/Ironhold > GMMap.locations > Transform.localPosition=3000,0,3000",
			"Galaxy Map > GMMap.mapItemSystem=1,1,1,2",
			"Galaxy Map/Sol > GMMap.sunLocations > Transform.localPosition=490,0,490",
			"Galaxy Map/Vega > GMMap.sunLocations > Transform.localPosition=3220,0,3220",
			"UI Root Map/Camera/AnchorCenter #AnchorCenter",
			"UI Root Map/Camera/AnchorCenter/UI AdjustPosition #Center",
			"UI Root Map/Camera/AnchorBottomLeft #AnchorBottomLeft",
			"UI Root Map/Camera/AnchorCenter > GMMap.mapParent",
			"UI Root Map/Camera/AnchorBottomLeft > GMMap.uiParent",
			"UI Root Map/Camera/AnchorTopLeft/Panel Player | UIPlayerInMap > UIPlayerInMap.modeSprites=u14_mode_normal,u14_mode_pirate",
			"UI Root Map/Camera/AnchorTopLeft/Panel Player/Button Mode | UIButton UIButtonMessageProp > UIButtonMessageProp.functionName=OnPirateMode",
			"UI Root Map/Camera/AnchorBottomRight/Panel Landing | UILanding UICheckboxControlledObject > GMMap.uiLanding",
			"UI Root Map/Camera/AnchorBottomRight/Panel Landing/Button Dock | UIButton UIButtonMessageProp > UILanding.btnDock > UIButtonMessageProp.triggerMethod=OnClick > UIButtonMessageProp.functionName=OnDock",
			"UI Root Map/Camera/AnchorBottomRight/Panel Landing/Button Wander | UIButton > UILanding.btnWander",
			"UI Root Map/Camera/AnchorBottomRight/Panel Escape | UIEscape",
			"UI Root Map/Camera/AnchorBottomRight/Panel Escape/Button Escape | UICheckboxControlledObject > UIEscape.guiButtonEscape",
			"UI Root Map/Camera/AnchorBottomRight/Panel Escape/Button Escape/Button | UISlicedSprite UIButton UIButtonMessageProp > UIButtonMessageProp.triggerMethod=OnClick > UIButtonMessageProp.functionName=OnEscape > UIButtonMessageProp.target=@UI Root Map/Camera/AnchorBottomRight/Panel Escape",
			"UI Root Map/Camera/AnchorBottomRight/Panel Escape/Panel Cancel | UIPanel UICheckboxControlledObject > UIEscape.guiPanelCancel",
			"UI Root Map/Camera/AnchorBottomRight/Panel Escape/Panel Cancel/Count Down | UILabel > UIEscape.guiCountDown > GameObject.active=false",
			"UI Root Map/Camera/AnchorBottomRight/Panel Escape/Panel Cancel/Button Cancel | UIButton UIButtonMessageProp > UIButtonMessageProp.triggerMethod=OnClick > UIButtonMessageProp.functionName=OnCancel > UIButtonMessageProp.target=@UI Root Map/Camera/AnchorBottomRight/Panel Escape > GameObject.active=false",
		}) },
		{ "BattleScene", WithLoadingPanels("UI Root Battle/Camera", new[] {
			"GameController #GameController | BattleSceneManager LoadScene StoryController > StoryController.currentScene=MapScene",
			"- StoryController.uiSubTitle StoryController.uiMissionObjective UIButtonSelf.uiCamera",
			"- ComputerControlNew.enemyComputer ComputerControlNew.battleControl ComputerControlNew.playerControl ComputerControlNew.uiTargetShip ComputerControlNew.uiTargetShipStatic",
			"- ShipMoveCircleNew.enemy ShipMoveCircleNew.leader ShipMoveCircleNew.enemyShipMove",
			"FreeCamera #FreeCamera | FreeCameraNew",
			"Target Mark > FreeCameraNew.targetMark",
			"Target Center > FreeCameraNew.targetCenter",
			"Enemy Circle > FreeCameraNew.enemyCircle",
			"FreeCamera/Main Camera #MainCamera | Camera",
			"FreeCamera/Speed Effect > BattleControlNew.comeraSpeedEffect",
			"UI Root Battle/Camera/AnchorCenter/UI AdjustPosition #Center",
			"UI Root Battle/Camera/AnchorCenter/Grey Circle | MeshRenderer > BattleControlNew.greyCircle",
			"UI Root Battle/Camera/AnchorCenter/Low Hp > BattleControlNew.lowHpEffect",
			"UI Root Battle/Camera/AnchorCenter/Stun > BattleControlNew.guiStun",
			"UI Root Battle/Camera/AnchorCenter/Slow > BattleControlNew.guiSlow",
			"UI Root Battle/Camera/AnchorCenter/Injury Top > BattleControlNew.injuries",
			"UI Root Battle/Camera/AnchorCenter/Injury Right > BattleControlNew.injuries",
			"UI Root Battle/Camera/AnchorCenter/Injury Bottom > BattleControlNew.injuries",
			"UI Root Battle/Camera/AnchorCenter/Injury Left > BattleControlNew.injuries",
			"UI Root Battle/Camera/AnchorCenter/Target Count | Animation > BattleControlNew.targetCountObject",
			"UI Root Battle/Camera/AnchorTop/UI AdjustPosition/Panel Caution | GuiCaution > BattleControlNew.guiCaution",
			"UI Root Battle/Camera/AnchorTopLeft/UI AdjustPosition/Button Pause > BattleControlNew.guiPauseBtn",
			"UI Root Battle/Camera/AnchorBottomLeft #AnchorBottomLeft",
			"UI Root Battle/Camera/AnchorBottomLeft/UI AdjustPosition/Panel/Panel JoystickBtn > BattleControlNew.joystickPanel",
			"UI Root Battle/Camera/AnchorBottomLeft/UI AdjustPosition/Button Defense | UIButtonMessageProp UIButtonSelf > BattleControlNew.defenseBtn > BattleControlNew.guiDefenseBtn",
			"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel #UIPlayer | UIPlayer",
			"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel Charge1 > UIPlayer.chargeBars",
			"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel Charge2 > UIPlayer.chargeBars",
			"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel Reloading1 > UIPlayer.reLoading > UIPlayer.reloadingBars > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel Reloading2 > UIPlayer.reLoading > UIPlayer.reloadingBars > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Magnify > BattleControlNew.guiTurnBtn",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon1 #WeaponBtn1 | UIButtonWeaponNew",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon1/Background | UISlicedSprite",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon1/Grey > BattleControlNew.weaponGreyBG",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Weapon1 Position > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon2 #WeaponBtn2 | UIButtonWeaponNew",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon2/Background | UISlicedSprite",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon2/Grey > BattleControlNew.weaponGreyBG",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Weapon2 Position > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon3 #WeaponBtn3 | UIButtonWeaponNew",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon3/Background | UISlicedSprite",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon3/Grey > BattleControlNew.weaponGreyBG",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Weapon3 Position > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon4 #WeaponBtn4 | UIButtonWeaponNew",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon4/Background | UISlicedSprite",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon4/Grey > BattleControlNew.weaponGreyBG",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Weapon4 Position > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon5 #WeaponBtn5 | UIButtonWeaponNew",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon5/Background | UISlicedSprite",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon5/Grey > BattleControlNew.weaponGreyBG",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Weapon5 Position > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Hit Count > BattleControlNew.weaponButtonMisc",
			"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Target Count > BattleControlNew.weaponButtonMisc",
			"Me #Player | Rigidbody BattleControlNew EngineFireControl > BattleSceneManager.battleControl > Rigidbody.drag=1",
			"Me/Player Dummy",
			"Enemy | Rigidbody ComputerControlNew ShipMoveCircleNew EngineFireControl > BattleSceneManager.enemyControls > Rigidbody.drag=1 > Transform.localPosition=0,0,1540 > Transform.localEulerAngles=0,180,0",
			"Enemy/EnemyDummy > ShipMoveCircleNew.dummy",
			"Enemy/Low Hp > ComputerControlNew.lowHpEffect",
			"Wingman1 | Rigidbody ComputerControlNew ShipMoveCircleNew EngineFireControl > BattleSceneManager.wingmanControls > Rigidbody.drag=1 > Transform.localPosition=-300,0,0 > ComputerControlNew.explosionEffect=@Effects/Explosion > ComputerControlNew.explosionEffectSimple=@Effects/Explosion",
			"Wingman1/EnemyDummy > ShipMoveCircleNew.dummy",
			"Wingman1/Low Hp > ComputerControlNew.lowHpEffect",
			"Wingman2 | Rigidbody ComputerControlNew ShipMoveCircleNew EngineFireControl > BattleSceneManager.wingmanControls > Rigidbody.drag=1 > Transform.localPosition=300,0,0 > ComputerControlNew.explosionEffect=@Effects/Explosion > ComputerControlNew.explosionEffectSimple=@Effects/Explosion",
			"Wingman2/EnemyDummy > ShipMoveCircleNew.dummy",
			"Wingman2/Low Hp > ComputerControlNew.lowHpEffect",
			"Effects/Explosion > BattleControlNew.explosionEffect > BattleControlNew.explosionEffectSimple > ComputerControlNew.explosionEffect > ComputerControlNew.explosionEffectSimple",
		}) },
		{ "StarportOutScene", new[] {
			"Main Camera #MainCamera | Camera > StarportOutManager.spaceCamera",
			"FreeCamera #FreeCamera | FollowCamera",
			"Fleet/Player | Rigidbody ShipMoveSpace EngineFireControl > StarportOutManager.player > FollowCamera.player > UIAimCenter.target",
			"Fleet/Ally1 | Rigidbody ShipMoveSpace > StarportOutManager.player",
			"Fleet/Ally2 | Rigidbody ShipMoveSpace > StarportOutManager.player",
			"UI Root StarportOut/Camera | UICamera > StarportOutManager.uiCamera",
			"UI Root StarportOut/Camera/AnchorBottomLeft",
			"UI Root StarportOut/Camera/AnchorBottomLeft Labels #AnchorBottomLeft",
			"UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition #Center > StarportOutManager.uiParent > StoryController.dialogParent",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar #TopBar > StarportOutManager.topBar",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar #TopButtonBar > StarportOutManager.topButtonBar",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Hide > StarportOutManager.btnHideSprite",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Fleet | UIButton UIButtonMessageProp > UIButtonMessageProp.triggerMethod=OnClick > UIButtonMessageProp.functionName=OnFleetNInventory",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Xmas > StarportOutManager.christmasBtn",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Xmas/Background | UISlicedSprite",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameMoney/Label | UILabel UIAnimatedText > StarportOutManager.money",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameCredit/Label | UILabel UIAnimatedText > StarportOutManager.credit",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Level | UILabel > StarportOutManager.level",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/CargoHold | UILabel > StarportOutManager.cargoHold",
			"UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Starport | UILabel > StarportOutManager.starport",
			"UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Button MainMenu > StarportOutManager.btnMainMenu",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock | UIButton UIButtonMessageProp > UIButtonMessageProp.triggerMethod=OnClick > UIButtonMessageProp.functionName=OnDock",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave | UIButton UIButtonMessageProp > UIButtonMessageProp.triggerMethod=OnClick > UIButtonMessageProp.functionName=OnLeave",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel | UILanding UICheckboxControlledObject > StarportOutManager.dockDialog",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel/Button IA | UIButton BoxCollider UIButtonMessageProp > UILanding.buttons > UIButtonMessageProp.functionName=OnDockIA > UIButtonMessageProp.triggerMethod=OnClick",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel/Button Factory | UIButton BoxCollider UIButtonMessageProp > UILanding.buttons > UIButtonMessageProp.functionName=OnDockFactory > UIButtonMessageProp.triggerMethod=OnClick",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel/Button MinePlant | UIButton BoxCollider UIButtonMessageProp > UILanding.buttons > UIButtonMessageProp.functionName=OnDockMinePlant > UIButtonMessageProp.triggerMethod=OnClick",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel/Button Market | UIButton BoxCollider UIButtonMessageProp > UILanding.buttons > UIButtonMessageProp.functionName=OnDockMarket > UIButtonMessageProp.triggerMethod=OnClick",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel/Button Starport | UIButton BoxCollider UIButtonMessageProp > UILanding.buttons > UIButtonMessageProp.functionName=OnDockStarport > UIButtonMessageProp.triggerMethod=OnClick",
			"UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel/Button Cancel | UIButton UIButtonMessageProp > UIButtonMessageProp.functionName=OnDockCancel > UIButtonMessageProp.triggerMethod=OnClick",
			"UI Root StarportOut/Camera/AnchorCenter/Aim Center | UIAimCenter > StarportOutManager.aimCenter > FollowCamera.aimCenter",
			"- StoryController.uiSubTitle StoryController.uiMissionObjective",
			"GameController #GameController | StarportOutManager LoadScene StoryController FittingController GalaxyMapController UIDialogController IapController PurchaseFlowController PurchaseRecordManager SDNet FacebookController",
			"- StarportOutManager.testMessage StarportOutManager.btnAddSpeed StarportOutManager.btnMinusSpeed StarportOutManager.btnAddTurn StarportOutManager.btnMinusTurn StarportOutManager.btnAddDrag StarportOutManager.btnMinusDrag StarportOutManager.btnAddMass StarportOutManager.btnMinusMass",
		} },
		{ "TestCutScene", new[] {
			"TestCutScene | TestCutSceneController Fps",
			"Starport/Entrance #Entrance4 > Transform.localPosition=0,0,500",
			"FreeCamera/Main Camera #MainCamera | Camera",
			"Fleet/Player/Ship #Ship0",
		} },
	};

	/// <summary>
	/// The model tuner (StarportOutTunerScene): StarportOutScene with the developer's readout, which
	/// StarportOutManager takes as the test build, the buttons that pick the tuned ship and its
	/// model, and the eight that tune its speed, turn, drag and mass while held.
	/// </summary>
	static Scenes()
	{
		// Every tuner line starts with this prefix, so all of its objects sit under one Tuner node
		// below AnchorTopLeft's UI AdjustPosition, which the StarportOutScene lines already
		// create.
		const string tuner = "UI Root StarportOut/Camera/AnchorTopLeft/UI AdjustPosition/Tuner/";
		// Static field initialisers run before this constructor body, so table already holds
		// StarportOutScene here. The copy keeps its "- StarportOutManager.testMessage ..." line,
		// but that list only stops blank filling, and the binds added below set testMessage and
		// the btn fields first.
		var lines = new List<string>(table["StarportOutScene"]) { tuner + "Message | UILabel > StarportOutManager.testMessage" };
		// For "ChangeTestShip" this adds ".../Tuner/Button ChangeTestShip | UIButtonMessageProp >
		// UIButtonMessageProp.functionName=ChangeTestShip >
		// UIButtonMessageProp.triggerMethod=OnClick", a button whose message has the same name as
		// the button.
		foreach (string pick in new[] { "ChangeTestShip", "ChangeModelAdd", "ChangeModelMinus" })
			lines.Add(tuner + "Button " + pick + " | UIButtonMessageProp > UIButtonMessageProp.functionName=" + pick + " > UIButtonMessageProp.triggerMethod=OnClick");
		// For "AddSpeed" this adds ".../Tuner/Button AddSpeed | UIButtonMessageProp >
		// StarportOutManager.btnAddSpeed". These buttons set no functionName; they are only bound
		// into the manager's field of the same name.
		foreach (string tune in new[] { "AddSpeed", "MinusSpeed", "AddTurn", "MinusTurn", "AddDrag", "MinusDrag", "AddMass", "MinusMass" })
			lines.Add(tuner + "Button " + tune + " | UIButtonMessageProp > StarportOutManager.btn" + tune);
		// The tuner scene is added under a new key after the table is built, so it loads by name
		// but is not in BuildOrder.
		table["StarportOutTunerScene"] = lines.ToArray();
	}

	/// <summary>
	/// A scene's lines with the loading, saving and black covers that its LoadScene fades, under the
	/// UI camera.
	/// </summary>
	static string[] WithLoadingPanels(string camera, string[] lines)
	{
		// The panel lines go after the scene's own lines. Load applies binds only after every
		// object exists, so their place in the list does not matter.
		var all = new List<string>(lines);
		foreach (string panel in new[] { "Loading", "Saving", "Black" })
		{
			// For camera "UI Root Title/Camera" and panel "Loading" this gives "UI Root
			// Title/Camera/Panel Loading | UIFullScreen > LoadScene.panelLoading". LoadScene sits
			// on GameController, not above the panel, so Bind falls back to the first LoadScene in
			// the scene.
			all.Add(camera + "/Panel " + panel + " | UIFullScreen > LoadScene.panel" + panel);
			// The scene has three UIFullScreen panels to choose from. Bind prefers the one on an
			// ancestor, so each Cover goes into its own panel's children array.
			all.Add(camera + "/Panel " + panel + "/Cover | UISprite > UIFullScreen.children");
		}
		return all.ToArray();
	}

	/// <summary>
	/// Engine.BuildScenes receives this list as it is. TestCutScene and the tuner scene are in the
	/// table but not here, so they load only by name.
	/// </summary>
	public static readonly string[] BuildOrder = { "PreloadScene", "NewTitleScene", "StarportOutScene", "Freeport", "Newport", "MapScene", "BattleScene" };

	/// <summary>Hands the scene loader to the Unity stand-in.</summary>
	public static void Register()
	{
		// Register has to run before Application.LoadLevel, as Program does; until then Engine has
		// no loader for the table's scenes.
		Engine.SceneLoader = Load;
		Engine.BuildScenes = BuildOrder;
	}

	/// <summary>
	/// Returns false and builds nothing for a name missing from the table; otherwise it builds the
	/// scene and returns true. With additive set, a root whose name is already in the scene is
	/// extended instead of duplicated.
	/// </summary>
	public static bool Load(string scene, bool additive)
	{
		string[] lines;
		if (!table.TryGetValue(scene, out lines))
			return false;
		// roots holds this load's new root objects, which stay inactive until the end. controllers
		// holds every component added through a "|" list, in line order. binds holds each "> "
		// target with the object it came from, applied later. empty holds the "Type.field" names
		// that FillInspectorFields skips.
		var roots = new List<GameObject>();
		var controllers = new List<Component>();
		var binds = new List<KeyValuePair<GameObject, string>>();
		var empty = new List<string>();
		foreach (string line in lines)
		{
			// A "- " line creates no object. Its names apply to the whole scene, whichever line
			// they follow, because filling happens after every line is read.
			if (line.StartsWith("- "))
			{
				empty.AddRange(line.Substring(2).Split(' ', StringSplitOptions.RemoveEmptyEntries));
				continue;
			}
			// The line is split on '>' first, so a path, tag or component list can't contain '>'.
			// For "Player #Player | GMControl Rigidbody > GMMap.player > MapSceneCamera.player",
			// bind[0] is "Player #Player | GMControl Rigidbody " and the two targets follow it.
			string[] bind = line.Split('>');
			string[] parts = bind[0].Split('|');
			// head[0] is the path and head[1], when present, is the tag. For "Player #Player "
			// these are "Player " and "Player", and both are trimmed where they are used.
			string[] head = parts[0].Trim().Split('#');
			// Node reuses an object that an earlier line with the same path made, so several lines
			// can add components or binds to one object, as the "Galaxy Map" lines do.
			GameObject go = Node(head[0].Trim(), roots, additive);
			if (head.Length > 1)
				go.tag = head[1].Trim();
			// Every component added here counts as a controller, Rigidbody and UIButton included.
			// Each one can therefore be named as a bind target by its type name, and each has its
			// fields filled later. An unknown type name throws in FindType.
			if (parts.Length > 1)
				foreach (string type in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
					controllers.Add(go.AddComponent(FindType(type)));
			// Binds wait until every line has run, so a target may name a controller or an "@"
			// path that a later line creates. StarportOutScene relies on this: its
			// StarportOutManager sits on GameController, which is listed near the end.
			for (int b = 1; b < bind.Length; b++)
				binds.Add(new KeyValuePair<GameObject, string>(go, bind[b].Trim()));
		}
		// Binds run in line order, and for array fields that order becomes the order of the
		// elements.
		foreach (var b in binds)
			Bind(b.Key, b.Value, controllers, roots, additive);
		// Filling comes after binding, so only fields that are still null get a found or a blank
		// component.
		foreach (Component c in controllers)
			FillInspectorFields(c, empty);
		// Node makes each new root inactive, and it is switched on only here, after every field
		// has been bound and filled. Roots that an additive load reused through GameObject.Find
		// are not in this list and are left as they are.
		foreach (GameObject root in roots)
			root.SetActive(true);
		return true;
	}

	/// <summary>
	/// Looks in the Game assembly, then in Stubs under the bare name, then in Stubs under
	/// UnityEngine.; a name such as Rigidbody that neither of the first two holds resolves as
	/// UnityEngine.Rigidbody. The last lookup throws when nothing matches, so a misspelt type stops
	/// the load.
	/// </summary>
	static Type FindType(string name)
	{
		return Type.GetType(name + ", Game") ?? Type.GetType(name + ", Stubs") ?? Type.GetType("UnityEngine." + name + ", Stubs", true);
	}

	/// <summary>
	/// A target without '=' has the form "Controller.field". The controller is the component of
	/// that type name on this object or on an ancestor, else the first one listed in the scene;
	/// that controller and its public field must exist. The field then receives this object, or
	/// this object's component of the field's type.
	/// </summary>
	static void Bind(GameObject go, string target, List<Component> controllers, List<GameObject> roots, bool additive)
	{
		// Any '=' makes the target a value rather than a field bind, so
		// "UIButtonMessageProp.functionName=OnDock" goes to SetValue.
		if (target.Contains("="))
		{
			SetValue(go, target, roots, additive);
			return;
		}
		string[] names = target.Split('.');
		// IsChildOf also counts the object itself, so a controller on the same object wins. No
		// ComputerControlNew sits above Effects/Explosion, so its explosion binds reach only the
		// first one, on Enemy; the wingmen set theirs with "=@Effects/Explosion".
		Component controller = controllers.Find(c => c.GetType().Name == names[0] && go.transform.IsChildOf(c.transform))
			?? controllers.Find(c => c.GetType().Name == names[0]);
		FieldInfo f = controller.GetType().GetField(names[1], BindingFlags.Instance | BindingFlags.Public);
		// For an array field the element type decides what is stored, so one rule serves both
		// single and array fields.
		Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
		object value = go;
		// A GameObject field takes the object itself. Any other type takes the object's component
		// of that type, added on the spot when missing, so a bare path line such as "Target Mark >
		// FreeCameraNew.targetMark" still yields a component if the field asks for one. Components
		// added here are not in controllers, so they are never filled.
		if (type != typeof(GameObject))
			value = go.GetComponent(type) ?? go.AddComponent(type);
		// An array gains one element per bind, so every line naming the same field, such as
		// BattleControlNew.weaponButtonMisc, lands in it.
		if (f.FieldType.IsArray)
		{
			// EmptyArrays runs only after all binds, so here the array is still null unless the
			// component creates it itself; null is treated as an empty array.
			Array old = (Array)f.GetValue(controller) ?? Array.CreateInstance(type, 0);
			// The first null slot is filled first. BattleControlNew.injuries, starting null, grows
			// from 0 to 4 elements holding Top, Right, Bottom and Left in line order, whereas a
			// preset array of four nulls would be filled in place.
			int free = Array.IndexOf(old, null);
			if (free >= 0)
			{
				old.SetValue(value, free);
				f.SetValue(controller, old);
				return;
			}
			// With no free slot, a copy one element longer takes the old elements, and the new
			// value goes at the end.
			Array list = Array.CreateInstance(type, old.Length + 1);
			old.CopyTo(list, 0);
			list.SetValue(value, old.Length);
			value = list;
		}
		// This is reached for single fields and for the grown array, because the in-place case has
		// already returned.
		f.SetValue(controller, value);
	}

	/// <summary>
	/// "> Component.field=value" sets an inspector value of this object's component (or Transform),
	/// written as in a view; "=@path" sets it to the scene's object at that path.
	/// </summary>
	static void SetValue(GameObject go, string target, List<GameObject> roots, bool additive)
	{
		// Only the first '=' splits the target, so the value may itself contain '='.
		// "Transform.localPosition=0,0,1500" gives the names Transform and localPosition and the
		// value "0,0,1500".
		int eq = target.IndexOf('=');
		string[] names = target.Substring(0, eq).Trim().Split('.');
		// "Transform" and "GameObject" address the object itself. Any other name is looked up as a
		// component already on this object, from its "|" list or an earlier bind, because this
		// lookup adds nothing.
		object component = names[0] == "Transform" ? go.transform : names[0] == "GameObject" ? go : (object)go.GetComponent(FindType(names[0]));
		string value = target.Substring(eq + 1).Trim();
		// "=@path" stores the scene object at that path, which Node creates if no line made it, so
		// the field must accept a GameObject. Any other value goes to ViewReader.Set as text.
		if (value.StartsWith("@"))
			component.GetType().GetField(names[1]).SetValue(component, Node(value.Substring(1), roots, additive));
		else
			ViewReader.Set(component, names[1], value);
	}

	/// <summary>
	/// Finds or creates the object at a '/' path. The root is looked up among this load's roots,
	/// then, on an additive load, among the scene's roots. Each further name is a direct child,
	/// found with Transform.Find or created under its parent, so "Galaxy Map/Freeport" reuses
	/// "Galaxy Map" and adds "Freeport" once.
	/// </summary>
	static GameObject Node(string path, List<GameObject> roots, bool additive)
	{
		string[] names = path.Split('/');
		// This load's new roots are inactive, and in Unity GameObject.Find skips inactive objects,
		// so they are matched through the list first.
		GameObject go = roots.Find(r => r.name == names[0]);
		// A scene loaded additively adds to a root of the same name that is already there.
		if (go == null && additive)
			go = GameObject.Find("/" + names[0]);
		// A new root stays inactive until Load's last pass. It is recorded in roots so that later
		// lines find it and Load activates it.
		if (go == null)
		{
			go = new GameObject(names[0]);
			go.SetActive(false);
			roots.Add(go);
		}
		Transform t = go.transform;
		for (int i = 1; i < names.Length; i++)
		{
			Transform next = t.Find(names[i]);
			if (next == null)
			{
				next = new GameObject(names[i]).transform;
				next.parent = t;
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>
	/// Fills every public instance field whose type is a Component, when the field is still null
	/// and not named in the empty list. The filler is the component of that type on the
	/// controller's own object, else a new child object named after the field that carries a fresh
	/// component. GameObject and value fields are left alone.
	/// </summary>
	static void FillInspectorFields(Component controller, List<string> empty)
	{
		EmptyArrays(controller);
		foreach (FieldInfo f in controller.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// Skips three cases: fields that are not components, fields already set by a bind or
			// by the component itself, and fields named by "- " lines, such as
			// "StoryController.uiSubTitle".
			if (!typeof(Component).IsAssignableFrom(f.FieldType) || (Component)f.GetValue(controller) != null
				|| empty.Contains(controller.GetType().Name + "." + f.Name))
				continue;
			// GetComponent looks only on the controller's own object, so a field whose type is
			// also in that object's "|" list gets that component rather than a blank.
			Component found = controller.GetComponent(f.FieldType);
			if (found == null)
			{
				// The blank is a child of the controller's object and is named after the field, so
				// it shows up in the hierarchy as that object's child with the field's name.
				GameObject blank = new GameObject(f.Name);
				blank.transform.parent = controller.transform;
				found = blank.AddComponent(f.FieldType);
				// The blank gets only empty arrays. Its own component fields stay null, because it
				// is not in the controllers list.
				EmptyArrays(found);
			}
			f.SetValue(controller, found);
		}
	}

	/// <summary>An array field left empty in the inspector is an empty array, as Unity makes it.</summary>
	static void EmptyArrays(Component c)
	{
		// Runs for each controller before its fields are filled, and for each blank. Array fields
		// that binds have already filled are non-null and are kept.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.FieldType.IsArray && f.GetValue(c) == null)
				f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
	}

	/// <summary>
	/// Sends a tap as an NGUI button does: "Message", "Message:arg" or "Object/Path:Message[:arg]"
	/// (a root object is written "/Name:Message"); without a path it goes to the GameController.
	/// "Input:Axis:value" is the player's stick instead.
	/// </summary>
	public static void Tap(string tap)
	{
		// An Input tap skips the receiver lookup. "Input:Horizontal:-1" sets
		// Input.axes["Horizontal"] to -1. The tap needs three parts, and the value must parse as
		// an invariant-culture float, or Parse throws.
		if (tap.StartsWith("Input:"))
		{
			// "Input:Axis:value" holds a stick axis (Horizontal, Vertical) at a value until changed.
			string[] input = tap.Split(':');
			Input.axes[input[1]] = float.Parse(input[2], CultureInfo.InvariantCulture);
			Debug.Log("> input " + input[1] + " = " + input[2]);
			return;
		}
		string[] parts = tap.Split(':');
		// An immediate-mode GUI control: "GUI:Text" presses the button with that text, "GUI:Slider:n" moves a slider to n.
		if (parts[0] == "GUI" && parts.Length > 1)
		{
			Debug.Log("> tap " + tap);
			// Only a three-part "GUI:Slider:n" moves the slider. "GUI:Slider" alone presses a
			// button labelled "Slider", and "GUI:OK:x" presses "OK".
			if (parts.Length == 3 && parts[1] == "Slider")
				Input.guiSlider = float.Parse(parts[2], CultureInfo.InvariantCulture);
			else
				Input.guiButton = parts[1];
			return;
		}
		// "Show:Path/To/Object" prints the texts of the labels (NGUI's and Unity's GUIText) under that object, as the screen shows them.
		if (parts[0] == "Show" && parts.Length == 2)
		{
			// An unknown path prints nothing and logs no error, unlike Where and ordinary taps.
			GameObject shown = GameObject.Find(parts[1]);
			foreach (UILabel label in shown == null ? new UILabel[0] : shown.GetComponentsInChildren<UILabel>())
				Show(label, label.text);
			foreach (GUIText label in shown == null ? new GUIText[0] : shown.GetComponentsInChildren<GUIText>())
				Show(label, label.text);
			return;
		}
		// "Where:Path/To/Object" prints where the object is on the screen, through the main camera.
		if (parts[0] == "Where" && parts.Length == 2)
		{
			// Where projects through Camera.main, so it needs both the object and a main camera.
			GameObject seen = GameObject.Find(parts[1]);
			if (seen == null || Camera.main == null)
			{
				Debug.LogError("Where " + parts[1] + (seen == null ? ": no such object" : ": no camera"));
				return;
			}
			// Where has already flipped p.x and p.y for a point behind the camera, so left/right
			// and up/down name the way to turn toward the object. The distance is in world units,
			// measured from the camera's position.
			Vector3 p = Where(seen.transform);
			Debug.Log(string.Format(CultureInfo.InvariantCulture, "[Where {0}] {1}, {2:0} px {3}, {4:0} px {5} of the centre, {6:0} away", seen.name,
				p.z < 0 ? "behind" : "in front", Mathf.Abs(p.x), p.x < 0 ? "left" : "right", Mathf.Abs(p.y), p.y < 0 ? "down" : "up",
				Vector3.Distance(Camera.main.transform.position, seen.transform.position)));
			return;
		}
		string target = null;
		// The first part names the receiver when there are three parts, or two parts with a '/' in
		// the first. "OnDock:1" therefore sends OnDock with argument 1 to the GameController,
		// while "/Player:OnDock" sends OnDock to the root object Player, which is why a root is
		// written with a leading '/'.
		if (parts.Length == 3 || (parts.Length == 2 && parts[0].Contains("/")))
		{
			target = parts[0];
			// The slice drops the path and leaves either [message] or [message, arg] for the send
			// below.
			parts = parts[1..];
		}
		// Without a path the receiver is the object tagged GameController, the tag the scene lines
		// give with "#GameController"; a path is resolved with GameObject.Find.
		GameObject receiver = target == null ? GameObject.FindWithTag("GameController") : GameObject.Find(target);
		if (receiver == null)
		{
			Debug.LogError("Tap " + tap + ": no such object");
			return;
		}
		Debug.Log("> tap " + tap);
		// With DontRequireReceiver, a message that no component handles is dropped without error,
		// so a misspelt message does nothing beyond the "> tap" log line.
		if (parts.Length == 1)
			receiver.SendMessage(parts[0], SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(parts[0], Argument(parts[1]), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Where an object is on the screen through the main camera: pixels right (x) and up (y) of the
	/// centre, and its depth (z, below 0 behind the camera); behind, the side is the way to turn to it,
	/// as the HUD's marker for an enemy off the screen shows it.
	/// </summary>
	public static Vector3 Where(Transform _object)
	{
		// Subtracting half the screen moves the origin from the bottom-left corner to the centre.
		// On an 800×600 screen, the screen point (500, 200, 10) becomes (100, -100, 10): 100 px
		// right, 100 px down, in front.
		Vector3 p = Camera.main.WorldToScreenPoint(_object.position) - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		// Behind the camera the projection comes out mirrored, so x and y are negated. On 800×600,
		// (500, 200, -10) gives (-100, 100, -10), which is reported as left and up, behind.
		return p.z < 0 ? new Vector3(-p.x, -p.y, p.z) : p;
	}

	/// <summary>
	/// Prints "[Parent/Name] text", or "[Name] text" for a label on a root. StarportOutScene's
	/// level label, for example, prints as "[TopBar/Level] ...".
	/// </summary>
	static void Show(Component label, string text)
	{
		Debug.Log("[" + (label.transform.parent == null ? "" : label.transform.parent.name + "/") + label.gameObject.name + "] " + text);
	}

	/// <summary>
	/// Tries int, then float, then bool, and otherwise keeps the string: "3" gives int 3, "2.5"
	/// gives 2.5f, "1e3" gives 1000f, "True" or "false" gives a bool, and "Freeport" stays a
	/// string. SendMessage passes the value with that type.
	/// </summary>
	static object Argument(string text)
	{
		int i;
		float f;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		bool b;
		if (bool.TryParse(text, out b))
			return b;
		return text;
	}
}
