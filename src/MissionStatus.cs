/// <summary>
/// Three progress states of a mission, kept in SavedData.missionStatus.
/// </summary>
public enum MissionStatus
{
	NotStarted,
	Started,
	Completed
}
