/*
 * Animates a GUITexture widget and keeps its child GUITextures and GUITexts moving with it. Awake
 * and AdjustSize record each child's inset or offset, and UpdateChildPosition adds those values to
 * the widget's current position. Show, Hide, HideRight and SwitchTexture only set the delay,
 * duration and mode and reset the timer. The frame-by-frame motion happens in LateUpdate: it runs
 * the helper for the current mode, then repositions the widget over a tracked world Transform if
 * one is set. Start must run before any animation or UpdateOffset, because it assigns gui and the
 * start position.
 */
using UnityEngine;
using System;

public class UIAnimatedWidget : MonoBehaviour {
	
	/// <summary>
	/// Own GUITexture, assigned in Start or AdjustSize; until then it is null, which UpdateOffset
	/// checks for.
	/// </summary>
	GUITexture gui;
	public float animationDelay;
	public float transitionTime = 0.5f;
	public float animationTime = 1f;
	
	/// <summary>
	/// Set by SetActive; while false, LateUpdate runs no show, hide, switch or blink step but still
	/// follows target.
	/// </summary>
	bool currentStatus;
	
	/// <summary>
	/// End point of Show and start point of Hide; when target is set it is instead the screen
	/// offset added to the projected point. AdjustSize scales it by guiFactor.
	/// </summary>
	public Vector2 targetPosition;
	
	/// <summary>
	/// Seconds since the current Show, Hide, HideRight or SwitchTexture began; each of those calls
	/// resets it to zero.
	/// </summary>
	float accumulatedTime;
	
	public Texture[] textures;
	
	GUITexture[] childTextures;
	/// <summary>
	/// Each child texture's pixelInset as captured at setup, later used as an offset from the
	/// widget's position.
	/// </summary>
	Rect[] childTexturePixelInsetOffset;
	
	GUIText[] childTexts;
	/// <summary>
	/// Each child text's pixelOffset at setup, used the same way as the texture offsets.
	/// </summary>
	Vector2[] childTextPixelOffset;
	
	ButtonMode mode;
	
	/// <summary>
	/// Widget position taken at Start; Show lerps away from it and Hide lerps back to it.
	/// </summary>
	Vector2 buttonPositonOri;
	public Transform target;
	Texture nextTexture;
	
	/// <summary>
	/// Inset after any guiFactor scaling; SwitchTexture squashes the height relative to this.
	/// </summary>
	Rect pixelInsetOri;
	public bool sizeAdjusted;
	
	//Blinking
	bool isBlinking;
	float accumulatedBlinkTime;
	float blinkCycle = 1f;
	float minAlpha = 0.1f;
	float maxAlpha = 1f;
	Color colorOri;
	
