/// <summary>
/// A player level (DataManager.GetLevel): id counts from 0, name is the level number shown (id +
/// 1). The level holds from expStart up to, not including, expToNextLevel.
/// </summary>
public class Level
{
	public int id;
	public int name;
	public int expStart;
	public int expToNextLevel;
}
