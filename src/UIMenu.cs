/*
 * Animates a vertical stack of GUITexture menu buttons in and out with a sine ease. The public
 * calls Show, Hide, HideLeft, HideRight and HideExcept store the delay and duration, reset
 * accumulatedTime and pick a MenuMode. Update then runs the matching helper each frame until delay
 * plus duration has passed, then returns the mode to None. Start must run before any hide call,
 * because it allocates the position arrays those calls write into. Each hide first records the
 * current insets as the animation's start point. Only the end of a show animation unfreezes button
 * input.
 */
using UnityEngine;

/// <summary>
/// Update dispatches on this; None and Showing-finished states run no helper, and
/// HidingLeft/HidingRight/Hiding/ExpandingSubMenu each have one.
/// </summary>
enum MenuMode {
	Showing, Hiding, HidingLeft, HidingRight, ExpandingSubMenu, None
}


public class UIMenu : MonoBehaviour {
	public GUITexture[] buttons = new GUITexture[4];
	public Rect buttonRect;
	public float animationTime = 1;
	public float animationDelay;
	public int subMenuY = -174;
	public UIMenuButton[] horizontalButtons;

	/// <summary>
	/// -1 means no button is held out by HideExcept.
	/// </summary>
	int currentSubMenu = -1;
	float accumulatedTime;
	MenuMode mode;
	/// <summary>
	/// Ori holds the start points for Show, captured in Start or StoreCurrentPixelInset. Expanded
	/// holds the insets recorded when a hide or HideExcept begins.
	/// </summary>
	Vector2[] buttonPositonOri, buttonPositonExpanded;
	bool waitingToDestroy;
	float timeToDestroy;
	float destroyTimer;
	bool halfSized;

	void HalfSized() {
		// The guard makes the scaling happen only once. subMenuY uses integer halving, so -174
		// becomes -87.
		if (!halfSized) {
			halfSized = true;
			buttonRect = new Rect(buttonRect.x * Constant.guiFactor, 
				buttonRect.y * Constant.guiFactor, 
				buttonRect.width * Constant.guiFactor, 
				buttonRect.height * Constant.guiFactor);
			subMenuY = subMenuY / 2;
		}
	}
	
