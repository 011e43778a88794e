/// <summary>
/// A crew member (DataManager.GetCrew). weapon, support and part are the skills in percent: a
/// crewed slot's weapon, support or part works that much better. Each player level adds boost
/// points to every skill. engineering is the percent a crewed extended cargo adds to its hull
/// bonus; referralFee is the price to recruit.
/// </summary>
public class Crew
{
	public int id;
	public string name;
	public string icon;
	public int weapon;
	public int support;
	public int part;
	public int boost;
	public int engineering;
	public int driving;
	public int referralFee;
	public bool fitted;

	/// <summary>
	/// The weapon skill at the player's level id, e.g. 10 with boost 2 at level 3 gives 16.
	/// </summary>
	public int GetWeapon(int _level)
	{
		return weapon + boost * _level;
	}

	public int GetSupport(int _level)
	{
		return support + boost * _level;
	}

	public int GetPart(int _level)
	{
		return part + boost * _level;
	}

	/// <summary>
	/// The fraction a weapon's damage grows by, e.g. 16 gives 0.16.
	/// </summary>
	public float GetWeaponBoost(int _level)
	{
		return GetWeapon(_level) / 100f;
	}

	public float GetSupportBoost(int _level)
	{
		return GetSupport(_level) / 100f;
	}

	public float GetPartBoost(int _level)
	{
		return GetPart(_level) / 100f;
	}

	public float GetEquipmentBoost()
	{
		return engineering / 100f;
	}
}
