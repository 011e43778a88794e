public enum BaseType
{
	GoMax,
	Gospeed,
	Screenshot,
	SpKit,
	DmKit,
	EnergyKit,
	Defense,
	Amm,
	Stun,
	LaserStun
}
