using UnityEngine;

/// <summary>
/// The 2D map, dragged by a finger within its bounds (bottomLeft and upperRight, the map's
/// x from left to right and y from top to bottom), from its offset.
/// </summary>
public class Draggable2D : MonoBehaviour
{
	public Vector2 upperRight;
	public Vector2 bottomLeft;
	public Vector2 offset;

	void Update()
	{
		if (Input.touchCount != 1 || Input.GetTouch(0).phase != TouchPhase.Moved)
			return;
		offset += Input.GetTouch(0).deltaPosition;
		offset.x = Mathf.Clamp(offset.x, Mathf.Min(bottomLeft.x, upperRight.x), Mathf.Max(bottomLeft.x, upperRight.x));
		offset.y = Mathf.Clamp(offset.y, Mathf.Min(bottomLeft.y, upperRight.y), Mathf.Max(bottomLeft.y, upperRight.y));
		transform.localPosition = new Vector3(offset.x, offset.y, transform.localPosition.z);
	}
}