	void Start () {
		if (Constant.guiFactor < 1.0f) {
			HalfSized();
			for (int i = 0; i < buttons.Length; i++)
				buttons[i].SendMessage("HalfSized");
		}
		
		// The start points are captured after any half-size scaling, so Show starts from the
		// scaled layout.
		buttonPositonOri = new Vector2[buttons.Length];
		buttonPositonExpanded = new Vector2[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
			buttonPositonOri[i] = new Vector2(buttons[i].pixelInset.x, buttons[i].pixelInset.y);
	}

	void Update () {
		switch (mode) {
		case MenuMode.Showing:
			ShowHelper();
			break;
		case MenuMode.ExpandingSubMenu:
			HideExceptHelper();
			break;
		case MenuMode.HidingLeft:
			HideLeftHelper();
			break;
		case MenuMode.HidingRight:
			HideRightHelper();
			break;
		case MenuMode.Hiding:
			HideHelper();
			break;
		}
		
		// Uses its own timer, separate from the accumulatedTime that the active helper advances.
		if (waitingToDestroy) {
			destroyTimer += Time.deltaTime;
			if (destroyTimer > timeToDestroy) {
				waitingToDestroy = false;
				// This resolves to UnityEngine.Object.Destroy on the GameObject, not this class's
				// Destroy(float).
				Destroy(this.gameObject);
			}
		}
	}

	void ShowHelper() {
		// Progress p runs from 0 to 1 after the delay and is eased as sin(p*π/2). With no delay
		// and 0.5 s, at 0.25 s this gives sin(π/4) ≈ 0.71. Button i lerps from its Ori point to x
		// = buttonRect.x, y = buttonRect.y - (height + menuMargin) * i.
		if (accumulatedTime <= (animationDelay + animationTime)) {
			accumulatedTime += Time.deltaTime;
			float value;
			if (accumulatedTime <= animationDelay)
				value = 0;
			else
				value = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) * Mathf.PI / 2);
			for (int i = 0; i < buttons.Length; i++) {
				Vector2 pos = Vector2.Lerp(buttonPositonOri[i], 
						new Vector2(buttonRect.x, buttonRect.y - (buttonRect.height + Constant.menuMargin) * i), 
						value); 
				buttons[i].pixelInset = new Rect(pos.x, pos.y, 
						buttons[i].pixelInset.width, buttons[i].pixelInset.height);
			}
		}
		else {
			// At the end of a show, the held button's z offset from HideExcept is undone and input
			// is unfrozen.
			if (currentSubMenu != -1) {
				AddPositionZ(currentSubMenu, -10);
				currentSubMenu = -1;
			}
			FreezeButton(false);
			mode = MenuMode.None;
		}
	}
	
	public void SetAllActive(bool _status) {
		for (int i = 0; i < buttons.Length; i++)
			SetButtonActive(i, _status);
	}

	void HideHelper() {
		if (accumulatedTime <= (animationDelay + animationTime)) {
			accumulatedTime += Time.deltaTime;
			float value;
			if (accumulatedTime <= animationDelay)
				value = 0;
			else
				value = Mathf.Sin((Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) + 1) * Mathf.PI / 2);
			for (int i = 0; i < buttons.Length; i++) {
				if (i == currentSubMenu) {
					Vector2 pos = Vector2.Lerp(new Vector2(buttonPositonExpanded[i].x, 0), 
						buttonPositonExpanded[i], 
						value); 
					buttons[i].pixelInset = new Rect(pos.x, pos.y, 
						buttons[i].pixelInset.width, buttons[i].pixelInset.height);
				}
				else {
					Vector2 pos = Vector2.Lerp(new Vector2(buttonPositonExpanded[i].x, 0), 
						buttonPositonExpanded[i], 
						value); 
					buttons[i].pixelInset = new Rect(pos.x, pos.y, 
						buttons[i].pixelInset.width, buttons[i].pixelInset.height);
				}
			}
		}
		else {
			// The buttons stay frozen here; only ShowHelper unfreezes them.
			mode = MenuMode.None;
		}
	}

	void HideExceptHelper() {
		if (accumulatedTime <= (animationDelay + animationTime)) {
			accumulatedTime += Time.deltaTime;
			float value;
			if (accumulatedTime <= animationDelay)
				value = 0;
			else
				value = Mathf.Sin((Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) + 1) * Mathf.PI / 2);
			for (int i = 0; i < buttons.Length; i++) {
				if (i == currentSubMenu) {
					Vector2 pos = Vector2.Lerp(
						new Vector2(buttonPositonExpanded[i].x, subMenuY), 
						buttonPositonExpanded[i], 
						value); 
					buttons[i].pixelInset = new Rect(pos.x, pos.y, 
						buttons[i].pixelInset.width, buttons[i].pixelInset.height);
				}
				else {
					Vector2 pos = Vector2.Lerp(
						new Vector2(buttonPositonExpanded[i].x, subMenuY), 
						buttonPositonExpanded[i], 
						value); 
					buttons[i].pixelInset = new Rect(pos.x, pos.y, 
						buttons[i].pixelInset.width, buttons[i].pixelInset.height);
				}
			}
		}
		else {
			mode = MenuMode.None;
		}
	}

	void HideLeftHelper() {
		if (accumulatedTime <= (animationDelay + animationTime)) {
			accumulatedTime += Time.deltaTime;
			float value;
			if (accumulatedTime <= animationDelay)
				value = 0;
			else
				value = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) * Mathf.PI / 2);
			for (int i = 0; i < buttons.Length; i++) {
				Vector2 pos = Vector2.Lerp(
						new Vector2(buttonRect.x, buttonRect.y - (buttonRect.height + Constant.menuMargin) * i), 
						new Vector2(-buttonRect.width, buttonPositonExpanded[i].y), 
						value); 
				buttons[i].pixelInset = new Rect(pos.x, pos.y, 
						buttons[i].pixelInset.width, buttons[i].pixelInset.height);
			}
		}
		else {
			mode = MenuMode.None;
		}
	}
	
	void HideRightHelper() {
		if (accumulatedTime <= (animationDelay + animationTime)) {
			accumulatedTime += Time.deltaTime;
			float value;
			if (accumulatedTime <= animationDelay)
				value = 0;
			else
				value = Mathf.Sin(Mathf.Clamp((accumulatedTime - animationDelay) / animationTime, 0, 1) * Mathf.PI / 2);
			for (int i = 0; i < buttons.Length; i++) {
				// This mirrors HideLeftHelper but ends at x = Screen.width.
				Vector2 pos = Vector2.Lerp(
						new Vector2(buttonRect.x, buttonRect.y - (buttonRect.height + Constant.menuMargin) * i), 
						new Vector2(Screen.width, buttonPositonExpanded[i].y), 
						value); 
				buttons[i].pixelInset = new Rect(pos.x, pos.y, 
						buttons[i].pixelInset.width, buttons[i].pixelInset.height);
			}
		}
		else {
			mode = MenuMode.None;
		}
	}

	void ShowWithDelay(float _animationDelay) {
		// This always uses a 0.5 second duration.
		Show(_animationDelay, 0.5f);
	}

	public void Show(float _animationDelay, float _animationTime) {
	 	// Show does not update buttonPositonOri; call StoreCurrentPixelInset first to start from
	 	// the current spot.
	 	animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		for (int i = 0; i < horizontalButtons.Length; i++)
			horizontalButtons[i].Show(_animationDelay, _animationTime);
		mode = MenuMode.Showing;
	}

	public void HideExcept(int _menuId, float _animationDelay, float _animationTime) {
		// Before switching to a new button, the z offset of the previous held button is undone.
		if (currentSubMenu != -1)
			AddPositionZ(currentSubMenu, -10);
		
		animationDelay = _animationDelay;
		animationTime = _animationTime;	
		currentSubMenu = _menuId;
		accumulatedTime = 0;
		mode = MenuMode.ExpandingSubMenu;
		for (int i = 0; i < buttons.Length; i++) {
			// Positions are recorded for every button, but only the chosen one is disabled.
			buttonPositonExpanded[i] = new Vector2(buttons[i].pixelInset.x, buttons[i].pixelInset.y);
			if (i == _menuId)
				SetButtonActive(i, false);
		}
		FreezeButton(true);
		// The chosen button is moved 10 along z until the next Show finishes or HideExcept runs
		// again.
		AddPositionZ(currentSubMenu, 10);
	}

	void AddPositionZ(int _index, int _z) {
		// A UIButtonNew moves itself; any other button has its transform shifted directly.
		UIButtonNew btn = buttons[_index].GetComponent<UIButtonNew>();
		if (btn != null)
			btn.AddPositionZ(_z);
		else
			buttons[_index].transform.position += Vector3.forward * _z;
	}

	void SetButtonActive(int _index, bool _status) {
		// Each button must carry a UIMenuButton or a UIButtonNew, or the second lookup returns
		// null.
		UIMenuButton btn = buttons[_index].GetComponent<UIMenuButton>();
		if (btn != null)
			btn.SetActive(_status);
		else {
			UIButtonNew btn1 = buttons[_index].GetComponent<UIButtonNew>();
			btn1.SetActive(_status);			
		}
	}

	void FreezeButton(bool _status) {
		for (int i = 0; i < buttons.Length; i++) {
			// Besides toggling input, this records the current insets into buttonPositonExpanded.
			buttonPositonExpanded[i] = new Vector2(buttons[i].pixelInset.x, buttons[i].pixelInset.y);
			UIMenuButton btn = buttons[i].GetComponent<UIMenuButton>();
			if (btn != null)
				btn.freezeInput = _status;
			else {
				UIButtonNew btn1 = buttons[i].GetComponent<UIButtonNew>();
				btn1.freezeInput = _status;
			}
		}
	}
		
	public void HideLeft(float _animationDelay, float _animationTime) {
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = MenuMode.HidingLeft;
		for (int i = 0; i < buttons.Length; i++) {
			buttonPositonExpanded[i] = new Vector2(buttons[i].pixelInset.x, buttons[i].pixelInset.y);
		}
		FreezeButton(true);
		
		// HideLeft also hides the horizontal buttons, unlike HideRight, and re-enables a button
		// that HideExcept disabled.
		for (int i = 0; i < horizontalButtons.Length; i++)
			horizontalButtons[i].Hide(_animationDelay, _animationTime);
	
		if (currentSubMenu != -1)
			SetButtonActive(currentSubMenu, true);
	}

	public void Destroy(float _animationTime) {
		// This slides the menu out to the left, then removes the GameObject once destroyTimer
		// passes _animationTime.
		HideLeft(0, _animationTime);
		waitingToDestroy = true;
		timeToDestroy = _animationTime;
		accumulatedTime = 0;
		destroyTimer = 0;
	}
	
	public void HideRight(float _animationDelay, float _animationTime) {
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		mode = MenuMode.HidingRight;
		for (int i = 0; i < buttons.Length; i++) {
			buttonPositonExpanded[i] = new Vector2(buttons[i].pixelInset.x, buttons[i].pixelInset.y);
		}
		FreezeButton(true);
	
		if (currentSubMenu != -1)
			SetButtonActive(currentSubMenu, true);
	}

	/// <summary>
	/// Makes the next Show start from the buttons' current insets.
	/// </summary>
	public void StoreCurrentPixelInset() {
		for (int i = 0; i < buttons.Length; i++) {
			buttonPositonOri[i] = new Vector2(buttons[i].pixelInset.x, buttons[i].pixelInset.y);
		}
	}
	
	public void Hide(float _animationDelay, float _animationTime) {
		animationDelay = _animationDelay;
		animationTime = _animationTime;
		accumulatedTime = 0;
		// This hides the horizontal buttons too, then every stacked button falls to y = 0.
		for (int i = 0; i < horizontalButtons.Length; i++)
			horizontalButtons[i].Hide(_animationDelay, _animationTime);
		FreezeButton(true);
		mode = MenuMode.Hiding;
	}
}
