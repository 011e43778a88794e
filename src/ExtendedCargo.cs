/*
 * Stores one extended cargo item, whose id is indexed and unique through Sqo attributes.
 */
using UnityEngine;
using Sqo;
using Sqo.Attributes;

public class ExtendedCargo
{
    [Index, UniqueConstraint]		public int id;
    				public string name;
    				public int powerConsumption;
    				public float extendedCargo;
    				private const int ShipTypeCount = 6;
    				/// <summary>
    				/// The full constructor fills six flags, indices 0 to 5 for _forShip1 to
    				/// _forShip6; the parameterless one leaves it null.
    				/// </summary>
    				public bool[] forShip;
    				public string icon;
    				public int recyclePrice;
	
    				public float hpIncrease;
	
					public int OID { get; set; }
	
    public ExtendedCargo() { }
    /// <summary>
    /// hpIncrease follows icon and recyclePrice in the parameter list, so setting it positionally
    /// needs all earlier arguments. Unset options stay zero, false or empty.
    /// </summary>
    public ExtendedCargo(int _id, string _name = "",
                            int _powerConsumption = 0, float _extendedCargo = 0,
                            bool _forShip1 = false, bool _forShip2 = false,
                            bool _forShip3 = false, bool _forShip4 = false,
                            bool _forShip5 = false, bool _forShip6 = false,
                            string _icon = "", int _recyclePrice = 0,
						 float _hpIncrease = 0
                            )
    {
        id = _id;
        name = _name;
        powerConsumption = _powerConsumption;
        extendedCargo = _extendedCargo;
        forShip = new bool[ShipTypeCount];
        forShip[0] = _forShip1;
        forShip[1] = _forShip2;
        forShip[2] = _forShip3;
        forShip[3] = _forShip4;
        forShip[4] = _forShip5;
        forShip[5] = _forShip6;
        icon = _icon;
	        recyclePrice = _recyclePrice;
		hpIncrease = _hpIncrease;
    }
}
