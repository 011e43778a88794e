using UnityEngine;

/// <summary>
/// Frame time for effects that keep running while the game is paused (time scale 0).
/// </summary>
public static class TimeEx
{
	public static float deltaTime { get { return Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : Time.fixedDeltaTime; } }
}
