/*
 * Switches a group of caution textures on or off together; isShowing skips repeated calls, so Show
 * and Hide only touch textures when the state changes.
 */
using UnityEngine;

public class UICautions : MonoBehaviour {

	public GuiCaution[] textures;

	private bool isShowing;


	// Use this for initialization
	void Start () {
	}
	
	public void Show() {
		if(!isShowing) {
			isShowing = true;
			for(int i = 0; i<textures.Length; i++) {
				textures[i].SetActive(isShowing);
			}
		}
	}

	public void Hide() {
		if(isShowing) {
			isShowing = false;
			for(int i = 0; i<textures.Length; i++) {
				textures[i].SetActive(isShowing);
			}
		}
	}

	void Update () {
	
	}
}
