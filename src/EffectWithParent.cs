using UnityEngine;

/// <summary>
/// An effect that stays on the object it came from and removes itself after timeToEnd seconds
/// (never when timeToEnd is 0).
/// </summary>
public class EffectWithParent : MonoBehaviour
{
	public Transform from;
	public float timeToEnd;

	void Update()
	{
		if (from != null)
			transform.position = from.position;
		if (timeToEnd > 0)
		{
			timeToEnd -= Time.deltaTime;
			if (timeToEnd <= 0)
				Destroy(gameObject);
		}
	}
}
