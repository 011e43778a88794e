/*
 * Drives a GUITexture button. It scales its layout by Constant.guiFactor, slides itself and its
 * child textures and texts between a start position and targetPosition, and turns touches or mouse
 * clicks into a SendMessage command on commandParent. Start scales first, then captures the start
 * position, resolves the receiver and records child offsets. Each LateUpdate either advances the
 * running show or hide animation or, when idle and active, polls input, blinks and repositions
 * children. Every child is placed by adding its recorded offset to the button's current pixelInset
 * origin.
 */
using UnityEngine;

public class UIMenuButton : MonoBehaviour {
 
	public Texture2D normalTexture;
	public Texture2D pressedTexture;
	public Texture2D disabledTexture;
	public string commandToSend = string.Empty;
	/// <summary>
	/// When non-empty, this string is sent as the command argument instead of commandParam; the two
	/// are never sent together.
	/// </summary>
	public string commandParamString = string.Empty;
	public int	commandParam;
	/// <summary>
	/// Start replaces this receiver with the parent object for radio buttons and for
	/// commandToParent. Otherwise Start fills it from the object tagged GameController, but only
	/// when it is still unset.
	/// </summary>
	public GameObject commandParent;		
	public float animationDelay = 0;
	public float transitionTime = 0.5f;
	/// <summary>
	/// End point of Show and start point of every hide animation, in pixelInset units; AdjustSize
	/// multiplies it by guiFactor.
	/// </summary>
	public Vector2 targetPosition;
	public bool isPressed;
	/// <summary>
	/// Radio buttons latch: a touch sets isPressed and nothing in this class clears it again for
	/// them, so the pressed texture stays until other code resets the field.
	/// </summary>
	public bool isRadioButton = false;
	/// <summary>
	/// Lets the button poll input while Constant.inputDisabled is set. A touch release on such a
	/// button also clears that flag before sending the command.
	/// </summary>
	public bool alwaysReceiveInput = false;
	public int	scrollIndex;
	public bool commandToParent = false;
	public bool freezeInput = false;
	/// <summary>
	/// Screen band outside which touches are ignored: x and y are the left and bottom limits, and
	/// width and height are distances from the right and top edges. It applies only when height is
	/// non-zero; for example, height 100 on a 768-pixel screen drops touches above y = 668.
	/// </summary>
	public Rect touchMargin = new Rect(0, 0, 0, 0);
	private GUITexture gui;
	private float accumulatedTime = 0;
	private Vector2	touchPositionStart;
	private GUITexture[]	childTextures;
	/// <summary>
	/// Index-matched to childTextures and treated as offsets from the button origin;
	/// UpdateChildPosition adds the button's current position to them.
	/// </summary>
	private Rect[]	childTexturePixelInsetOffset;
	private GUIText[] childTexts;
	private Vector2[] childTextPixelOffset;
	private float dragDistance;
	private ButtonMode mode;
	public float animationTime = 1;
	/// <summary>
	/// Captured in Start after scaling; Hide animates back to it, and the side hides keep its y.
	/// </summary>
	private Vector2 buttonPositonOri;
	public bool sizeAdjusted = false;
	public bool allowMultipleTouch = false;
	public bool currentStatus = true;
	bool isBlinking = false;
	float accumulatedBlinkTime = 0;
	private float blinkCycle = 1;
	private float minAlpha = 0.1f;
	private float maxAlpha = 1;
	private Color colorOri;
	/// <summary>
	/// Set by OnMouseDown and cleared by any touch that hits the button, so a touch overrides a
	/// pending mouse press.
	/// </summary>
	private bool mousePressed;
 
	/// <summary>
	/// Restarts the blink phase; switching blinking off writes full alpha onto the colour captured
	/// by BlinkSetup.
	/// </summary>
	public void SetBlinking(bool _status)
	{
		Debug.Log("SetBlinking");
		isBlinking = _status;
		accumulatedBlinkTime = 0;
		if(!_status)
		{
			colorOri.a = 1;
			GetComponent<GUITexture>().color = colorOri;
		}
	}
	
	void Blink()
	{
		accumulatedBlinkTime += Time.deltaTime;
		// Phase within the current cycle, in [0, 1): with blinkCycle 1, after 1.25 s the phase is
		// 0.25. The curve value scales maxAlpha and is clamped so the texture never fades below
		// minAlpha.
		float _t = (accumulatedBlinkTime % blinkCycle)/blinkCycle;
		float _delta = MyCurve.CosineDownHill(_t);
		colorOri.a = Mathf.Clamp(_delta*maxAlpha, minAlpha, maxAlpha);
		GetComponent<GUITexture>().color = colorOri;
	}
 
