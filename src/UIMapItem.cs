using UnityEngine;

/// <summary>
/// A map label that follows its target.
/// </summary>
public class UIMapItem : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target != null)
			transform.position = target.position;
	}
}
