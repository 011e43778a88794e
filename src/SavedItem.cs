using System.Collections.Generic;

/// <summary>
/// The stored form of an ItemBought (a piece of equipment, a crew member or a trade good) inside
/// SavedGame.
/// </summary>
public class SavedItem
{
	public int id;
	public int type;
	public int amount = 1;
	public bool fitted;
	public bool isMissionItem;
	public int size;
	public float boughtPrice;
	/// <summary>The price paid by starport where it was bought (ItemBought.boughtLocations).</summary>
	public Dictionary<string, float> boughtLocations = new Dictionary<string, float>();
	public int shipInstanceId = -1;
	public int shipSlot = -1;
	public int uniqueId = 1;
}
