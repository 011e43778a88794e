/// <summary>
/// A ship a starport's shipyard builds (port file record 2): the ship id (ShipProperty and
/// ShipModel id), its price, the raw materials it takes and the blueprint item it needs.
/// </summary>
public class ShipOnSale
{
	public int id;
	public int price;
	public int titanium;
	public int aluminium;
	public int zinc;
	public int iron;
	public int copper;
	public int carbon;
	public int crudeOil;
	public int blueprintId;

	public ShipOnSale(int _id, int _price, int _titanium, int _aluminium, int _zinc, int _iron, int _copper, int _carbon, int _crudeOil, int _blueprintId)
	{
		id = _id;
		price = _price;
		titanium = _titanium;
		aluminium = _aluminium;
		zinc = _zinc;
		iron = _iron;
		copper = _copper;
		carbon = _carbon;
		crudeOil = _crudeOil;
		blueprintId = _blueprintId;
	}
}
