/// <summary>
/// Two map kinds, MapNormal (0) and Lobby (1), in declaration order.
/// </summary>
public enum MapType
{
	MapNormal,
	Lobby
}
