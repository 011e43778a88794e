/*
 * A GUITexture button for one ship slot. SetDetails fills its labels from DataManager as an empty
 * (0), owned (1) or locked (2) slot. SetActive starts a grow or shrink animation that Update runs,
 * and Update also shows or hides the child textures and texts once childAppearTime has passed.
 * Only type 1 slots react to touch: a tap that ends within dragThreshold pixels of where it began
 * puts this button into confirming mode and clears it on every other enabled button through the
 * shared static instances table. While confirming, OnGUI draws IMGUI buttons placed from the
 * button's pixelInset and sends the chosen command to the object tagged GameController with
 * SendMessage.
 */
using UnityEngine;
using System.Collections;

public class UIShipButton : MonoBehaviour {
	private int id = -1;
	public bool isActive = true;
	public int shipId = -1;
	public Texture2D normalTexture;
	public Texture2D pressedTexture;
	public string commandText1 = "SWAP";
	public string commandText2 = "DETAIL";
	public string commandToSend1 = "OnMyShipPressed";
	public string commandToSend2 = "OnMyShipPressed";
	public string commandParam1 = string.Empty;
	public string commandParam2 = string.Empty;
	public float childAppearTime = 0.3f;
	public float transitionTime = 0.5f;
	public int dragThreshold = 30;
	public Texture2D emptyTexture;
	public Texture2D normalNameBGTexture;
	public Texture2D emptyNameBGTexture;
	public bool isPressed;
	public GUIText topText;
	public GUITexture topTextBg;
	public GUIText bottomText;
	public GUIText[] texts;
	public GUITexture icon;
	public GUITexture[] textBackgrounds;
	public GUIText emptyText;
	public GUITexture emptyBox;
	public Vector2 buttonSize = new Vector2(208, 88);
	public Vector2 button1Offset = new Vector2(15, 202);
	public Vector2 button2Offset = new Vector2(220, 202);
	public Vector2 button3Offset = new Vector2(426, 202);
	public Vector2 buttonAOffset = new Vector2(110, 202);
	public Vector2 buttonBOffset = new Vector2(335, 202);	
	public GUITexture confirmBg;	
	public GUITexture shipIcon;
	public GUISkin skin;
	
	private static int instanceCount = 0;
	/// <summary>
	/// Shared by every instance and keyed by id; only enabled buttons are in it, so the cancel
	/// methods reach only those.
	/// </summary>
	private static Hashtable instances = null;
	private GUITexture gui; 
	private GUITexture[] childTextures;
	private GUIText[] childTexts;
	private GameObject sceneManager; 
	private float accumulatedTime = 0.0f; 
	private Rect buttonPixelInset;
	private bool childAppeared;
	private int type;
	private Vector2 positionOnTouch;
	/// <summary>
	/// Keeps the texture that normalTexture held in Awake, because SetDetails overwrites
	/// normalTexture with emptyTexture for empty and locked slots and needs this to restore it.
	/// </summary>
	private Texture2D shipTexture;
	public bool isConfirming;
	
	void Awake()
	{
		// The table is created, and the counter reset, only for the first button that wakes, so
		// ids stay unique for the lifetime of the static table.
		if (instances == null)
		{
        	instances = new Hashtable();
			instanceCount = 0;
		}
		id = instanceCount++;
		
        gui = GetComponent<GUITexture>();
		shipTexture = normalTexture;
		
        // GetComponentsInChildren also returns this object's own GUITexture, which is why the
        // loops in Start and Update skip the entry equal to gui.
        childTextures = gameObject.GetComponentsInChildren<GUITexture>();
        childTexts = gameObject.GetComponentsInChildren<GUIText>();
        
        sceneManager = GameObject.FindWithTag("GameController");
		
	}
	
	void OnEnable()
	{
		instances[id]=this;
	}
	
	void OnDisable()
	{
		instances.Remove (id);
	}
	
