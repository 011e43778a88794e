using System.Collections;
using UnityEngine;

public class ItemBought {
	public int id; // item's Unique id
	public int type; // Weapon, Ammo, Shield, Energy
	public int amount; // For ammo
	public bool fitted; // Fit to ship or not
	public bool isMissionItem; // Mission item
	public int size; // For Ammo
	public float boughtPrice; // Bought price
	public Hashtable boughtLocations; // Bought location
		// key = locationId, value = bought price
	// Fitted to which ship
	public int shipInstanceId;
	public int shipSlot;
	public int uniqueId;
	
	/// <summary>
	/// The defaults describe an unfitted item: -1 for shipInstanceId and shipSlot means no ship.
	/// amount and uniqueId start at 1.
	/// </summary>
	public ItemBought(int _id = 0,
						int _type = 0,
						int _amount = 1,
						bool _fitted = false,
						bool _isMissionItem = false,
						int _size = 0,
						float _boughtPrice = 0.0f,
						Hashtable _boughtLocations = null,
						int _shipInstanceId = -1,
						int _shipSlot = -1,
						int _uniqueId = 1) {
		id = _id;
		type = _type;
		amount = _amount;
		fitted = _fitted;
		isMissionItem = _isMissionItem;
		size = _size;
		boughtPrice = _boughtPrice;
		// boughtLocations is never null after construction. A table passed in is used directly,
		// not copied.
		if(_boughtLocations != null) {
			boughtLocations = _boughtLocations;
		} else {
			boughtLocations = new Hashtable();
		}
		shipSlot = _shipSlot;
		shipInstanceId = _shipInstanceId;
		uniqueId = _uniqueId;
	}
}
