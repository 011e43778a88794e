/// <summary>
/// A smuggling job offered at a starport (port file record 201): carry cargoSize units to
/// starportTo. timeLimit is the week by which it must be done (0 until the job is taken);
/// starport is the port that offers it.
/// </summary>
public class MissionSmuggling
{
	public int id;
	public string title;
	public string description;
	public string starportTo;
	public int level;
	public int exp;
	public int duration;
	public int reward;
	public float depositRate;
	public int cargoSize;
	public int[] requiredItems;
	public float timeLimit;
	public string starport;

	public MissionSmuggling()
	{
	}

	public MissionSmuggling(int _id, string _title, string _description, string _starportTo, int _level, int _exp, int _duration, int _reward,
		float _depositRate, int _cargoSize, int[] _requiredItems, float _timeLimit, string _starport)
	{
		id = _id;
		title = _title;
		description = _description;
		starportTo = _starportTo;
		level = _level;
		exp = _exp;
		duration = _duration;
		reward = _reward;
		depositRate = _depositRate;
		cargoSize = _cargoSize;
		requiredItems = _requiredItems;
		timeLimit = _timeLimit;
		starport = _starport;
	}
}