	// Use this for initialization
	void Start ()
	{
		// On narrow screens the tap tolerance is halved, so the default of 30 becomes 15 pixels.
		if( Screen.width <= 480 )
		{
			dragThreshold = dragThreshold/2;
		}
		
		// The full-size rect is kept as the base for the animation; each frame gui.pixelInset is
		// rebuilt from it instead of from its current, scaled value.
		buttonPixelInset = gui.pixelInset;
		
        // Child insets are authored relative to the button and become absolute by adding the
        // button's offset once. Calling Start's logic again would shift them a second time.
        foreach (GUITexture child in childTextures)
        {
			if (child != gui)
            	child.pixelInset = new Rect(child.pixelInset.x + gui.pixelInset.x, 
                 	                        child.pixelInset.y + gui.pixelInset.y, 
                     	                    child.pixelInset.width, child.pixelInset.height);
        }
        
        foreach (GUIText child in childTexts)
        {
			child.pixelOffset = new Vector2(gui.pixelInset.x + child.pixelOffset.x, 
                                            gui.pixelInset.y + child.pixelOffset.y);
        }
        
		SetActive(isActive);
		
		confirmBg.enabled =false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// accumulatedTime only grows while it is at most transitionTime, so the children toggle
		// only if childAppearTime is below the value where it stops.
		if(isActive)
		{
			if(accumulatedTime > childAppearTime && childAppeared == false)
	        {
				childAppeared = true;
				
	            // Enable the child components.
	            foreach (GUITexture child in childTextures)
	            {
					if (child != gui)
	                	child.gameObject.active = isActive;
	            }
	            foreach (GUIText child in childTexts)
	            {				
					child.enabled = isActive;
				}
			}
			
			//button animation
	        if (accumulatedTime <= transitionTime)
	        {
	            accumulatedTime += Time.deltaTime;
	            
	            // The rect scales about its centre: with width 200 and progression 0.25, x moves
	            // right by 200*0.75/2 = 75 and the width is 50.
	            float animationProgression = Mathf.Clamp(accumulatedTime / transitionTime, 0.0f, 1.0f);
	            
				gui.pixelInset =new Rect( buttonPixelInset.x + buttonPixelInset.width*(1.0f - animationProgression)/2.0f,
	                                       buttonPixelInset.y + buttonPixelInset.height*(1.0f - animationProgression)/2.0f, 
	                                       buttonPixelInset.width*animationProgression, buttonPixelInset.height*animationProgression);
			}
			
			if(type == 1)
			{
				// Last frame's state lets a touch that stays or moves keep the button pressed,
				// while a finger sliding in from outside does not press it.
				bool hasPressed = isPressed;
				
				// isPressed is rebuilt from the current touches every frame. If no touch holds it,
				// the texture goes back to normalTexture below.
				isPressed=false;
				int touches = Input.touchCount;
				for (int i = 0; i < touches; i++)
				{
					Touch touch = Input.GetTouch(i);
					if(gui.HitTest(touch.position))
					{
						if(touch.phase == TouchPhase.Began)
						{
							positionOnTouch = touch.position;
							guiTexture.texture = pressedTexture;
							isPressed = true;
						}
						else if((touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) && hasPressed)
						{
							guiTexture.texture = pressedTexture;
							isPressed = true;
						}
						else if(touch.phase == TouchPhase.Ended)
						{
							//check touch point and touch out point
							Vector2 diff= touch.position-positionOnTouch;
							isPressed = false;						
							// The press counts as a tap only if the finger moved less than
							// dragThreshold. A touch that began at (100,100) and ended at
							// (110,120) moved about 22.4 pixels, which is under 30, so
							// confirmation opens.
							if(diff.magnitude < dragThreshold && type == 1)
							{
								// Clearing the others first leaves at most one button showing its
								// confirm overlay.
								CancelOthersConfirming();								
								SetConfirming(true);
							}
						}
						else if(touch.phase == TouchPhase.Canceled)
						{
							isPressed = false;
						}
					}
				}
								
				if(!isPressed)
				guiTexture.texture = normalTexture;
			}
		}
		else
		{			
			if(accumulatedTime > childAppearTime && childAppeared == true)
	        {
				childAppeared = false;
				
	            // Disable the child components.
	            foreach (GUITexture child in childTextures)
	            {
					if (child != gui)
	                	child.gameObject.active = isActive;
	            }
	            foreach (GUIText child in childTexts)
	            {				
					child.enabled = isActive;
				}
			}
			
			//button animation
	        if (accumulatedTime <= transitionTime)
	        {
	            accumulatedTime += Time.deltaTime;
	            
	            float animationProgression = Mathf.Clamp(accumulatedTime / transitionTime, 0.0f, 1.0f);
	            
				// This is the mirror of the show animation: progression 0.25 on width 200 moves x
				// right by 25 and leaves a width of 150, shrinking toward the centre.
				gui.pixelInset =new Rect( buttonPixelInset.x + buttonPixelInset.width*animationProgression/2.0f,
	                                       buttonPixelInset.y + buttonPixelInset.height*animationProgression/2.0f, 
	                                       buttonPixelInset.width*(1.0f - animationProgression), buttonPixelInset.height*(1.0f - animationProgression));
			}
		}
	}
   
