/// <summary>
/// Where SavedDataManager.Save writes the saved game; ToRepo is the player's save file.
/// </summary>
public enum SaveOption
{
	ToRepo
}
