/// <summary>
/// A mercenary job offered at a starport (port file record 203): fight at destination.
/// timeLimit is the week by which it must be done (0 until the job is taken); returnScene is the
/// port to come back to.
/// </summary>
public class MissionMercenary
{
	public int id;
	public string title;
	public int level;
	public int reward;
	public string destination;
	public int duration;
	public int exp;
	public int[] requiredItems;
	public bool accepted;
	public string returnScene;
	public float timeLimit;
	public string starport;

	public MissionMercenary()
	{
	}

	public MissionMercenary(int _id, string _title, int _level, int _reward, string _destination, int _duration, int _exp,
		int[] _requiredItems, bool _accepted, string _returnScene, float _timeLimit, string _starport)
	{
		id = _id;
		title = _title;
		level = _level;
		reward = _reward;
		destination = _destination;
		duration = _duration;
		exp = _exp;
		requiredItems = _requiredItems;
		accepted = _accepted;
		returnScene = _returnScene;
		timeLimit = _timeLimit;
		starport = _starport;
	}
}
