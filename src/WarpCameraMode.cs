/// <summary>
/// Five camera modes numbered 0 to 4; Free is the default.
/// </summary>
public enum WarpCameraMode
{
	Free,
	AutoPilot,
	CutScene,
	TurningToTarget,
	MoveToTarget
}
