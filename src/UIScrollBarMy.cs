/*
 * Runs a vertical slider whose handle follows touch drags between yMin and yMax and exposes its
 * position as currentValue, which is 1 at yMin and 0 at yMax. The handle's texture shows whether a
 * touch is currently holding it.
 */
using UnityEngine;

public class UIScrollBarMy : MonoBehaviour {
	public Texture2D normalTexture;
	public Texture2D pressedTexture;
	public float currentValue;
	public bool isPressed;
	
	GUITexture gui;
	GUITexture guiButton;
	
	float desiredY;
	float currentY;
	
	public int yMin = 109;
	public int yMax = 539;
	float scale = 10f;

  // Use this for initialization
  void Start () {
  	gui = GetComponent<GUITexture>();
	
	
  	// The handle starts at yMin, so currentValue starts at 1.
  	desiredY = yMin;
	Transform children = transform.Find("GUI Button");
	if(children != null) guiButton = children.GetComponent<GUITexture>();
	
	currentY = desiredY;
	
	currentValue = 1 - (currentY - yMin) / (yMax - yMin);
  }
  
  // Update is called once per frame
  void Update () {
  	isPressed = false;
  	int count = Input.touchCount;
		for (int i = 0; i < count; i++)
		{
			Touch t = Input.GetTouch(i);
			if(gui.HitTest(t.position))
			{
				if(t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
				{
					// The target follows the finger's vertical movement and stays within the
					// bounds, while the drawn handle eases toward it.
					desiredY = Mathf.Clamp(desiredY + t.deltaPosition.y, yMin, yMax);
				    currentY = Mathf.Lerp(currentY, desiredY, Time.deltaTime * scale);
					guiButton.pixelInset = new Rect(guiButton.pixelInset.x, currentY, guiButton.pixelInset.width, guiButton.pixelInset.height);
					
					// For example, with yMin 109 and yMax 539 a handle at 324 gives 1 - 215/430 =
					// 0.5.
					currentValue = 1 - (currentY - yMin) / (yMax - yMin);
					
					isPressed = true;
				}
				if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					// An ending touch clears the flag, but a later touch in the same frame that is
					// still on the bar sets it again.
					isPressed = false;
				}
			}
		}

    if (isPressed == true)
    {
      guiButton.texture = pressedTexture;
    }
    else
    {
      guiButton.texture = normalTexture;
    }
  }
}
