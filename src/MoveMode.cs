/// <summary>
/// Eight movement modes, grouped by name into targeting, orbiting and leaving.
/// </summary>
public enum MoveMode
{
	TargetDirect,
	SplitS,
	Orbit,
	LeaveStraight,
	LeaveSpiral,
	TargetSplitHori,
	TargetSplitVert,
	LeaveBySceneManager
}
