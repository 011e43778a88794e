/// <summary>
/// A shop package (DataManager.packages); shipId is the ship it comes with.
/// </summary>
public class IapPackage
{
	public int shipId;
}
