using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Sqo;
using UnityEngine;

/// <summary>
/// The player's saved state. It is kept as one SavedGame record, stored with Siaqodb in the folder
/// "SavedGame" under the player's data folder (Application.persistentDataPath); the save found
/// there is loaded when the game first asks for the state. Init starts a new game from a
/// new-game file (a SavedGame in JSON under Resources), Save writes the state back.
/// Equipment is held per kind (defendMatrices ... lasers, equipments[type - 21] for types 21 to
/// 32) and, for the fitting screens, in display lists by slot kind: parts (types 3 to 9), weapons
/// (10, 11, 23 to 26) and supports (21, 22, 27 to 32). Crew and trade items are kept by id.
/// </summary>
public class SavedDataManager
{
	static SavedDataManager instance;
	public static SavedDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SavedDataManager();
				instance.LoadSave();
			}
			return instance;
		}
	}

	const string SaveFolder = "SavedGame";

	public SavedData myData = new SavedData();
	/// <summary>The last unique id given to a piece of equipment; raised before each new one.</summary>
	public int uniqueId;
	/// <summary>Ship by instanceId.</summary>
	public Hashtable ships = new Hashtable();

	public ArrayList defendMatrices = new ArrayList();
	public ArrayList extraArmors = new ArrayList();
	public ArrayList extendedCapacitors = new ArrayList();
	public ArrayList extendedCargos = new ArrayList();
	public ArrayList scanners = new ArrayList();
	public ArrayList afterBurners = new ArrayList();
	public ArrayList amplifiers = new ArrayList();
	public ArrayList missiles = new ArrayList();
	public ArrayList lasers = new ArrayList();
	/// <summary>General equipment (types 21 to 32) at index type - 21.</summary>
	public List<ItemBought>[] equipments = NewEquipmentLists();

	/// <summary>Display lists of the fitting screens, ItemBought in the order they were got.</summary>
	public ArrayList parts = new ArrayList();
	public ArrayList supports = new ArrayList();
	public ArrayList weapons = new ArrayList();

	/// <summary>Trade goods (ItemBought, type 101) by item id.</summary>
	public Hashtable items = new Hashtable();
	/// <summary>Crew (ItemBought, type Crew) by crew id.</summary>
	public Hashtable crew = new Hashtable();

	public Mission mission;
	public MissionStep missionStep;
	public MissionStep storyMissionStep;
	/// <summary>The starport job taken: 0 none, 1 smuggling, 2 robbery, 3 mercenary.</summary>
	public int missionType;
	public MissionSmuggling missionSmuggling;
	public MissionRobbery missionRobbery;
	public MissionMercenary missionMercenary;
	/// <summary>The story objectives met so far, two lines per mission.</summary>
	public ArrayList storyLog = new ArrayList();

	/// <summary>Star map spots visited (name, value 1) and links known (StarMapItem by link id).</summary>
	public Hashtable starMapNames = new Hashtable();
	public Hashtable starMapLinks = new Hashtable();
	/// <summary>StarportOwnerShip by star map spot id.</summary>
	public Hashtable starportOwnerships = new Hashtable();
	/// <summary>FacilityInvestment by starport name followed by facility type, e.g. "Freeport2".</summary>
	public Hashtable facilityInvestment = new Hashtable();
	public ArrayList goldenTradeRoutes = new ArrayList();

	public Vector3 lastPosition;
	public Vector3 lastMissionNpcPosition;
	public Vector3 lastMissionNpcEuler;
	public int lastBattleNpcId = -1;
	public int lastBattleNpcRound;
	public bool isPirate;
	public int robberyCount;

	/// <summary>What the item picked for recycling returns, and its name (not saved).</summary>
	public int recyclePrice;
	public string itemNameToBeRecycled = string.Empty;

	ArrayList stargateStatuses = new ArrayList();
	List<PriceFactor> priceFactors = new List<PriceFactor>();
	Dictionary<int, int> equipmentEquipped = new Dictionary<int, int>();
	Dictionary<int, int> equipmentTotal = new Dictionary<int, int>();
	List<string> completedMissions = new List<string>();

	static List<ItemBought>[] NewEquipmentLists()
	{
		List<ItemBought>[] lists = new List<ItemBought>[12];
		for (int i = 0; i < lists.Length; i++)
			lists[i] = new List<ItemBought>();
		return lists;
	}

	/// <summary>The save's database folder, which the map keeps its ships in too.</summary>
	public static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, SaveFolder); }
	}

	#region Load and save
	/// <summary>
	/// Loads the save in the player's data folder, if there is one.
	/// </summary>
	void LoadSave()
	{
		SavedGame saved = ReadSave();
		if (saved != null)
		{
			Debug.Log(string.Format("Saved game loaded from {0}", SavePath));
			Apply(saved);
		}
	}

	static SavedGame ReadSave()
	{
		if (!Directory.Exists(SavePath))
			return null;
		Siaqodb db = new Siaqodb(SavePath);
		SavedGame saved = null;
		foreach (SavedGame s in db.LoadAll<SavedGame>())
			saved = s;
		db.Close();
		return saved;
	}

	/// <summary>
	/// With _newGame, starts a new game from the new-game file at _path (a SavedGame in JSON under
	/// Resources, e.g. "Data/Android/SavedData01") and saves it at once, replacing any earlier
	/// save. Otherwise loads the save, or the new-game file when there is no save.
	/// </summary>
	public void Init(string _path, bool _newGame)
	{
		SavedGame saved = _newGame ? null : ReadSave();
		if (saved == null)
		{
			TextAsset asset = (TextAsset)Resources.Load(_path, typeof(TextAsset));
			if (asset == null)
			{
				Debug.Log(string.Format("New game file {0} not found", _path));
				return;
			}
			saved = JsonSerializer.Deserialize<SavedGame>(asset.text, DataManager.options);
			Apply(saved);
			Save(SaveOption.ToRepo);
		}
		else
		{
			Apply(saved);
		}
	}

	/// <summary>
	/// Writes the whole state as the one SavedGame of the save folder.
	/// </summary>
	public void Save(SaveOption _option)
	{
		Directory.CreateDirectory(SavePath);
		Siaqodb db = new Siaqodb(SavePath);
		db.DropType<SavedGame>();
		db.StoreObject(ToSavedGame());
		db.Close();
		Debug.Log(string.Format("Game saved to {0}", SavePath));
	}

	/// <summary>
	/// Forgets the galaxy map's state: where the player and the last battle and mission npcs were,
	/// and the npcs stored in the save folder (NpcSave, GMNpcCount); the state is saved at once, so a
	/// new game's name, set before this call, is kept too.
	/// </summary>
	public void ClearGMMap()
	{
		lastPosition = Vector3.zero;
		lastMissionNpcPosition = Vector3.zero;
		lastMissionNpcEuler = Vector3.zero;
		lastBattleNpcId = -1;
		lastBattleNpcRound = 0;
		if (Directory.Exists(SavePath))
		{
			Siaqodb db = new Siaqodb(SavePath);
			db.DropType<NpcSave>();
			db.DropType<GMNpcCount>();
			db.Close();
		}
		Save(SaveOption.ToRepo);
	}

	SavedGame ToSavedGame()
	{
		SavedGame s = new SavedGame();
		s.myData = myData;
		s.uniqueId = uniqueId;

		s.ships = new List<Ship>();
		List<int> instanceIds = new List<int>();
		foreach (DictionaryEntry entry in ships)
			instanceIds.Add((int)entry.Key);
		instanceIds.Sort();
		foreach (int id in instanceIds)
			s.ships.Add((Ship)ships[id]);

		s.equipment = new List<SavedItem>();
		Dictionary<ItemBought, int> indexes = new Dictionary<ItemBought, int>(ReferenceEqualityComparer.Instance);
		foreach (IList list in AllEquipmentLists())
		{
			foreach (ItemBought item in list)
			{
				indexes[item] = s.equipment.Count;
				s.equipment.Add(ToSavedItem(item));
			}
		}
		s.parts = DisplayIndexes(parts, indexes);
		s.supports = DisplayIndexes(supports, indexes);
		s.weapons = DisplayIndexes(weapons, indexes);
		s.items = new List<SavedItem>();
		foreach (DictionaryEntry entry in items)
			s.items.Add(ToSavedItem((ItemBought)entry.Value));
		s.crew = new List<SavedItem>();
		foreach (DictionaryEntry entry in crew)
			s.crew.Add(ToSavedItem((ItemBought)entry.Value));
		s.equipmentEquipped = new Dictionary<int, int>(equipmentEquipped);
		s.equipmentTotal = new Dictionary<int, int>(equipmentTotal);

		s.mission = mission;
		s.missionStep = missionStep;
		s.storyMissionStep = storyMissionStep;
		s.missionType = missionType;
		s.missionSmuggling = missionSmuggling;
		s.missionRobbery = missionRobbery;
		s.missionMercenary = missionMercenary;
		s.storyLog = new List<string>();
		foreach (string line in storyLog)
			s.storyLog.Add(line);
		s.completedMissions = new List<string>(completedMissions);

		s.starMapNames = new List<string>();
		foreach (DictionaryEntry entry in starMapNames)
			s.starMapNames.Add((string)entry.Key);
		s.starMapLinks = new List<int>();
		foreach (DictionaryEntry entry in starMapLinks)
			s.starMapLinks.Add((int)entry.Key);
		s.stargates = new List<SavedStargate>();
		foreach (StargateStatus status in stargateStatuses)
			s.stargates.Add(new SavedStargate { id = status.id, stargate = status.stargate, locked = status.locked });
		s.facilityInvestment = new List<SavedInvestment>();
		foreach (DictionaryEntry entry in facilityInvestment)
		{
			FacilityInvestment investment = (FacilityInvestment)entry.Value;
			s.facilityInvestment.Add(new SavedInvestment { key = (string)entry.Key, starport = investment.starport, type = investment.type,
				currentInvestment = investment.currentInvestment, timeToComplete = investment.timeToComplete, level = investment.level });
		}
		s.goldenTradeRoutes = new List<GoldenTradeRoute>();
		foreach (GoldenTradeRoute route in goldenTradeRoutes)
			s.goldenTradeRoutes.Add(route);
		s.priceFactors = new List<SavedPriceFactor>();
		foreach (PriceFactor factor in priceFactors)
		{
			SavedPriceFactor saved = new SavedPriceFactor { id = factor.id, itemId = factor.itemId };
			foreach (DictionaryEntry entry in factor.buyFactors)
				saved.buyFactors[(string)entry.Key] = (float)entry.Value;
			foreach (DictionaryEntry entry in factor.sellFactors)
				saved.sellFactors[(string)entry.Key] = (float)entry.Value;
			foreach (DictionaryEntry entry in factor.amountMax)
				saved.amountMax[(string)entry.Key] = (int)entry.Value;
			foreach (DictionaryEntry entry in factor.lastUpdatedWeeks)
				saved.lastUpdatedWeeks[(string)entry.Key] = (float)entry.Value;
			s.priceFactors.Add(saved);
		}

		s.lastPosition = new V3(lastPosition.x, lastPosition.y, lastPosition.z);
		s.lastMissionNpcPosition = new V3(lastMissionNpcPosition.x, lastMissionNpcPosition.y, lastMissionNpcPosition.z);
		s.lastMissionNpcEuler = new V3(lastMissionNpcEuler.x, lastMissionNpcEuler.y, lastMissionNpcEuler.z);
		s.lastBattleNpcId = lastBattleNpcId;
		s.lastBattleNpcRound = lastBattleNpcRound;
		s.isPirate = isPirate;
		s.robberyCount = robberyCount;
		return s;
	}

	static List<int> DisplayIndexes(ArrayList _list, Dictionary<ItemBought, int> _indexes)
	{
		List<int> result = new List<int>();
		foreach (ItemBought item in _list)
		{
			int index;
			if (_indexes.TryGetValue(item, out index))
				result.Add(index);
		}
		return result;
	}

	void Apply(SavedGame s)
	{
		myData = s.myData ?? new SavedData();
		uniqueId = s.uniqueId;

		ships = new Hashtable();
		if (s.ships != null)
		{
			foreach (Ship ship in s.ships)
				ships[ship.instanceId] = ship;
		}

		defendMatrices = new ArrayList();
		extraArmors = new ArrayList();
		extendedCapacitors = new ArrayList();
		extendedCargos = new ArrayList();
		scanners = new ArrayList();
		afterBurners = new ArrayList();
		amplifiers = new ArrayList();
		missiles = new ArrayList();
		lasers = new ArrayList();
		equipments = NewEquipmentLists();
		List<ItemBought> equipment = new List<ItemBought>();
		if (s.equipment != null)
		{
			foreach (SavedItem saved in s.equipment)
			{
				ItemBought item = ToItemBought(saved);
				equipment.Add(item);
				IList list = GetList(item.type);
				if (list != null)
					list.Add(item);
			}
		}

		parts = new ArrayList();
		supports = new ArrayList();
		weapons = new ArrayList();
		if (s.parts == null || s.supports == null || s.weapons == null)
		{
			foreach (IList list in AllEquipmentLists())
			{
				foreach (ItemBought item in list)
				{
					ArrayList display = GetDisplayList(item.type);
					if (display != null)
						display.Add(item);
				}
			}
		}
		else
		{
			foreach (int index in s.parts)
				parts.Add(equipment[index]);
			foreach (int index in s.supports)
				supports.Add(equipment[index]);
			foreach (int index in s.weapons)
				weapons.Add(equipment[index]);
		}

		items = new Hashtable();
		if (s.items != null)
		{
			foreach (SavedItem saved in s.items)
				items[saved.id] = ToItemBought(saved);
		}
		crew = new Hashtable();
		if (s.crew != null)
		{
			foreach (SavedItem saved in s.crew)
				crew[saved.id] = ToItemBought(saved);
		}

		if (s.equipmentEquipped == null || s.equipmentTotal == null)
		{
			equipmentEquipped = new Dictionary<int, int>();
			equipmentTotal = new Dictionary<int, int>();
			foreach (ItemBought item in equipment)
				AddEquipmentCount(item.type, item.id, item.fitted);
		}
		else
		{
			equipmentEquipped = new Dictionary<int, int>(s.equipmentEquipped);
			equipmentTotal = new Dictionary<int, int>(s.equipmentTotal);
		}

		mission = s.mission;
		missionStep = s.missionStep;
		storyMissionStep = s.storyMissionStep;
		missionType = s.missionType;
		missionSmuggling = s.missionSmuggling;
		missionRobbery = s.missionRobbery;
		missionMercenary = s.missionMercenary;
		storyLog = new ArrayList();
		if (s.storyLog != null)
			storyLog.AddRange(s.storyLog);
		completedMissions = s.completedMissions ?? new List<string>();

		starMapNames = new Hashtable();
		if (s.starMapNames != null)
		{
			foreach (string name in s.starMapNames)
				starMapNames[name] = 1;
		}
		starMapLinks = new Hashtable();
		if (s.starMapLinks != null)
		{
			foreach (int id in s.starMapLinks)
			{
				if (DataManager.Instance.starMapLinks[id] != null)
					starMapLinks[id] = DataManager.Instance.starMapLinks[id];
			}
		}
		stargateStatuses = new ArrayList();
		if (s.stargates != null)
		{
			foreach (SavedStargate saved in s.stargates)
				stargateStatuses.Add(new StargateStatus(saved.id, saved.stargate, saved.locked));
		}
		facilityInvestment = new Hashtable();
		if (s.facilityInvestment != null)
		{
			foreach (SavedInvestment saved in s.facilityInvestment)
			{
				FacilityInvestment investment = new FacilityInvestment(saved.starport, saved.type, saved.currentInvestment, saved.timeToComplete);
				investment.level = saved.level;
				facilityInvestment[saved.key] = investment;
			}
		}
		goldenTradeRoutes = new ArrayList();
		if (s.goldenTradeRoutes != null)
			goldenTradeRoutes.AddRange(s.goldenTradeRoutes);
		priceFactors = new List<PriceFactor>();
		if (s.priceFactors != null)
		{
			foreach (SavedPriceFactor saved in s.priceFactors)
			{
				PriceFactor factor = new PriceFactor(saved.id, saved.itemId);
				foreach (KeyValuePair<string, float> pair in saved.buyFactors)
					factor.buyFactors[pair.Key] = pair.Value;
				foreach (KeyValuePair<string, float> pair in saved.sellFactors)
					factor.sellFactors[pair.Key] = pair.Value;
				foreach (KeyValuePair<string, int> pair in saved.amountMax)
					factor.amountMax[pair.Key] = pair.Value;
				foreach (KeyValuePair<string, float> pair in saved.lastUpdatedWeeks)
					factor.lastUpdatedWeeks[pair.Key] = pair.Value;
				priceFactors.Add(factor);
			}
		}

		lastPosition = ToVector3(s.lastPosition);
		lastMissionNpcPosition = ToVector3(s.lastMissionNpcPosition);
		lastMissionNpcEuler = ToVector3(s.lastMissionNpcEuler);
		lastBattleNpcId = s.lastBattleNpcId;
		lastBattleNpcRound = s.lastBattleNpcRound;
		isPirate = s.isPirate;
		robberyCount = s.robberyCount;

		recyclePrice = 0;
		itemNameToBeRecycled = string.Empty;

		foreach (DictionaryEntry entry in ships)
			((Ship)entry.Value).Recalculate();
		UpdateCargoHold();
	}

	static Vector3 ToVector3(V3 _v)
	{
		return _v == null ? Vector3.zero : new Vector3(_v.x, _v.y, _v.z);
	}

	static SavedItem ToSavedItem(ItemBought _item)
	{
		SavedItem saved = new SavedItem { id = _item.id, type = _item.type, amount = _item.amount, fitted = _item.fitted, isMissionItem = _item.isMissionItem,
			size = _item.size, boughtPrice = _item.boughtPrice, shipInstanceId = _item.shipInstanceId, shipSlot = _item.shipSlot, uniqueId = _item.uniqueId };
		foreach (DictionaryEntry entry in _item.boughtLocations)
			saved.boughtLocations[entry.Key.ToString()] = System.Convert.ToSingle(entry.Value);
		return saved;
	}

	static ItemBought ToItemBought(SavedItem _saved)
	{
		Hashtable boughtLocations = new Hashtable();
		if (_saved.boughtLocations != null)
		{
			foreach (KeyValuePair<string, float> pair in _saved.boughtLocations)
				boughtLocations[pair.Key] = pair.Value;
		}
		return new ItemBought(_saved.id, _saved.type, _saved.amount, _saved.fitted, _saved.isMissionItem, _saved.size, _saved.boughtPrice, boughtLocations,
			_saved.shipInstanceId, _saved.shipSlot, _saved.uniqueId);
	}
	#endregion

	#region Ships
	/// <summary>
	/// A new ship of the model, repaired and charged, in the warehouse (the slot after the last).
	/// </summary>
	public Ship AddShip(int _shipId)
	{
		int slot = 3;
		foreach (DictionaryEntry de in ships)
			slot = Mathf.Max(slot, ((Ship)de.Value).slot);
		Ship ship = new Ship();
		ship.id = _shipId;
		ship.instanceId = ships.Count;
		ship.slot = slot + 1;
		ship.Recalculate();
		ship.currentHp = ship.hpMax;
		ship.currentMp = ship.mpMax;
		ships[ship.instanceId] = ship;
		return ship;
	}

	public Ship GetShip(int _instanceId)
	{
		return (Ship)ships[_instanceId];
	}

	/// <summary>
	/// The number of ships in the fleet (slots 1 to 3).
	/// </summary>
	public int GetFleetCount()
	{
		int count = 0;
		foreach (DictionaryEntry entry in ships)
		{
			if (((Ship)entry.Value).inFleet)
				count++;
		}
		return count;
	}

	/// <summary>
	/// The fuel the fleet can carry: the sum of its ships' food.
	/// </summary>
	public int GetFuelMax()
	{
		int fuel = 0;
		foreach (DictionaryEntry entry in ships)
		{
			Ship ship = (Ship)entry.Value;
			if (ship.inFleet)
				fuel += DataManager.Instance.GetShipProperty(ship.id).food;
		}
		return fuel;
	}

	/// <summary>
	/// The class (ShipProperty.type) of the flagship, the ship in slot 1.
	/// </summary>
	public int GetCurrentShipType()
	{
		foreach (DictionaryEntry entry in ships)
		{
			Ship ship = (Ship)entry.Value;
			if (ship.slot == 1)
				return DataManager.Instance.GetShipProperty(ship.id).type;
		}
		return 0;
	}

	/// <summary>
	/// Works out the cargo room left from what the trade items take (amount times size): the
	/// fleet's holds are filled in slot order and myData.cargoHoldRemaining is what stays free.
	/// </summary>
	public void UpdateCargoHold()
	{
		int loaded = 0;
		foreach (DictionaryEntry entry in items)
		{
			ItemBought item = (ItemBought)entry.Value;
			loaded += item.amount * item.size;
		}

		List<Ship> fleet = new List<Ship>();
		foreach (DictionaryEntry entry in ships)
		{
			Ship ship = (Ship)entry.Value;
			if (ship.inFleet)
				fleet.Add(ship);
		}
		fleet.Sort((a, b) => a.slot.CompareTo(b.slot));

		int cargoMax = 0;
		int left = loaded;
		foreach (Ship ship in fleet)
		{
			int load = Mathf.Min(left, ship.cargoHoldMax);
			ship.cargoHoldFree = ship.cargoHoldMax - load;
			left -= load;
			cargoMax += ship.cargoHoldMax;
		}
		myData.cargoHoldRemaining = cargoMax - loaded;
	}
	#endregion

	#region Equipment
	IList GetList(int _type)
	{
		switch (_type)
		{
			case 3: return defendMatrices;
			case 4: return extraArmors;
			case 5: return extendedCapacitors;
			case 6: return extendedCargos;
			case 7: return scanners;
			case 8: return afterBurners;
			case 9: return amplifiers;
			case 10: return missiles;
			case 11: return lasers;
			default:
				if (_type >= 21 && _type <= 32)
					return equipments[_type - 21];
				return null;
		}
	}

	IEnumerable<IList> AllEquipmentLists()
	{
		yield return defendMatrices;
		yield return extraArmors;
		yield return extendedCapacitors;
		yield return extendedCargos;
		yield return scanners;
		yield return afterBurners;
		yield return amplifiers;
		yield return missiles;
		yield return lasers;
		foreach (List<ItemBought> list in equipments)
			yield return list;
	}

	ArrayList GetDisplayList(int _type)
	{
		if (_type >= 3 && _type <= 9)
			return parts;
		if (_type == 10 || _type == 11 || (_type >= 23 && _type <= 26))
			return weapons;
		if (_type == 21 || _type == 22 || (_type >= 27 && _type <= 32))
			return supports;
		return null;
	}

	int GetSlotCount(int _type)
	{
		ArrayList display = GetDisplayList(_type);
		if (display == parts)
			return myData.partSlot;
		if (display == weapons)
			return myData.weaponSlot;
		if (display == supports)
			return myData.supportSlot;
		return 0;
	}

	/// <summary>
	/// The _index-th piece of equipment of a type.
	/// </summary>
	public ItemBought GetEquipment(int _type, int _index)
	{
		return (ItemBought)GetList(_type)[_index];
	}

	/// <summary>
	/// The equipment of a type with a unique id, and where it is in its list (_position); null
	/// when there is none.
	/// </summary>
	public ItemBought GetEquipmentByUniqueId(int _type, int _uniqueId, ref int _position)
	{
		IList list = GetList(_type);
		if (list == null)
			return null;
		for (int i = 0; i < list.Count; i++)
		{
			ItemBought item = (ItemBought)list[i];
			if (item.uniqueId == _uniqueId)
			{
				_position = i;
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// The equipment fitted to a slot of a ship, or null.
	/// </summary>
	public ItemBought GetPositionEquipment(int _shipInstanceId, int _slot)
	{
		foreach (IList list in AllEquipmentLists())
		{
			foreach (ItemBought item in list)
			{
				if (item.fitted && item.shipInstanceId == _shipInstanceId && item.shipSlot == _slot)
					return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Marks the equipment of a type with a unique id fitted to a ship's slot, or not fitted (-1,
	/// -1), in its list and in its display list.
	/// </summary>
	public void SetUniqueEqFitted(int _type, int _uniqueId, bool _fitted, int _shipInstanceId, int _shipSlot)
	{
		int position = 0;
		ItemBought item = GetEquipmentByUniqueId(_type, _uniqueId, ref position);
		if (item != null)
			SetFitted(item, _fitted, _shipInstanceId, _shipSlot);
		ArrayList display = GetDisplayList(_type);
		if (display != null)
		{
			foreach (ItemBought shown in display)
			{
				if (shown.type == _type && shown.uniqueId == _uniqueId)
					SetFitted(shown, _fitted, _shipInstanceId, _shipSlot);
			}
		}
	}

	static void SetFitted(ItemBought _item, bool _fitted, int _shipInstanceId, int _shipSlot)
	{
		_item.fitted = _fitted;
		_item.shipInstanceId = _shipInstanceId;
		_item.shipSlot = _shipSlot;
	}

	/// <summary>
	/// Puts a piece of equipment in its display list, in place of the entry with the same type and
	/// unique id or else at the end.
	/// </summary>
	public void AddOrUpdateDisplaylist(int _type, ItemBought _item)
	{
		ArrayList display = GetDisplayList(_type);
		if (display == null)
			return;
		for (int i = 0; i < display.Count; i++)
		{
			ItemBought shown = (ItemBought)display[i];
			if (shown.type == _item.type && shown.uniqueId == _item.uniqueId)
			{
				display[i] = _item;
				return;
			}
		}
		display.Add(_item);
	}

	/// <summary>
	/// Takes the equipment of a type with a unique id out of its list (and out of the counts).
	/// </summary>
	public void RemoveEquipmentFromList(int _type, int _uniqueId)
	{
		int position = 0;
		ItemBought item = GetEquipmentByUniqueId(_type, _uniqueId, ref position);
		if (item == null)
			return;
		GetList(_type).RemoveAt(position);
		UpdateEquipmentTotal(_type, item.id, -1);
		if (item.fitted)
			UpdateEquipmentEquipped(_type, item.id, -1);
	}

	public void ClearEquipmentFromDisplayList(int _type, int _uniqueId)
	{
		ArrayList display = GetDisplayList(_type);
		if (display == null)
			return;
		for (int i = display.Count - 1; i >= 0; i--)
		{
			ItemBought shown = (ItemBought)display[i];
			if (shown.type == _type && shown.uniqueId == _uniqueId)
				display.RemoveAt(i);
		}
	}

	/// <summary>
	/// True while the display list of the type's kind has fewer entries than the owned slots.
	/// </summary>
	public bool HasFreeSlot(int _type)
	{
		ArrayList display = GetDisplayList(_type);
		return display != null && display.Count < GetSlotCount(_type);
	}

	/// <summary>
	/// Counts one more piece of equipment of a type and id, fitted or not.
	/// </summary>
	public void AddEquipmentCount(int _type, int _id, bool _fitted)
	{
		UpdateEquipmentTotal(_type, _id, 1);
		if (_fitted)
			UpdateEquipmentEquipped(_type, _id, 1);
	}

	public void UpdateEquipmentEquipped(int _type, int _id, int _change)
	{
		equipmentEquipped[_type * 1000 + _id] = GetEquipmentEquipped(_type, _id) + _change;
	}

	public void UpdateEquipmentTotal(int _type, int _id, int _change)
	{
		equipmentTotal[_type * 1000 + _id] = GetEquipmentTotal(_type, _id) + _change;
	}

	/// <summary>
	/// How many of an equipment (type and id) are fitted to ships.
	/// </summary>
	public int GetEquipmentEquipped(int _type, int _id)
	{
		int count;
		return equipmentEquipped.TryGetValue(_type * 1000 + _id, out count) ? count : 0;
	}

	/// <summary>
	/// How many of an equipment (type and id) the player owns.
	/// </summary>
	public int GetEquipmentTotal(int _type, int _id)
	{
		int count;
		return equipmentTotal.TryGetValue(_type * 1000 + _id, out count) ? count : 0;
	}
	#endregion

	#region Market
	/// <summary>
	/// The price factors of a trade item, made the first time they are asked for. At a starport
	/// that sells the item, its stock there starts at the port's amount (ItemOnSale.amountMax).
	/// </summary>
	public PriceFactor GetPriceFactor(int _itemId)
	{
		PriceFactor factor = null;
		foreach (PriceFactor f in priceFactors)
		{
			if (f.itemId == _itemId)
			{
				factor = f;
				break;
			}
		}
		if (factor == null)
		{
			factor = new PriceFactor(priceFactors.Count + 1, _itemId);
			priceFactors.Add(factor);
		}

		string port = StarPortDataManager.Instance.starPortName;
		ItemOnSale onSale = (ItemOnSale)StarPortDataManager.Instance.itemOnSale[_itemId];
		if (!string.IsNullOrEmpty(port) && onSale != null && factor.amountMax[port] == null)
			factor.SetAmountMax(port, onSale.amountMax);
		return factor;
	}

	/// <summary>
	/// Brings every buy and sell price back to normal (factor 1) at every starport.
	/// </summary>
	public void ResetPriceFactor()
	{
		foreach (PriceFactor factor in priceFactors)
		{
			factor.buyFactors.Clear();
			factor.sellFactors.Clear();
		}
	}
	#endregion

	#region Missions
	/// <summary>
	/// Whether the starport job of a port, record type ("201" smuggling, "202" robbery, "203"
	/// mercenary) and id has been done before.
	/// </summary>
	public bool IsMissionCompleted(string _starport, string _type, int _id)
	{
		return completedMissions.Contains(string.Format("{0}|{1}|{2}", _starport, _type, _id));
	}

	/// <summary>
	/// Where the starport job taken leads (a star map spot name), or empty.
	/// </summary>
	public string GetMissionDestination()
	{
		switch (missionType)
		{
			case 1:
				return missionSmuggling != null ? missionSmuggling.starportTo : string.Empty;
			case 2:
				return missionRobbery != null ? missionRobbery.destination : string.Empty;
			case 3:
				return missionMercenary != null ? missionMercenary.destination : string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Makes a mission step (DataManager.GetMissionStep) the story's current target on the
	/// galaxy map.
	/// </summary>
	public void AssignStoryMission(int _missionStepId)
	{
		storyMissionStep = DataManager.Instance.GetMissionStep(_missionStepId);
	}

	public void ClearStoryMission()
	{
		storyMissionStep = null;
	}

	public void AddStoryLog(string _objective1, string _objective2)
	{
		storyLog.Add(_objective1);
		storyLog.Add(_objective2);
	}
	#endregion

	#region Star map
	/// <summary>
	/// The lock of a stargate by its star map name, or null when it has none (it is open).
	/// </summary>
	public StargateStatus GetStargateStatus(string _stargate)
	{
		foreach (StargateStatus status in stargateStatuses)
		{
			if (status.stargate == _stargate)
				return status;
		}
		return null;
	}

	public void UnlockAllStargates()
	{
		foreach (StargateStatus status in stargateStatuses)
			status.Lock(false);
	}
	#endregion
}