	void BlinkSetup()
	{
		colorOri = GetComponent<GUITexture>().color;
	}
	
	/// <summary>
	/// Scales this button and its descendants by Constant.guiFactor, guarded by sizeAdjusted so it
	/// runs once. Child buttons and animated widgets scale themselves through their own AdjustSize;
	/// plain child textures are scaled here.
	/// </summary>
	public void AdjustSize()
	{
		if(!sizeAdjusted)
		{
			sizeAdjusted = true;
			gui = GetComponent<GUITexture>();
			gui.pixelInset = new Rect(gui.pixelInset.x*Constant.guiFactor, 
			                          gui.pixelInset.y*Constant.guiFactor, 
			                          gui.pixelInset.width*Constant.guiFactor, 
			                          gui.pixelInset.height*Constant.guiFactor);
 
			targetPosition = new Vector2(targetPosition.x*Constant.guiFactor, targetPosition.y*Constant.guiFactor);
			touchMargin = new Rect(touchMargin.x*Constant.guiFactor, touchMargin.y*Constant.guiFactor, touchMargin.width*Constant.guiFactor, touchMargin.height*Constant.guiFactor);
			childTexts = gameObject.GetComponentsInChildren<GUIText>();
			foreach(GUIText _guiText in childTexts)
			{
				_guiText.pixelOffset = _guiText.pixelOffset*Constant.guiFactor;
				_guiText.font = (Font)Resources.Load("Fonts/" + _guiText.font.name + " Small");
				if(_guiText.material != null)
				{
					// Unity appends " (Instance)" to instanced material names, so the suffix is
					// stripped first: "Title (Instance)" loads "Fonts/Title Small".
					string _materialName = _guiText.material.name.Replace(" (Instance)", string.Empty);
					_guiText.material = (Material)Resources.Load("Fonts/" + _materialName + " Small");
				}
			}
 
			childTextures = gameObject.GetComponentsInChildren<GUITexture>();
			childTexturePixelInsetOffset = new Rect[childTextures.Length];
			for(int i = 0; i < childTextures.Length;i++)
			{
				// GetComponentsInChildren includes this object's own GUITexture; it is skipped and
				// keeps a default Rect offset.
				if(childTextures[i] != gui)
				{
					UIMenuButton button = (UIMenuButton)childTextures[i].GetComponent<UIMenuButton>();
					UIAnimatedWidget widget = (UIAnimatedWidget)childTextures[i].GetComponent<UIAnimatedWidget>();
					if(button == null && widget == null)
					{
						childTextures[i].pixelInset = new 
						Rect(childTextures[i].pixelInset.x*Constant.guiFactor,
						     childTextures[i].pixelInset.y*Constant.guiFactor,
						     childTextures[i].pixelInset.width*Constant.guiFactor,
						     childTextures[i].pixelInset.height*Constant.guiFactor);
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
					else if(button != null)
					{
						// A nested button is scaled before its inset is recorded, so the stored
						// offset is already in scaled pixels.
						if(!button.sizeAdjusted)
						{
							button.AdjustSize();
						}
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
					else
					{
						if(!widget.sizeAdjusted)
						{
							widget.AdjustSize();
						}
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
				}	
			}	
		}
	}

 
	private void FindChilds()
	{
		// Texture and text offsets are captured only once, because after positioning they already
		// include the button position.
		if(childTextures == null)
		{
			childTextures = gameObject.GetComponentsInChildren<GUITexture>();
			childTexturePixelInsetOffset = new Rect[childTextures.Length];
			for(int i = 0; i < childTextures.Length;i++)
			{
				childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
			}
		}
 
		if(childTextPixelOffset == null)
		{
			childTexts = gameObject.GetComponentsInChildren<GUIText>();
			childTextPixelOffset = new Vector2[childTexts.Length];
			for(int i = 0; i < childTexts.Length;i++)
			{
				childTextPixelOffset[i] = childTexts[i].pixelOffset;
			}
		}
	}
 
	void Start()
	{
		gui = GetComponent<GUITexture>();
 
		// AdjustSize runs before the origin is captured, so buttonPositonOri is in scaled pixels.
		// It also fills childTextures, so FindChilds then records only the text offsets, which are
		// already scaled.
		if(Constant.guiFactor != 1)
		{
			AdjustSize();
		}
 
		buttonPositonOri = new Vector2(gui.pixelInset.x, gui.pixelInset.y);
		
		if(isRadioButton)
		{
			if(transform.parent != null)
			{
				commandParent = transform.parent.gameObject;
			}
		}
		else if(commandToParent)
		{
			commandParent = transform.parent.gameObject;
		}
		else if(commandParent == null)
		{
			commandParent = GameObject.FindWithTag("GameController");
		}
 
		FindChilds();
		SetActive(currentStatus);
		BlinkSetup();
		// Snaps children to the button's current position using the offsets just recorded.
		UpdateChildPosition(new Vector2(gui.pixelInset.x, gui.pixelInset.y));
	}
 
	void LateUpdate () 
	{
		// While a show or hide animation runs, input polling and blinking are skipped, and the
		// helpers move the children themselves.
		switch(mode)
		{
		case ButtonMode.Hiding:
			HideHelper();
			break;
		case ButtonMode.HidingLeft:
			HideLeftHelper();
			break;
		case ButtonMode.HidingRight:
			HideRightHelper();
			break;
		case ButtonMode.Showing:
			ShowHelper();
			break;
		case ButtonMode.None:
		case ButtonMode.Showed:
			// Inactive buttons neither react to input nor blink, and their children are not
			// repositioned.
			if(currentStatus)
			{
				if(!Constant.inputDisabled || alwaysReceiveInput)
				{
					if(!freezeInput)
					{
						if(isRadioButton)
						{
							CheckRadioButtonStatus();
						}
						else
						{
							CheckButtonStatus();
						}
					}
				}
 
				if(isBlinking)
				{
					Blink();
				}
				Vector2 _updatedPosition = new Vector2(gui.pixelInset.x, gui.pixelInset.y);
 
				UpdateChildPosition(_updatedPosition);
			}
			break;
		}
	}
 
	void ShowHelper()
	{
		// A step runs while elapsed time has not passed delay plus duration. The frame that
		// crosses the end clamps the fraction to 1, so the button lands exactly on its goal before
		// mode returns to None.
		if(accumulatedTime <= animationDelay + animationTime)
		{
			accumulatedTime += Time.deltaTime;
			// Ease-out: f = (elapsed − delay) / duration, eased as sin(f·π/2). With delay 0 and
			// duration 0.5, at 0.25 s f = 0.5 and the button is about 71% of the way.
			float _lerpVal = (accumulatedTime <= animationDelay)?(0):(Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay)/animationTime, 0f, 1f)*Mathf.PI/2));
			Vector2 _updatedPosition = Vector2.Lerp(buttonPositonOri, targetPosition, _lerpVal);
 
			gui.pixelInset = new Rect(_updatedPosition.x, _updatedPosition.y, gui.pixelInset.width, gui.pixelInset.height);
 
			UpdateChildPosition(_updatedPosition);
		}
		else
		{
			mode = ButtonMode.None;
		}
	}
 
