public enum EqType
{
	Missile,
	Laser,
	Drain,
	Laser_Drain,
	Super_Drain,
	Slowdown,
	Defend_Matrix,
	Guard_Matrix,
	D_Matrix,
	Reboost,
	Speed_Up,
	SP_Kit,
	DM_Kit,
	MP_Kit
}
