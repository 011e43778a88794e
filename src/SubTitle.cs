/// <summary>
/// One line of a story conversation (DataManager.subTitles, in playing order): the speaker's name
/// ("{0}" stands for the player's name), the line, the speaker's portrait (a Resources path) and
/// the core mission it belongs to.
/// </summary>
public class SubTitle
{
	public int id;
	public int missionId;
	public string name;
	public string message;
	public string icon;
}
