using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// The game's static data, read once from JSON files under Resources/Data: one array per kind of
/// record, in a file named after the record class (Data/ShipModel, Data/Weapon, ...), plus
/// Data/StarMap (spots and links), Data/GalaxyMap (the galaxy map's locations by index) and
/// Data/Settings (slot price, story chapters, blueprints). A lookup of an id that is not there
/// gives null.
/// </summary>
public class DataManager
{
	static DataManager instance;
	public static DataManager Instance { get { return instance ?? (instance = new DataManager()); } }

	/// <summary>How the game's JSON is read: public fields, any letter case, comments and enum names.</summary>
	internal static readonly JsonSerializerOptions options = new JsonSerializerOptions {
		IncludeFields = true,
		PropertyNameCaseInsensitive = true,
		ReadCommentHandling = JsonCommentHandling.Skip,
		AllowTrailingCommas = true,
		Converters = { new JsonStringEnumConverter() }
	};

	Dictionary<int, ShipModel> shipModels = new Dictionary<int, ShipModel>();
	Dictionary<int, ShipProperty> shipProperties = new Dictionary<int, ShipProperty>();
	Dictionary<int, Weapon> weapons = new Dictionary<int, Weapon>();
	Dictionary<int, Equipment> equipments = new Dictionary<int, Equipment>();
	Dictionary<int, DefendMatrix> defendMatrices = new Dictionary<int, DefendMatrix>();
	Dictionary<int, ExtraArmor> extraArmors = new Dictionary<int, ExtraArmor>();
	Dictionary<int, ExtendedCapacitor> extendedCapacitors = new Dictionary<int, ExtendedCapacitor>();
	Dictionary<int, ExtendedCargo> extendedCargos = new Dictionary<int, ExtendedCargo>();
	Dictionary<int, Scanner> scanners = new Dictionary<int, Scanner>();
	Dictionary<int, AfterBurner> afterBurners = new Dictionary<int, AfterBurner>();
	Dictionary<int, Amplifier> amplifiers = new Dictionary<int, Amplifier>();
	Dictionary<int, Crew> crews = new Dictionary<int, Crew>();
	List<Level> levels = new List<Level>();
	Dictionary<int, Item> items = new Dictionary<int, Item>();
	Dictionary<int, Npc> npcs = new Dictionary<int, Npc>();
	Dictionary<int, Ship> npcShips = new Dictionary<int, Ship>();
	Dictionary<int, MissionStep> missionSteps = new Dictionary<int, MissionStep>();
	Dictionary<int, FittingMap> fittingMaps = new Dictionary<int, FittingMap>();
	Dictionary<int, int> blueprints = new Dictionary<int, int>();

	/// <summary>The story campaign, CoreMission by id (= index).</summary>
	public ArrayList coreMissions = new ArrayList();
	/// <summary>Every story conversation line, SubTitle in playing order.</summary>
	public ArrayList subTitles = new ArrayList();
	/// <summary>The shop's packages, IapPackage in shop order.</summary>
	public ArrayList packages = new ArrayList();
	/// <summary>Credits to unlock 16 more inventory slots of a kind.</summary>
	public int slotCost;
	/// <summary>The missions a story chapter starts at (int), in order, and their first objective (string).</summary>
	public ArrayList rollbackMissionNo = new ArrayList();
	public ArrayList rollbackMissionObjective1 = new ArrayList();

	/// <summary>Star map spots (StarMapItem) by name, and links (StarMapItem) by id.</summary>
	public Hashtable starMapSpots = new Hashtable();
	public Hashtable starMapLinks = new Hashtable();

	/// <summary>
	/// The galaxy map's locations by index: name, MapType, -1 for a planet or else the stargate's
	/// link, how many information agencies, mine plants and shipyards it has, and the player level
	/// needed to land.
	/// </summary>
	public string[] mapNames = new string[0];
	public int[] mapTypes = new int[0];
	public int[] mapLinks = new int[0];
	public int[] mapIAs = new int[0];
	public int[] mapMinePlants = new int[0];
	public int[] mapShipyards = new int[0];
	public int[] starMapMinimumLevel = new int[0];