	/// <summary>
	/// Resetting accumulatedTime restarts the animation. childAppeared is set opposite to the new
	/// state so that Update toggles the children exactly once after childAppearTime.
	/// </summary>
	public void SetActive(bool _status)
   {
		accumulatedTime = 0;
		isActive = _status;
		
		if(isActive)
		{
			childAppeared = !isActive;
       		gui.texture = normalTexture;		
		}
	    else
		{
			childAppeared = !isActive;			
       		gui.texture = emptyTexture;
		}
	
		// The component stays enabled in both states, so Update runs the show and the hide
		// animation.
		enabled = true;
    }
	
	/// <summary>
	/// Because childTextures includes gui itself, the button's own inset moves with the children.
	/// The base rect is shifted too, so any animation still running keeps the new position.
	/// </summary>
	public void updateOffset(Vector2 _diff)
	{
		buttonPixelInset = new Rect(buttonPixelInset.x + _diff.x, buttonPixelInset.y + _diff.y,
		                            buttonPixelInset.width, buttonPixelInset.height);
		foreach (GUITexture child in childTextures)
        {
            child.pixelInset = new Rect(child.pixelInset.x + _diff.x, 
                                         child.pixelInset.y + _diff.y, 
                                         child.pixelInset.width, child.pixelInset.height);
        }
        
        foreach (GUIText child in childTexts)
        {
            child.pixelOffset = new Vector2(_diff.x + child.pixelOffset.x, 
                                             _diff.y + child.pixelOffset.y);
        }
	}
	
	/// <summary>
	/// Changes to normalTexture are not applied to gui here. They show on the next SetActive(true),
	/// or each frame through the touch code for type 1.
	/// </summary>
	public void SetDetails(int _type = 0, int _shipId = 0)
	{
		type = _type;
		shipId = _shipId;
		
		switch(type)
		{
			case 0:	
					topText.text = string.Empty;
					bottomText.text = string.Empty;
					
					// texts holds three captions at indices 0 to 2 and their values at 3 to 5, so
					// the array needs at least six entries for type 1.
					foreach(GUIText cText in texts)
					{
						cText.text = string.Empty;
					}
					
					foreach(GUITexture textBg in textBackgrounds)
					{
						textBg.enabled = false;
					}	
					topTextBg.texture = emptyNameBGTexture;
					normalTexture = emptyTexture;
					icon.enabled = false;
					break;
			case 1:
					ShipProperty property = DataManager.Instance.GetShipProperty(_shipId);
					ShipModel model = DataManager.Instance.GetShipModel(_shipId);
					shipIcon.texture = (Texture2D)Resources.Load(string.Format("StarportUI/{0}", model.icon));
					normalTexture = shipTexture;
					topTextBg.texture = normalNameBGTexture;
					icon.enabled = true;
					foreach(GUITexture textBg in textBackgrounds)
					{
						textBg.enabled = true;
					}
					
					topText.text = property.name;
					texts[0].text = "Capacity";
	        			texts[3].text = string.Format("{0}", property.mp);
					
					texts[1].text = "Power";
	        			texts[4].text = string.Format("{0}", property.power);
					
					texts[2].text = "Structure Point(SP)";
	        			texts[5].text = string.Format("{0}", property.hp);
					emptyText.text = string.Empty;
					emptyBox.enabled = false;
					
					// Only property.type values 0 to 5 set a class name. Any other value leaves
					// the previous bottomText.
					switch(property.type)
					{
						case 0:
							bottomText.text = "Frigate";
							break;
						case 1:
							bottomText.text = "Transport";
							break;
						case 2:
							bottomText.text = "Destroyer";
							break;
						case 3:
							bottomText.text = "Cruiser";
							break;
						case 4:
							bottomText.text = "Battle Ship";
							break;
						case 5:
							bottomText.text = "Battle Cruiser";
							break;
					}						
					break;
			case 2:
					// This reuses the property variable declared in case 1, because all switch
					// sections share one scope.
					property = DataManager.Instance.GetShipProperty(_shipId);
					foreach(GUIText cText in texts)
					{
						cText.text = string.Empty;
					}
					
					topText.text = property.name;
					
					switch(property.type)
					{
						case 0:
							bottomText.text = "Frigate";
							break;
						case 1:
							bottomText.text = "Transport";
							break;
						case 2:
							bottomText.text = "Destroyer";
							break;
						case 3:
							bottomText.text = "Cruiser";
							break;
						case 4:
							bottomText.text = "Battle Ship";
							break;
						case 5:
							bottomText.text = "Battle Cruiser";
							break;
					}
					
					foreach(GUITexture textBg in textBackgrounds)
					{
						textBg.enabled = false;
					}					
					emptyText.text = "LOCKED";
					normalTexture = emptyTexture;
					topTextBg.texture = emptyNameBGTexture;
					icon.enabled = false;	
					break;
		}
	}
	
