/// <summary>
/// A trade good or blueprint (DataManager.GetItem). size is the cargo room one unit takes (0 for
/// goods that take none); tradeAllowed says whether markets take it.
/// </summary>
public class Item
{
	public int id;
	public string name;
	public int size;
	public string icon;
	public int priceInCredit;
	public bool tradeAllowed;
}