	DataManager()
	{
		foreach (ShipModel r in Load<ShipModel>()) shipModels[r.id] = r;
		foreach (ShipProperty r in Load<ShipProperty>()) shipProperties[r.id] = r;
		foreach (Weapon r in Load<Weapon>()) weapons[r.id] = r;
		foreach (Equipment r in Load<Equipment>()) equipments[r.eqType * 1000 + r.id] = r;
		foreach (DefendMatrix r in Load<DefendMatrix>()) defendMatrices[r.id] = r;
		foreach (ExtraArmor r in Load<ExtraArmor>()) extraArmors[r.id] = r;
		foreach (ExtendedCapacitor r in Load<ExtendedCapacitor>()) extendedCapacitors[r.id] = r;
		foreach (ExtendedCargo r in Load<ExtendedCargo>()) extendedCargos[r.id] = r;
		foreach (Scanner r in Load<Scanner>()) scanners[r.id] = r;
		foreach (AfterBurner r in Load<AfterBurner>()) afterBurners[r.id] = r;
		foreach (Amplifier r in Load<Amplifier>()) amplifiers[r.id] = r;
		foreach (Crew r in Load<Crew>()) crews[r.id] = r;
		levels = Load<Level>();
		levels.Sort((a, b) => a.expStart.CompareTo(b.expStart));
		foreach (Item r in Load<Item>()) items[r.id] = r;
		foreach (Npc r in Load<Npc>()) npcs[r.id] = r;
		foreach (Ship r in Load<Ship>("NpcShip")) npcShips[r.instanceId] = r;
		foreach (MissionStep r in Load<MissionStep>()) missionSteps[r.id] = r;
		foreach (FittingMap r in Load<FittingMap>()) fittingMaps[r.id] = r;
		foreach (CoreMission r in Load<CoreMission>()) coreMissions.Add(r);
		foreach (SubTitle r in Load<SubTitle>()) subTitles.Add(r);
		foreach (IapPackage r in Load<IapPackage>()) packages.Add(r);

		JsonElement starMap;
		if (LoadObject("StarMap", out starMap))
		{
			foreach (StarMapItem spot in Read<List<StarMapItem>>(starMap, "spots"))
				starMapSpots[spot.name] = spot;
			foreach (StarMapItem link in Read<List<StarMapItem>>(starMap, "links"))
			{
				starMapLinks[link.id] = link;
				StarMapItem from = (StarMapItem)starMapSpots[link.from];
				StarMapItem to = (StarMapItem)starMapSpots[link.to];
				if (from != null)
					from.mapLinks[link.id] = link;
				if (to != null)
					to.mapLinks[link.id] = link;
			}
		}

		JsonElement galaxyMap;
		if (LoadObject("GalaxyMap", out galaxyMap))
		{
			mapNames = Read<string[]>(galaxyMap, "mapNames");
			mapTypes = Read<int[]>(galaxyMap, "mapTypes");
			mapLinks = Read<int[]>(galaxyMap, "mapLinks");
			mapIAs = Read<int[]>(galaxyMap, "mapIAs");
			mapMinePlants = Read<int[]>(galaxyMap, "mapMinePlants");
			mapShipyards = Read<int[]>(galaxyMap, "mapShipyards");
			starMapMinimumLevel = Read<int[]>(galaxyMap, "starMapMinimumLevel");
		}

		JsonElement settings;
		if (LoadObject("Settings", out settings))
		{
			slotCost = Read<int>(settings, "slotCost");
			foreach (int missionNo in Read<int[]>(settings, "rollbackMissions"))
			{
				rollbackMissionNo.Add(missionNo);
				rollbackMissionObjective1.Add(((CoreMission)coreMissions[missionNo]).objective1);
			}
			foreach (int[] pair in Read<int[][]>(settings, "blueprints"))
				blueprints[pair[0]] = pair[1];
		}
	}

	static string LoadText(string _name)
	{
		string path = "Data/" + _name;
		TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (asset == null)
		{
			Debug.Log(string.Format("Game data {0} not found", path));
			return null;
		}
		return asset.text;
	}

	static List<T> Load<T>(string _name = null)
	{
		string text = LoadText(_name ?? typeof(T).Name);
		if (text == null)
			return new List<T>();
		return JsonSerializer.Deserialize<List<T>>(text, options);
	}

	static bool LoadObject(string _name, out JsonElement _root)
	{
		_root = default(JsonElement);
		string text = LoadText(_name);
		if (text == null)
			return false;
		_root = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
		return true;
	}

	static T Read<T>(JsonElement _root, string _member)
	{
		JsonElement value;
		if (!_root.TryGetProperty(_member, out value))
			return JsonSerializer.Deserialize<T>(typeof(T).IsValueType ? "0" : "[]", options);
		return value.Deserialize<T>(options);
	}

