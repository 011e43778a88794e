using UnityEngine;

/// <summary>
/// A sprite (an engine's flame) that faces the camera at the scale it is given.
/// </summary>
public class BillboardAuto : MonoBehaviour
{
	public float originalScale = 1f;

	void Update()
	{
		transform.localScale = Vector3.one * originalScale;
		if (Camera.main != null)
			transform.rotation = Camera.main.transform.rotation;
	}
}
