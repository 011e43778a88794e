using UnityEngine;

/// <summary>
/// A hit effect that stays on the object it came from.
/// </summary>
public class ComboEffect : MonoBehaviour
{
	public Transform from;

	void Update()
	{
		if (from != null)
			transform.position = from.position;
	}
}