	/// <summary>
	/// Resets the blink phase; turning blinking off also restores full opacity.
	/// </summary>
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
		// Fraction through the current cycle, in [0, 1); with the 1 s cycle, 2.3 s of blinking
		// gives 0.3.
		float blinkingProgress = (accumulatedBlinkTime % blinkCycle) / blinkCycle;
		float alphaForScale = MyCurve.CosineDownHill(blinkingProgress);
		// Alpha is kept between 0.1 and 1, so the widget never fully disappears.
		colorOri.a = Mathf.Clamp(alphaForScale * maxAlpha, minAlpha, maxAlpha);
		GetComponent<GUITexture>().color = colorOri;
	}
	
	void BlinkSetup() {
		colorOri = GetComponent<GUITexture>().color;
	}
	
	/// <summary>
	/// Scales the widget and its children once by Constant.guiFactor, and sizeAdjusted makes repeat
	/// calls no-ops. With factor 2, an inset (10, 20, 64, 32) becomes (20, 40, 128, 64).
	/// </summary>
	public void AdjustSize() {
		if (!sizeAdjusted) {
			sizeAdjusted = true;
			gui = GetComponent<GUITexture>();
			gui.pixelInset = new Rect(gui.pixelInset.x*Constant.guiFactor, gui.pixelInset.y*Constant.guiFactor, gui.pixelInset.width*Constant.guiFactor, gui.pixelInset.height*Constant.guiFactor);
			targetPosition = new Vector2(targetPosition.x*Constant.guiFactor, targetPosition.y*Constant.guiFactor);
			childTexts = gameObject.GetComponentsInChildren<GUIText>();
			foreach(GUIText childText in childTexts){
				childText.pixelOffset = childText.pixelOffset * Constant.guiFactor;
				// Switches each child text to the resource under Fonts named after its font plus "
				// Small".
				childText.font = Resources.Load("Fonts/"+childText.font.name+" Small") as Font;
				if(childText.material != null){
					// Removes the " (Instance)" suffix from instanced material names so that the
					// name matches the resource.
					string tempName = childText.material.name.Replace(" (Instance)",string.Empty);
					childText.material = Resources.Load("Fonts/"+tempName+" Small") as Material;
				}
			}
			// Re-records the scaled text offsets into the array that FindChilds sized in Awake, so
			// Awake must have run first.
			for(int i=0; i<childTexts.Length; i++){
				childTextPixelOffset[i] = new Vector2(childTexts[i].pixelOffset.x, childTexts[i].pixelOffset.y);
			}
			childTextures =gameObject.GetComponentsInChildren<GUITexture>();
			// The widget's own entry stays an empty Rect, because UpdateChildPosition skips it.
			childTexturePixelInsetOffset = new Rect[childTextures.Length];
			for(int i=0; i<childTextures.Length; i++){
				if(childTextures[i]!=gui){
					UIMenuButton childButton = childTextures[i].GetComponent<UIMenuButton>();
					UIAnimatedWidget childWidget = childTextures[i].GetComponent<UIAnimatedWidget>();
					UIButtonNew childNewButton = childTextures[i].GetComponent<UIButtonNew>();
					// Plain child textures are scaled here. Children with their own button or
					// widget component scale themselves, and their sizeAdjusted flag prevents
					// double scaling.
					if(childButton == null && childWidget == null && childNewButton == null){
						childTextures[i].pixelInset = new Rect(childTextures[i].pixelInset.x*Constant.guiFactor, childTextures[i].pixelInset.y*Constant.guiFactor, childTextures[i].pixelInset.width*Constant.guiFactor, childTextures[i].pixelInset.height*Constant.guiFactor);
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
					else if(childButton != null){
						if(!childButton.sizeAdjusted) childButton.AdjustSize();
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
					else if(childWidget != null){
						if(!childWidget.sizeAdjusted)childWidget.AdjustSize();
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
					else{
						if(!childNewButton.sizeAdjusted)childNewButton.AdjustSize();
						childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Caches the children before Start, so that AdjustSize can overwrite the text offsets sized
	/// here.
	/// </summary>
	void Awake () {
		FindChilds();
	}
	
	// Use this for initialization
	void Start () {
		gui = GetComponent<GUITexture>();
		
		// Scaling is skipped when the factor is 1, and sizeAdjusted then stays false.
		if(Constant.guiFactor != 1){
			AdjustSize();
		}
		
		// Captured after scaling, so later animations use the final size.
		pixelInsetOri = gui.pixelInset;
		
		buttonPositonOri = new Vector2(gui.pixelInset.x, gui.pixelInset.y);
	
		SetActive(true);
		
		BlinkSetup();
		// Places the children at once, either around the projected target or around the widget's
		// own inset.
		if(target != null) UpdatePositionWithTarget();
		else UpdateChildPosition(buttonPositonOri);
	}
	
	/// <summary>
	/// Projects the target through the main camera and puts the widget at that screen point plus
	/// targetPosition. A point with z at or below 0 lies behind the camera, so the widget is parked
	/// at (2000, 2000) instead. Does nothing without a target or a main camera.
	/// </summary>
	void UpdatePositionWithTarget	()
	{
		if(target!=null && Camera.main != null) {
			Vector3 targetScreenPos = Camera.main.WorldToScreenPoint(target.position);
			if(targetScreenPos.z>0){
				targetScreenPos.x += targetPosition.x;
				targetScreenPos.y += targetPosition.y;
			}
			else{
				targetScreenPos.x = 2000;
				targetScreenPos.y = 2000;
			}
			gui.pixelInset = new Rect(targetScreenPos.x, 
												targetScreenPos.y,
												gui.pixelInset.width,
												gui.pixelInset.height);
			UpdateChildPosition(targetScreenPos);
		}
	}
	
	/// <summary>
	/// Child textures are cached only on the first call, while texts are re-read on every call.
	/// Both lists include this object's own components.
	/// </summary>
	public void FindChilds() {
		if (childTextures == null) {
			childTextures = gameObject.GetComponentsInChildren<GUITexture>();
			childTexturePixelInsetOffset = new Rect[childTextures.Length];
			for(int i=0; i<childTextures.Length; i++){
				childTexturePixelInsetOffset[i] = childTextures[i].pixelInset;
			}
		}
		childTexts = gameObject.GetComponentsInChildren<GUIText>();
		childTextPixelOffset = new Vector2[childTexts.Length];
		for(int i=0; i<childTexts.Length; i++){
			childTextPixelOffset[i] = childTexts[i].pixelOffset;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(currentStatus){
			switch(mode){
			case ButtonMode.Hiding:
				HideHelper();
				break;
			case ButtonMode.Showing:
				ShowHelper();
				break;
			case ButtonMode.Switching:
				SwitchTextureHelper();
				break;
			}
			if(isBlinking) Blink();
		}
		// Runs after the animation step whatever currentStatus is, so with a target set, the
		// tracked position overrides the one just animated.
		UpdatePositionWithTarget();
	}
	
	/// <summary>
	/// Squashes the widget vertically to nothing and back over animationTime. fadeAmount = (sin((p
	/// + 0.25)·2π) + 1) / 2 is 1 at p = 0, 0 at p = 0.5 and 1 again at p = 1.
	/// </summary>
	void SwitchTextureHelper(){
		if(accumulatedTime <= (animationDelay + animationTime)){
			accumulatedTime += Time.deltaTime;	
			float fadeAmount;
			if(accumulatedTime<=animationDelay){fadeAmount=0;}
			else fadeAmount = (Mathf.Sin((Mathf.Clamp((accumulatedTime - animationDelay)/ animationTime, 0,1) + 0.25f)*2*Mathf.PI)+1)/2;
			// The texture changes once fadeAmount drops below 0.05, near the thinnest point, so
			// the swap is hidden.
			if(fadeAmount < 0.05f && nextTexture!=null) gui.texture = nextTexture;
			float yheight = pixelInsetOri.height * fadeAmount;
			// Keeps the squashed rectangle centred: with height 100 and fadeAmount 0.5, the height
			// is 50 and y moves up by 25.
			float yOffset = pixelInsetOri.y + (pixelInsetOri.height - yheight) / 2;
			gui.pixelInset = new Rect(pixelInsetOri.x, 
			  												yOffset,
											  				pixelInsetOri.width,
											  				yheight);
		}
		else{
			// The mode changes on the first frame after the elapsed time passes delay plus
			// duration.
			mode = ButtonMode.None;
		}
	}
	
	void ShowHelper(){
		if(accumulatedTime <= (animationDelay + animationTime)){
			accumulatedTime += Time.deltaTime;	
			float moveAmount;
			if(accumulatedTime<=animationDelay){moveAmount=0;}
			else moveAmount = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay)/ animationTime, 0,1) * Mathf.PI/2);
			// moveAmount = sin(p·π/2) eases out: at p = 0.5 it is about 0.707, so the widget has
			// covered about 71% of the way.
			Vector2 currentPosition = Vector2.Lerp(buttonPositonOri, targetPosition, moveAmount);
			gui.pixelInset = new Rect(currentPosition.x, 
											  currentPosition.y,
											  gui.pixelInset.width,
											  gui.pixelInset.height);
			UpdateChildPosition(currentPosition);
		}
		else{
			mode = ButtonMode.Showed;
		}
	}
	
	/// <summary>
	/// Places each child at the given position plus its stored offset. The widget's own texture is
	/// skipped because it is among the cached children.
	/// </summary>
	void UpdateChildPosition(Vector2 _position){
		for(int i=0; i<childTextures.Length; i++){
			if(childTextures[i]!=gui){
				childTextures[i].pixelInset = new Rect(_position.x + childTexturePixelInsetOffset[i].x, 
												  _position.y  + childTexturePixelInsetOffset[i].y,
												  childTextures[i].pixelInset.width,
												  childTextures[i].pixelInset.height);
			}
		}
		for(int i=0; i<childTexts.Length; i++){
			childTexts[i].pixelOffset = new Vector2(_position.x + childTextPixelOffset[i].x, 
											  _position.y + childTextPixelOffset[i].y);
		}
	}
	
	void HideHelper(){
		if(accumulatedTime <= (animationDelay + animationTime)){
			accumulatedTime += Time.deltaTime;	
			float moveAmount;
			if(accumulatedTime<=animationDelay){moveAmount=0;}
			else moveAmount = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay)/ animationTime, 0,1) * Mathf.PI/2);
			// Same easing as ShowHelper, but running from targetPosition back to buttonPositonOri.
			Vector2 currentPosition = Vector2.Lerp(targetPosition, buttonPositonOri, moveAmount);
			gui.pixelInset = new Rect(currentPosition.x, 
											  currentPosition.y,
											  gui.pixelInset.width,
											  gui.pixelInset.height);
			UpdateChildPosition(currentPosition);
		}
		else{
			mode = ButtonMode.Hided;
		}
	}

	public void Hide(float _animationDelay = 0, float _animationTime = 0.5f){
		// Ignored while already hiding or hidden, so repeated calls don't restart the slide.
		if(mode != ButtonMode.Hiding && mode != ButtonMode.Hided){
			animationDelay = _animationDelay;
			animationTime = _animationTime;
			accumulatedTime = 0;
			mode = ButtonMode.Hiding;
		}
	}
	
	/// <summary>
	/// Rebinds both endpoints around the current inset, so the hide slides from here to one screen
	/// width to the right, and a later Show slides back in. It has no guard and always restarts.
	/// </summary>
	public void HideRight(float _animationDelay = 0, float _animationTime = 0.5f){
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = ButtonMode.Hiding;
		buttonPositonOri = new Vector2(gui.pixelInset.x + Screen.width, gui.pixelInset.y);
		targetPosition = new Vector2(gui.pixelInset.x, gui.pixelInset.y);
	}
	
	public void Show	(float _animationDelay = 0, float _animationTime = 0.5f){
		// Ignored while showing or shown. A call during a hide restarts from buttonPositonOri, not
		// from the current point.
		if(mode != ButtonMode.Showing && mode != ButtonMode.Showed){
			animationDelay = _animationDelay;
			animationTime = _animationTime;
			accumulatedTime = 0;
			mode = ButtonMode.Showing;
		}
	}
	
	/// <summary>
	/// _textureId must be a valid index into textures.
	/// </summary>
	public void SwitchTexture(float _animationDelay, float _animationTime, int _textureId){
		Debug.Log(string.Format("SwitchTexture: id {0}", _textureId));
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		nextTexture = textures[_textureId];
		mode = ButtonMode.Switching;
	}
	
	public void SetActive(bool status){
		currentStatus = status;
	}
	
	/// <summary>
	/// Shifts the widget and its children by _diff; this does nothing until gui is assigned.
	/// </summary>
	public void UpdateOffset(Vector2 _diff){
		if(gui!=null){
			Vector2 targetScreenPos = new Vector2(gui.pixelInset.x + _diff.x,gui.pixelInset.y + _diff.y);
			gui.pixelInset = new Rect(targetScreenPos.x, 
				targetScreenPos.y,
				gui.pixelInset.width,
				gui.pixelInset.height);
			UpdateChildPosition(targetScreenPos);
		}
	}
	
	
}
