using UnityEngine;

//http://docs.unity3d.com/Documentation/Components/class-GUIElement.html
public class UIWithChild : MonoBehaviour {
	
	private GUITexture gui;
	private GUITexture[] childTextures;
	private GUIText[] childTexts;
	
	// Use this for initialization
	void Awake () {
		gui = GetComponent<GUITexture>();
		// GetComponentsInChildren also returns this object's own GUITexture, so the loop in Start
		// has to skip it.
		childTextures = gameObject.GetComponentsInChildren<GUITexture>();
		childTexts = gameObject.GetComponentsInChildren<GUIText>();
	}
	
	// Offset the children by the parent's inset when the game starts
	void Start () {
		foreach(GUITexture item in childTextures) {
			if(item != gui) {
				// This runs once, so a child keeps its offset from the parent. Example: parent
				// inset x 100 and child x 20 give child x 120.
				item.pixelInset = new Rect (item.pixelInset.x + gui.pixelInset.x, 
				                            item.pixelInset.y + gui.pixelInset.y, 
				                            item.pixelInset.width, 
				                            item.pixelInset.height);
			}
		}
		
		foreach(GUIText child in childTexts) {
			child.pixelOffset = new Vector2(gui.pixelInset.x + child.pixelOffset.x, gui.pixelInset.y + child.pixelOffset.y);
		}
		
		
	}
	
	// Update is called once per frame
	void Update (){
	}
}
