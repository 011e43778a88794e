/// <summary>
/// Two weapon kinds; MISSILE is 0 and the default, LASER 1.
/// </summary>
public enum WeaponType
{
	MISSILE,
	LASER
}
