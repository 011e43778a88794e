/// <summary>
/// Sound effect indexes of the map's screens in Bgm.sfx.
/// </summary>
public static class SoundManager
{
	public static class Kind
	{
		public const int ESCAPE_WARP = 20;
	}
}
