/// <summary>
/// The player's share in a starport, kept in SavedDataManager.starportOwnerships by the star map
/// spot id. The star map only looks it up; nothing in the game grants one yet.
/// </summary>
public class StarportOwnerShip
{
}
