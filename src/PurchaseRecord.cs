public class PurchaseRecord
{
	public enum PurchaseState
	{
		invalid,
		assigned
	}
}
