using System.Collections.Generic;

/// <summary>
/// The whole saved game as one record: SavedDataManager stores it as a single Siaqodb object in
/// the save folder, and the new-game file (Resources Data/Android/SavedData01) is one of these
/// in JSON. Display lists (parts, supports, weapons) hold indexes into equipment; when they or
/// the equipment counts are missing, as in the new-game file, they are worked out from the
/// equipment.
/// </summary>
public class SavedGame
{
	public int OID { get; set; }

	public SavedData myData;
	public int uniqueId;
	public List<Ship> ships;
	public List<SavedItem> equipment;
	public List<int> parts;
	public List<int> supports;
	public List<int> weapons;
	public List<SavedItem> items;
	public List<SavedItem> crew;
	public Dictionary<int, int> equipmentEquipped;
	public Dictionary<int, int> equipmentTotal;

	public Mission mission;
	public MissionStep missionStep;
	public MissionStep storyMissionStep;
	public int missionType;
	public MissionSmuggling missionSmuggling;
	public MissionRobbery missionRobbery;
	public MissionMercenary missionMercenary;
	public List<string> storyLog;
	public List<string> completedMissions;

	public List<string> starMapNames;
	public List<int> starMapLinks;
	public List<SavedStargate> stargates;
	public List<SavedInvestment> facilityInvestment;
	public List<GoldenTradeRoute> goldenTradeRoutes;
	public List<SavedPriceFactor> priceFactors;

	public V3 lastPosition;
	public V3 lastMissionNpcPosition;
	public V3 lastMissionNpcEuler;
	public int lastBattleNpcId = -1;
	public int lastBattleNpcRound;
	public bool isPirate;
	public int robberyCount;
}
