using System.Collections.Generic;

/// <summary>
/// The stored form of a PriceFactor inside SavedGame: its tables by starport name.
/// </summary>
public class SavedPriceFactor
{
	public int id;
	public int itemId;
	public Dictionary<string, float> buyFactors = new Dictionary<string, float>();
	public Dictionary<string, float> sellFactors = new Dictionary<string, float>();
	public Dictionary<string, int> amountMax = new Dictionary<string, int>();
	public Dictionary<string, float> lastUpdatedWeeks = new Dictionary<string, float>();
}
