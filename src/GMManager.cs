using System;
using System.Collections;
using System.IO;
using Sqo;
using UnityEngine;

/// <summary>
/// The galaxy map scene's manager, on the GameController object with LoadScene. It puts the player
/// where he last was on the map (else at the location he is at), places the map's npcs (GMNpc,
/// by npcId * 1000 + roundId in gmNpcs) from the saved map or, on a fresh map, from the npc data,
/// and starts what the map's events lead to: docking at a starport reloads the port, a stargate
/// jumps the ship to the location it links to, the escape warps it back to the port it left, a
/// pirate reaching the player starts the battle scene. The map (the player's position and the
/// npcs, as NpcSave) is saved in the save folder, beside the saved game.
/// </summary>
public class GMManager : MonoBehaviour
{
	public static event Action limitDockEvent;
	public bool isActive = true;
	public bool loadingBattleScene = false;
	public Hashtable gmNpcs = new Hashtable();

	private GMMap map;
	private Transform player;
	private bool docking = false;

	void Start()
	{
		map = (GMMap)FindObjectOfType(typeof(GMMap));
		player = GameObject.FindWithTag("Player").transform;

		// Back where the player left the map, else at the location he left from.
		if (SavedDataManager.Instance.lastPosition != Vector3.zero)
			player.position = SavedDataManager.Instance.lastPosition;
		else
			player.position = map.GetLocationByName(PlayerPrefs.GetString("CurrentLocation", SavedDataManager.Instance.myData.currentLocation));
		Debug.Log(string.Format("Map started at ({0},{1})", player.position.x, player.position.z));
		// A map that lets the player dock at one port only keeps him from wandering off there.
		if (map.allowedPortForDocking != string.Empty && limitDockEvent != null)
			limitDockEvent();

		NpcSave[] saved = LoadMap();
		if (saved.Length > 0)
		{
			foreach (NpcSave s in saved)
			{
				// A contract's npc leaves the map with its contract (ended or abandoned); its crate stays until looted.
				NpcType type = DataManager.Instance.GetNpc(s.npcId).type;
				if (type >= NpcType.RobTargetPirate && type <= NpcType.SmugglingTo && !StepHasNpc(SavedDataManager.Instance.missionStep, s.npcId) && !s.forLooting)
					continue;
				GMNpc npc = CreateNpc(s.npcId, s.roundId, s.route, s.lastPosition, s.eulerAngles, s.forLooting);
				npc.system = s.system;
				npc.speedMultiple = s.speedMultiple;
				npc.round1Created = s.round1Created;
				npc.round2Created = s.round2Created;
				npc.accumulatedTimeOverall = s.accumulatedTimeOverall;
				npc.mode = s.mode;
				npc.nextI = s.nextI;
				// A rob target saved in Normal mode, not a crate, has not seen the player yet: it still waits.
				npc.robbingWaitForPlayer = type >= NpcType.RobTargetPirate && type <= NpcType.RobTargetCargo && s.mode == PirateMode.Normal && !s.forLooting;
			}
		}
		PlaceNpcsFromData(saved.Length == 0);
		StartCoroutine(LogNpcPositions());
		// The story's event for the map's start, as the star map screen sends it.
		BroadcastMessage("OnEvent", "OnMapStarted", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Logs where the npcs are once they have taken their places (in their Start).
	/// </summary>
	IEnumerator LogNpcPositions()
	{
		yield return null;
		foreach (GMNpc n in gmNpcs.Values)
			if (n != null)
				Debug.Log(string.Format("{0} round {1} at ({2:0},{3:0})", n.npc.name, n.roundId, n.transform.position.x, n.transform.position.z));
	}

	/// <summary>
	/// On a fresh map, traders, cargo ships and pirates of the npc data start their first round and
	/// story npcs appear while the story step names them; mission npcs appear while the mission step
	/// names them and the saved map doesn't have them yet (a contract taken since).
	/// </summary>
	void PlaceNpcsFromData(bool _fresh)
	{
		for (int id = 1; DataManager.Instance.GetNpc(id) != null; id++)
		{
			Npc npc = DataManager.Instance.GetNpc(id);
			switch (npc.type)
			{
			case NpcType.Trader:
			case NpcType.Cargo:
			case NpcType.Pirate:
				if (_fresh)
					CreateNpc(id, 1, GenerateRoute(npc.locationIndexFrom, npc.locationIndexTo, -1, 1), null, null, false);
				break;
			case NpcType.IdleBoss:
			case NpcType.ActiveBoss:
				if (_fresh && StepHasNpc(SavedDataManager.Instance.storyMissionStep, id))
					CreateNpc(id, 1, GenerateRoute(npc.locationIndexFrom, npc.locationIndexTo, -1, 1), NearLocation(npc.locationIndexFrom, npc.storyCoordinateX, npc.storyCoordinateY), null, false);
				break;
			default:
				// A contract's npc is placed waiting for the player (only a rob target reads it: it waits
				// where it is until the player comes near).
				if (StepHasNpc(SavedDataManager.Instance.missionStep, id) && !gmNpcs.ContainsKey(id * 1000 + 1))
					CreateNpc(id, 1, GenerateRoute(npc.locationIndexFrom, npc.locationIndexTo, -1, 1), NearLocation(npc.locationIndexFrom, npc.posRelativeToLocation.x, npc.posRelativeToLocation.y), null, false).robbingWaitForPlayer = true;
				break;
			}
		}
	}

	static bool StepHasNpc(MissionStep _step, int _npcId)
	{
		return _step != null && _step.npcs != null && Array.IndexOf(_step.npcs, _npcId) >= 0;
	}

	V3 NearLocation(int _location, float _x, float _z)
	{
		Vector3 p = map.locations[_location].position;
		return new V3(p.x + _x, 0f, p.z + _z);
	}

	GMNpc CreateNpc(int _npcId, int _roundId, int[] _route, V3 _position, V3 _euler, bool _forLooting)
	{
		GameObject go = new GameObject(string.Format("GMNpc {0}-{1}", _npcId, _roundId));
		// A map ship's body as its prefab sets it: drag holds its thrust and torque to a steady speed and turn.
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.drag = 1;
		body.angularDrag = 1;
		GMNpc npc = go.AddComponent<GMNpc>();
		npc.map = map;
		npc.gmManager = this;
		npc.npcId = _npcId;
		npc.roundId = _roundId;
		npc.system = map.playerCurrentSystem;
		npc.route = _route;
		npc.initialPosition = _position ?? new V3();
		npc.euler = _euler ?? new V3();
		npc.forLooting = _forLooting;
		gmNpcs[_npcId * 1000 + _roundId] = npc;
		Debug.Log(string.Format("Npc {0} round {1} placed{2}", DataManager.Instance.GetNpc(_npcId).name, _roundId, _position == null ? string.Empty : string.Format(" at ({0},{1})", _position.x, _position.z)));
		return npc;
	}

	public void ShowFollowingTooClose(bool _show, float _timeLeft)
	{
		if (_show)
			Debug.Log(string.Format(Language.Get("Too close to the target"), _timeLeft));
	}

	public void ShowFollowingTooFar(bool _show, float _timeLeft)
	{
		if (_show)
			Debug.Log(string.Format(Language.Get("Too far from the target"), _timeLeft));
	}

	/// <summary>
	/// A pirate (or a rob target or boss) has reached the player: the map is saved (the npc becomes
	/// its loot only when the battle is won, BattleSceneManager), the battle is set to it and the
	/// battle scene loads. Once docking has begun, no battle starts.
	/// </summary>
	public void TriggerBattleFromPirate(GMNpc _npc)
	{
		if (loadingBattleScene || docking)
			return;
		loadingBattleScene = true;
		Debug.Log(string.Format("Battle with {0} (npc {1}, round {2})", _npc.npc.name, _npc.npcId, _npc.roundId));
		SavedDataManager.Instance.lastBattleNpcId = _npc.npcId;
		SavedDataManager.Instance.lastBattleNpcRound = _npc.roundId;
		SaveMapImmediately();
		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		BroadcastMessage("FadeOutOnQuit", false);
		BroadcastMessage("AsyncLoad", "BattleScene");
	}

	public void StartZoomNpc()
	{
		Debug.Log("StartZoomNpc");
	}

	public void FollowTargetEscape()
	{
		EndMissionStep(false, "The target noticed you and escaped");
	}

	public void FollowTargetLost()
	{
		EndMissionStep(false, "The target is lost");
	}

	public void FollowTargetFinished()
	{
		EndMissionStep(true, "The target has arrived");
	}

	public void ConfirmSmugglingStart()
	{
		SavedDataManager.Instance.missionStep.status = 1;
		Debug.Log(Language.Get("Smuggled goods loaded"));
	}

	public void ConfirmSmugglingEnd()
	{
		EndMissionStep(true, "Smuggled goods delivered");
	}

	public void SearchCompleted()
	{
		EndMissionStep(true, "Search completed");
	}

	public void RobTargetFailed()
	{
		EndMissionStep(false, "The target has escaped");
	}

	/// <summary>
	/// A mission step done pays its money and experience; done or failed, the step (a contract's
	/// only one) and its mission are over. A rob target beaten in battle ends it there.
	/// </summary>
	public static void EndMissionStep(bool _done, string _message)
	{
		MissionStep step = SavedDataManager.Instance.missionStep;
		if (step == null)
			return;
		if (_done)
		{
			SavedDataManager.Instance.myData.money += step.money;
			SavedDataManager.Instance.myData.exp += step.exp;
		}
		SavedDataManager.Instance.mission = null;
		SavedDataManager.Instance.missionStep = null;
		Debug.Log(Language.Get(_message));
	}

	/// <summary>
	/// A route of location indexes: a first location, where a new npc appears (index 1), and the
	/// location it flies to. Odd rounds go from _from to _to, even rounds back; a route never ends
	/// at _avoid (the npc turns back to where it started).
	/// </summary>
	public int[] GenerateRoute(int _from, int _to, int _avoid, int _round)
	{
		int start = _round % 2 == 1 ? _from : _to;
		int end = _round % 2 == 1 ? _to : _from;
		if (end == _avoid)
			end = start;
		return new int[] { start, start, end };
	}

	/// <summary>
	/// An npc at the end of its route is gone; one with rounds left comes back on its next round.
	/// </summary>
	public void OnNpcSelfDestroy(int _npcId, int _roundId)
	{
		gmNpcs.Remove(_npcId * 1000 + _roundId);
		Npc npc = DataManager.Instance.GetNpc(_npcId);
		if (npc != null && _roundId < npc.rounds && !gmNpcs.ContainsKey(_npcId * 1000 + _roundId + 1) && isActive && !loadingBattleScene)
		{
			switch (npc.type)
			{
			case NpcType.Trader:
			case NpcType.Cargo:
			case NpcType.Pirate:
				CreateNpc(_npcId, _roundId + 1, GenerateRoute(npc.locationIndexFrom, npc.locationIndexTo, -1, _roundId + 1), null, null, false);
				break;
			}
		}
	}

	/// <summary>
	/// Docks at the starport the landing prompt shows, if the player's level is high enough for it
	/// (else a message says so): the location keys name it and the port scene loads. At a stargate
	/// (JUMP) the ship jumps to the location the gate links to.
	/// </summary>
	void OnDock()
	{
		if (docking || loadingBattleScene)
			return;
		if (map.uiLanding.status == UILandingStatus.Stargate)
		{
			Transform gate = map.GetNearestLocation(player.position);
			int to = DataManager.Instance.mapLinks[Array.IndexOf(map.locations, gate)];
			Debug.Log(string.Format("Jump from {0} to {1}", gate.name, map.names[to]));
			WarpTo(map.locations[to].position);
			return;
		}
		if (map.uiLanding.status != UILandingStatus.Starport)
			return;
		// A port admits ships from its minimum level (the galaxy map data) up.
		int minimum = map.GetMinimumAccessLevel();
		if (DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp).name < minimum)
		{
			string message = string.Format(Language.Get("LEVEL_TOO_LOW_TO_DOCK"), minimum);
			Debug.Log(message);
			UIDialogController.MessageDialog(Language.Get("Notice"), message, gameObject, GameObject.FindWithTag("Center").transform);
			return;
		}
		docking = true;
		map.SaveLocationName();
		SavedDataManager.Instance.myData.currentLocation = PlayerPrefs.GetString("CurrentLocation");
		Debug.Log(string.Format("Dock at {0}", SavedDataManager.Instance.myData.currentLocation));
		// A cargo contract (a smuggling step with no npc) is delivered at its destination's port.
		MissionStep step = SavedDataManager.Instance.missionStep;
		if (step != null && step.type == StepType.Smuggling && step.npcs[0] <= 0 && DataManager.Instance.mapNames[step.end] == SavedDataManager.Instance.myData.currentLocation)
		{
			SavedDataManager.Instance.items.Remove((int)step.parameter1);
			SavedDataManager.Instance.myData.cargoHoldRemaining += (int)step.parameter2;
			EndMissionStep(true, "Smuggled goods delivered");
		}
		SaveMapImmediately();
		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		BroadcastMessage("FadeOutOnQuit", false);
		BroadcastMessage("AsyncLoad", "StarportOutScene");
	}

	/// <summary>
	/// The player panel's mode button turns pirate mode on or off and shows it there; the map's
	/// traders see the change (GMNpc): they flee a pirate and take their routes again when it ends.
	/// </summary>
	void OnPirateMode()
	{
		SavedDataManager.Instance.isPirate = !SavedDataManager.Instance.isPirate;
		Debug.Log(string.Format("Pirate mode {0}", SavedDataManager.Instance.isPirate ? "on" : "off"));
		UIPlayerInMap panel = (UIPlayerInMap)FindObjectOfType(typeof(UIPlayerInMap));
		panel.SetMode(SavedDataManager.Instance.isPirate ? UIPlayerMode.Pirate : UIPlayerMode.Normal);
	}

	/// <summary>
	/// UIEscape's countdown has run out: the ship warps back to the location it last left.
	/// </summary>
	void OnEscape()
	{
		string location = PlayerPrefs.GetString("CurrentLocation", SavedDataManager.Instance.myData.currentLocation);
		Debug.Log(string.Format("Escape to {0}", location));
		WarpTo(map.GetLocationByName(location));
	}

	/// <summary>
	/// Puts the ship at _position; the landing prompt is refreshed there even if its status stays
	/// the same (gate to gate), and the map items around it are reloaded.
	/// </summary>
	void WarpTo(Vector3 _position)
	{
		player.position = new Vector3(_position.x, 0f, _position.z);
		map.forceUpdateLandingStatus = true;
		map.ReloadMapItems(player.position);
	}

	NpcSave[] LoadMap()
	{
		if (!Directory.Exists(SavedDataManager.SavePath))
			return new NpcSave[0];
		Siaqodb db = new Siaqodb(SavedDataManager.SavePath);
		ArrayList list = new ArrayList();
		foreach (NpcSave s in db.LoadAll<NpcSave>())
			list.Add(s);
		db.Close();
		return (NpcSave[])list.ToArray(typeof(NpcSave));
	}

	/// <summary>
	/// Saves where the player is and every npc on the map.
	/// </summary>
	public void SaveMapImmediately()
	{
		SavedDataManager.Instance.lastPosition = player.position;
		Directory.CreateDirectory(SavedDataManager.SavePath);
		Siaqodb db = new Siaqodb(SavedDataManager.SavePath);
		db.DropType<NpcSave>();
		foreach (DictionaryEntry de in gmNpcs)
		{
			GMNpc n = (GMNpc)de.Value;
			if (n == null)
				continue;
			Vector3 p = n.transform.position;
			Vector3 e = n.transform.rotation.eulerAngles;
			db.StoreObject(new NpcSave(n.npcId, n.system, n.route, n.speed, n.speedMultiple, n.angularSpeed, n.totalDist, new V3(p.x, p.y, p.z), new V3(e.x, e.y, e.z),
				map.playerCurrentSystem, n.roundId, n.round1Created, n.round2Created, n.forLooting, n.accumulatedTimeOverall, n.mode, n.nextI));
		}
		db.Close();
		Debug.Log(string.Format("Map saved: {0} npcs", gmNpcs.Count));
	}
}
