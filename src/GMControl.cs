using UnityEngine;

/// <summary>
/// Marks the player's ship on the galaxy map, which the map's NPCs watch.
/// </summary>
public class GMControl : MonoBehaviour
{
}
