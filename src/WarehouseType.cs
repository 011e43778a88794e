/// <summary>
/// Three warehouse kinds, numbered 0 to 2 in declared order.
/// </summary>
public enum WarehouseType
{
	Weapon,
	Equipment,
	Crew
}
