/// <summary>
/// A trade route that pays well for one item, from one starport to another; discovered once the
/// player has traded along it. Kept in SavedDataManager.goldenTradeRoutes.
/// </summary>
public class GoldenTradeRoute
{
	public string from;
	public string to;
	public int itemId;
	public bool discovered;
}
