/*
 * Turns touch drags into a smoothed scroll offset for child equipment and ship buttons. The
 * content is laid out as rows of categories ("types"): vertical drags step between rows and
 * horizontal drags move within a row. Each frame, Update sums the touch deltas into a target
 * vector, clamps it to the content bounds, and lerps the current offset toward that target. It
 * then passes only the per-frame difference to each button's updateOffset, so the buttons move
 * themselves. When fingers lift, the vertical target snaps to the nearest row. Crossing into a new
 * row calls SetType, which updates the label, the background and the up and down indicators.
 */
using UnityEngine;

public class UIControlScroll : MonoBehaviour {
	public Vector2 fullsize = new Vector2(1700, 880);
	/// <summary>
	/// Height of one row step. ReloadEquipmentButtons and ReloadShipButtons overwrite it with one
	/// of the two values below.
	/// </summary>
	public Vector2 moveMagnitude = new Vector2(270, 460);
	public Vector2 moveMagnitudeEquipment = new Vector2(270, 460);
	public Vector2 moveMagnitudeShip = new Vector2(670, 150);
	public string[] types;
	public Texture2D[] typeBg;
	
	/// <summary>
	/// Target scroll position that touches write to. currentOffset chases it.
	/// </summary>
	private Vector2 touchVector = new Vector2(0, 0);
	private Vector2 currentOffset = new Vector2(0, 0);
	public float touchFactor = 2.0f;
	private float movementToIgnore = 10f;
	
	public UIEquipmentButton[] uiEquipmentButtons;
	public UIShipButton[] uiShipButtons;
	public GUITexture uiTypeBg;
	public GUIText uiType;
	public GUITexture[] uiUpIndicator;
	public GUITexture uiDownIndicator;
	private int currentType;

	private int verticalCount;
	private int horizontalCount;
	private int touchCheckCount;
	private bool typeChanged;
	private int typeCount;
	
	void Start () {
		uiEquipmentButtons = gameObject.GetComponentsInChildren<UIEquipmentButton>();
		uiShipButtons = gameObject.GetComponentsInChildren<UIShipButton>();
	}
	
	void Update () {
		int count = Input.touchCount;
		
		if(count > 0) {
			Vector2 save = Vector2.zero;
			
			for(int i = 0; i < count; i++) 
			{
				Touch touch = Input.GetTouch(i);
				TouchPhase phase = touch.phase;
				
				if(phase == TouchPhase.Began || phase == TouchPhase.Moved) 
				{
					if(fullsize.x <= Screen.width){
						// Content no wider than the screen can only scroll vertically, so this
						// count is forced high enough that the horizontal branch never wins.
						verticalCount = 100;
					}
					else if(fullsize.y <= Screen.height){
						horizontalCount = 100;
					}
					else if(touch.deltaPosition.magnitude > movementToIgnore && touchCheckCount < 1){
						touchCheckCount++;
						if(Mathf.Abs(touch.deltaPosition.x) > Mathf.Abs(touch.deltaPosition.y)){
							horizontalCount++;
						}
						else{
							verticalCount++;
						}
					}
				}else if(phase == TouchPhase.Ended || phase == TouchPhase.Canceled) 
				{
					touchCheckCount = 0;
				}
				// Deltas from every touch are summed, so two fingers moving together scroll twice
				// as far.
				save += touch.deltaPosition;
			}
			
			if(horizontalCount > verticalCount){
				touchVector.x += save.x * touchFactor;		
			}else{
				touchVector.y += save.y * touchFactor;		
			}
		}else{
			horizontalCount = 0;
			verticalCount = 0;
			// Snaps to the nearest row. For example, with a row height of 460 and y at 700: (700 +
			// 230) / 460 = 2.02, which truncates to 2, giving y = 920.
			touchVector.y = (int)((touchVector.y + moveMagnitude.y / 2) / moveMagnitude.y) * moveMagnitude.y;		
		}
	
        // x ranges from Screen.width - fullsize.x up to 0, and y from 0 to the start of the last
        // row.
        touchVector.x = Mathf.Clamp(touchVector.x, Screen.width - fullsize.x, 0);
        touchVector.y = Mathf.Clamp(touchVector.y, 0, fullsize.y - moveMagnitude.y);
		
		// The row index comes from the target, not the smoothed offset, so the label changes as
		// soon as the drag crosses a row. For example, y = 920 with a step of 460 gives type 2.
		int newType = Mathf.Clamp((int)(touchVector.y / moveMagnitude.y), 0, types.Length);
		if(newType != currentType && newType < types.Length){
			typeChanged = true;
			SetType(newType, typeCount);
		}
		
		// Each frame covers 20% of the remaining distance. Only the difference from the last frame
		// is sent to the buttons, because they keep their own positions.
		Vector2 newOffset = Vector2.Lerp(currentOffset, new Vector2(touchVector.x, touchVector.y), 0.2f);
		Vector2 moveOffset = newOffset - currentOffset;
		// After a row change, once the glide has nearly stopped (under 2 pixels in a frame), the
		// horizontal target returns to 0 so the new row starts at its left edge.
		if(typeChanged && moveOffset.magnitude < 2){
			typeChanged = false;
			touchVector.x = 0;
		}
		if(uiEquipmentButtons != null){
			foreach(UIEquipmentButton child in uiEquipmentButtons){
				child.updateOffset(moveOffset);
			}
		}
		if(uiShipButtons != null){
			foreach(UIShipButton child in uiShipButtons){
				child.updateOffset(moveOffset);
			}
		}
		currentOffset = newOffset;
	}
	
	/// <summary>
	/// _typeCount is stored for the down indicator. Update passes the stored value back in, so only
	/// outside callers change it. typeBg must have an entry for every index used.
	/// </summary>
	public void SetType(int _type, int _typeCount){
		typeCount = _typeCount;
		currentType = _type;
		if(uiType != null){
			uiType.text = types[currentType];
		}
		if(uiTypeBg != null){
			uiTypeBg.texture = typeBg[currentType];
		}
		if(currentType > 0){
			foreach(GUITexture texture in uiUpIndicator){
				texture.enabled = true;
			}
		}else{
			foreach(GUITexture texture in uiUpIndicator){
				texture.enabled = false;
			}
		}
		
		// The down arrow shows only while a row exists below the current one. For example, with
		// typeCount 3 it shows for rows 0 and 1.
		if(currentType < typeCount - 1){
			uiDownIndicator.enabled = true;
		}else{
			uiDownIndicator.enabled = false;
		}
	}
	
	public void SetActive(bool _status){
		touchVector = new Vector2(0, 0);
		currentOffset = new Vector2(0, 0);
		gameObject.SetActiveRecursively(_status);
	}
	
	public void ReloadEquipmentButtons(){
		uiEquipmentButtons = gameObject.GetComponentsInChildren<UIEquipmentButton>();
		moveMagnitude = moveMagnitudeEquipment;
	}

	public void DestroyEquipmentButton(){
		if(uiEquipmentButtons != null){
			foreach(UIEquipmentButton button in uiEquipmentButtons){
				// Detaching first means a GetComponentsInChildren call made later in the same
				// frame, such as in ReloadEquipmentButtons, will not find buttons whose
				// destruction is still pending.
				button.transform.parent = null;
				Destroy(button.gameObject);
			}
			uiEquipmentButtons = null;
			touchVector = new Vector2(0, 0);
			currentOffset = new Vector2(0, 0);
		}	
	}

	public void ReloadShipButtons(){
		uiShipButtons = gameObject.GetComponentsInChildren<UIShipButton>();	
		moveMagnitude = moveMagnitudeShip;
	}
	
}
