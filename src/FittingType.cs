/// <summary>
/// Seven fitting kinds numbered 0 to 6 by declaration order, not by the record codes of
/// GameDefines.
/// </summary>
public enum FittingType
{
	Weapon,
	Laser,
	Missile,
	Special,
	Part,
	Equipment,
	Crew
}