	/// <summary>
	/// Needs the child arrays filled by FindChilds. For example, with the button at (100, 50), a
	/// child recorded at offset (10, 5) is placed at (110, 55).
	/// </summary>
	void UpdateChildPosition(Vector2 _position)
	{
		for(int i = 0; i < childTextures.Length; i++)
		{
			if(childTextures[i] != gui)
			{
				childTextures[i].pixelInset = new Rect(_position.x + childTexturePixelInsetOffset[i].x, 
				                                       _position.y + childTexturePixelInsetOffset[i].y, 
				                                       childTextures[i].pixelInset.width, 
				                                       childTextures[i].pixelInset.height);
			}
		}
 
		for(int i = 0; i < childTexts.Length; i++)
		{
			childTexts[i].pixelOffset = new Vector2(_position.x + childTextPixelOffset[i].x, 
			                                        _position.y + childTextPixelOffset[i].y);
		}
	}
 
	void HideHelper()
	{
		if(accumulatedTime <= animationDelay + animationTime)
		{
			accumulatedTime += Time.deltaTime;
			float _lerpVal = (accumulatedTime <= animationDelay)?(0):(Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay)/animationTime, 0f, 1f)*Mathf.PI/2));
			// Same easing in reverse, always starting from targetPosition rather than the current
			// position.
			Vector2 _updatedPosition = Vector2.Lerp(targetPosition, buttonPositonOri, _lerpVal);
 
			gui.pixelInset = new Rect(_updatedPosition.x, _updatedPosition.y, gui.pixelInset.width, gui.pixelInset.height);
 
			UpdateChildPosition(_updatedPosition);
		}
		else
		{
			mode = ButtonMode.None;
		}
	}
 
	void HideLeftHelper()
	{
		if(accumulatedTime <= animationDelay + animationTime)
		{
			accumulatedTime += Time.deltaTime;
			float _lerpVal = (accumulatedTime <= animationDelay)?(0):(Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay)/animationTime, 0f, 1f)*Mathf.PI/2));
			// Slides to x = −Screen.width at the original height.
			Vector2 _updatedPosition = Vector2.Lerp(targetPosition, new Vector2(-Screen.width, buttonPositonOri.y), _lerpVal);
 
 
			gui.pixelInset = new Rect(_updatedPosition.x, _updatedPosition.y, gui.pixelInset.width, gui.pixelInset.height);
 
			UpdateChildPosition(_updatedPosition);
		}
		else
		{
			mode = ButtonMode.None;
		}
	}
 
	void HideRightHelper()
	{
		if(accumulatedTime <= animationDelay + animationTime)
		{
			accumulatedTime += Time.deltaTime;
			float _lerpVal = (accumulatedTime <= animationDelay)?(0):(Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay)/animationTime, 0f, 1f)*Mathf.PI/2));
			Vector2 _updatedPosition = Vector2.Lerp(targetPosition, new Vector2(Screen.width, buttonPositonOri.y), _lerpVal);
 
 
			gui.pixelInset = new Rect(_updatedPosition.x, _updatedPosition.y, gui.pixelInset.width, gui.pixelInset.height);
 
			UpdateChildPosition(_updatedPosition);
		}
		else
		{
			mode = ButtonMode.None;
		}
	}
 
	void CheckButtonStatus()
	{
		int _touchCount = Input.touchCount;
		// With several fingers down the press is dropped unless allowMultipleTouch is set, so a
		// second finger cancels a pending tap.
		if(_touchCount == 1 || allowMultipleTouch)
		{
			for(int i = 0; i < _touchCount; i++)
			{
				Touch _touch = Input.GetTouch(i);
				if(touchMargin.height != 0)
				{
					if(_touch.position.x < touchMargin.x || 
					   _touch.position.x > (Screen.width - touchMargin.width) ||
					   _touch.position.y < touchMargin.y ||
					   _touch.position.y > (Screen.height - touchMargin.height))
					{
						continue;
					}
				}
 
				if(gui.HitTest(_touch.position))
				{
					mousePressed = false;
					if(_touch.phase == TouchPhase.Began)
					{
						touchPositionStart = _touch.position;
						isPressed = true;
						dragDistance = 0;
					}
					else if(_touch.phase == TouchPhase.Moved)
					{
						// Any movement cancels the press, so a drag across the button never fires
						// the command.
						isPressed = false;
					}
					else if(_touch.phase == TouchPhase.Stationary)
					{
						continue;
					}
					else if(_touch.phase == TouchPhase.Ended)
					{
						// Fires only when isPressed survived from a Began with no Moved in
						// between.
						if(isPressed && commandParent != null && commandToSend != string.Empty)
						{
							if(alwaysReceiveInput)
							{
								Constant.inputDisabled = false;
							}
							if(commandParamString != string.Empty)
							{
								commandParent.SendMessage(commandToSend, commandParamString);
							}
							else
							{
								commandParent.SendMessage(commandToSend, commandParam);
							}
						}
						isPressed = false;
						dragDistance = 0;
					}
					else if(_touch.phase == TouchPhase.Canceled)
					{
						isPressed = false;
						dragDistance = 0;
					}
				}
			}
		}
		else
		{
			isPressed = false;
		}
		// Either a touch press or a mouse press shows the pressed texture; textures are reassigned
		// only when they differ.
		if(currentStatus)
		{
			if(mousePressed || isPressed)
			{
				if(guiTexture.texture != pressedTexture)
				{
					guiTexture.texture = pressedTexture;
				}
			}
			else
			{
				if(guiTexture.texture != normalTexture)
				{
					guiTexture.texture = normalTexture;
				}
			}
		}
	}
 
	void CheckRadioButtonStatus()
	{
		int _touchCount = Input.touchCount;
		for(int i = 0; i < _touchCount; i++)
		{
			Touch _touch = Input.GetTouch(i);
			if(touchMargin.height != 0)
			{
				if(_touch.position.x < touchMargin.x || 
				   _touch.position.x > (Screen.width - touchMargin.width) ||
				   _touch.position.y < touchMargin.y ||
				   _touch.position.y > (Screen.height - touchMargin.height))
				{
					continue;
				}
			}
 
			if(gui.HitTest(_touch.position))
			{
				mousePressed = false;
				if(_touch.phase == TouchPhase.Began)
				{
					isPressed = true;
				}
				else if(_touch.phase == TouchPhase.Ended)
				{
					// Unlike a normal button, a release fires even without a preceding Began on
					// this button, and it leaves the button pressed.
					if(commandParent != null && commandToSend != string.Empty)
					{
						if(alwaysReceiveInput)
						{
							Constant.inputDisabled = false;
						}
 
						if(commandParamString != string.Empty)
						{
							commandParent.SendMessage(commandToSend, commandParamString);
						}
						else
						{
							commandParent.SendMessage(commandToSend, commandParam);
						}
					}
					isPressed = true;
				}
			}
		}
 
		if(mousePressed || isPressed)
		{
			if(guiTexture.texture != pressedTexture)
			{
				guiTexture.texture = pressedTexture;
			}
		}
		else
		{
			if(guiTexture.texture != normalTexture)
			{
				guiTexture.texture = normalTexture;
			}
		}
	}
 
	/// <summary>
	/// Disabling swaps in disabledTexture only when one is assigned, otherwise the current texture
	/// stays. Enabling always restores normalTexture.
	/// </summary>
	public void SetActive(bool status)
	{
		currentStatus = status;
		if(currentStatus)
		{
			guiTexture.texture = normalTexture;
		}
		else
		{
			if(disabledTexture != null)
			{
				guiTexture.texture = disabledTexture;
			}
		}
	}
 
	void OnMouseDown()
	{
		if(!Constant.inputDisabled || alwaysReceiveInput)
		{
			mousePressed = true;
		}
	}
 
	/// <summary>
	/// Sends the command only if the press began on this button while input was allowed; unlike the
	/// touch path, it leaves Constant.inputDisabled as it is.
	/// </summary>
	void OnMouseUp()
	{
		if(!Constant.inputDisabled || alwaysReceiveInput)
		{
			if(mousePressed && commandParent != null && commandToSend != string.Empty)
			{
				if(commandParamString != string.Empty)
				{
					commandParent.SendMessage(commandToSend, commandParamString);
				}
				else
				{
					commandParent.SendMessage(commandToSend, commandParam);
				}
				mousePressed = false;
			}
			mousePressed = false;
		}
	}
 
	/// <summary>
	/// Resetting accumulatedTime restarts the animation, which LateUpdate advances from the next
	/// frame; HideLeft, HideRight and Show work the same way.
	/// </summary>
	public void Hide(float _animationDelay = 0, float _animationTime = 0.5f)
	{
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.Hiding;
	}
 
	public void HideLeft(float _animationDelay = 0, float _animationTime = 0.5f)
	{
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.HidingLeft;
	}
 
	public void HideRight(float _animationDelay = 0, float _animationTime = 0.5f)
	{
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.HidingRight;
	}
    
	public void Show(float _animationDelay = 0, float _animationTime = 0.5f)
	{
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.Showing;
		// Child offsets are recorded here if they have not been captured yet.
		FindChilds();
	}
 
	/// <summary>
	/// Moves the button and its children by _diff without changing buttonPositonOri, so later
	/// animations still use the original start point. Does nothing until gui is set by Start or
	/// AdjustSize.
	/// </summary>
	public void UpdateOffset(Vector2 _diff)
	{
		if(gui != null)
		{
			Vector2 _updatedPosition = new Vector2(gui.pixelInset.x + _diff.x,
			                                       gui.pixelInset.y + _diff.y);
			gui.pixelInset = new Rect(_updatedPosition.x, _updatedPosition.y, gui.pixelInset.width, gui.pixelInset.height);
			UpdateChildPosition(_updatedPosition);
		}
	}
}
