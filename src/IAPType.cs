/// <summary>
/// The store tab to open: OpenStore loads credits for Credit and packages for any other value.
/// </summary>
public enum IAPType
{
	Package,
	Credit,
	Money,
	Blueprints
}
