/// <summary>
/// The computer's battle actions, with the equipment codes of Ship.facilityType (21 to 32) that
/// ComputerControlNew keeps in eqType.
/// </summary>
public enum BaseType
{
	Defense = 21,
	Amm = 22,
	Stun = 25,
	LaserStun = 26,
	GoMax = 27,
	Screenshot = 28,
	Gospeed = 29,
	SpKit = 30,
	DmKit = 31,
	EnergyKit = 32
}
