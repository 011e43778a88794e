/*
 * Stores one extra armor item and its structurePoint bonus; Sqo attributes make id unique and
 * indexed.
 */
using UnityEngine;
using Sqo;
using Sqo.Attributes;

public class ExtraArmor
{
    [UniqueConstraint, Index]		public int id;
    				public string name;
    				public int powerConsumption;
    				public float structurePoint;
    				private const int ShipTypeCount = 6;
    				/// <summary>
    				/// Six ship-type flags, set from _forShip1 to _forShip6 at indices 0 to 5 by
    				/// the full constructor and null otherwise.
    				/// </summary>
    				public bool[] forShip;
    				public string icon;
    				public int recyclePrice;
	
	public int OID { get; set; }
	
    public ExtraArmor() { }
    /// <summary>
    /// Only _id is required; omitted values stay zero, false or empty strings.
    /// </summary>
    public ExtraArmor(int _id, string _name = "",
                            int _powerConsumption = 0, float _structurePoint = 0,
                            bool _forShip1 = false, bool _forShip2 = false,
                            bool _forShip3 = false, bool _forShip4 = false,
                            bool _forShip5 = false, bool _forShip6 = false,
                            string _icon = "", int _recyclePrice = 0)
    {
        id = _id;
        name = _name;
        powerConsumption = _powerConsumption;
        structurePoint = _structurePoint;
        forShip = new bool[ShipTypeCount];
        forShip[0] = _forShip1;
        forShip[1] = _forShip2;
        forShip[2] = _forShip3;
        forShip[3] = _forShip4;
        forShip[4] = _forShip5;
        forShip[5] = _forShip6;
        icon = _icon;
	        recyclePrice = _recyclePrice;
    }
}
