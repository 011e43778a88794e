/// <summary>
/// What a fitting-map slot holds, by the ship's facilityType code (GameDefines.EquipmentType):
/// the parts 3 to 9, the missile and laser weapons 10 and 11, the general equipment 21 to 32
/// (weapon-like items for the weapon slots, the rest for the support slots).
/// </summary>
public enum FacilityType
{
	Missile = 10,
	MissileSlot = 11,
	ItemMissile = 23,
	ItemMissileSlot = 25,
	ItemHybrid = 24,
	ItemHybridSlot = 26,
	JammerCss = 21,
	JammerEws = 22,
	ItemExplode = 27,
	ItemHack = 28,
	ItemInterfere = 29,
	ItemKill = 30,
	ItemPull = 31,
	ItemPush = 32,
	DefendMatrix = 3,
	ExtraArmor = 4,
	ExtendedCapacitor = 5,
	ExtendedCargo = 6,
	Scanner = 7,
	AfterBurner = 8,
	Amplifier = 9
}
