/// <summary>
/// Ship classes, by the ship property's type code; Count is the number of classes.
/// </summary>
public enum ShipType
{
	LightFighter,
	Transport,
	Destroyer,
	Cruiser,
	BattleShip,
	BattleCruiser,
	Count
}
