/// <summary>
/// The shop's names for the equipment kinds; each value is the kind's record code
/// (GameDefines.EquipmentType): parts 3 to 9, missile 10, laser 11, general equipment 21 to 32.
/// </summary>
public enum EquipmentType
{
	DUMBFIRE = 10,
	BEAM = 11,
	DEFENCE_MATRIX = 3,
	EXTRA_ARMOR = 4,
	EXTENDED_CAPACITOR = 5,
	EXTENDED_CARGO = 6,
	SCANNER = 7,
	AFTERBURNER = 8,
	AMPLIFIER = 9,
	TORPEDO = 23,
	SEEKER = 25,
	ION = 24,
	PLASMA = 26,
	INHIBITOR = 21,
	EMP = 22,
	MINES = 27,
	CLOAK = 28,
	CLOAKSCRAMBLER = 29,
	SHIELDDRAINER = 30,
	INERTIADAMPENER = 31,
	DRAG = 32
}
