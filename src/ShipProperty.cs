/// <summary>
/// The base stats of a ship model (DataManager.GetShipProperty, same id as its ShipModel). type is
/// the ship class 0..5 (Constant.ShipType), which indexes the equipment's forShip flags. Slots:
/// missileCount and laserCount weapon slots (0 and 1), specialCount support slots (2..4),
/// partCount part slots (5..12). food is the fuel the ship carries; moveModeChance weighs the
/// battle manoeuvres (MoveMode). turningSpeed is the torque that turns the ship in battle,
/// warpTurningSpeed the one that turns it on the galaxy map, against its inertia there (its mass
/// and model scaled by sizeFactorInMap) and the map's angular drag (8 for a mass above 1).
/// </summary>
public class ShipProperty
{
	public int id;
	public string name;
	public int type;
	public int hp;
	public int mp;
	public float mpRechargeRate;
	public int power;
	public int cargoHold;
	public int food;
	public float battleSpeed;
	public float warpSpeed;
	public float turningSpeed;
	public float warpTurningSpeed;
	public float normalTurningFactor;
	public float targetAngle;
	public float armorRadius;
	public float length;
	public int weaponCount;
	public int missileCount;
	public int laserCount;
	public int specialCount;
	public int partCount;
	public int facilityCount;
	public float[] moveModeChance;
}
