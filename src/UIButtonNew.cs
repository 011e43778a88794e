/*
 * Implements a GUITexture button that, once per LateUpdate, either runs a slide animation or polls
 * touches, the mouse and a key, and sends commandToSend through SendMessage to commandReceiver
 * when a press is released over it. Child GUITextures and GUITexts are treated as offsets from the
 * button's pixelInset: AdjustSize or FindChilds records those offsets, and UpdateChildPosition
 * re-applies them each frame. Start must run before LateUpdate, because LateUpdate needs gui and
 * the child arrays. Show and the Hide variants only set timing fields and mode; the helper for the
 * current mode advances accumulatedTime and returns mode to None when it finishes.
 */
using UnityEngine;

public class UIButtonNew : MonoBehaviour {
	public bool isPressed = false;
	GUITexture gui;
	
	public bool isRadioButton = false;
	public int commandParam = 0;
	public bool alwaysReceiveInput = false;
	public int scrollIndex = 0;
	public GameObject commandReceiver;
	public bool isAHoldingButton = false;
	public bool commandToParent = false;
	public bool freezeInput = false;

	private float accumulatedTime = 0;

	public float animationDelay = 0;
	public Vector2 targetPosition;
		
	Vector2 touchPositionStart; 
	GUITexture[] childTextures;
	Rect[] childTexturePixelInsetOffset;
	GUIText[] childTexts;
	Vector2[] childTextPixelOffset;
	Transform[] childTransforms;
	float dragDistance;
	public float transitionTime = 0.5f;
	public string commandToSend = string.Empty;
	public string commandParamString = string.Empty;
	public Rect touchMargin = new Rect(0, 0, 0, 0);
	public ButtonMode mode;
	Vector2 buttonPositonOri;
	public bool sizeAdjusted = false;
	
	public float animationTime = 1.0f;

	public Color colorDisable = new Color(0.133f,0.133f,0.133f, 0.5f);
	public Color colorNormal = new Color(0.5f,0.5f,0.5f, 0.5f);
	public Color colorPressed = new Color(1,1,1,0.5f);
	public KeyCode keyCode = KeyCode.Asterisk;
	public bool currentStatus = true;
	
	public bool allowMultipleTouch = false;
	
	bool isKeyPressed = false;

	bool isBlinking = false;
	float accumulatedBlinkTime = 0;
	float blinkCycle = 1.0f;
	float minAlpha = 0.1f;
	float maxAlpha = 1.0f;
	Color colorOri = new Color();
	bool mousePressed = false;

	/// <summary>
	/// Restarts the blink phase. When blinking stops, alpha goes back to 1 on colorOri, which
	/// BlinkSetup copies from colorNormal during Start.
	/// </summary>
	public void SetBlinking(bool _status) {
		Debug.Log("SetBlinking");
		isBlinking = _status;
		accumulatedBlinkTime = 0;

		if(!_status) {
			colorOri.a = 1.0f;
			GetComponent<GUITexture>().color = colorOri;
		}
	}

	// Will blink
	void Blink() {
		accumulatedBlinkTime += Time.deltaTime;
		// Gives the position within the current cycle as a value from 0 to 1. With blinkCycle 1
		// and 2.3 s accumulated, cycle is 0.3. The alpha that results is then clamped between
		// minAlpha and maxAlpha.
		float cycle = ( accumulatedBlinkTime % blinkCycle) / blinkCycle;
		float curve = MyCurve.CosineDownHill(cycle);
		colorOri.a = Mathf.Clamp(curve * maxAlpha, minAlpha, maxAlpha);
		GetComponent<GUITexture>().color = colorOri;
	}

	void BlinkSetup() {
		colorOri = colorNormal;
	}

