using UnityEngine;

/// <summary>
/// The audio listener's object, with the sources for sound effects and voices.
/// </summary>
public class Listener : MonoBehaviour
{
	public AudioSource audioSfx;
	public AudioSource audioVl;
}
