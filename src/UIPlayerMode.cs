/// <summary>
/// Two player modes; Normal is 0 and so the default value.
/// </summary>
public enum UIPlayerMode
{
	Normal,
	Pirate
}