	public static void CancelAllConfirming()
	{
		// SetConfirming only toggles confirmBg and does not change the table, so enumerating it
		// here is allowed.
		foreach (DictionaryEntry entry in instances)
		{
			UIShipButton  button = (UIShipButton) entry.Value;			
			button.SetConfirming(false);
		}
	}
	
	private void CancelOthersConfirming()
	{	
		foreach (DictionaryEntry entry in instances)
		{
			UIShipButton  button = (UIShipButton) entry.Value;			
			if(button != this)
			button.SetConfirming(false);
		}
	}
	
	public void SetConfirming(bool _status)
	{
		isConfirming = _status;
		
		// After this, confirmBg.enabled always equals isConfirming. The checks only skip writes
		// that would change nothing.
		if(isConfirming && !confirmBg.enabled)
			confirmBg.enabled = true;
		else if(!isConfirming && confirmBg.enabled)
			confirmBg.enabled = false;
	
	}
	
	void OnGUI()
	{
		if(isConfirming)
		{
			GUI.skin = skin;
			
			Vector2 diff = new Vector2(gui.pixelInset.x, gui.pixelInset.y);
			
			// An empty commandToSend2 switches to the two-button layout (command 1 and CANCEL) at
			// the A and B offsets.
			if(commandToSend2 != string.Empty)
			{
				// IMGUI measures y downward while pixelInset measures it upward, hence -diff.y.
				// GUI.Button is evaluated first, so the button is drawn even when sceneManager is
				// null or the command is empty; those conditions only block the send.
				if (GUI.Button(new Rect(diff.x + button1Offset.x, -diff.y + button1Offset.y, 
								  buttonSize.x, buttonSize.y), commandText1) && sceneManager != null && commandToSend1 != string.Empty)
					{
						sceneManager.SendMessage(commandToSend1, commandParam1);
					}
					
				if (GUI.Button(new Rect(diff.x + button2Offset.x, -diff.y + button2Offset.y, 
								  buttonSize.x, buttonSize.y), commandText2) && sceneManager != null)
					{
						sceneManager.SendMessage(commandToSend2, commandParam2);
					}
					
				//cancel button
				if (GUI.Button(new Rect(diff.x + button3Offset.x, -diff.y + button3Offset.y, 
								  buttonSize.x, buttonSize.y), "CANCEL"))
					{
						SetConfirming(false);
					}			
			}
			else
			{
				if (GUI.Button(new Rect(diff.x + buttonAOffset.x, -diff.y + buttonAOffset.y, 
								  buttonSize.x, buttonSize.y), commandText1) && sceneManager != null && commandToSend1 != string.Empty)
					{
						sceneManager.SendMessage(commandToSend1, commandParam1);
					}
					
				//cancel button
				if (GUI.Button(new Rect(diff.x + buttonBOffset.x, -diff.y + buttonBOffset.y, 
								  buttonSize.x, buttonSize.y), "CANCEL"))
					{
						SetConfirming(false);
					}
			}
		}
	}
}
