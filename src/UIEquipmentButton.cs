/*
 * A touch button for one equipment item that grows into view, shows its child texts and icons
 * after a delay, and tells the GameController object which item was picked. A tap that moves less
 * than dragThreshold either sends commandToSend with commandParam at once, or first opens an OnGUI
 * confirm and cancel pair. A static table of enabled instances keeps only one button waiting for
 * confirmation at a time. UIControlScroll moves these buttons through updateOffset.
 */
using UnityEngine;
using System.Collections;

public class UIEquipmentButton : MonoBehaviour {
	public Texture2D normalTexture;
	public Texture2D pressedTexture;
	public Texture2D emptyTexture;
	
	public string commandToSend = "OnEquipmentChosen";
	public int commandParam;
	private GameObject sceneManager;
	
	public bool isActive = true;
	private float accumulatedTime;
	private Rect buttonPixelInset;
	public bool isPressed;
	
	public float childAppearTime = 0.3f;
	public float transitionTime = 0.5f;
	private bool childAppeared = false;
	
	public int dragThreshold = 30;
	private Vector2 positionOnTouch;
	public bool available = true;
	
	private GUITexture gui;
	private GUITexture[] childTextures;
	
	public UnityEngine.GUIText nameText;
	public UnityEngine.GUIText childText1;
	public UnityEngine.GUIText childText2;
	public UnityEngine.GUIText childText3;
	public UnityEngine.GUIText childText4;
	public UnityEngine.GUIText childText5;
	
	public UnityEngine.GUIText childLabel1;
	public UnityEngine.GUIText childLabel2;
	public UnityEngine.GUIText childLabel3;
	public UnityEngine.GUIText childLabel4;
	public UnityEngine.GUIText childLabel5;
	
	public GUITexture childIcon;
	public GUITexture childSmallIcon;
	private GUIText[] childTexts;
	
	public GUISkin skin;
	public bool confirmRequired = true;
	public GUITexture confirmBg;
	public Vector2 buttonOffset = new Vector2(20, 170);
	public Vector2 buttonSize = new Vector2(208, 88);
	public int buttonMargin = 20;
	public string confirmButtonText;
	private bool waitingForConfirm = false;

	public GUITexture lockedBox;
	public GUIText lockedText1;
	public GUIText lockedText2;

	/// <summary>
	/// Key in the static table. Awake assigns it from a running counter, and OnEnable and OnDisable
	/// add and remove this instance under that key.
	/// </summary>
	private int id = -1;
	private static int instanceCount = 0;
	private static Hashtable instances = null;
	
	/// <summary>
	/// This relies on Awake running before the first OnEnable, so the table already exists and id
	/// is set.
	/// </summary>
	void OnEnable() {
		instances[id] = this;
	}

	void OnDisable() {
		instances.Remove(id);
	}

	void Awake(){
		if(instances == null) {
			instances = new Hashtable();
			instanceCount = 0;
		}
		id = instanceCount++;
		gui = gameObject.GetComponent<GUITexture>();
		childTextures = gameObject.GetComponentsInChildren<GUITexture>();
		childTexts = gameObject.GetComponentsInChildren<GUIText>();
		sceneManager = GameObject.FindWithTag("GameController");
		// On screens 480 pixels wide or smaller the tap tolerance is halved, from 30 to 15 pixels
		// by default.
		if(Screen.width <= 480){
			dragThreshold = dragThreshold / 2;			
		}		
	}
	
	void Start () {
		// The button's own inset is saved here, before any scrolling. The grow animation below
		// rebuilds the inset from this saved value.
		buttonPixelInset = gui.pixelInset;
		foreach(GUITexture texture in childTextures){
			if(texture != gui){
				// Child insets and text offsets are authored relative to the button. Adding the
				// button's inset once here turns them into screen positions.
				texture.pixelInset = new Rect(texture.pixelInset.x + gui.pixelInset.x,
                                              texture.pixelInset.y + gui.pixelInset.y,
                                              texture.pixelInset.width,
                                              texture.pixelInset.height);
			}
		}
		foreach(GUIText text in childTexts){
			text.pixelOffset = new Vector2(buttonPixelInset.x + text.pixelOffset.x, 
			                               buttonPixelInset.y + text.pixelOffset.y);
		}
		confirmBg.enabled = false;
		
		SetActive(isActive);
		SetAvailable(available);
	}
	
