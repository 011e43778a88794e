using UnityEngine;

/// <summary>
/// A sprite (an engine's flame) that faces the camera at the scale it is given; EngineFire sizes
/// the flame through BillboardChangeScale, a factor on originalScale.
/// </summary>
public class BillboardAuto : MonoBehaviour
{
	public float originalScale = 1f;
	float scaleFactor = 1f;

	void Update()
	{
		transform.localScale = Vector3.one * originalScale * scaleFactor;
		if (Camera.main != null)
			transform.rotation = Camera.main.transform.rotation;
	}

	void BillboardChangeScale(float _factor)
	{
		scaleFactor = _factor;
	}
}
