/*
 * A stored record for an afterburner part, with its power cost, warp and max speed bonuses,
 * per-ship-type compatibility flags, icon and recycle price. The Sqo attributes index the id and
 * require it to be unique. The empty constructor leaves every field at its default, including a
 * null forShip.
 */
using UnityEngine;

public class AfterBurner
{
	private const int ShipTypeCount = 6;
	
	[Sqo.Attributes.IndexAttribute]
	[Sqo.Attributes.UniqueConstraint]
	public int id;
	public string name;
	public int powerConsumption;
	public float warpSpeedIncrease;
	public float maxSpeedIncrease;
	public bool[] forShip;
	public string icon;
	public int recyclePrice;
	
	// Constructor
	public AfterBurner(int _id, string _name = "", int _powerConsumption = 0, float _warpSpeedIncrease = 0, float _maxSpeedIncrease = 0,
					bool _forShip1 = false, bool _forShip2 = false, bool _forShip3 = false, bool _forShip4 = false, bool _forShip5 = false, bool _forShip6 = false, string _icon = "", int _recyclePrice = 0)
	{
		this.id = _id;
		this.name = _name;
		this.powerConsumption = _powerConsumption;	
		this.warpSpeedIncrease = _warpSpeedIncrease;
		this.maxSpeedIncrease = _maxSpeedIncrease;
		// Always six entries; _forShip1 through _forShip6 fill indexes 0 to 5.
		forShip = new bool[ShipTypeCount];
		forShip[0] = _forShip1;
		forShip[1] = _forShip2;
		forShip[2] = _forShip3;
		forShip[3] = _forShip4;
		forShip[4] = _forShip5;
		forShip[5] = _forShip6;
		this.icon = _icon;
		this.recyclePrice = _recyclePrice;
	}
	
	// siaqodb
	public AfterBurner()
	{
		
	}
	
	public int OID
	{ get; set; }
}
