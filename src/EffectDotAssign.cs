using UnityEngine;

/// <summary>
/// A damage-over-time effect drawn from its source to its target.
/// </summary>
public class EffectDotAssign : MonoBehaviour
{
	public Transform from;
	public Transform to;

	void Update()
	{
		if (from != null && to != null)
		{
			transform.position = from.position;
			transform.LookAt(to);
		}
	}
}
