/// <summary>
/// Indexes of the battle's sound effects in Bgm.sfx.
/// </summary>
public static class SfxData
{
	public const int death = 10;
	public const int enemy_destroyed = 11;
	public const int ship_defeated_on_winning = 12;
}
