/// <summary>
/// Four pirate states; Normal, first, is the default zero value.
/// </summary>
public enum PirateMode
{
	Normal,
	Chasing,
	Fighting,
	Looting
}
