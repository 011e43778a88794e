using UnityEngine;

/// <summary>
/// A link line on the star map, stretched from one location to another.
/// </summary>
public class UIMapConnection : MonoBehaviour
{
	public Transform from;
	public Transform to;

	void LateUpdate()
	{
		if (from == null || to == null)
			return;
		Vector3 d = to.localPosition - from.localPosition;
		transform.localPosition = (from.localPosition + to.localPosition) * 0.5f;
		transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
		transform.localScale = new Vector3(d.magnitude, transform.localScale.y, 1);
	}
}
