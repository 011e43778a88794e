/// <summary>
/// Four landing states; None is 0, so a default value is None.
/// </summary>
public enum UILandingStatus
{
	None,
	Starport,
	Stargate,
	Invalid
}
