/// <summary>
/// The player's own record (SavedDataManager.myData): name, experience, money and credit, the
/// owned inventory slots of each kind, fuel (food), free cargo room, the story progress
/// (missionId, its status, the furthest mission reached and the next subtitle), the star map zoom,
/// the game calendar in weeks and the star map spot the player is at.
/// </summary>
public class SavedData
{
	public string name = string.Empty;
	public int exp;
	public int money;
	public int credit;
	public int weaponSlot;
	public int supportSlot;
	public int partSlot;
	public int food;
	public int cargoHoldRemaining;
	public int nextSubTitleId;
	public int missionId;
	public int highestMissionId;
	public MissionStatus missionStatus;
	public float zoomFactor = 1f;
	public float week;
	public string currentLocation = string.Empty;
}
