/// <summary>
/// Names one effect index, BUTTON_1, whose underlying value is 0.
/// </summary>
public enum FX_INDEX
{
	BUTTON_1
}
