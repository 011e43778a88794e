/// <summary>
/// One piece of equipment a starport sells, read from a port file line "type, id, buy price, sell
/// price" (StarPortDataManager); type is the line's record code (GameDefines.EquipmentType).
/// </summary>
public class EquipmentOnSale
{
	public int id;
	public int type;
	public int buyPrice;
	public int sellPrice;

	public EquipmentOnSale(int _id, int _type, int _buyPrice, int _sellPrice)
	{
		id = _id;
		type = _type;
		buyPrice = _buyPrice;
		sellPrice = _sellPrice;
	}
}
