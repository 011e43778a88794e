/*
 * Implements a touch button on a GUITexture. Each frame, Update hit-tests every touch, shows the
 * pressed texture while a finger holds it, and on release uses SendMessage to send commandToSend
 * with commandParam to commandReceiver. SetActive enables or disables the button and swaps its
 * textures. Freeze suspends input and blocks SetActive until it is lifted. While active, a blink
 * effect can pulse the texture alpha.
 */
using UnityEngine;

public class UIButtonMy : MonoBehaviour {
	GUITexture gui;
	
	public Texture2D 	normalTexture;
	public Texture2D 	pressedTexture;
	public Texture2D 	disabledTexture;
	
	public string 		commandToSend = string.Empty;
	public GameObject	commandReceiver;
	public string 		commandParam = string.Empty;
	
	/// <summary>
	/// Rebuilt each frame from the touches and copied to Constant.buttonPressed.
	/// </summary>
	public bool			isPressed;
	
	public float 		transitionTime = 0.5f;
	
	bool 				currentStatus;
	float 				accumulatedTime;
	Rect				buttonPixelInset;
	public GUITexture 	icon;
	
	Rect				iconPixelInset;
	
	/// <summary>
	/// Screen-edge bands where touches are ignored; the filter applies only when height is
	/// non-zero.
	/// </summary>
	public Rect 		touchMargin = new Rect(0,0,0,0);
	Vector2				touchPositionStart;
	/// <summary>
	/// Largest distance in pixels between press and release for the command to fire.
	/// </summary>
	public int 			dragThreshold = 30;
	
	bool				isFreezing;
	
	//Blinking
	bool isBlinking;
	float accumulatedBlinkTime;
	float blinkCycle = 1f;
	float minAlpha = 0.1f;
	float maxAlpha = 1f;
	Color colorOri;
	
	public void SetBlinking(bool _status) {
		Debug.Log("SetBlinking");
		isBlinking = _status;
		accumulatedBlinkTime = 0;
		if (!_status) {
			colorOri.a = 1;
			GetComponent<GUITexture>().color = colorOri;
		}
	}
	
	void Blink() {
		accumulatedBlinkTime += Time.deltaTime;
		float blinkingProgress = (accumulatedBlinkTime % blinkCycle) / blinkCycle;
		float alphaForScale = MyCurve.CosineDownHill(blinkingProgress);
		colorOri.a = Mathf.Clamp(alphaForScale * maxAlpha, minAlpha, maxAlpha);
		GetComponent<GUITexture>().color = colorOri;
	}
	
	void BlinkSetup() {
		colorOri = GetComponent<GUITexture>().color;
	}
	
	// Use this for initialization
	void Awake() {
		gui = GetComponent<GUITexture>();
		
		// Without an assigned receiver, commands go to the object tagged GameController.
		if(commandReceiver == null){
			commandReceiver = GameObject.FindWithTag("GameController");
		}
		BlinkSetup();
	}
	
	void Start () {
		buttonPixelInset = gui.pixelInset;
		if(icon!=null){
			iconPixelInset = icon.pixelInset;
		}
		SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if(currentStatus && !isFreezing){
			if(isBlinking) Blink();
			int fingerCount = Input.touchCount;
			bool prevIsPressed = isPressed;
			isPressed = false;
			for(int i = 0; i< fingerCount; i++){
				Touch thisTouch = Input.GetTouch(i);
				if(touchMargin.height != 0){
					if(thisTouch.position.x < touchMargin.x) continue;
					if(thisTouch.position.x > (Screen.width-touchMargin.width)) continue;
					if(thisTouch.position.y < touchMargin.y) continue;
					if(thisTouch.position.y > (Screen.height-touchMargin.height)) continue;
				}
				if(gui.HitTest(thisTouch.position)){
					if(thisTouch.phase == TouchPhase.Began){
						touchPositionStart = thisTouch.position;
						guiTexture.texture = pressedTexture;
						isPressed = true;
					}
					else if(thisTouch.phase == TouchPhase.Moved  || thisTouch.phase == TouchPhase.Stationary){
						guiTexture.texture = pressedTexture;
						// A held touch keeps the previous frame's state, so a finger that slid
						// onto the button without a Began phase here does not count as pressed.
						isPressed = prevIsPressed;
					}
					else if(thisTouch.phase == TouchPhase.Ended){
						isPressed = false;
						// A touch starting at (100, 100) and ending at (120, 115) moved 25 px,
						// under the default 30, so the command is sent.
						if(Vector2.Distance(touchPositionStart, thisTouch.position) < dragThreshold && commandReceiver!=null && commandToSend!=string.Empty){
							commandReceiver.SendMessage(commandToSend, commandParam);
						}
					}
					else if(thisTouch.phase == TouchPhase.Canceled){
						isPressed = false;
					}
				}
				// Written after every touch, so it ends with the state left by the last one; with
				// no touches it keeps its old value.
				Constant.buttonPressed = isPressed;
			} 
			if(!isPressed){
				guiTexture.texture = normalTexture;
			}
		}
		
	}
	
	public void SetActive(bool status){
		if(!isFreezing){
			currentStatus = status;
			if(currentStatus){
				guiTexture.texture = normalTexture;
			}
			else if(disabledTexture != null){
				guiTexture.texture = disabledTexture;
			}
			// Disabling the component also stops Update, so input resumes only after
			// SetActive(true).
			enabled = status;
		}
	}
	
	/// <summary>
	/// While frozen, the disabled texture is shown if one is set; unfreezing an active button
	/// restores the normal texture.
	/// </summary>
	public void Freeze(bool _status){
		isFreezing = _status;
		if(!isFreezing && currentStatus){
			guiTexture.texture = normalTexture;
		}
		else if(disabledTexture != null){
			guiTexture.texture = disabledTexture;
		}
	}
	
}
