using UnityEngine;

/// <summary>
/// The 2D star map's input, turned off while a dialog is open.
/// </summary>
public class StarMap2DManager : MonoBehaviour
{
}
