/*
 * Shows a text on a GUITexture panel, either through a child "GUI Text" or, when there is none, by
 * drawing it in OnGUI with the skin. Awake offsets the child text by the panel's inset. SetText
 * and SetActive update or clear the text, and Update writes it again once transitionTime has
 * passed. PixelInsetUpdated lines the child up again after the panel moves.
 */
using UnityEngine;

public class UITextPanel : MonoBehaviour {
	
	public bool isVerticalText=false;
	public GUISkin skin;
	
	public string text = string.Empty;
	public Rect textOffset = new Rect(5, 0, -10, 0);
	
	public float transitionTime=0.5f;
	
	private GUITexture gui;
	private GUIText guiPanelText;
	bool currentStatus=true;
	float accumulatedTime=0;
	
	Vector2 panelTextOffset;
		
	void Awake()
	{
		gui=GetComponent<GUITexture>();
		Transform child=transform.Find("GUI Text");
		if(child!=null){
			guiPanelText=child.GetComponent<GUIText>();
			if(guiPanelText!=null){
				// The starting offset is kept so PixelInsetUpdated can add the new inset to it
				// without adding the old one twice.
				panelTextOffset=guiPanelText.pixelOffset;
				guiPanelText.pixelOffset=guiPanelText.pixelOffset+new Vector2(gui.pixelInset.x,gui.pixelInset.y);
				guiPanelText.text=text;

			}
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// accumulatedTime is only ever increased, so this runs only for the first transitionTime
		// seconds.
		if(accumulatedTime<transitionTime){
			accumulatedTime+=Time.deltaTime;
			
			//change delayed text
			if(currentStatus 
				&& 
				accumulatedTime>=transitionTime 
				&& guiPanelText){
				
				guiPanelText.text=text;
			}
		}
		
	}
	
	void OnGUI(){
		if(guiPanelText==null && currentStatus){
			GUI.skin=skin;
			
			if(isVerticalText){
				Matrix4x4 chvText=Matrix4x4.identity;
				Matrix4x4 rotOrigin=Matrix4x4.identity;
				// For vertical text, the GUI is moved to the bottom-left corner and turned by -90
				// degrees, then nudged 6 pixels; the rect below swaps width and height.
				rotOrigin.SetTRS(new Vector3(0,Screen.height,0),Quaternion.Euler(0,0,-90),Vector3.one);
				chvText.SetTRS(new Vector3(0,6,0),Quaternion.identity,Vector3.one);
				GUI.matrix=rotOrigin*chvText;
				
				GUI.Label(new Rect(gui.pixelInset.x+textOffset.x,gui.pixelInset.y+textOffset.y,gui.pixelInset.height+textOffset.width,gui.pixelInset.width+textOffset.height),
					text);
				
				// The matrix is reset so other GUI drawing is not rotated.
				GUI.matrix=Matrix4x4.identity;
			}
			else{
				GUI.Label(new Rect(gui.pixelInset.x+textOffset.x,gui.pixelInset.y+textOffset.y,gui.pixelInset.width+textOffset.width,gui.pixelInset.height+textOffset.height),
					text);	
			}
		}
	}
		
	public void SetText(string _text){
		this.text=_text;
		if(guiPanelText!=null)
			guiPanelText.text=_text;
	}
		
	public void SetActive(bool _status){
		this.currentStatus=_status;
		if(guiPanelText!=null){
			if(!currentStatus){
				guiPanelText.text=string.Empty;
			}
			else{
				guiPanelText.text=text;
			}
		}

		// Disabling the component also stops Update and OnGUI.
		this.enabled=_status;
	}
	
	public void PixelInsetUpdated()
	{
			if(guiPanelText!=null)
				guiPanelText.pixelOffset=panelTextOffset+new Vector2(gui.pixelInset.x,gui.pixelInset.y);
	}
}
