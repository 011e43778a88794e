/*
 * Holds one defensive item's stats as a plain record that Siaqodb can store, with an empty
 * constructor and a full one that assigns every field and packs six per-ship-type flags into
 * forShip.
 */
using System;
using UnityEngine;

using Sqo;
using Sqo.Attributes;

public class DefendMatrix{
	
	/// <summary>
	/// The id is marked unique and indexed, so Siaqodb can look records up by it.
	/// </summary>
	[UniqueConstraint]
	[Index]
	public int id;
	public string name;
	public int powerConsumption;
	public int count;
	public int amount;
	
	private const int ShipTypeCount = 6;
	public bool[] forShip;
	public string icon;
	
	public int recyclePrice;
	public float mpConsumption;
	public float enDeductionRate;
	public float coolDownTime;
	public float regenRate;
	
	/// <summary>
	/// Siaqodb fills this public OID property with the stored object's id.
	/// </summary>
	public int OID
	{
		get;
		set;
	}
	
	public DefendMatrix(){}
	
	/// <summary>
	/// Only id is required; unset arguments give zero, false or an empty string, except
	/// enDeductionRate and regenRate default to 100 and coolDownTime to 4, so DefendMatrix(5) has a
	/// 4 second cooldown.
	/// </summary>
	public DefendMatrix(int _id,
	                    string _name = "",
	                    int _powerConsumption = 0,
	                    int _count = 0,
	                    int _amount = 0,
	                    bool _forShip1 = false,
	                    bool _forShip2 = false,
	                    bool _forShip3 = false,
	                    bool _forShip4 = false,
	                    bool _forShip5 = false,
	                    bool _forShip6 = false,
	                    string _icon = "",
	                    int _recyclePrice = 0,
						float _mpConsumption = 0,
						float _enDeductionRate = 100,
						float _coolDownTime = 4,
						float _regenRate = 100){
		id = _id;
		name = _name;
		powerConsumption = _powerConsumption;
		count = _count;
		amount = _amount;
		
		// Flag i tells whether the item fits ship type i+1, and ShipTypeCount fixes the length at
		// six; the empty constructor leaves forShip null.
		forShip = new bool[ShipTypeCount];
		forShip[0] = _forShip1;
		forShip[1] = _forShip2;
		forShip[2] = _forShip3;
		forShip[3] = _forShip4;
		forShip[4] = _forShip5;
		forShip[5] = _forShip6;
		
		icon = _icon;
		
		recyclePrice = _recyclePrice;
		mpConsumption = _mpConsumption;
		enDeductionRate = _enDeductionRate;
		coolDownTime = _coolDownTime;
		regenRate = _regenRate;
	}
}
