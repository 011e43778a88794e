/// <summary>
/// A purchase record with the server's id, receipt JSON, signature and two states.
/// </summary>
public class PurchaseRecord
{
	public enum PurchaseState
	{
		invalid,
		assigned
	}

	public string uniqueId;
	public string originalJson;
	public string signature;
}
