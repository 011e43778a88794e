/// <summary>
/// Item kinds of the older fitting and shop screens; the parts, missile and laser carry their
/// record codes (GameDefines.EquipmentType).
/// </summary>
public enum ItemType
{
	MISSILE = 10,
	LASER = 11,
	DEFENSE_MATRIX = 3,
	EXTRA_ARMOR = 4,
	EXTENDED_CAPACITOR = 5,
	EXTENDED_CARGO = 6,
	SCANNER = 7,
	AFTER_BURNER = 8,
	AMPLIFIER = 9,
	Weapon = 13,
	Equipment = 14,
	Crew = 12
}
