/// <summary>
/// The stored form of a StargateStatus inside SavedGame.
/// </summary>
public class SavedStargate
{
	public int id;
	public string stargate;
	public bool locked;
}
