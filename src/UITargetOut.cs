/*
 * Keeps a GUITexture marker pinned to the screen edge, pointing toward a target. Each Update
 * projects the target to screen space and clamps the marker inside the screen. When the target
 * lies strictly inside the screen, the marker is moved off screen; when the target is behind the
 * camera, the position is mirrored. ChangeTexture switches between the normal and danger textures.
 */
using UnityEngine;

public class UITargetOut : MonoBehaviour {

	public Transform target;
	
	public Texture2D normalTexture;
	
	public Texture2D dangerTexture;
	
	private GUITexture gui;
	
	public bool halfSized=false;
	
	/// <summary>
	/// The halfSized flag makes the guiFactor scaling happen only once.
	/// </summary>
	public void HalfSized(){
		if(!halfSized){
			halfSized=true;
			gui=GetComponent<GUITexture>();
			gui.pixelInset=new Rect(
				gui.pixelInset.x*Constant.guiFactor,
				gui.pixelInset.y*Constant.guiFactor,
				gui.pixelInset.width*Constant.guiFactor,
				gui.pixelInset.height*Constant.guiFactor);
		}
	}
	
	void Start()
	{
		if(Constant.guiFactor<1f)
		{
			HalfSized();
		}		
		
		// gui is fetched here even when HalfSized did not run.
		gui=GetComponent<GUITexture>();
	}
	
	public void ChangeTexture(bool isNormal){
		if(isNormal){
			// Assigns only on a change, so repeated calls keep the same texture.
			if(gui.texture!=normalTexture)
				gui.texture=normalTexture;
		}
		else{
			if(gui.texture!=dangerTexture)
				gui.texture=dangerTexture;
		}
	}
	
	void Update () {

		if(Camera.main!=null && target!=null){
			Vector3 pos=Camera.main.WorldToScreenPoint(target.position);
			
			Rect rect=new Rect(0,0,gui.pixelInset.width,gui.pixelInset.height);
			
			// z>=0 target in front of camera
			
			if(pos.z>=0)
			{
				rect.x=Mathf.Clamp(pos.x,0,Screen.width - gui.pixelInset.width);
				rect.y=Mathf.Clamp(pos.y,0,Screen.height - gui.pixelInset.height);
				
				// A position strictly inside the bounds means the target is visible, so adding the
				// screen size moves the marker off screen.
				if(rect.x >0 && rect.x<Screen.width - gui.pixelInset.width && rect.y>0 && rect.y<Screen.height - gui.pixelInset.height)
				{
					rect.y+=Screen.height;
					rect.x+=Screen.width;
				}
			}
			// z<0 target is in the back of camera
			else
			{
				// Mirrors the position across the screen: with width 1000, pos.x 200 becomes 800
				// before the final clamp.
				rect.x=Mathf.Clamp(Screen.width - Mathf.Clamp(pos.x,-Screen.width,Screen.width),0,Screen.width - gui.pixelInset.width);
				rect.y=Mathf.Clamp(Screen.height - Mathf.Clamp(pos.y,-Screen.height,Screen.height),0,Screen.height - gui.pixelInset.height);
				
				if(rect.x >0 && rect.x<Screen.width - gui.pixelInset.width && rect.y>0 && rect.y<Screen.height - gui.pixelInset.height)
				{
					// A mirrored point that falls inside the screen is pinned to the right edge.
					rect.x=Screen.width - gui.pixelInset.width;
				}
			}
			
			gui.pixelInset=rect;
		}
	}
}