	void Update () {
		if(isActive && available){
			// Children appear only if childAppearTime is reached, and accumulatedTime stops
			// growing shortly after transitionTime. So childAppearTime needs to be below
			// transitionTime, as it is with 0.3 and 0.5.
			if(accumulatedTime > childAppearTime && !childAppeared){
				childAppeared = true;
				foreach(GUITexture texture in childTextures){
					if(texture != gui){
						texture.gameObject.active = isActive;
					}
				}
				foreach(GUIText text in childTexts){
					text.enabled = isActive;
				}
			}
			
			if(accumulatedTime <= transitionTime){
				accumulatedTime += Time.deltaTime;
				
				float lerpValue = Mathf.Clamp(accumulatedTime / transitionTime, 0.0f, 1.0f);
				// The button scales up from its centre. For example, at lerp 0.5 it is half size
				// and offset by a quarter of its width and height.
				gui.pixelInset = new Rect(buttonPixelInset.x + buttonPixelInset.width * (1 - lerpValue) / 2, 
										  buttonPixelInset.y + buttonPixelInset.height * (1 - lerpValue) / 2,
										  buttonPixelInset.width * lerpValue, buttonPixelInset.height * lerpValue);
			}
				
			int count = Input.touchCount;
			// isPressed is rebuilt every frame from the touches. wasPressed lets a finger that
			// started on the button keep it pressed while moving or holding.
			bool wasPressed = isPressed;
			isPressed = false;
			for(int i = 0; i < count; i++) 
			{
				Touch touch = Input.GetTouch( i );
				if(gui.HitTest(touch.position)){
					if(touch.phase == TouchPhase.Began && !waitingForConfirm) 
					{    
						positionOnTouch = touch.position;
						guiTexture.texture = pressedTexture;
						isPressed = true;
					}else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) 
					{
						if(wasPressed && !waitingForConfirm){
							guiTexture.texture = pressedTexture;						
							isPressed = true;
							// A held press skips the Ended checks for this touch.
							continue;
						}
					}
					
					if(touch.phase == TouchPhase.Ended) 
					{				
						Vector2 diff = touch.position - positionOnTouch;
						isPressed = false;
						// Measuring from the Began position tells a tap from a scroll drag. The
						// drag moves the button under the finger, so without this check a scroll
						// would trigger the command.
						if(sceneManager != null && diff.magnitude < dragThreshold){
							if(confirmRequired){
								CancelOthersConfirming();
								SetConfirming(true);
							}else if(commandToSend != string.Empty){
								sceneManager.SendMessage(commandToSend, commandParam);
							}
						}
					} else if(touch.phase == TouchPhase.Canceled){
						isPressed = false;
					}
				}
			}
			
			if(!isPressed){
				guiTexture.texture = normalTexture;
			}
		}else{
			// An inactive or unavailable button shows only its name on the empty texture and
			// ignores touches.
			nameText.enabled = true;
			guiTexture.texture = emptyTexture;
		}
	}
	
	void OnGUI(){
		if(confirmRequired && waitingForConfirm){
			GUI.skin = skin;
			// The inset y is negated because immediate-mode GUI counts y downward from the top,
			// while GUITexture insets count upward. The Cancel button is placed one button height
			// plus buttonMargin below the confirm button.
			if(GUI.Button(new Rect(gui.pixelInset.x + buttonOffset.x, -gui.pixelInset.y + buttonOffset.y, buttonSize.x, buttonSize.y), confirmButtonText)){
				confirmBg.enabled = false;
				waitingForConfirm = false;
				if(commandToSend != string.Empty){
				sceneManager.SendMessage(commandToSend, commandParam);
				}
			}
			if(GUI.Button(new Rect(gui.pixelInset.x + buttonOffset.x, 
			                       -gui.pixelInset.y + buttonOffset.y + buttonSize.y + buttonMargin, buttonSize.x, buttonSize.y), 
			                       "Cancel")){
				confirmBg.enabled = false;
				waitingForConfirm = false;
			}
		}
	}
	
	/// <summary>
	/// The timer is reset, so the grow animation and the delayed child reveal run again after each
	/// call.
	/// </summary>
	public void SetActive(bool _status){
		accumulatedTime = 0f;
		isActive = _status;
		foreach(GUITexture texture in childTextures){
			if(texture != gui){
				texture.gameObject.active = isActive;
			}
		}
		foreach(GUIText text in childTexts){
			text.enabled = isActive;
		}
		if(isActive){
			childAppeared = !isActive;
			gui.texture = normalTexture;
		}else{
			childAppeared = !isActive;
			gui.texture = emptyTexture;
		}
	}
	
	public void SetAvailable(bool _status){
		// A locked item shows the locked box and texts and hides the fourth and fifth stat lines
		// and labels. An available item does the reverse.
		lockedBox.enabled = !_status;
		lockedText1.gameObject.active = !_status;
		lockedText2.gameObject.active = !_status;
		
		childText4.gameObject.active = _status;
		childText5.gameObject.active = _status;
		childLabel4.gameObject.active = _status;
		childLabel5.gameObject.active = _status;
		available = _status;
	}
	
	public void updateOffset(Vector2 _diff){
		// childTextures came from GetComponentsInChildren in Awake, which includes this object's
		// own GUITexture. So the button and all its children shift by the same amount.
		foreach(GUITexture texture in childTextures){
			texture.pixelInset = new Rect(texture.pixelInset.x + _diff.x, 
                                          texture.pixelInset.y + _diff.y, 
                                          texture.pixelInset.width, 
		                                  texture.pixelInset.height);
		}
		
		foreach(GUIText text in childTexts){
			text.pixelOffset = new Vector2(_diff.x + text.pixelOffset.x, 
                                           _diff.y + text.pixelOffset.y);
		}		
	}
	
	/// <summary>
	/// The table holds only enabled buttons, so disabled ones keep whatever confirm state they had.
	/// </summary>
	public static void CancelAllConfirming(){
		foreach (DictionaryEntry de in instances){
			UIEquipmentButton instance = (UIEquipmentButton) de.Value;
			instance.SetConfirming(false);
		}
	}
	
	private void CancelOthersConfirming(){
		foreach (DictionaryEntry de in instances){
			UIEquipmentButton instance = (UIEquipmentButton) de.Value;
			if(instance != this){
				instance.SetConfirming(false);
			}
		}
	}
	
	public void SetConfirming(bool _status){
		waitingForConfirm = _status;
		// The background is toggled only when it differs from the new state.
		if(waitingForConfirm && !confirmBg.enabled){
			confirmBg.enabled = true;
		}else if(!waitingForConfirm && confirmBg.enabled){
			confirmBg.enabled = false;
		}
	}
}
