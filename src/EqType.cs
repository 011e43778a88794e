/// <summary>
/// Battle kinds of the fitted facilities, with the codes of Ship.facilityType (GameDefines):
/// 10 and 11 the missile and laser, 21 to 32 the general equipment (Equipment.eqType).
/// </summary>
public enum EqType
{
	Missile = 10,
	Laser = 11,
	Guard_Matrix = 21,
	Defend_Matrix = 22,
	Drain = 23,
	Super_Drain = 24,
	Slowdown = 25,
	Laser_Drain = 26,
	Reboost = 27,
	D_Matrix = 28,
	Speed_Up = 29,
	SP_Kit = 30,
	DM_Kit = 31,
	MP_Kit = 32
}
