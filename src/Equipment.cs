/*
 * Holds the stats of one equipment item as a plain record, with Sqo Index attributes on id and
 * eqType.
 */
using UnityEngine;
using Sqo;
using Sqo.Attributes;

public class Equipment {
    [Index]			public int id;
	
    [Index]			public int eqType;
	
    				public string name;
	
    				public int type; //01:electrical, 02:heat, 03:ballistic
	
    				public float launchTime;
    				public float coolDownTime;
    				public float duration;
    				public float effect1;
    				public float effect2;
    				public float effect3;
	
    				public float criticalHitChance;
    				public float criticalHitDamage;
				
    				public int count;
	
    				public int cpu;
    				public int mp;
	
    				private const int ShipTypeCount = 6;
    				/// <summary>
    				/// One flag per ship type; the full constructor sets six entries and the
    				/// parameterless one leaves it null.
    				/// </summary>
    				public bool[] forShip;
	
    				public string icon;
    				public int recyclePrice;
	
	/// <summary>
	/// Integer property with no logic here, kept apart from id.
	/// </summary>
	public int OID { get; set; }
	
    public Equipment() { }
    /// <summary>
    /// Parameter order differs from field order: duration comes before coolDownTime and mp before
    /// cpu, so positional callers must follow this signature. count defaults to 1 and the other
    /// optional values to zero, false or empty.
    /// </summary>
    public Equipment(int _id, int _eqType = 0, string _name = "", int _type = 0,
                     float _launchTime = 0, float _duration = 0, float _coolDownTime = 0,
                     float _effect1 = 0, float _effect2 = 0, float _effect3 = 0,
						float _criticalHitChance = 0, float _criticalHitDamage = 0,
	                     int _count = 1, int _mp = 0, int _cpu = 0,
                     bool _forShip1 = false, bool _forShip2 = false,
                     bool _forShip3 = false, bool _forShip4 = false,
                     bool _forShip5 = false, bool _forShip6 = false,
                     string _icon = "", int _recyclePrice = 0)
    {
        id = _id;
        eqType = _eqType;
        name = _name;
        type = _type; //01:electrical, 02:heat, 03:ballistic
        launchTime = _launchTime;
        duration = _duration;
        coolDownTime = _coolDownTime;
        effect1 = _effect1;
        effect2 = _effect2;
        effect3 = _effect3;
		
		criticalHitChance = _criticalHitChance;
		criticalHitDamage = _criticalHitDamage;
		
        count = _count;
        mp = _mp;
        cpu = _cpu;
        // _forShip1 to _forShip6 map to indices 0 to 5.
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
