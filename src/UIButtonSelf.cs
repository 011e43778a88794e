using UnityEngine;

/// <summary>
/// Super simple button script, to be attached to anything that has a collider.
/// It takes action only on touches and mouse press.
/// </summary>

public class UIButtonSelf : MonoBehaviour
{
	/// <summary>
	/// Camera to use for raycasts. If not set, the button never reports a press.
	/// </summary>

	public Camera uiCamera;
	/// <summary>
	/// Changes only when the press state flips, and each change is forwarded as SetPress to this
	/// object's components.
	/// </summary>
	public bool pressed = false;
	
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Do a raycast into the screen and see if we're touching the button or not.
	/// </summary>
	
	bool RayCast (Vector3 inPos)
	{
		if (uiCamera == null)
		{
			return false;
		}

		Vector3 viewPos = uiCamera.ScreenToViewportPoint(inPos);
		// Points outside the camera viewport are rejected before the ray is built.
		if (viewPos.x < 0f || viewPos.x > 1f || viewPos.y < 0f || viewPos.y > 1f)
		{
			return false;
		}

		Ray ray = uiCamera.ScreenPointToRay(inPos);
		
		RaycastHit hit;
		hit = new RaycastHit();
		
		return collider.Raycast(ray, out hit, 3000f);
	}

	/// <summary>
	/// Check the mouse and see if the button has been pressed.
	/// </summary>

	bool CheckMouse ()
	{
		bool detected = false;
		bool isButtonPress = false;
		
		// Any of the three mouse buttons counts as a press.
		for (int i = 0; i < 3; ++i)
		{
			isButtonPress = (isButtonPress || Input.GetMouseButton(i));
		
			if (isButtonPress)
			{
				detected = true;
				break;
			}
		}
		
		if (detected && RayCast(Input.mousePosition)) return isButtonPress;
		return false;
	}

	/// <summary>
	/// Check the touches and see if the button has been pressed.
	/// </summary>
	
	bool CheckTouches ()
	{
		for (int t = 0; t < Input.touchCount; ++t)
		{
			Touch touch = Input.GetTouch(t);
	
			// Only the first touch that hits the collider decides the result; later touches are
			// not checked.
			if (RayCast(touch.position))
			{

				bool isButtonPress = (touch.phase == TouchPhase.Began ||
										touch.phase == TouchPhase.Moved ||
										touch.phase == TouchPhase.Stationary);
				
				return isButtonPress;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Check the touches and the mouse and see if the button has been pressed.
	/// </summary>
    void Update ()
	{
		bool isPressed = CheckTouches();
			
		// Touch takes priority; the mouse is polled only when no touch is pressing.
		if (!isPressed)isPressed = CheckMouse(); 

		if (pressed != isPressed) 
		{
			pressed = isPressed;
			SendMessage("SetPress", pressed, SendMessageOptions.DontRequireReceiver);
		}
	}
}
