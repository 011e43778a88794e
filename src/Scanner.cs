/*
 * Holds one scanner's stats as a plain record, with index and unique-constraint attributes from
 * Sqo.Attributes on id. The full constructor copies each argument into its field and packs six
 * ship flags into forShip.
 */
using System.Xml.Serialization;
using Sqo.Attributes;

public class Scanner {
	//IndexAttribute=creates an index on this field
	//UniqueConstraint=no 2 objects can be with the same id
	[IndexAttribute][UniqueConstraint]
	public int id;
	public string name;
	public int powerConsumption;
	public float damage;
	public bool[] forShip;
	public string icon;
	public int recyclePrice;
	public float aimingAngle;

	/// <summary>
	/// This is the length of forShip. The six _forShipN parameters fill indices 0 to 5, so changing
	/// this count also needs new parameters.
	/// </summary>
	const int ShipTypeCount=6;
	public int OID { get; set; }
	/// <summary>
	/// Leaves every field at its default, so forShip stays null until it is assigned.
	/// </summary>
	public Scanner() { }
	public Scanner(int _id, string _name = "", int _powerConsumption = 0, 
		float _damage = 0, bool _forShip1 = false, bool _forShip2 = false, 
		bool _forShip3 = false, bool _forShip4 = false, bool _forShip5 = false, 
		bool _forShip6 = false, string _icon = "", int _recyclePrice = 0, float _aimingAngle = 0) {
		id = _id;name = _name;powerConsumption = _powerConsumption;damage = _damage;
		forShip = new bool[ShipTypeCount];
		forShip[0] = _forShip1; forShip[1] = _forShip2; forShip[2] = _forShip3;
		forShip[3] = _forShip4; forShip[4] = _forShip5; forShip[5] = _forShip6;
		icon = _icon; recyclePrice = _recyclePrice; aimingAngle = _aimingAngle;
	}
}
