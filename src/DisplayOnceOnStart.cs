using UnityEngine;

/// <summary>
/// Put on each galaxy map object as GMMap loads it (ReloadMapItems). No game code calls a member
/// of it, and there is no rendering to do here.
/// </summary>
public class DisplayOnceOnStart : MonoBehaviour
{
}
