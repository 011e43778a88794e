/*
 * Turns the GUITexture's pixel inset offset into a screen-relative position against a 960x640
 * reference, so an x of 480 becomes 0.5.
 */
using UnityEngine;

public class GuiRatioFixer : MonoBehaviour
{
	public float scale=2f;

	void Start ()
	{
		Rect tempRect=guiTexture.pixelInset;
		float scaleX=tempRect.x/960.0f;
		float scaleY=tempRect.y/640.0f;
		
		guiTexture.pixelInset=new Rect(0,0,tempRect.width,tempRect.height);
		transform.position=new Vector3(scaleX,scaleY,transform.position.z);
	}
}
