/*
 * Drives a ship fitting screen. It shows what one ship slot holds in fixed detail text fields, and
 * fills a horizontal scroll with paged buttons for owned crew, weapons or equipment of one type.
 * Callers must set the ship with SetCurrentShip or SetShipSlot before loading lists, because every
 * list helper filters by currentShipProperty and the crew helper reads currentShip. Each list
 * loader builds at most eight buttons starting at a scroll index, queues them for the scroll, and
 * names itself as the scroll's callback so later pages come back through the same loader. The
 * shared indexFrom field skips repeat requests for the same page. Destroy(float) hides the buttons
 * and arms a timer that Update uses to remove the object.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIFittingEquipment : MonoBehaviour {	
	/// <summary>
	/// Holds the item buttons. Its buttons list is read for the scroll offset and for the empty
	/// check, and each loader writes its own name into commandToSendWhenOver.
	/// </summary>
	public UIScroll scroll;
	public UIMenuButton removeBtn;
	/// <summary>
	/// Type filter. It is shown for weapon and equipment lists and told which type is pressed; for
	/// crew lists it is hidden.
	/// </summary>
	public UIMenuButton filterPanel;
	/// <summary>
	/// Heading whose texture is switched by index: 0 to 6 for the equipment types in the order used
	/// by LoadEquipments, 7 for missiles and 8 for lasers.
	/// </summary>
	public UIAnimatedWidget label;
	public UIMenuButton backBtn;
	public UIMenuButton buyBtn;
	
	/// <summary>
	/// Detail fields for the slot. names[0], labels and values 0 to 2, and icons[0] show the
	/// facility; names[1], labels and values 3 to 5, and icons[1] show the crew member.
	/// </summary>
	public GUIText[] names;
	public GUIText[] labels;
	public GUIText[] values;
	public GUITexture[] icons;
	/// <summary>
	/// The command string and slot parameter of these two buttons are set by SetShipSlot, so they
	/// open the matching list for the slot now shown.
	/// </summary>
	public GameObject buttonAddCrew;
	public GameObject buttonAddEquipment;
	/// <summary>
	/// Shows free and maximum power as "free/max", refreshed in Start and SetShipSlot.
	/// </summary>
	public GUIText cpu;
	/// <summary>
	/// Placeholder that CheckEmpty shows when the scroll holds no buttons and hides otherwise.
	/// </summary>
	public UIAnimatedWidget empty;	

	/// <summary>
	/// Seconds counted by Update since Destroy(float) armed the timer; reset to zero each time it
	/// is armed.
	/// </summary>
	private float accumulatedTime = 0.0f;
	/// <summary>
	/// Set only by Destroy(float) and cleared by Update just before the object is destroyed, so the
	/// destroy call runs once.
	/// </summary>
	private bool waitingToDestroy = false;
	private float timeToDestroy = 0.0f;
	/// <summary>
	/// Scroll index of the first button of the page last loaded; -1 means no page is loaded, so the
	/// next request for page 0 always passes the equality check in the loaders.
	/// </summary>
	private int indexFrom = -1;

	/// <summary>
	/// Chooses between the weapon, equipment and crew lists in Load and OnFilterEquipment.
	/// </summary>
	private FittingType fittingType;
	
	/// <summary>
	/// ItemType value stored as int. LoadEquipments treats values from DEFENSE_MATRIX to AMPLIFIER
	/// inclusive as equipment, LoadWeapons treats values at or above MISSILE as weapons, and
	/// anything else is replaced by the first owned type.
	/// </summary>
	private int currentType = (int)ItemType.DEFENSE_MATRIX;	
	/// <summary>
	/// Slot index set by SetCurrentShip; LoadCrewsHelper uses it to keep the crew member already
	/// fitted in this slot in the list.
	/// </summary>
	private int currentSlot;
	
	private Vector3 buttonAddEqPosition = new Vector3(0f, 0f, 95f);
	private Vector3 buttonAddCrPosition = new Vector3(0f, 0f, 95f);

	// current ship
	private Ship currentShip = null;
	/// <summary>
	/// Data for the kind of ship; its type indexes each item's forShip flags. While it is null
	/// every item list helper adds nothing and returns zero.
	/// </summary>
	private ShipProperty currentShipProperty = null;
	
	/// <summary>
	/// Taken from the GameController object in Start and used only to play the filter button sound.
	/// </summary>
	private LoadScene loadScene = null;
	
	private ArrayList itemList;

	/// <summary>
	/// Looks up the saved ship and its property data. It then takes the facility type stored for
	/// the slot as the current filter, so an opened list starts on the kind of item the slot holds.
	/// For example, a slot holding a laser starts the weapon list on lasers. The saved entry must
	/// be a Ship, because it is dereferenced at once.
	/// </summary>
	public void SetCurrentShip(int _shipId, int _currentSlot) {
		currentShip = (Ship)SavedDataManager.Instance.ships[_shipId];
		currentShipProperty = DataManager.Instance.GetShipProperty(currentShip.id);
		
		currentType = currentShip.facilityType[_currentSlot];
		currentSlot = _currentSlot;
	}
		
	/// <summary>
	/// Needs an object tagged GameController that carries a LoadScene component, since loadScene is
	/// used later without a null check. The power text is filled here only if a ship was set before
	/// Start ran.
	/// </summary>
	void Start () {		
		GameObject gameController = GameObject.FindWithTag("GameController");
		loadScene = gameController.GetComponent<LoadScene>();

		if(currentShip != null) {
			cpu.text = string.Format("{0}/{1}", currentShip.powerFree, currentShip.powerMax);
		}

		// Each button is shown with a zero delay and a 0.5 second animation, and each one is
		// skipped if it is not assigned.
		if(backBtn != null) backBtn.Show(0f, 0.5f);
		if(removeBtn != null) removeBtn.Show(0f, 0.5f);
		if(buyBtn != null) buyBtn.Show(0f, 0.5f);
		if(filterPanel != null) filterPanel.Show(0f, 0.5f);
	}	
	
	/// <summary>
	/// Does nothing until Destroy(float) sets waitingToDestroy. After that it adds frame time until
	/// the total passes the delay, then destroys the whole GameObject. The call resolves to
	/// Object.Destroy, because the argument is a GameObject, not a float.
	/// </summary>
	void Update() {		
		if (waitingToDestroy) {
			accumulatedTime += Time.deltaTime;
			if(accumulatedTime > timeToDestroy) {
				waitingToDestroy = false;
				Destroy(this.gameObject);
			}
		}
	}

	// load equipments of current type
	public void Load(FittingType _fittingType) {	
		// reset indexFrom
		indexFrom = -1;	
	
		// indexFrom is reset just before this so the loaders, which all start at page 0, never
		// skip the first page. Each list loader runs before the filter panel is told the type,
		// because LoadWeapons and LoadEquipments may correct currentType first and the panel
		// should press the corrected button.
		fittingType = _fittingType;
		switch(fittingType)
		{
			case FittingType.Weapon:
				LoadWeapons();
				if(filterPanel != null) {						
					filterPanel.Show(0f, 0.5f);	
					filterPanel.SendMessage("SetButtonPress", currentType);	
				}			
				break;
			case FittingType.Equipment:
				LoadEquipments();
				if(filterPanel != null) {						
					filterPanel.Show(0f, 0.5f);	
					filterPanel.SendMessage("SetButtonPress", currentType);	
				}			
				break;
			case FittingType.Crew:
				// Crew lists always start from scroll index 0 and have no type filter, so the
				// panel is hidden.
				LoadCrews(0);
				if(filterPanel != null) {						
					filterPanel.Hide(0f, 0.5f);	
				}
				break;
		}
	}

	/// <summary>
	/// Only LoadCrews, LoadEquipments and LoadWeapons call this. The per-type page loaders do not,
	/// so the placeholder is updated only on a full reload.
	/// </summary>
	void CheckEmpty() {
		if(scroll.buttons != null && scroll.buttons.Count > 0) {
			empty.Hide(0f, 0f);
		}
		else {
			empty.Show(0f, 0f);
		}
	}

	public void RemoveButtons() {
		// The scroll is asked by message name to delete its buttons. Callers that rebuild the list
		// also reset indexFrom, as OnFilterEquipment does.
		scroll.SendMessage("DeleteButtons");
	}

	// set current fitting type
	public void SetFittingType(FittingType _fittingType) {
		// Sets the mode only. Nothing is reloaded until Load or OnFilterEquipment runs.
		this.fittingType = _fittingType;
	}
	
	// set ship slot
	public void SetShipSlot(int _instanceId, int currentSlot) {
		// Loads the ship and its property data the same way SetCurrentShip does. Inside this
		// method currentSlot is the parameter, which hides the field, so this.currentSlot and
		// currentType are left unchanged.
		currentShip = (Ship)SavedDataManager.Instance.ships[_instanceId];
		currentShipProperty = DataManager.Instance.GetShipProperty(currentShip.id);
							
		// A negative crew or facility id in the slot means the slot is empty. LoadCrew(-1) and
		// LoadFacility(-1, 0) clear their fields, because -1 matches no ItemType case. In crew
		// mode the crew detail is drawn first. If the slot has neither crew nor facility, the
		// remove button and its children are deactivated; this happens only in crew mode.
		if(fittingType == FittingType.Crew) {
			// update crew
			if(currentShip.crew[currentSlot] >= 0)
				LoadCrew(currentShip.crew[currentSlot]);
			else {
				LoadCrew(-1);
				// disable remove button
				if(currentShip.facilityId[currentSlot] < 0)
					removeBtn.gameObject.SetActiveRecursively(false);
			}
				
			// update facility
			if(currentShip.facilityId[currentSlot] >= 0)
				LoadFacility(currentShip.facilityType[currentSlot], currentShip.facilityId[currentSlot]);
			else
				LoadFacility(-1, 0);
		}
		else {
			// update facility
			if(currentShip.facilityId[currentSlot] >= 0)
				LoadFacility(currentShip.facilityType[currentSlot], currentShip.facilityId[currentSlot]);
			else
				LoadFacility(-1, 0);
				
			// update crew
			if(currentShip.crew[currentSlot] >= 0)
				LoadCrew(currentShip.crew[currentSlot]);
			else
				LoadCrew(-1);	
		}
		
		// The add-crew button is tied to the slot shown, so pressing it sends OnFittingCrew with
		// this slot number.
		buttonAddCrew.GetComponent<UIMenuButton>().commandToSend = "OnFittingCrew";	
		buttonAddCrew.GetComponent<UIMenuButton>().commandParam = currentSlot;
		
		// Slots numbered 8 and above send OnFittingEquipment and lower slots send OnFittingWeapon.
		// For example, slot 3 opens the weapon list and slot 9 opens the equipment list.
		if(currentSlot >= 8)
			buttonAddEquipment.GetComponent<UIMenuButton>().commandToSend = "OnFittingEquipment";	
		else
			buttonAddEquipment.GetComponent<UIMenuButton>().commandToSend = "OnFittingWeapon";		
		buttonAddEquipment.GetComponent<UIMenuButton>().commandParam = currentSlot;
		
		Debug.Log (string.Format("SetShipSlot currentslot={0}", currentSlot));
		// Refreshed after the ship changes, so it shows the power of the newly chosen ship.
		cpu.text = string.Format("{0}/{1}", currentShip.powerFree, currentShip.powerMax);
	}

	// load Crew's detail   
	void LoadCrew (int crewId) {
		// Only -1 is treated as empty, and SetShipSlot turns every negative crew value into -1.
		// The empty case blanks rows 3 to 5 and hides the crew icon. Otherwise the crew definition
		// fills row 3 with boost and row 4 with engineering, and row 5 is blanked so text from an
		// earlier slot does not remain.
		if(crewId == -1) {
			this.names[1].text = string.Empty;			
			this.labels[3].text = string.Empty;
			this.values[3].text = string.Empty;
			this.labels[4].text = string.Empty;
			this.values[4].text = string.Empty;
			this.labels[5].text = string.Empty;
			this.values[5].text = string.Empty;
				
			this.icons[1].enabled = false; 
		} else {		
			Crew _crew = (Crew)DataManager.Instance.GetCrew(crewId);

			this.names[1].text = _crew.name;
			this.labels[3].text = "Ability";
			this.values[3].text = string.Format ("{0}", _crew.boost);
			this.labels[4].text = "Engineering";
			this.values[4].text = string.Format ("{0}", _crew.engineering);
			this.labels[5].text = string.Empty;
			this.values[5].text = string.Empty;
			this.icons[1].enabled = true; 
			// Icons load from Resources under "Main Game UI/Icon/" followed by the icon name in
			// the item data. Every detail icon and button icon in this class uses the same path
			// scheme.
			this.icons[1].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _crew.icon));			
		}
	}

	// load facility's detail
	void LoadFacility(int type, int facilityId) {
		// type is an ItemType value cast to int, and facilityId is the id in the item definitions.
		// Each case fills rows 0 to 2 and icons[0]. Row 0 is always the power the item needs, and
		// rows it does not use are blanked. Percent rows multiply the stored fraction by 100 and
		// use the format "{0:+0;-0}%": the first section covers positive numbers and zero, the
		// second covers negatives. So 0.15 shows as "+15%", -0.1 as "-10%" and 0 as "+0%".
		switch(type)
		{
			case (int)ItemType.DEFENSE_MATRIX:
			{
				// Defense matrices have no numeric effect to show, so row 1 shows the fixed text
				// "Shield On".
				DefendMatrix _facility = (DefendMatrix)DataManager.Instance.GetDefendMatrix((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);				
				this.labels[1].text = "Effect";
				this.values[1].text = "Shield On";
				this.labels[2].text = string.Empty;
				this.values[2].text = string.Empty;
				

				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));				
				break;
			}
			case (int)ItemType.EXTRA_ARMOR:
			{
				ExtraArmor _facility = (ExtraArmor)DataManager.Instance.GetExtraArmor((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);				
				this.labels[1].text = "S.P.";
				// Example: a structurePoint of 0.25 gives 25, which is shown as "+25%".
				this.values[1].text = string.Format ("{0:+0;-0}%", _facility.structurePoint * 100.0f);	
				this.labels[2].text = string.Empty;
				this.values[2].text = string.Empty;
				
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));	
				break;
			}

			case (int)ItemType.EXTENDED_CAPACITOR:
			{
				ExtendedCapacitor _facility = (ExtendedCapacitor)DataManager.Instance.GetExtendedCapacitor((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);
				this.labels[1].text = "Capacity";
				this.values[1].text = string.Format ("{0:+0;-0}%", _facility.extendedCapacity * 100.0f);
				this.labels[2].text = "Charge speed";
				this.values[2].text = string.Format ("{0:+0;-0}%", _facility.rechargeRateIncrease * 100.0f);
				
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));	
				break;
			}
			case (int)ItemType.EXTENDED_CARGO:
			{
				ExtendedCargo _facility = (ExtendedCargo)DataManager.Instance.GetExtendedCargo((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);				
				this.labels[1].text = "Cargo";
				this.values[1].text = string.Format ("{0:+0;-0}%", _facility.extendedCargo * 100.0f);
				this.labels[2].text = "S.P.";
				this.values[2].text = string.Format ("{0:+0;-0}%", _facility.hpIncrease * 100.0f);			
				
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));	
				break;
			}
			case (int)ItemType.SCANNER:
			{
				// For scanners, row 1 is labelled "Firing Range" and shows aimingAngle, and row 2
				// is labelled "Cool Down" and shows the damage field. Both are shown as signed
				// percentages.
				Scanner _facility = (Scanner)DataManager.Instance.GetScanner((int)facilityId);
				this.names[0].text = _facility.name;			
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);
				this.labels[1].text = "Firing Range";
				this.values[1].text = string.Format ("{0:+0;-0}%", _facility.aimingAngle * 100.0f);
				this.labels[2].text = "Cool Down";
				this.values[2].text = string.Format ("{0:+0;-0}%", _facility.damage * 100.0f);
				
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));	
				break;
			}
			case (int)ItemType.AFTER_BURNER:
			{
				AfterBurner _facility = (AfterBurner)DataManager.Instance.GetAfterBurner((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);
				this.labels[1].text = "Warp Speed";
				this.values[1].text = string.Format ("{0:+0;-0}%", _facility.warpSpeedIncrease * 100.0f);
				this.labels[2].text = "Speed";
				this.values[2].text = string.Format ("{0:+0;-0}%", _facility.maxSpeedIncrease * 100.0f);
				
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));	
				break;
			}
			case (int)ItemType.AMPLIFIER:
			{
				Amplifier _facility = (Amplifier)DataManager.Instance.GetAmplifier((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);			
				this.labels[1].text = "CPU Increase";
				this.values[1].text = string.Format ("{0:+0;-0}%", _facility.powerIncrease * 100.0f);	
				this.labels[2].text = string.Empty;
				this.values[2].text = string.Empty;
				
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));	
				break;
			}
			case (int)ItemType.MISSILE:
			{
				// Missiles and lasers both come from the weapon definitions. Missiles show raw
				// damage and ammo counts, with no percent scaling.
				Weapon _facility = (Weapon)DataManager.Instance.GetWeapon((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);
				this.labels[1].text = "Damage";
				this.values[1].text = string.Format ("{0}", _facility.damage);
				this.labels[2].text = "Ammo";
				this.values[2].text = string.Format ("{0}", _facility.ammo);
			
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));
				break;
			}
			case (int)ItemType.LASER:
			{
				Weapon _facility = (Weapon)DataManager.Instance.GetWeapon((int)facilityId);
				this.names[0].text = _facility.name;
				this.labels[0].text = "CPU Needed";
				this.values[0].text = string.Format ("{0}", _facility.powerConsumption);
				this.labels[1].text = "Damage";
				this.values[1].text = string.Format ("{0}", _facility.damage);
				this.labels[2].text = "Effect";
				// Row 2 shows "Break Shield" when the laser's breakShield flag is set and "Nil"
				// otherwise.
				this.values[2].text = (_facility.breakShield) ? "Break Shield" : "Nil";
				
				this.icons[0].enabled = true; 
				this.icons[0].texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _facility.icon));
				break;
			}
			default:
			{
				// Reached for -1 and for any type value with no case, which clears rows 0 to 2 and
				// hides the facility icon.
				this.names[0].text = string.Empty;
				this.labels[0].text = string.Empty;
				this.values[0].text = string.Empty;
				this.labels[1].text = string.Empty;
				this.values[1].text = string.Empty;
				this.labels[2].text = string.Empty;
				this.values[2].text = string.Empty;
				
				this.icons[0].enabled = false; 
				break;
			}
		}
	}
	
	public void LoadCrews(int _newIndexFrom) {	
		// This is the page pattern that every list loader repeats. The method returns at once when
		// asked for the page already loaded. It registers its own name with the scroll so the
		// scroll can call back for other pages. It measures the scroll offset, builds the page,
		// then hands the queue to the scroll.
		Debug.Log (string.Format("LoadCrews index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadCrews";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		// The offset is how far the first existing button sits from its resting target. New
		// buttons start at the same offset so they line up with buttons already moving. When
		// buttons is not null, element 0 is read, so the list is expected to hold at least one
		// button. With no list, the offset is zero.
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));

		}

		Queue addQueue = new Queue();			
		// totalAdd counts every crew member that passes the filter, not just the up to eight
		// queued for this page. The scroll gets that total with a page size of 8.
		int totalAdd = LoadCrewsHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			// True means paging forward. Because indexFrom starts at -1, the first load of page 0
			// counts as forward. Moving back, for example from 8 to 0, passes false.
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}		
    	
		// Stored only after the buttons are handed over. A later call with the same start then
		// returns early.
		this.indexFrom = _newIndexFrom;
		CheckEmpty();
	}

	/// <summary>
	/// Builds one crew button from the crew prefab. crewId is a crew definition id, and it becomes
	/// the button's commandParam. _scrollIndex is the button's position among the filtered crew.
	/// The last flag marks the crew member fitted in this slot.
	/// </summary>
	void AddCrewButtonHelper(int crewId, int _scrollIndex, Vector2 _displacement, Queue resultQueue, Boolean equiped)
	{
		
		Crew _crew = (Crew)DataManager.Instance.GetCrew(crewId);	
		// Every button in this class is created at this same fixed position. Its on-screen place
		// comes only from the pixelInset set below.
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnCrew"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();

		button.scrollIndex = _scrollIndex;
		// x = base x + offset x / guiFactor + (prefab width + padding) * index. The width is read
		// from the prefab's inset before the new Rect is assigned. For example, with a width of
		// 100, padding of 10 and index 3, the button sits 330 pixels right of the base plus the
		// scaled offset.
		texture.pixelInset = new Rect(
				Constant.crewButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.crewButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.crewButtonRect.width,
				Constant.crewButtonRect.height
				);
		
		// The resting target uses the same spacing without the offset. The scroll then moves the
		// button from its starting inset to this point.
		button.targetPosition = new Vector2(
				Constant.crewButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.crewButtonRect.y
				);
		
		// Parenting to the scroll puts the button under the scroll's transform along with the rest
		// of the list.
		g.transform.parent = scroll.transform;
		uiEquipment.name.text = _crew.name;
		uiEquipment.labels[0].text = "Ability";
		uiEquipment.values[0].text = string.Format ("{0}", _crew.boost);
		uiEquipment.labels[1].text = "Engineering";
		uiEquipment.values[1].text = string.Format ("{0}", _crew.engineering);	
		uiEquipment.labels[2].text = string.Empty;
		uiEquipment.values[2].text = string.Empty;
		
		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _crew.icon)));
	
		// hide the equipped icon
		if(!_crew.fitted && uiEquipment.equiped != null)
			uiEquipment.equiped.enabled = false;
		
		// Buttons for crew not yet fitted send OnEquipCrew with the crew id and have their markers
		// hidden. The crew member already in this slot gets an empty command string and shows the
		// selected and equipped markers.
		button.commandParam = crewId;
		if(!equiped) {
			button.commandToSend = "OnEquipCrew";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	/// <summary>
	/// Walks the saved crew collection in its own enumeration order. A crew member is kept if it is
	/// not fitted anywhere or if it is the one fitted to this.currentSlot of currentShip, so
	/// currentShip must be set. Only kept members whose running index falls in [start, start+8) get
	/// buttons, but every kept member is counted. For example, with 20 kept members and start 8,
	/// buttons go to indices 8 to 15 and 20 is returned.
	/// </summary>
	int LoadCrewsHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {
		int _scrollIndex = 0;
		foreach(DictionaryEntry _entry in SavedDataManager.Instance.crew) {
			ItemBought itemBought = (ItemBought) _entry.Value;
			
			// not fitted or current slot
			if(!itemBought.fitted || itemBought.id == currentShip.crew[currentSlot]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddCrewButtonHelper(itemBought.id, _scrollIndex, _displacement, resultQueue, itemBought.fitted);
				}
				_scrollIndex++;
			}
		}
		return _scrollIndex;
	}

	// load equipments of current type
	public void LoadEquipments() {			
		// Any equipment type already in range is kept. A value outside DEFENSE_MATRIX to
		// AMPLIFIER, such as a weapon type left over from SetCurrentShip, is replaced by the first
		// type in a fixed order that has owned items. If nothing is owned at all, it becomes
		// DEFENSE_MATRIX.
		this.label.gameObject.SetActiveRecursively(true);
		
		// find equipment that is in inventory
		if(currentType < (int)ItemType.DEFENSE_MATRIX || currentType > (int)ItemType.AMPLIFIER) {
			
			if(SavedDataManager.Instance.defendMatrices.Count > 0)
				currentType = (int)ItemType.DEFENSE_MATRIX;
			else if(SavedDataManager.Instance.extraArmors.Count > 0)
				currentType = (int)ItemType.EXTRA_ARMOR;
			else if(SavedDataManager.Instance.extendedCapacitors.Count > 0)
				currentType = (int)ItemType.EXTENDED_CAPACITOR;
			else if(SavedDataManager.Instance.extendedCargos.Count > 0)
				currentType = (int)ItemType.EXTENDED_CARGO;
			else if(SavedDataManager.Instance.scanners.Count > 0)
				currentType = (int)ItemType.SCANNER;
			else if(SavedDataManager.Instance.afterBurners.Count > 0)
				currentType = (int)ItemType.AFTER_BURNER;
			else if(SavedDataManager.Instance.amplifiers.Count > 0)
				currentType = (int)ItemType.AMPLIFIER;
			else 
				currentType = (int)ItemType.DEFENSE_MATRIX;				
		}
		
		// Each case loads page 0 and switches the heading to that type's texture index. Page 0 is
		// skipped if indexFrom is already 0, so callers reset indexFrom to -1 first, as Load and
		// OnFilterEquipment do.
		switch(currentType) {
			case (int)ItemType.DEFENSE_MATRIX:
			{
				LoadDefendMatrices(0);
				this.label.SwitchTexture(0f, 1f, 0);					
				break;
			}
			case (int)ItemType.EXTRA_ARMOR:
			{
				LoadExtraArmors(0);
				this.label.SwitchTexture(0f, 1f, 1);							
				break;
			}
			case (int)ItemType.EXTENDED_CAPACITOR:
			{
				LoadExtendedCapacitors(0);
				this.label.SwitchTexture(0f, 1f , 2);				
				break;
			}
			case (int)ItemType.EXTENDED_CARGO:
			{
				LoadExtendedCargos(0);			
				this.label.SwitchTexture(0f, 1f, 3);				
				break;
			}
			case (int)ItemType.SCANNER:
			{
				LoadScanners(0);			
				this.label.SwitchTexture(0f, 1f, 4);			
				break;
			}
			case (int)ItemType.AFTER_BURNER: 
			{
				LoadAfterBurners(0);
				this.label.SwitchTexture(0f, 1f, 5);				
				break;
			}
			case (int)ItemType.AMPLIFIER:
			{
				LoadAmplifiers(0);
				this.label.SwitchTexture(0f, 1f, 6);				
				break;
			}
		}
		CheckEmpty();
	}
	
	// load weapons of current type
	public void LoadWeapons () {	
		// find weapon that is in inventory
		if(currentType < (int)ItemType.MISSILE) {
			
			// Only values below MISSILE are replaced: missiles if any are owned, otherwise lasers,
			// otherwise MISSILE. Values at or above MISSILE pass through unchanged, and only
			// MISSILE and LASER load anything in the switch.
			if(SavedDataManager.Instance.missiles.Count > 0)
				currentType = (int)ItemType.MISSILE;
			else if(SavedDataManager.Instance.lasers.Count > 0)
				currentType = (int)ItemType.LASER;
			else
				currentType = (int)ItemType.MISSILE;
		}	
		
		switch(currentType) {
			case (int)ItemType.MISSILE:
			{
				LoadMissiles(0);				
				this.label.SwitchTexture(0f, 1f, 7);			
				break;
			}
			case (int)ItemType.LASER:
			{
				LoadLasers(0);		
				this.label.SwitchTexture(0f, 1f, 8);				
				break;
			}
		}
		CheckEmpty();
	}

	public void LoadMissiles(int _newIndexFrom) {
		// Follows the page pattern described at LoadCrews, over the owned missiles list. It does
		// not update the empty placeholder.
		Debug.Log (string.Format("LoadMissiles index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadMissiles";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));
		}	
		Queue addQueue = new Queue();			
		int totalAdd = LoadMissilesHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// commandParam here is the item's index in the saved missiles list, not its weapon id.
	/// RecomputeItemIndex matches on that index. Weapon buttons are placed with the weapon button
	/// rectangle instead of the equipment one.
	/// </summary>
	void AddMissileButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, Weapon _eq, bool _fitted) {
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
			Constant.fittingWeaponButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
			Constant.fittingWeaponButtonRect.y + _displacement.y/Constant.guiFactor,
			Constant.fittingWeaponButtonRect.width,
			Constant.fittingWeaponButtonRect.height
		);
		
		button.targetPosition = new Vector2(
			Constant.fittingWeaponButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
			Constant.fittingWeaponButtonRect.y
		);
		
		button.commandParam = commandParam;
		g.transform.parent = scroll.transform;

		// The prefab shows six ship-kind icons, and each one whose forShip flag is false is
		// disabled. Both forShip and shipTypes must therefore hold at least six entries.
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}
		
		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "Damage";
		uiEquipment.labels[2].text = "Ammo";
		uiEquipment.name.text = _eq.name;
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		uiEquipment.values[1].text = string.Format ("{0}", _eq.damage);
		uiEquipment.values[2].text = string.Format ("{0}", _eq.ammo);
		
		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));			
	
		// Missiles not yet fitted send OnEquipMissile. Fitted ones get an empty command string and
		// show the selected and equipped markers. This is the same rule used for crew buttons.
		if(!_fitted) {
			button.commandToSend = "OnEquipMissile";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	int LoadMissilesHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue)
	{
		// Two indices are kept apart. i is the position in the saved list and becomes
		// commandParam, while _scrollIndex counts only items the current ship kind may use. For
		// example, if the list holds a (usable), b (not usable) and c (usable), then a gets scroll
		// index 0 with param 0 and c gets scroll index 1 with param 2.
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.missiles.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.missiles[i];
			Weapon _eq = (Weapon)DataManager.Instance.GetWeapon(itemBought.id);

			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddMissileButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}
			
		}
		return _scrollIndex;
	}
	
	public void LoadLasers(int _newIndexFrom) {	
		// Follows the page pattern described at LoadCrews, over the owned lasers list.
		Debug.Log (string.Format("LoadLasers index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadLasers";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));

		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadLasersHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// Built the same way as a missile button, with the saved lasers list index as commandParam.
	/// </summary>
	void AddLaserButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, Weapon _eq, bool _fitted)
	{
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingWeaponButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingWeaponButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingWeaponButtonRect.width,
				Constant.fittingWeaponButtonRect.height
				);
		
		button.targetPosition = new Vector2(
				Constant.fittingWeaponButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingWeaponButtonRect.y
				);
		
		button.commandParam = commandParam;
		g.transform.parent = scroll.transform;
		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}

		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "Damage";
		// The third label shows "Break Shield" only for lasers with that flag and is empty
		// otherwise. No third value is written, so values[2] keeps whatever text the prefab holds.
		uiEquipment.labels[2].text = (_eq.breakShield) ? "Break Shield" : string.Empty;
		uiEquipment.name.text = _eq.name;
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		uiEquipment.values[1].text = string.Format ("{0}", _eq.damage);

		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));				

		// Lasers not yet fitted send OnEquipLaser. Fitted ones get an empty command string and
		// show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipLaser";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	int LoadLasersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue)
	{
		// Same filtering and paging as LoadMissilesHelper, applied to the saved lasers list.
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.lasers.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.lasers[i];
			Weapon _eq = (Weapon)DataManager.Instance.GetWeapon(itemBought.id);
		
			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddLaserButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}
		}	
		return _scrollIndex;
	}

	public void LoadDefendMatrices(int _newIndexFrom) {	
		// Follows the page pattern described at LoadCrews, over the owned defense matrices.
		Debug.Log (string.Format("LoadDefendMatrices index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadDefendMatrices";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));

		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadDefendMatricesHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Only the name, the power row and the icon are written. Rows 1 and 2 keep the prefab text.
	/// Equipment buttons are placed with the equipment button rectangle.
	/// </summary>
	void AddDefendMatrixButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, DefendMatrix _eq, bool _fitted)
	{
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingButtonRect.width,
				Constant.fittingButtonRect.height
				);
		
		button.targetPosition = new Vector2(
				Constant.fittingButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y
				);
		
		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.name.text = _eq.name;
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);

		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));			
		button.commandParam = commandParam;
		g.transform.parent = scroll.transform;
		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}

		// Matrices not yet fitted send OnEquipDefenseMatrix with their saved list index. Fitted
		// ones get an empty command string and show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipDefenseMatrix";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	/// <summary>
	/// Keeps matrices whose forShip flag is set for the current ship kind. It queues only those in
	/// the requested window of eight and returns the count of all kept matrices.
	/// </summary>
	int LoadDefendMatricesHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.defendMatrices.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.defendMatrices[i];
			DefendMatrix _eq = (DefendMatrix)DataManager.Instance.GetDefendMatrix(itemBought.id);
			
			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddDefendMatrixButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}
			
		}
		return _scrollIndex;
	}
	
	// load extra armors
	public void LoadExtraArmors(int _newIndexFrom) {	
		// Follows the page pattern described at LoadCrews, over the owned extra armors.
		Debug.Log (string.Format("LoadExtraArmors index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadExtraArmors";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));
		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadExtraArmorsHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// Writes the power row and structure points as a signed percentage; row 2 keeps the prefab
	/// text. For example, 0.25 structure points shows as "+25%".
	/// </summary>
	void AddExtraArmorButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, ExtraArmor _eq, bool _fitted)
	{
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingButtonRect.width,
				Constant.fittingButtonRect.height
				);
		
		button.targetPosition = new Vector2(
				Constant.fittingButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y
				);
		
		button.commandParam = commandParam;
		g.transform.parent = scroll.transform;
		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}

		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "S.P.";
		uiEquipment.name.text = _eq.name;
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		uiEquipment.values[1].text = string.Format ("{0:+0;-0}%", _eq.structurePoint * 100.0f);	

		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}

		// Armors not yet fitted send OnEquipExtraArmor with their saved list index. Fitted ones
		// get an empty command string and show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipExtraArmor";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	/// <summary>
	/// Same ship-kind filter and window of eight, over the saved extra armors list.
	/// </summary>
	int LoadExtraArmorsHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {	
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.extraArmors.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.extraArmors[i];
			ExtraArmor _eq = (ExtraArmor)DataManager.Instance.GetExtraArmor(itemBought.id);
			
			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddExtraArmorButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}
			
		}
		return _scrollIndex;
	}

	// load extended capacitors
	public void LoadExtendedCapacitors(int _newIndexFrom) {	
		// Follows the page pattern described at LoadCrews, over the owned extended capacitors.
		Debug.Log (string.Format("LoadExtendedCapacitors index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadExtendedCapacitors";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);
				
		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));

		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadExtendedCapacitorsHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// Fills all three rows: power, capacity and charge speed. The last two are signed percentages,
	/// so a capacity of 0.25 shows as "+25%".
	/// </summary>
	void AddExtendedCapacitorButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, ExtendedCapacitor _eq, bool _fitted)
	{
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingButtonRect.width,
				Constant.fittingButtonRect.height
				);

		button.targetPosition = new Vector2(
				Constant.fittingButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y
				);
		
		button.commandParam = commandParam;
		g.transform.parent = scroll.transform;
		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}
		
		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "Capacity";
		uiEquipment.labels[2].text = "Charge speed";
		uiEquipment.name.text = _eq.name;
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		uiEquipment.values[1].text = string.Format ("{0:+0;-0}%", _eq.extendedCapacity * 100.0f);
		uiEquipment.values[2].text = string.Format ("{0:+0;-0}%", _eq.rechargeRateIncrease * 100.0f);
		  
		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));
		
		// Capacitors not yet fitted send OnEquipExtendedCapacitor with their saved list index.
		// Fitted ones get an empty command string and show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipExtendedCapacitor";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	/// <summary>
	/// Same ship-kind filter and window of eight, over the saved extended capacitors list.
	/// </summary>
	int LoadExtendedCapacitorsHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {	
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.extendedCapacitors.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.extendedCapacitors[i];
			ExtendedCapacitor _eq = (ExtendedCapacitor)DataManager.Instance.GetExtendedCapacitor(itemBought.id);
			
			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddExtendedCapacitorButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}
			
		}
		return _scrollIndex;
	}

	// load extended cargos
	public void LoadExtendedCargos(int _newIndexFrom) {	
		// Follows the page pattern described at LoadCrews, over the owned extended cargos.
		Debug.Log (string.Format("LoadExtendedCargos index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadExtendedCargos";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);
		
		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));

		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadExtendedCargosHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// Fills power, cargo and structure rows for one cargo item, placed with the equipment button
	/// rectangle.
	/// </summary>
	void AddExtendedCargoButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, ExtendedCargo _eq, bool _fitted)
	{
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingButtonRect.width, 
				Constant.fittingButtonRect.height
				);
		
		button.targetPosition = new Vector2(
				Constant.fittingButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y
				);
		
		button.commandParam = commandParam;
		g.transform.parent = scroll.transform;
		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}
		
		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "Cargo";
		uiEquipment.labels[2].text = "S.P.";
		uiEquipment.name.text = _eq.name;
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		// These two rows use plain formats instead of the sign section used elsewhere. The cargo
		// row always gets a literal "+", so 0.25 shows as "+25%". The structure row adds only a
		// minus sign for negatives, so 0.25 shows as "25%".
		uiEquipment.values[1].text = string.Format ("+{0}%", _eq.extendedCargo * 100.0f);
		uiEquipment.values[2].text = string.Format ("{0}%", _eq.hpIncrease * 100.0f);  
		
		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));
		
		// Cargos not yet fitted send OnEquipExtendedCargo with their saved list index. Fitted ones
		// get an empty command string and show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipExtendedCargo";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	/// <summary>
	/// Same ship-kind filter and window of eight, over the saved extended cargos list.
	/// </summary>
	int LoadExtendedCargosHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {	
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.extendedCargos.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.extendedCargos[i];
			ExtendedCargo _eq = (ExtendedCargo)DataManager.Instance.GetExtendedCargo(itemBought.id);
			
			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddExtendedCargoButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}
			
		}
		return _scrollIndex;
	}

	// load scanners
	public void LoadScanners(int _newIndexFrom) {	
		// Follows the page pattern described at LoadCrews, over the owned scanners.
		Debug.Log (string.Format("LoadScanners index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadScanners";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));
		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadScannersHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// Fills the rows like the scanner detail panel, from aimingAngle and the damage field.
	/// </summary>
	void AddScannerButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, Scanner _eq, bool _fitted) {
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingButtonRect.width,
				Constant.fittingButtonRect.height
				);
		
		button.targetPosition = new Vector2(
				Constant.fittingButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y
				);
		
		button.commandParam = commandParam;
		g.transform.parent = scroll.transform;

		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}
		
		uiEquipment.name.text = _eq.name;
		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "Firing Range";
		uiEquipment.labels[2].text = "Cool Down";
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		uiEquipment.values[1].text = string.Format ("{0:+0;-0}%", _eq.aimingAngle * 100.0f);
		// This row uses a plain format, so a positive value has no sign. For example, 0.25 shows
		// as "25%" here, while the detail panel shows "+25%".
		uiEquipment.values[2].text = string.Format ("{0}%", _eq.damage * 100.0f);
		  
		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));
				
		// Scanners not yet fitted send OnEquipScanner with their saved list index. Fitted ones get
		// an empty command string and show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipScanner";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);	
	}

	/// <summary>
	/// Same ship-kind filter and window of eight, over the saved scanners list.
	/// </summary>
	int LoadScannersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {	
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.scanners.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.scanners[i];
			Scanner _eq = (Scanner)DataManager.Instance.GetScanner(itemBought.id);
		
			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddScannerButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}
		}	
		return _scrollIndex;
	}

	// load afterburners
	public void LoadAfterBurners(int _newIndexFrom) {
		// Follows the page pattern described at LoadCrews, over the owned afterburners.
		Debug.Log (string.Format("LoadAfterBurners index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadAfterBurners";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));

		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadAfterBurnersHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// Fills power, warp speed and top speed rows. The speeds are signed percentages, so 0.25 shows
	/// as "+25%".
	/// </summary>
	void AddAfterBurnerButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, AfterBurner _eq, bool _fitted) {
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingButtonRect.width,
				Constant.fittingButtonRect.height
				);
		
		button.targetPosition = new Vector2(
				Constant.fittingButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y
				);
		
		button.commandParam = commandParam;			
		g.transform.parent = scroll.transform;
		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}

		uiEquipment.name.text = _eq.name;
		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "Warp Speed";
		uiEquipment.labels[2].text = "Speed";
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		uiEquipment.values[1].text = string.Format ("{0:+0;-0}%", _eq.warpSpeedIncrease * 100.0f);
		uiEquipment.values[2].text = string.Format ("{0:+0;-0}%", _eq.maxSpeedIncrease * 100.0f);
		  
		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));
		
		// Afterburners not yet fitted send OnEquipAfterBurner with their saved list index. Fitted
		// ones get an empty command string and show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipAfterBurner";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	/// <summary>
	/// Same ship-kind filter and window of eight, over the saved afterburners list.
	/// </summary>
	int LoadAfterBurnersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){	
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.afterBurners.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.afterBurners[i];
			AfterBurner _eq = (AfterBurner)DataManager.Instance.GetAfterBurner(itemBought.id);
		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddAfterBurnerButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}		
		}
		return _scrollIndex;
	}

	// load amplifiers
	public void LoadAmplifiers(int _newIndexFrom) {	
		// Follows the page pattern described at LoadCrews, over the owned amplifiers.
		Debug.Log (string.Format("LoadAmplifiers index:{0} oldIndex: ", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom)
			return;

		scroll.commandToSendWhenOver = "LoadAmplifiers";	
		scroll.itemPosition = new Vector3(0f, 0.5f, 60f);

		Vector2 _displacement = Vector2.zero;
		if(scroll.buttons != null) {
			// calculate button displacement		
			UIMenuButton _temp = (UIMenuButton)scroll.buttons[0];
			_displacement = new Vector2((_temp.guiTexture.pixelInset.x - _temp.targetPosition.x), (_temp.guiTexture.pixelInset.y - _temp.targetPosition.y));

		}
		Queue addQueue = new Queue();			
		int totalAdd = LoadAmplifiersHelper(_newIndexFrom, _displacement, addQueue);
		
		if(addQueue.Count > 0)
		{
			if(_newIndexFrom > this.indexFrom)
				scroll.AddButtons(addQueue, true, totalAdd, 8);
			else
				scroll.AddButtons(addQueue, false, totalAdd, 8);
		}    	

		this.indexFrom = _newIndexFrom;
	}

	/// <summary>
	/// Fills the power row and the power increase as a signed percentage; row 2 keeps the prefab
	/// text.
	/// </summary>
	void AddAmplifierButtonHelper(int commandParam, int _scrollIndex, Vector2 _displacement, Queue resultQueue, Amplifier _eq, bool _fitted) {
		GameObject g = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnEquipment"), new Vector3(-1f, -1f, -260f), Quaternion.identity);
		GUITexture texture = g.GetComponent<GUITexture>();
		UIEquipment uiEquipment = g.GetComponentInChildren<UIEquipment>();
		UIMenuButton button = g.GetComponentInChildren<UIMenuButton>();
		
		button.scrollIndex = _scrollIndex;
		texture.pixelInset = new Rect(
				Constant.fittingButtonRect.x + _displacement.x/Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y + _displacement.y/Constant.guiFactor,
				Constant.fittingButtonRect.width,
				Constant.fittingButtonRect.height
				);
		
		button.targetPosition = new Vector2(
				Constant.fittingButtonRect.x + (texture.pixelInset.width + Constant.padding) * _scrollIndex, 
				Constant.fittingButtonRect.y
				);
		
		button.commandParam = commandParam;		
		g.transform.parent = scroll.transform;
		
		for(int k = 0; k < 6; ++k) {
			if(!_eq.forShip[k]) {
				uiEquipment.shipTypes[k].enabled = false;				
			}
		}
		uiEquipment.name.text = _eq.name;
		uiEquipment.labels[0].text = "CPU Needed";
		uiEquipment.labels[1].text = "CPU Added";
		uiEquipment.values[0].text = string.Format ("{0}", _eq.powerConsumption);
		uiEquipment.values[1].text = string.Format ("{0:+0;-0}%", _eq.powerIncrease * 100.0f);
		  
		uiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _eq.icon)));
		
		// Amplifiers not yet fitted send OnEquipAmplifier with their saved list index. Fitted ones
		// get an empty command string and show both markers.
		if(!_fitted) {
			button.commandToSend = "OnEquipAmplifier";	
			uiEquipment.selected.enabled = false;
			uiEquipment.equiped.enabled = false;
		}
		else {
			button.commandToSend = string.Empty;	
			uiEquipment.selected.enabled = true;
			uiEquipment.equiped.enabled = true;
		}
		resultQueue.Enqueue(button);
	}

	/// <summary>
	/// Same ship-kind filter and window of eight, over the saved amplifiers list.
	/// </summary>
	int LoadAmplifiersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {	
		int _scrollIndex = 0;
		for (int i = 0; i < SavedDataManager.Instance.amplifiers.Count ; i++) {
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.amplifiers[i];
			Amplifier _eq = (Amplifier)DataManager.Instance.GetAmplifier(itemBought.id);
		
			// filter through ship type		
			if(currentShipProperty != null && _eq.forShip[currentShipProperty.type]) {
				if(_scrollIndex >= _newIndexFrom && _scrollIndex < _newIndexFrom + 8)
				{
					AddAmplifierButtonHelper(i, _scrollIndex, _displacement, resultQueue, _eq, itemBought.fitted);
				}
				_scrollIndex++;
			}			
		}
		return _scrollIndex;
	}
	/// <summary>
	/// Starts the closing sequence. It hides the buttons over the given time, then arms the timer
	/// that Update uses to destroy the object once that time has passed. For example, 0.5 lets the
	/// hide animations finish before removal. The timer is reset, so a second call restarts the
	/// wait.
	/// </summary>
	public void Destroy(float _animationTime) {
		this.backBtn.Hide(0f, _animationTime);
		
		if(removeBtn != null)
			this.removeBtn.Hide(0f, _animationTime);
		if(buyBtn != null)
			this.buyBtn.Hide(0f, _animationTime);
		
		this.waitingToDestroy = true;
		this.timeToDestroy = _animationTime;
		this.accumulatedTime = 0f;
	}
	
	/// <summary>
	/// Changes the listed type and rebuilds from the first page. indexFrom is reset to -1 and the
	/// old buttons are deleted before loading, so page 0 is not skipped. Any fittingType other than
	/// Equipment reloads the weapon list.
	/// </summary>
	void OnFilterEquipment(int _type) {
		Debug.Log (string.Format("OnFilterEquipment"));

		loadScene.PlaySfx((int)FX_INDEX.BUTTON_1);	

		this.currentType = _type;

		// reset indexFrom
		indexFrom = -1;	

		scroll.SendMessage("DeleteButtons");
		
		if(this.fittingType == FittingType.Equipment)
			LoadEquipments();
		else
			LoadWeapons();
	}	
	
	/// <summary>
	/// Updates the buttons now in the scroll after a crew member is equipped. The button whose
	/// commandParam equals the given crew id becomes the fitted one: empty command, both markers
	/// shown. Every other button gets OnEquipCrew and loses its markers.
	/// </summary>
	public void RecomputeItemIndexForCrew(int _itemIndex) {		
		for(int i = 0; i < scroll.buttons.Count; ++i) {
			UIMenuButton _scrollButton = (UIMenuButton)scroll.buttons[i];
			UIEquipment _equipment = _scrollButton.GetComponentInChildren<UIEquipment>();
			
			if(_scrollButton.commandParam == _itemIndex) {	
				_scrollButton.commandToSend = string.Empty;
				_equipment.selected.enabled = true;
				_equipment.equiped.enabled = true;
			}
			else {	
				_equipment.selected.enabled = false;
				_equipment.equiped.enabled = false;	
				_scrollButton.commandToSend = "OnEquipCrew";
			}
		}
	}	
	
	/// <summary>
	/// Does the same for item buttons, where commandParam is the saved list index. Buttons that are
	/// not selected get back the equip command for currentType, matching the names used when the
	/// buttons were built. A type with no case leaves their command unchanged. Only buttons
	/// currently held by the scroll are updated.
	/// </summary>
	public void RecomputeItemIndex(int _itemIndex) {		
		for(int i = 0; i < scroll.buttons.Count; ++i) {
			UIMenuButton _scrollButton = (UIMenuButton)scroll.buttons[i];
			UIEquipment _equipment = _scrollButton.GetComponentInChildren<UIEquipment>();
			
			if(_scrollButton.commandParam == _itemIndex) {	
				_scrollButton.commandToSend = string.Empty;
				_equipment.selected.enabled = true;
				_equipment.equiped.enabled = true;
			}
			else {	
				_equipment.selected.enabled = false;
				_equipment.equiped.enabled = false;					
				switch(currentType) {
					case (int)ItemType.DEFENSE_MATRIX: {
						_scrollButton.commandToSend = "OnEquipDefenseMatrix";
						break;
					}
					case (int)ItemType.EXTRA_ARMOR: {
						_scrollButton.commandToSend = "OnEquipExtraArmor";
						break;
					}
					case (int)ItemType.EXTENDED_CAPACITOR: {
						_scrollButton.commandToSend = "OnEquipExtendedCapacitor";
						break;
					}
					case (int)ItemType.EXTENDED_CARGO: {
						_scrollButton.commandToSend = "OnEquipExtendedCargo";
						break;
					}
					case (int)ItemType.SCANNER: {
						_scrollButton.commandToSend = "OnEquipScanner";
						break;
					}
					case (int)ItemType.AFTER_BURNER: {
						_scrollButton.commandToSend = "OnEquipAfterBurner";
						break;
					}
					case (int)ItemType.AMPLIFIER: {
						_scrollButton.commandToSend = "OnEquipAmplifier";
						break;
					}
					case (int)ItemType.MISSILE: {
						_scrollButton.commandToSend = "OnEquipMissile";
						break;
					}
					case (int)ItemType.LASER: {
						_scrollButton.commandToSend = "OnEquipLaser";
						break;
					}
				}
			}
		}
	}
}