	public void AdjustSize() {
		if(!sizeAdjusted) {
			// The flag is set before any scaling. This stops a repeated call, or a call from a
			// parent adjusting its children, from scaling the same values twice.
			sizeAdjusted = true; //prevent being called twice
			
			gui = GetComponent<GUITexture>();
			// Scales every value by guiFactor. For example, with factor 0.5 an inset of
			// (100,40,200,80) becomes (50,20,100,40).
			gui.pixelInset = new Rect(gui.pixelInset.x * Constant.guiFactor, gui.pixelInset.y * Constant.guiFactor
				, gui.pixelInset.width * Constant.guiFactor, gui.pixelInset.height * Constant.guiFactor);
			targetPosition.x = targetPosition.x * Constant.guiFactor;
			targetPosition.y = targetPosition.y * Constant.guiFactor;
				
			touchMargin.x = touchMargin.x * Constant.guiFactor;
			touchMargin.y = touchMargin.y * Constant.guiFactor;
			touchMargin.width = touchMargin.width * Constant.guiFactor;
			touchMargin.height = touchMargin.height * Constant.guiFactor;
				
			childTexts = gameObject.GetComponentsInChildren<GUIText>();
			foreach(GUIText text in childTexts) {
				text.pixelOffset = text.pixelOffset * Constant.guiFactor;
				text.font = (Font)Resources.Load("Fonts/" + text.font.name + " Small");
				if(text.material != null) {
					// Unity adds " (Instance)" to the names of instantiated materials. Stripping
					// it lets the name match a "Fonts/... Small" resource.
					string materialName = text.material.name.Replace(" (Instance)", "");
					text.material = (Material)Resources.Load("Fonts/" + materialName + " Small");
				}
			}

			// GetComponentsInChildren also returns this object's own GUITexture. Every loop over
			// childTextures skips it by comparing against gui, so its offset slot stays an empty
			// Rect.
			childTextures = gameObject.GetComponentsInChildren<GUITexture>();
			childTexturePixelInsetOffset = new Rect[childTextures.Length];
			for(int i = 0; i < childTextures.Length; i++) {
				if(childTextures[i] != gui) {
					UIMenuButton uiButton = childTextures[i].GetComponent<UIMenuButton>();
					UIAnimatedWidget uiAnimatedWidget = childTextures[i].GetComponent<UIAnimatedWidget>();

					// A plain child's scaled inset is stored as its offset from the button. A
					// nested UIMenuButton or UIAnimatedWidget scales itself, and only if it hasn't
					// been adjusted yet.
					if(uiButton == null && uiAnimatedWidget == null) {
						childTextures[i].pixelInset = new Rect(childTextures[i].pixelInset.x * Constant.guiFactor, 
							childTextures[i].pixelInset.y * Constant.guiFactor, 
							childTextures[i].pixelInset.width * Constant.guiFactor, 
							childTextures[i].pixelInset.height * Constant.guiFactor);
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
					else if(uiButton != null) {
						if(!uiButton.sizeAdjusted) {
							uiButton.AdjustSize();
						}
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
					else {
						if(!uiAnimatedWidget.sizeAdjusted) {
							uiAnimatedWidget.AdjustSize();
						}
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
				}
			}
		}
	}
	
	void FindChilds() {
		// Textures are captured only if AdjustSize hasn't filled the array already. Their current
		// insets are then used as offsets from the button.
		if(childTextures == null) {
			childTextures = gameObject.GetComponentsInChildren<GUITexture>();
			childTexturePixelInsetOffset = new Rect[childTextures.Length];
			for(int i = 0; i < childTextures.Length; i++) {
				childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
			}
		}
		
		// Text offsets are re-read on every call, so Show picks up texts added or moved since
		// Start.
		// After the first call the texts already include the button position, so it is removed.
		bool textsPlaced = childTextPixelOffset != null;
		childTexts = gameObject.GetComponentsInChildren<GUIText>();
		childTextPixelOffset = new Vector2[childTexts.Length];
		// For example, a button at x=100 whose text was read as 10 on the first call is placed at
		// 110 by UpdateChildPosition. The next call then subtracts 100 and recovers 10.
		for(int i = 0; i < childTexts.Length; i++) {
			childTextPixelOffset[i] = childTexts[i].pixelOffset;
			if(textsPlaced) {
				childTextPixelOffset[i] -= new Vector2(gui.pixelInset.x, gui.pixelInset.y);
			}
		}
		
		// These transforms, the button's own included, are the ones AddPositionZ shifts.
		childTransforms = gameObject.GetComponentsInChildren<Transform>();
	}

	void Start () {
		gui = GetComponent<GUITexture>();

		if(Constant.guiFactor != 1) {
			AdjustSize();
		}

		// Read after AdjustSize, so the resting position used by the show and hide animations is
		// already scaled.
		buttonPositonOri = new Vector2(gui.pixelInset.x, gui.pixelInset.y);
		
		// A radio button reports to its parent if it has one. With commandToParent set,
		// transform.parent is used without a null check. Otherwise a receiver set in the inspector
		// is kept, or the object tagged GameController is looked up.
		if(isRadioButton) {
			if(transform.parent != null)commandReceiver = transform.parent.gameObject;
		} else if(commandToParent) {
			commandReceiver = transform.parent.gameObject;
		} else if(commandReceiver == null) {
			commandReceiver = GameObject.FindWithTag("GameController");
		}
		
		// Must run before UpdateChildPosition, which reads the child arrays.
		FindChilds();

		BlinkSetup();

		SetActive(currentStatus);
		UpdateChildPosition(new Vector2(gui.pixelInset.x, gui.pixelInset.y));
	}

	//Always called after all the Updates
	void LateUpdate () {		
		// Input is polled only while no animation is running, the button is active, input isn't
		// disabled globally (unless alwaysReceiveInput is set) and freezeInput is false. Children
		// are re-placed every frame, so they follow any outside change to gui.pixelInset.
		if(mode == ButtonMode.Hiding) {
			HideHelper();
		} else if(mode == ButtonMode.HidingLeft) {
			HideLeftHelper();
		} else if(mode == ButtonMode.HidingRight) {
			HideRightHelper();
		} else if(mode == ButtonMode.Showing) {
			ShowHelper();
		} else if(mode == ButtonMode.None || mode == ButtonMode.Showed) {
			if(currentStatus) {
				if(!Constant.inputDisabled || alwaysReceiveInput) {
					if(!freezeInput) {
						if(isRadioButton) {
							CheckRadioButtonStatus();
						} else {
							CheckButtonStatus();
							KeyStatus();
						}
					}
				}
				
				if(isBlinking) {
					Blink();
				}
			}
			
			UpdateChildPosition(new Vector2(gui.pixelInset.x, gui.pixelInset.y));
		}
	}

	void ShowHelper() {
		// The bound is checked before the increment. The frame that first passes the end therefore
		// still moves the button to exactly cycle 1, and only the frame after that sets mode to
		// None.
		if(accumulatedTime <= animationDelay + animationTime) {
			accumulatedTime += Time.deltaTime;
			
			float cycle;
			
			if(accumulatedTime <= animationDelay) {
				cycle = 0;
			}
			else {
				// Sine ease-out after the delay. With delay 0.2, time 0.5 and 0.45 s elapsed:
				// (0.45-0.2)/0.5 = 0.5, and sin(0.5·π/2) ≈ 0.707 of the way.
				cycle = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) * Mathf.PI / 2);
			}
			
			Vector2 newPosition = Vector2.Lerp(buttonPositonOri, targetPosition, cycle);
			gui.pixelInset = new Rect(newPosition.x, newPosition.y, gui.pixelInset.width, gui.pixelInset.height);
			UpdateChildPosition(newPosition);
		} else {
			mode = ButtonMode.None;
		}
	}

	/// <summary>
	/// Moves children only and keeps each child's own width and height. childTextures and
	/// childTexts must already be filled.
	/// </summary>
	void UpdateChildPosition(Vector2 _position) {
		for(int i = 0; i < childTextures.Length; i++) {
			if(childTextures[i] != gui) {
				childTextures[i].pixelInset = new Rect(
					_position.x + childTexturePixelInsetOffset[i].x, 
					_position.y + childTexturePixelInsetOffset[i].y, 
					childTextures[i].pixelInset.width, childTextures[i].pixelInset.height);
			}
		}
		
		for(int x = 0; x < childTexts.Length; x++) {
			childTexts[x].pixelOffset = new Vector2(
				_position.x + childTextPixelOffset[x].x , 
				_position.y + childTextPixelOffset[x].y);
		}
	}
	
	void HideHelper() {
		if(accumulatedTime <= animationDelay + animationTime) {
			accumulatedTime += Time.deltaTime;
			
			float cycle;
			
			if(accumulatedTime <= animationDelay) {
				cycle = 0;
			}
			else {
				cycle = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) * Mathf.PI / 2);
			}
			
			// Runs Show in reverse, from targetPosition back to the resting position.
			Vector2 newPosition = Vector2.Lerp(targetPosition, buttonPositonOri, cycle);
			gui.pixelInset = new Rect(newPosition.x, newPosition.y, gui.pixelInset.width, gui.pixelInset.height);
			UpdateChildPosition(newPosition);
		} else {
			mode = ButtonMode.None;
		}
	}

	void HideLeftHelper() {
		if(accumulatedTime <= animationDelay + animationTime) {
			accumulatedTime += Time.deltaTime;
			
			float cycle;
			
			if(accumulatedTime <= animationDelay) {
				cycle = 0;
			}
			else {
				cycle = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) * Mathf.PI / 2);
			}
			
			// Starts from targetPosition, not from wherever the button is now. It ends at x =
			// -Screen.width on the resting row, so a button no wider than the screen finishes
			// entirely left of it.
			Vector2 newPosition = Vector2.Lerp(targetPosition, new Vector2(- Screen.width, buttonPositonOri.y), cycle);
			gui.pixelInset = new Rect(newPosition.x, newPosition.y, gui.pixelInset.width, gui.pixelInset.height);
			UpdateChildPosition(newPosition);
		} else {
			mode = ButtonMode.None;
		}
	}
	
	void HideRightHelper() {
		if(accumulatedTime <= animationDelay + animationTime) {
			accumulatedTime += Time.deltaTime;
			
			float cycle;
			
			if(accumulatedTime <= animationDelay) {
				cycle = 0;
			}
			else {
				cycle = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) * Mathf.PI / 2);
			}
			
			// Ends with its left edge at Screen.width, just past the right edge of the screen.
			Vector2 newPosition = Vector2.Lerp(targetPosition, new Vector2(Screen.width, buttonPositonOri.y), cycle);
			gui.pixelInset = new Rect(newPosition.x, newPosition.y, gui.pixelInset.width, gui.pixelInset.height);
			UpdateChildPosition(newPosition);
		} else {
			mode = ButtonMode.None;
		}
	}
		
	/// <summary>
	/// Edge-triggered. The command goes out once when the key goes down, and isKeyPressed clears
	/// only on release. A non-empty commandParamString is sent in place of the int commandParam.
	/// </summary>
	void KeyStatus() {
		if(!isKeyPressed) {
			if(Input.GetKey(keyCode)) {
				isKeyPressed = true;
				if(commandReceiver != null && commandToSend != string.Empty) {
					if(commandParamString != string.Empty) {
						commandReceiver.SendMessage(commandToSend, commandParamString);
					}
					else {
						commandReceiver.SendMessage(commandToSend, commandParam);
					}
				}		
			}
		}
		else {
			if(!Input.GetKey(keyCode)) {
				isKeyPressed = false;
			}
		}
		
		if(isAHoldingButton) {
			// For a holding button, a held key counts as a press on top of any touch press found
			// this frame.
			isPressed = isPressed || isKeyPressed;
		}
	}

	void CheckButtonStatus() {
		int fingerCount = Input.touchCount;
		
		bool status = false;
		// Runs with exactly one touch, or with any number if allowMultipleTouch is set. isPressed
		// is rebuilt from the touches every frame.
		if(fingerCount == 1 || allowMultipleTouch) {
			isPressed = false;
			for(int i = 0; i < fingerCount; i++){
				Touch obj = Input.GetTouch(i);
				// A margin height of 0 turns the whole margin check off. Otherwise, with margin
				// (20,0,0,50) and a screen 800 high, touches with x below 20 or y above 750 are
				// ignored.
				if(touchMargin.height != 0) {
					//Only valid for a safe area		
					if(obj.position.x < touchMargin.x) continue;
					if(obj.position.x > (Screen.width - touchMargin.width)) continue;
					if(obj.position.y < touchMargin.y) continue;
					if(obj.position.y > (Screen.height - touchMargin.height)) continue;
				}
				
				if(gui.HitTest(obj.position)) {
					mousePressed = false;
					
					if(obj.phase == TouchPhase.Began) {
						touchPositionStart = obj.position; //record the start position of touch
						isPressed = true;
						status = true;
						dragDistance = 0;
					} else if(obj.phase == TouchPhase.Stationary) {
						isPressed = true;
						status = true;
					} else if(obj.phase == TouchPhase.Moved) {
						isPressed = true;
						status = true;
					} else if(obj.phase == TouchPhase.Ended) {
						if(commandReceiver != null && commandToSend != string.Empty) {
							if(commandParamString != string.Empty) {
								commandReceiver.SendMessage(commandToSend, commandParamString);
							}
							else {
								commandReceiver.SendMessage(commandToSend, commandParam);
							}
						}

						isPressed = false;
						dragDistance = 0;
					} else {
						isPressed = false;
						dragDistance = 0;
					}
				}
			}
		}
		else {
			isPressed = false;
		}
		
		// Touch and mouse presses both light the button. mousePressed is cleared whenever a touch
		// hits it.
		if(currentStatus) {
			
			if(mousePressed || status) {
				guiTexture.color = colorPressed;
			} else {
				guiTexture.color =  colorNormal;
			}
		}
	}

	/// <summary>
	/// Unlike CheckButtonStatus, this doesn't look at touchCount and only ever sets isPressed to
	/// true. Nothing on the radio path resets it, so the public field has to be cleared from
	/// outside.
	/// </summary>
	void CheckRadioButtonStatus() {
		int fingerCount = Input.touchCount;
		
		for(int i = 0; i < fingerCount; i++){
			Touch obj = Input.GetTouch(i);
			if(touchMargin.height != 0) {
				//Only valid for a safe area		
				if(obj.position.x < touchMargin.x) continue;
				if(obj.position.x > (Screen.width - touchMargin.width)) continue;
				if(obj.position.y < touchMargin.y) continue;
				if(obj.position.y > (Screen.height - touchMargin.height)) continue;
			}
			
			if(gui.HitTest(obj.position)) {
				mousePressed = false;
				
				if(obj.phase == TouchPhase.Began) {
					isPressed = true;
				} else if(obj.phase == TouchPhase.Ended) {
					if(commandReceiver != null && commandToSend != string.Empty) {
						if(commandParamString != string.Empty) {
							commandReceiver.SendMessage(commandToSend, commandParamString);
						}
						else {
							commandReceiver.SendMessage(commandToSend, commandParam);
						}
					}
					isPressed = true;
				}
			}
		}
		
		
		if(mousePressed || isPressed) {
			guiTexture.color = colorPressed;
		} else {
			guiTexture.color =  colorNormal;
		}
	}

	/// <summary>
	/// Only the stored colour changes. It shows up at the next status check or SetActive call.
	/// </summary>
	public void SetColor(Color _color) {
		colorNormal = _color;
	}
	
	/// <summary>
	/// While inactive, LateUpdate skips every input check, so colorDisable stays on screen.
	/// </summary>
	public void SetActive(bool status) {
		//turn on and off the button status
		currentStatus = status;
		if(currentStatus) {
			guiTexture.color = colorNormal;
		}
		else {
			guiTexture.color = colorDisable;
		}
	}
		
	/// <summary>
	/// Unity mouse callbacks for this element. The command is sent on release only if the press
	/// began over this button while input was allowed.
	/// </summary>
	void OnMouseDown() {
		if(!Constant.inputDisabled  || alwaysReceiveInput) {
			mousePressed = true;
		}
	}

	void OnMouseUp() {
		if(!Constant.inputDisabled || alwaysReceiveInput) {
			if(mousePressed) {
				if(commandReceiver != null && commandToSend != string.Empty) {
					if(commandParamString != string.Empty) {
						commandReceiver.SendMessage(commandToSend, commandParamString);
					}
					else {
						commandReceiver.SendMessage(commandToSend, commandParam);
					}
					mousePressed = false;
				}
				mousePressed = false;
			}
		}
	}

	/// <summary>
	/// The helper starts on the next LateUpdate. Input isn't polled until the animation finishes.
	/// </summary>
	public void Hide(float _animationDelay = 0, float _animationTime = 0.5f) {
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.Hiding;
	}
	
	public void HideLeft(float _animationDelay = 0, float _animationTime = 0.5f) {
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.HidingLeft;
	}
	
	public void HideRight(float _animationDelay = 0, float _animationTime = 0.5f) {
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.HidingRight;
	}
	
	public void Show(float _animationDelay = 0, float _animationTime = 0.5f) {
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.Showing;
		// Reloads the child lists, so texts added since Start move with the button.
		FindChilds();
	}
	
	/// <summary>
	/// Moves the button and its children together. buttonPositonOri and targetPosition don't
	/// change, so a later show or hide still animates between the stored points. Before Start sets
	/// gui, this does nothing.
	/// </summary>
	public void UpdateOffset(Vector2 _diff) {
		if(gui != null) {
			Vector2 newPosition = new Vector2(gui.pixelInset.x + _diff.x, gui.pixelInset.y + _diff.y);
			gui.pixelInset = new Rect(newPosition.x, newPosition.y
				, gui.pixelInset.width, gui.pixelInset.height);
			
			UpdateChildPosition(newPosition);
		}
	}
	
	/// <summary>
	/// Moves every transform in the hierarchy, this one included, by _z along local z. For these
	/// GUI elements, z decides which one draws on top.
	/// </summary>
	public void AddPositionZ(int _z) {		
		for(int i = 0; i < childTransforms.Length; i++) {
			childTransforms[i].localPosition = childTransforms[i].localPosition + Vector3.forward * _z;
		}
	}
}
