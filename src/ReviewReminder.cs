using UnityEngine;

/// <summary>
/// The title screen's rate-the-game reminder; the title turns it off while a new game starts.
/// </summary>
public class ReviewReminder : MonoBehaviour
{
}
