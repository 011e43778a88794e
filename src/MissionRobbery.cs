/// <summary>
/// A robbery job offered at a starport (port file record 202): rob the ships docked at
/// destination, guarded by pirateNumber pirates. timeLimit is the week by which it must be done
/// (0 until the job is taken); returnScene is the port to come back to.
/// </summary>
public class MissionRobbery
{
	public int id;
	public string title;
	public string destination;
	public int level;
	public int duration;
	public int pirateNumber;
	public int[] pirateStructures;
	public int reward;
	public int exp;
	public int requiredItemNum;
	public string[] requiredItems;
	public float[] requiredItemRates;
	public int[] rankSecurityForDockedShip;
	public bool accepted;
	public string returnScene;
	public float timeLimit;
	public string starport;
	public int maxShipLevel;

	public MissionRobbery()
	{
	}

	public MissionRobbery(int _id, string _title, string _destination, int _level, int _duration, int _pirateNumber, int[] _pirateStructures,
		int _reward, int _exp, int _requiredItemNum, string[] _requiredItems, float[] _requiredItemRates, int[] _rankSecurityForDockedShip,
		bool _accepted, string _returnScene, float _timeLimit, string _starport, int _maxShipLevel)
	{
		id = _id;
		title = _title;
		destination = _destination;
		level = _level;
		duration = _duration;
		pirateNumber = _pirateNumber;
		pirateStructures = _pirateStructures;
		reward = _reward;
		exp = _exp;
		requiredItemNum = _requiredItemNum;
		requiredItems = _requiredItems;
		requiredItemRates = _requiredItemRates;
		rankSecurityForDockedShip = _rankSecurityForDockedShip;
		accepted = _accepted;
		returnScene = _returnScene;
		timeLimit = _timeLimit;
		starport = _starport;
		maxShipLevel = _maxShipLevel;
	}
}
