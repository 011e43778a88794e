/// <summary>
/// A trade good on a starport's market (port file record 101). amountMax is the stock the port
/// holds; SavedDataManager.GetPriceFactor starts the port's stock of the item with it.
/// </summary>
public class ItemOnSale
{
	public string name;
	public int id;
	public int buyPrice;
	public int sellPrice;
	public int size;
	public bool available;
	public string icon;
	public int amountMax;

	public ItemOnSale(string _name, int _id, int _buyPrice, int _sellPrice, int _size, bool _available, string _icon, int _amountMax)
	{
		name = _name;
		id = _id;
		buyPrice = _buyPrice;
		sellPrice = _sellPrice;
		size = _size;
		available = _available;
		icon = _icon;
		amountMax = _amountMax;
	}
}
