/// <summary>
/// Numeric codes shared by the saved records (ItemBought.type, Ship.facilityType), the port files
/// read by StarPortDataManager and the fitting screens: 3 to 9 are the parts, 10 and 11 the
/// missiles and lasers, 12 the crew, 21 to 32 the general equipment (Equipment.eqType, stored in
/// equipments[type - 21]). 0 is an empty slot and 101 a trade item.
/// </summary>
public static class GameDefines
{
	public enum EquipmentType
	{
		DefendMatrix = 3,
		ExtraArmor = 4,
		ExtendedCapacitor = 5,
		ExtendedCargo = 6,
		Scanner = 7,
		ActiveAfterburner = 8,
		ActiveAmplifier = 9,
		Missile = 10,
		Laser = 11,
		Crew = 12,
		Reactor = 21,
		Computer = 22,
		Engine = 23,
		RadiationShield = 24,
		Armor = 25,
		KineticShield = 26,
		FighterRobotCommand = 27,
		MiningRobotCommand = 28,
		MiningHold = 29,
		CargoHold = 30,
		Thruster = 31,
		Hull = 32
	}
}
