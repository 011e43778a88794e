/// <summary>
/// The stored form of a FacilityInvestment inside SavedGame, with its key in
/// SavedDataManager.facilityInvestment (starport name followed by the facility type).
/// </summary>
public class SavedInvestment
{
	public string key;
	public string starport;
	public int type;
	public int currentInvestment;
	public float timeToComplete;
	public int level;
}
