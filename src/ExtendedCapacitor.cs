/*
 * Stores one extended capacitor item, whose id is marked indexed and unique through Sqo
 * attributes.
 */
using UnityEngine;
using Sqo;
using Sqo.Attributes;

public class ExtendedCapacitor
{
    [Index, UniqueConstraint]		public int id;
    				public string name;
    				public int powerConsumption;
    				public float extendedCapacity;
    				private const int ShipTypeCount = 6;
    				/// <summary>
    				/// Six flags, indices 0 to 5 taken from _forShip1 to _forShip6; null after the
    				/// parameterless constructor.
    				/// </summary>
    				public bool[] forShip;
    				public string icon;
    				public int recyclePrice;
	
    				public float rechargeRateIncrease;
	
					public int OID { get; set; }
	
    public ExtendedCapacitor() { }
    /// <summary>
    /// rechargeRateIncrease is the last parameter, after icon and recyclePrice, so a positional
    /// caller must supply every earlier value to set it. Omitted options stay zero, false or empty.
    /// </summary>
    public ExtendedCapacitor(int _id, string _name = "",
                            int _powerConsumption = 0, float _extendedCapacity = 0,
                            bool _forShip1 = false, bool _forShip2 = false,
                            bool _forShip3 = false, bool _forShip4 = false,
                            bool _forShip5 = false, bool _forShip6 = false,
                            string _icon = "", int _recyclePrice = 0,
	                        float _rechargeRateIncrease = 0)
    {
        id = _id;
        name = _name;
        powerConsumption = _powerConsumption;
        extendedCapacity = _extendedCapacity;
        forShip = new bool[ShipTypeCount];
        forShip[0] = _forShip1;
        forShip[1] = _forShip2;
        forShip[2] = _forShip3;
        forShip[3] = _forShip4;
        forShip[4] = _forShip5;
        forShip[5] = _forShip6;
        icon = _icon;
	        recyclePrice = _recyclePrice;
		
		rechargeRateIncrease = _rechargeRateIncrease;
    }
}