	static T Copy<T>(T _record)
	{
		return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(_record, options), options);
	}

	static T Find<T>(Dictionary<int, T> _table, int _id) where T : class
	{
		T record;
		return _table.TryGetValue(_id, out record) ? record : null;
	}

	public ShipModel GetShipModel(int _id) { return Find(shipModels, _id); }
	public ShipProperty GetShipProperty(int _id) { return Find(shipProperties, _id); }
	public Weapon GetWeapon(int _id) { return Find(weapons, _id); }
	public DefendMatrix GetDefendMatrix(int _id) { return Find(defendMatrices, _id); }
	public ExtraArmor GetExtraArmor(int _id) { return Find(extraArmors, _id); }
	public ExtendedCapacitor GetExtendedCapacitor(int _id) { return Find(extendedCapacitors, _id); }
	public ExtendedCargo GetExtendedCargo(int _id) { return Find(extendedCargos, _id); }
	public Scanner GetScanner(int _id) { return Find(scanners, _id); }
	public AfterBurner GetAfterBurner(int _id) { return Find(afterBurners, _id); }
	public Amplifier GetAmplifier(int _id) { return Find(amplifiers, _id); }
	public Crew GetCrew(int _id) { return Find(crews, _id); }
	public Item GetItem(int _id) { return Find(items, _id); }
	public Npc GetNpc(int _id) { return Find(npcs, _id); }
	public FittingMap GetFittingMap(int _id) { return Find(fittingMaps, _id); }

	/// <summary>
	/// General equipment by its type (21 to 32, Equipment.eqType) and id.
	/// </summary>
	public Equipment GetEquipment(int _type, int _id)
	{
		return Find(equipments, _type * 1000 + _id);
	}

	/// <summary>
	/// The level for an amount of experience: the last level starting at or below it (the first
	/// level below the first start).
	/// </summary>
	public Level GetLevel(int _exp)
	{
		Level result = levels.Count > 0 ? levels[0] : null;
		foreach (Level level in levels)
		{
			if (level.expStart <= _exp)
				result = level;
		}
		return result;
	}

	/// <summary>
	/// A new ship an npc flies (Data/NpcShip, by instanceId), its stats worked out at level 0 and
	/// its hp and mp full.
	/// </summary>
	public Ship GetNpcShip(int _id)
	{
		Ship template = Find(npcShips, _id);
		if (template == null)
			return null;
		Ship ship = Copy(template);
		ship.RecalculateForLevel(GetLevel(0).id);
		ship.currentHp = ship.hpMax;
		ship.currentMp = ship.mpMax;
		return ship;
	}

	/// <summary>
	/// A new copy of a mission step, so that what a mission fills in (GenerateDetails) stays in
	/// that copy.
	/// </summary>
	public MissionStep GetMissionStep(int _id)
	{
		MissionStep step = Find(missionSteps, _id);
		return step == null ? null : Copy(step);
	}

	/// <summary>
	/// The ship model a blueprint item builds (Data/Settings "blueprints": [item id, ship id]
	/// pairs), or -1.
	/// </summary>
	public int GetShipIdByBlueprint(int _blueprintId)
	{
		int shipId;
		return blueprints.TryGetValue(_blueprintId, out shipId) ? shipId : -1;
	}

	/// <summary>
	/// The name of a facility by id and GameDefines.EquipmentType code; empty for an empty slot.
	/// </summary>
	public string GetFacilityName(int _id, int _type)
	{
		switch (_type)
		{
			case 3: return GetDefendMatrix(_id).name;
			case 4: return GetExtraArmor(_id).name;
			case 5: return GetExtendedCapacitor(_id).name;
			case 6: return GetExtendedCargo(_id).name;
			case 7: return GetScanner(_id).name;
			case 8: return GetAfterBurner(_id).name;
			case 9: return GetAmplifier(_id).name;
			case 10:
			case 11: return GetWeapon(_id).name;
			default:
				if (_type >= 21 && _type <= 32)
					return GetEquipment(_type, _id).name;
				return string.Empty;
		}
	}

	/// <summary>
	/// The power a facility draws (for general equipment its cpu); 0 for an empty slot.
	/// </summary>
	public int GetPowerConsumption(int _id, int _type)
	{
		if (_id < 0)
			return 0;
		switch (_type)
		{
			case 3: return GetDefendMatrix(_id).powerConsumption;
			case 4: return GetExtraArmor(_id).powerConsumption;
			case 5: return GetExtendedCapacitor(_id).powerConsumption;
			case 6: return GetExtendedCargo(_id).powerConsumption;
			case 7: return GetScanner(_id).powerConsumption;
			case 8: return GetAfterBurner(_id).powerConsumption;
			case 9: return GetAmplifier(_id).powerConsumption;
			case 10:
			case 11: return GetWeapon(_id).powerConsumption;
			default:
				if (_type >= 21 && _type <= 32)
					return GetEquipment(_type, _id).cpu;
				return 0;
		}
	}
}
