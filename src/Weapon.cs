/*
 * Holds one weapon's stats as a Siaqodb-storable record with a unique, indexed id. The full
 * constructor assigns each field and packs six per-ship-type flags into forShip, while the empty
 * one leaves forShip null.
 */
using UnityEngine;

using Sqo.Attributes;

public class Weapon{
	/// <summary>
	/// Because id is indexed and unique, it serves as the lookup key for weapons.
	/// </summary>
	[Index]
	[UniqueConstraint]
	public int id;
	
	public string name;
	public int type;
	public int damage;
	public int mp;
	public int powerConsumption;
	public float chargeTime;
	public float coolDownTime;
	public int ammo;
	
	
	private const int ShipTypeCount = 6;
	public bool[] forShip;
	public string icon;
	
	public int recyclePrice;
	public float maxHitRange;
	public int modelCount;
	public bool breakShield;
	public float comboIncrement;
	public float lockTime;

	/// <summary>
	/// Siaqodb fills this public OID property with the stored object's id.
	/// </summary>
	public int OID
	{
		get;
		set;
	}

	
	public Weapon(){}
	
	/// <summary>
	/// Only id is required; every other argument defaults to zero, false or an empty string, so
	/// Weapon(3) gives a weapon with no damage that no ship type may use.
	/// </summary>
	public Weapon(int _id,
	              string _name = "",
	              int _type = 0,
	              int _damage = 0,
	              int _mp = 0, 
	              int _powerConsumption = 0,
	              float _chargeTime = 0,
	              float _coolDownTime = 0,
	              int _ammo = 0,
	              bool _forShip1 = false,
	              bool _forShip2 = false,
	              bool _forShip3 = false,
	              bool _forShip4 = false,
	              bool _forShip5 = false,
	              bool _forShip6 = false,
	              string _icon = "",
	              int _recyclePrice = 0,
				  float _maxHitRange = 0,
				  int _modelCount = 0,
				  bool _breakShield = false,
				  float _comboIncrement = 0.0f,
				  float _lockTime = 0){
		id = _id;
		name = _name;
		type = _type;
		damage = _damage;
		mp = _mp;
		powerConsumption = _powerConsumption;
		chargeTime = _chargeTime;
		coolDownTime = _coolDownTime;
		ammo = _ammo;
		
		// forShip[i] tells whether ship type i+1 may use the weapon, and ShipTypeCount fixes the
		// length at six.
		forShip = new bool[ShipTypeCount];
		forShip[0] = _forShip1;
		forShip[1] = _forShip2;
		forShip[2] = _forShip3;
		forShip[3] = _forShip4;
		forShip[4] = _forShip5;
		forShip[5] = _forShip6;
		
		icon = _icon;
		
		recyclePrice = _recyclePrice;
		maxHitRange = _maxHitRange;
		modelCount = _modelCount;
			breakShield = _breakShield;
		comboIncrement = _comboIncrement;
		lockTime = _lockTime;
	}
}
