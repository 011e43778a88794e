using UnityEngine;

/// <summary>
/// This script will force another camera to align itself with the specified corners on your screen.
/// Use it if you want the camera to be aligned to your sprites. Can be useful for rendering in-game VFX.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Corner positions are taken from this camera's screen space. If left empty, Start falls back
	/// to Camera.main.
	/// </summary>
	public Camera sourceCamera;	
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{	
		// Without both corners the camera keeps its last rect and size.
		if (topLeft != null && bottomRight != null)
		{
			// Example: screen 1000x500, tl (100,400), br (600,100) gives rect (0.1, 0.2, 0.5,
			// 0.6).
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Calculate the viewport rect
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// Calculate the new orthographic size
			float size = fullSize * rect.height;

			// Adjust the camera's properties
			if (rect != mCam.rect) mCam.rect = rect;
			// Size scales with the rect height, so 0.6 of the screen gives 0.6 * fullSize.
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
