/// <summary>
/// Indexes of the sound effects in Bgm.sfx that LoadScene.PlaySfx plays.
/// </summary>
public static class SFX
{
	public const int SEL = 0;
	public const int Confirm = 1;
	public const int MALE_AH = 3;
	public const int fastMove = 4;
}
