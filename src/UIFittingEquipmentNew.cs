/*
 * Drives a ship fitting screen. It lists the player's owned weapons, supports, parts, crew or
 * equipment in a paged grid of btnEquipments, shows one item's stats in the detail widgets, and
 * sets the action button to equip, remove or sell that item. SetCurrentShip or SetShipSlot fixes
 * the ship and slot first; Load then picks the list for a FittingType and shows the slot's
 * equipped item, and later paging and FittingController.onSlotBought both redraw through Refresh
 * at the saved indexFrom. Each list button carries a packed number that OnDisplayDetail unpacks
 * into list index, type and id. LoadFacility is the shared step that fills the detail panel and a
 * button's icon, and it also writes the recycle price and name into SavedDataManager.
 */
using UnityEngine;
using System.Collections;

public class UIFittingEquipmentNew : SceneController
{
	/// <summary>
	/// Buttons per page for crew lists; LoadCrews draws at most this many, and
	/// GetEquipmentIndexFrom divides by it to turn a count of distinct ids into a page number.
	/// </summary>
	private const int columnCount = 3;
	/// <summary>
	/// Buttons per page for weapon, support and part lists; LoadWeapons, LoadSupports and LoadParts
	/// draw at most this many, and OnPrevBatch and OnNextBatch step indexFrom by it for every type
	/// except crew.
	/// </summary>
	private const int slotCount = 16;
	
	/// <summary>
	/// Indexed like the six forShip flags on item data: LoadFacility shows the sprite at the index
	/// of the first flag that is true.
	/// </summary>
	public string[] shipTypeIcons = new string[] {"u12_type_frigate",
		"u12_type_transport",
		"u12_type_destroyer",
		"u12_type_crusier",
		"u12_type_battleship",
		"u12_type_battlecrusier"};
	
	public UILabel title;
	
	/// <summary>
	/// Rows are split by index: names[0] and rows 0 to 3 describe the item, names[1] and rows 4 to
	/// 7 the crew member; icons[0] is the item and icons[1] the crew.
	/// </summary>
	public UILabel[] names;
	public UILabel[] labels;
	public UILabel[] values;
	public UITexture[] icons;
	public UISprite type;
	public UISprite selected;
	
	public UITexture equipedIcon;
	
	public UISprite equiped;
	public GameObject btnChangeCrew;
	public GameObject btnChangeEquipment;
	public GameObject btnIconEq;
	public GameObject btnIconCrew;
	public GameObject btnPrev;
	public GameObject btnNext;
	public GameObject panelBuySlot;
	public UIButtonMessageProp btnBuySlot;
	public UILabel labelBuySlot;
	public UILabel labelBuySlotPrice;
	public UIButtonMessageProp btnAction;
	public UILabel btnActionLabel;
	public UILabel recyclePriceLabel;
	public GameObject btnRemoveEq;
	public GameObject btnRemoveCrew;
	public GameObject btnBuy;
	public UIButtonMessageProp btnBack;
	
	/// <summary>
	/// Grid of list buttons; each Load* method fills them from index 0 and hides the unused rest.
	/// </summary>
	public UIEquipment[] btnEquipments;
	public UIDotBar dotBar;
		
	public FittingType fittingType = FittingType.Part;
	
	/// <summary>
	/// When true, the action button offers Sell for unfitted items instead of Equip or Remove, and
	/// the buy buttons get shop handlers for the Weapon, Special and Part types.
	/// </summary>
	public bool isSelling = false;
	
	
	/// <summary>
	/// This field and the two below hold the delayed-destroy countdown started by Destroy(float)
	/// and run by Update.
	/// </summary>
	private float accumulatedTime = 0.0f;
	private bool waitingToDestroy = false;
	private float timeToDestroy = 0.0f;
	/// <summary>
	/// List position of the first item on the page now shown; each Load* method sets it, and
	/// OnPrevBatch and OnNextBatch move it before Refresh reloads from it.
	/// </summary>
	private int indexFrom = -1;
	/// <summary>
	/// This field and the ship fields below are set by SetCurrentShip and read by Load, Refresh and
	/// the list methods, so a ship and slot must be set before any list is loaded.
	/// </summary>
	private int currentSlot = -1;
	private int currentType = -1;
	/// <summary>
	/// Read from the slot once in SetCurrentShip and shown again on every Refresh; nothing else in
	/// this class assigns them.
	/// </summary>
	private int equippedType = -1;
	private int equippedId = -1;
	private int shipId = -1;
	private Ship currentShip = null;
	private ShipProperty currentShipProperty = null;
	private Vector3 buttonAddEqPosition = new Vector3(0f, 0f, 95f);
	private Vector3 buttonAddCrPosition = new Vector3(0f, 0f, 95f);
	private LoadScene loadScene = null;
	/// <summary>
	/// Used as a set of item ids already drawn, so equipment lists show each id once; the stored
	/// value is always 1 and only its presence is checked.
	/// </summary>
	private Hashtable equipmentIds = new Hashtable();
	private ArrayList itemList;
	private int currentTypeI = 0;
	
	
	/// <summary>
	/// Type codes: OnDisplayDetail treats 10, 23 and 25 as missiles and 11, 24 and 26 as lasers.
	/// LoadFacility reads 21 to 32 from the equipment table and 3 to 9 as parts.
	/// </summary>
	private int[] weaponType = new int[] {10, 11, 23, 24, 25, 26};
	private int[] missileType = new int[] {10, 23, 25};
	private int[] laserType = new int[] {11, 24, 26};
	private int[] specialType = new int[] {21, 22, 27, 28, 29, 30, 31, 32};
	private int[] partType = new int[] {3, 4, 5, 6, 7, 8, 9};
	
	/// <summary>
	/// uniqueId of the item last opened in OnDisplayDetail; the list methods compare against it to
	/// mark that item selected, so the highlight survives paging and Refresh.
	/// </summary>
	private int uniqueIdOfSelected = -1;
	
	/// <summary>
	/// Item type whose help text OnHelp shows; every LoadFacility call overwrites it, including
	/// with -1 for an empty slot.
	/// </summary>
	public int helpType = 0;
	
	public GameObject panelHelp;
	
	/// <summary>
	/// Refresh is subscribed only while enabled, so a slot purchase redraws the current list at the
	/// same page; OnDisable removes it so the static event stops holding this instance.
	/// </summary>
	private void OnEnable(){
		FittingController.onSlotBought += Refresh;
	}
	
	private void OnDisable(){
		FittingController.onSlotBought -= Refresh;
	}
	
	/// <summary>
	/// Returns the type's position in weaponType, then specialType, then partType, whichever holds
	/// it first: 23 gives 2, 21 gives 0 and 5 gives 2. An unknown type also gives 0, so a result of
	/// 0 can't tell a first entry from no match.
	/// </summary>
	private int TypeToTypeI(int _type){
		for (int i = 0; i < weaponType.Length; i++){
			if(weaponType[i] == _type)
				return i;
		}
		
		for (int i = 0; i < specialType.Length; i++){
			if(specialType[i] == _type)
				return i;
		}
		
		for (int i = 0; i < partType.Length; i++){
			if(partType[i] == _type)
				return i;
		}
		return 0;
	}
	
	/// <summary>
	/// Reads the ship from SavedDataManager by its instance key and copies the slot's type and item
	/// id, which Load and Refresh use to show the equipped item. It then labels the wingman button
	/// from the ship's formation slot (1, 2 or 3); any other slot hides the button.
	/// </summary>
	public void SetCurrentShip(int _shipId, int _currentSlot)
	{
		shipId	= _shipId;
		currentShip = (Ship)SavedDataManager.Instance.ships[_shipId];
		currentShipProperty = DataManager.Instance.GetShipProperty(currentShip.id);
		currentType = currentShip.facilityType[_currentSlot];
		currentTypeI = TypeToTypeI(currentType);
		currentSlot = _currentSlot;
		equippedType = currentShip.facilityType[_currentSlot];
		equippedId = currentShip.facilityId[_currentSlot];
		
		helpType = currentType;
		
        if (currentShip.slot == 1 && labelToWingman != null)
            labelToWingman.text = Language.Get("To Wingman") + " " + 1;
        else if (currentShip.slot == 2 && labelToWingman != null)
            labelToWingman.text = Language.Get("To Wingman") + " " + 2;
        else if (currentShip.slot == 3 && labelToWingman != null)
            labelToWingman.text = Language.Get("To Flagship");
        else if (labelToWingman != null)
            btnToWingman.SetActiveRecursively(false);
		
		//slot 1:
		if (currentShip.slot == 1)
		{
			// For the slot-1 ship, every saved ship is scanned to see which of slots 2 and 3 are
			// filled. With slot 3 filled but not slot 2, the label points to wingman 2. With
			// neither filled, the button stays visible but its UIButton and message component are
			// both disabled.
			bool slot2Used = false;
			bool slot3Used = false;
			foreach (DictionaryEntry entry in SavedDataManager.Instance.ships)
			{
				Ship s = (Ship)entry.Value;
				Debug.Log(s.slot);
				if (s.slot == 2)
					slot2Used = true;
				else if (s.slot == 3)
					slot3Used = true;
			}
			Debug.Log(slot2Used && slot3Used);
			if (!slot2Used && slot3Used && btnToWingman != null)
            {		
			    labelToWingman.text = Language.Get("To Wingman") + " " + 2;
			}
			if (!slot2Used && !slot3Used && btnToWingman != null)
			{
			    btnToWingman.GetComponent<UIButton>().isEnabled = false;
				btnToWingman.GetComponent<UIButtonMessageProp>().enabled = false;		  
			}
		}
		//slot 2
		if (currentShip.slot == 2)
		{
			// The loop stops at the first ship found in slot 3 or slot 2. The slot-2 ship itself
			// is in the table, so the flag depends on which of the two the Hashtable enumeration
			// reaches first. The label reads To Flagship when slot 2 comes first or no slot-3 ship
			// exists.
			bool slot3Used = false;
			
			foreach (DictionaryEntry entry in SavedDataManager.Instance.ships)
			{
				Ship s = (Ship)entry.Value;
				if (s.slot == 3)
				{
					slot3Used = true;
					break;
				}
				else if (s.slot == 2)
				{
					slot3Used = false;
					break;
				}
			}
			if (!slot3Used && btnToWingman != null)
			{
				labelToWingman.text = Language.Get("To Flagship");
			}
		}
		
	}
	
	/// <summary>
	/// Caches the LoadScene on the GameController-tagged object; OnPrevBatch, OnNextBatch, OnHelp
	/// and OnDisplayDetail call through it, so they need Start to have run.
	/// </summary>
	void Start()
	{
		GameObject gameController = GameObject.FindWithTag("GameController");
		loadScene = gameController.GetComponent<LoadScene>();
	}
	
	/// <summary>
	/// Counts frame time after Destroy(float) and destroys the object once the total passes the
	/// delay. Because the comparison is strict, a delay of 0 ends on the first frame with a
	/// positive deltaTime.
	/// </summary>
	void Update()
	{
		if (waitingToDestroy)
		{
			accumulatedTime += Time.deltaTime;
			if (accumulatedTime > timeToDestroy)
			{
				waitingToDestroy = false;
				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Fills the list for a fitting type from its first page, shows the slot's equipped item and
	/// points the buy buttons at matching handlers. withBuy false hides btnBuy. When not selling,
	/// Missile, Laser, Special and Part get fitting-purchase handlers; when selling, Weapon,
	/// Special and Part get shop handlers. Crew lists the crew and sets the recruit handler, but
	/// loads no facility detail.
	/// </summary>
	public void Load(FittingType _fittingType, bool withBuy = true, int _crewId = -1)
	{
		Debug.Log(string.Format("Load {0}", _fittingType));
		indexFrom = -1;		
		fittingType = _fittingType;
		switch (fittingType)
		{
			case FittingType.Missile:				
				LoadWeapons(0);
				if (btnBuy != null)
                {
					if (!isSelling)
                    {
						btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnFittingBuyMissile";
					}
					if (!withBuy)
                    {
						btnBuy.SetActiveRecursively(false);
					}
				}
			
				// Runs after LoadWeapons because every listed item also passes through
				// LoadFacility, whose AssignDesc call always receives the detail widgets; loading
				// the equipped item last leaves it in the panel.
				LoadFacility(equippedType, equippedId, true, null, true, _crewId);
				if (labelBuySlot != null)
					labelBuySlot.text = Language.Get("Buy Weapon Slot");
				// The slot price is the same DataManager.slotCost for every list type.
				if (labelBuySlotPrice != null)
					labelBuySlotPrice.text = string.Format(Language.Get("N Credits"), DataManager.Instance.slotCost);
				if (buyBtn != null) 
					buyBtn.functionName = "OnShopWeapons";
				break;
			case FittingType.Laser:
				LoadWeapons(0);
				if (btnBuy != null)
                {
					if (!isSelling)
                    {
						btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnFittingBuyLaser";
					}
					if (!withBuy)
                    {
						btnBuy.SetActiveRecursively(false);
					}
				}
				LoadFacility(equippedType, equippedId, true, null, true, _crewId);
				if (labelBuySlot != null)
					labelBuySlot.text = Language.Get("Buy Weapon Slot");
				if (labelBuySlotPrice != null)
					labelBuySlotPrice.text = string.Format(Language.Get("N Credits"), DataManager.Instance.slotCost);
				if (buyBtn != null) 
					buyBtn.functionName = "OnShopWeapons";
				break;
			case FittingType.Weapon:
				if (title != null)
					title.text = Language.Get("Weapon");
				LoadWeapons(0);
				LoadFacility(equippedType, equippedId, true, null, true, _crewId);
				if (labelBuySlot != null)
					labelBuySlot.text = Language.Get("Buy Weapon Slot");
				if (labelBuySlotPrice != null)
					labelBuySlotPrice.text = string.Format(Language.Get("N Credits"), DataManager.Instance.slotCost);
				if (btnBuy != null)
				{
					if (isSelling)
						btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnShopWeapons";
					if (!withBuy)
						btnBuy.SetActiveRecursively(false);
				}
				
				break;
			case FittingType.Special:
				if (title != null)
					title.text = Language.Get("Support");
				LoadSupports(0);
				if(!isSelling)
					btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnFittingBuySpecial";
				LoadFacility(equippedType, equippedId, true, null, true, _crewId);
				// Carries the FittingType as an int for the slot-buy button; the Missile, Laser
				// and Weapon cases leave whatever value the button already has.
				if (btnBuySlot != null)
					btnBuySlot.commandParam = (int)fittingType;
				if (labelBuySlot != null)
					labelBuySlot.text = Language.Get("Buy Support Slot");
				if (labelBuySlotPrice != null)
					labelBuySlotPrice.text = string.Format(Language.Get("N Credits"), DataManager.Instance.slotCost);
				if (btnBuy != null)
				{
					if (isSelling)
						btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnShopSupports";
					if (!withBuy)
						btnBuy.SetActiveRecursively(false);
				}
				break;
			case FittingType.Part:
				if (title != null)
					title.text = Language.Get("Part");
				LoadParts(0);
				if(!isSelling)
					btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnFittingBuyPart";
				LoadFacility(equippedType, equippedId, true, null, true, _crewId);
				if (btnBuySlot != null)
					btnBuySlot.commandParam = (int)fittingType;
				if (labelBuySlot != null)
					labelBuySlot.text = Language.Get("Buy Part Slot");
				if (labelBuySlotPrice != null)
					labelBuySlotPrice.text = string.Format(Language.Get("N Credits"), DataManager.Instance.slotCost);
				if (btnBuy != null)
				{
					if (isSelling)
						btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnShopParts";
					if (!withBuy)
						btnBuy.SetActiveRecursively(false);
				}
				break;
			case FittingType.Crew:				
				LoadCrews(0);
				btnBuy.GetComponent<UIButtonMessageProp>().functionName = "OnFittingRecruit";
				if (btnBuySlot != null)
					btnBuySlot.commandParam = (int)fittingType;
				if (labelBuySlotPrice != null)
					labelBuySlotPrice.text = string.Format(Language.Get("N Credits"), DataManager.Instance.slotCost);
				break;
		}
		StartCoroutine(UnloadResources());
	}
	
	/// <summary>
	/// Only stores the type; nothing is redrawn until Load or Refresh runs.
	/// </summary>
	public void SetFittingType(FittingType _fittingType)
	{
		fittingType = _fittingType;
	}
	
	/// <summary>
	/// Shows the slot's item, without the equipped marks, alongside its crew, and points both
	/// change buttons at handlers for the slot kind. Unlike SetCurrentShip it doesn't assign
	/// shipId, so the ship detail refresh inside LoadFacility receives whatever shipId already
	/// holds.
	/// </summary>
	public void SetShipSlot(int _instanceId, int _currentSlot)
	{
		currentShip = (Ship)SavedDataManager.Instance.ships[_instanceId];
		currentSlot = _currentSlot;
		
		currentShipProperty = DataManager.Instance.GetShipProperty(currentShip.id);
		
		// A negative facility id marks an empty slot: type -1 sends LoadFacility to its default
		// branch, which blanks the item rows, and the remove button is disabled.
		if (currentShip.facilityId[currentSlot] >= 0)
		{
			LoadFacility(currentShip.facilityType[currentSlot], currentShip.facilityId[currentSlot], false, null, true, currentShip.crew[currentSlot]);
			btnRemoveEq.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			LoadFacility(-1, 0, false, null, false, currentShip.crew[currentSlot]);
			btnRemoveEq.GetComponent<UIButton>().isEnabled = false;
		}
		
		// A crew id of -1 leaves the crew rows blank and disables the crew remove button; any
		// other value is looked up in DataManager.
		if (currentShip.crew[currentSlot] >= 0)
		{
			LoadCrew(currentShip.crew[currentSlot], currentSlot);
			btnRemoveCrew.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			LoadCrew(-1, -1);
			btnRemoveCrew.GetComponent<UIButton>().isEnabled = false;
		}
		// Both change buttons carry the slot index as their parameter.
		btnChangeCrew.GetComponent<UIButtonMessageProp>().functionName = "OnFittingCrew";
		btnChangeCrew.GetComponent<UIButtonMessageProp>().commandParam = currentSlot;
		
		// The slot ranges match LoadCrew: slots below 2 are weapons (the first missileCount missiles,
		// then lasers, as UIShipFittingNew lays them out), below 5 support, and the rest parts.
		if (currentSlot < 2 && currentShipProperty.missileCount > currentSlot)
			btnChangeEquipment.GetComponent<UIButtonMessageProp>().functionName = "OnFittingMissile";
		else if (currentSlot < 2 && currentShipProperty.laserCount > 0)
			btnChangeEquipment.GetComponent<UIButtonMessageProp>().functionName = "OnFittingLaser";
		else if (currentSlot < 5)
			btnChangeEquipment.GetComponent<UIButtonMessageProp>().functionName = "OnFittingSpecial";
		else
			btnChangeEquipment.GetComponent<UIButtonMessageProp>().functionName = "OnFittingEquipment";
		
		btnChangeEquipment.GetComponent<UIButtonMessageProp>().commandParam = currentSlot;

	}
	
	/// <summary>
	/// Fills rows 4 to 7 and icons[1] for one crew member. Each bonus row shows the base stat plus
	/// what the player's level adds: weapon 5 with GetWeapon returning 8 reads 5 and a green +3. A
	/// row is greyed with [888888] when the slot lies outside that row's range (0–1 weapon, 2–4
	/// support, 5 and up part), and slot -1 shows all three in normal colour. Row 7 is always
	/// blank.
	/// </summary>
	private void LoadCrew(int crewId, int _slotId = -1)
	{
		if (crewId == -1)
		{
			names[1].text = string.Empty;
			labels[4].text = string.Empty;
			values[4].text = string.Empty;
			labels[5].text = string.Empty;
			values[5].text = string.Empty;
			labels[6].text = string.Empty;
			values[6].text = string.Empty;
			labels[7].text = string.Empty;
			values[7].text = string.Empty;
			
			icons[1].enabled = false;
		}
		else
		{
			Crew crew = DataManager.Instance.GetCrew(crewId);
			names[1].text = crew.name;
			// The level comes from the player's total experience and feeds every GetWeapon,
			// GetSupport and GetPart call below.
			Level curLevel = DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);
			if ((_slotId >= 0 && _slotId < 2) || _slotId == -1)
			{
				labels[4].text = Language.Get("Weapon");
				values[4].text = string.Format("{0}[6bff37]+{1}[-]", crew.weapon, (crew.GetWeapon(curLevel.id) - crew.weapon));
			}
			else
			{
				labels[4].text = string.Format("[888888]{0}[-]", Language.Get("Weapon"));
				values[4].text = string.Format("[888888]{0}+{1}[-]", crew.weapon, (crew.GetWeapon(curLevel.id) - crew.weapon));
			}

			if ((_slotId >= 2 && _slotId < 5) || _slotId == -1)
			{
				labels[5].text = Language.Get("Support");
				values[5].text = string.Format("{0}[6bff37]+{1}[-]", crew.support, (crew.GetSupport(curLevel.id) - crew.support));
			}
			else
			{
				labels[5].text = string.Format("[888888]{0}[-]", Language.Get("Support"));
				values[5].text = string.Format("[888888]{0}+{1}[-]", crew.support, (crew.GetSupport(curLevel.id) - crew.support));
			}
			
			if (_slotId >= 5 || _slotId == -1)
			{
				labels[6].text = Language.Get("Part");
				values[6].text = string.Format("{0}[6bff37]+{1}[-]", crew.part, (crew.GetPart(curLevel.id) - crew.part));
			}
			else
			{
				labels[6].text = string.Format("[888888]{0}[-]", Language.Get("Part"));
				values[6].text = string.Format("[888888]{0}+{1}[-]", crew.part, (crew.GetPart(curLevel.id) - crew.part));
			}

			labels[7].text = string.Empty;
			values[7].text = string.Empty;
			
			icons[1].enabled = true;
			icons[1].material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", crew.icon)));		
		}	
	}
	
	/// <summary>
	/// Shows one item. With changeDetailContent it sets the detail panel's equipped marks, recycle
	/// data and ship-type sprite; with a _uiSlot it sets that button's icon and ship-type sprite. A
	/// UIShipDetailNew on this object, if present, is refreshed for the item. The switch sits in a
	/// catch-all, so an exception there stops the update silently and keeps only what was written
	/// before it.
	/// </summary>
	private void LoadFacility(int _type, int facilityId, bool _equiped, UIEquipment _uiSlot, bool changeDetailContent, int _crewId)
	{
		// The last LoadFacility call decides which help text OnHelp shows.
		helpType = _type;
		if (changeDetailContent) 
		{
			if (equiped != null)
				equiped.enabled = _equiped;
			if (equipedIcon != null)
				equipedIcon.enabled = _equiped;
			if (type != null)
				type.enabled = true;
		}
		
		UIShipDetailNew shipDetail = GetComponent<UIShipDetailNew>();
		if (shipDetail != null)
        {
			shipDetail.LoadShipDetailForNewEquipment(shipId, currentSlot, _type, facilityId);
		}
		
		// Runs on every call, including the per-button calls from the list methods, always with
		// the detail widgets as targets.
		UIEquipmentDesc.AssignDesc(facilityId, _type, names[0], labels, values, icons[0], null, null, null, _crewId);
		
		if (_uiSlot != null){
			_uiSlot.icon.enabled 					= true;
		}

		try{
			switch (_type)
			{
				//defender
				case 3:
					DefendMatrix defendMatrix 		= DataManager.Instance.GetDefendMatrix(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", defendMatrix.recyclePrice);
						// Only a call with changeDetailContent writes the stored recycle price and
						// name, so buttons for unselected items leave them unchanged.
						SavedDataManager.Instance.recyclePrice 		= defendMatrix.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = defendMatrix.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", defendMatrix.icon)));
					}
					// Picks the first ship type the item allows: flags false, true, true… show
					// shipTypeIcons[1]. With no flag set, the sprite keeps its previous name.
					for (int i=0; i<6; i++){
						if (defendMatrix.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
					break;

				//armor
				case 4:
					ExtraArmor extraArmor 				= DataManager.Instance.GetExtraArmor(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", extraArmor.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= extraArmor.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = extraArmor.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extraArmor.icon)));
					}
					for (int i=0; i<6; i++){
						if (extraArmor.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;
			
				//capacitor
				case 5:
					ExtendedCapacitor extCapacitor 		= DataManager.Instance.GetExtendedCapacitor(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", extCapacitor.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= extCapacitor.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = extCapacitor.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extCapacitor.icon)));
					}
					for (int i=0; i<6; i++){
						if (extCapacitor.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;

				//cargo
				case 6:
					ExtendedCargo extCargo 				= DataManager.Instance.GetExtendedCargo(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", extCargo.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= extCargo.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = extCargo.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extCargo.icon)));
					}
					for (int i=0; i<6; i++){
						if (extCargo.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;
			
				//scanner
				case 7:
					Scanner scanner 					= DataManager.Instance.GetScanner(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", scanner.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= scanner.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = scanner.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", scanner.icon)));
					}
					for (int i=0; i<6; i++){
						if (scanner.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;
			
				//afterburner
				case 8:
					AfterBurner afterBurner 			= DataManager.Instance.GetAfterBurner(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", afterBurner.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= afterBurner.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = afterBurner.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", afterBurner.icon)));
					}
					for (int i=0; i<6; i++){
						if (afterBurner.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;
			
				//amplifier
				case 9:
					Amplifier amplifier 				= DataManager.Instance.GetAmplifier(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", amplifier.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= amplifier.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = amplifier.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", amplifier.icon)));
					}
					for (int i=0; i<6; i++){
						if (amplifier.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;

				//missile
				case 10:
					Weapon missile 					= DataManager.Instance.GetWeapon(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", missile.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= missile.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = missile.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", missile.icon)));
					}
					for (int i=0; i<6; i++){
						if (missile.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;

				//laser
				case 11:
					Weapon laser 				= DataManager.Instance.GetWeapon(facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", laser.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= laser.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = laser.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", laser.icon)));
					}
					for (int i=0; i<6; i++){
						if (laser.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;

				//equipment
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
					// Types 21 to 32 share one Equipment lookup keyed by type and id, which
					// includes the weapon codes 23 to 26.
					Equipment equipment 				= DataManager.Instance.GetEquipment(_type, facilityId);
					if (changeDetailContent){
						if (recyclePriceLabel != null)
							recyclePriceLabel.text 		= string.Format("${0:N0}", equipment.recyclePrice);
						SavedDataManager.Instance.recyclePrice 		= equipment.recyclePrice;
						SavedDataManager.Instance.itemNameToBeRecycled = equipment.name;
					}
					if (_uiSlot != null){
						_uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", equipment.icon)));
					}
					for (int i=0; i<6; i++){
						if (equipment.forShip[i]){
							if (type != null && changeDetailContent)
								type.spriteName = shipTypeIcons[i];
							if (_uiSlot != null)
								_uiSlot.shipTypes[0].spriteName = shipTypeIcons[i];
							break;
						}
					}
				break;
				
				// Any other type, including -1 for an empty slot, blanks item rows 0 to 3, hides
				// the markers and resets the stored recycle price to 0 and the name to empty.
				default:
					names[0].text = string.Empty;
					labels[0].text = string.Empty;
					values[0].text = string.Empty;
					labels[1].text = string.Empty;
					values[1].text = string.Empty;
					labels[2].text = string.Empty;
					values[2].text = string.Empty;
					labels[3].text = string.Empty;
					values[3].text = string.Empty;
					icons[0].enabled = false;
					
					if (type != null)
						type.enabled = false;
					if (equiped != null)
						equiped.enabled = false;
					if (equipedIcon != null)
						equipedIcon.enabled = false;
					if (recyclePriceLabel != null)
						recyclePriceLabel.text = string.Empty;
					SavedDataManager.Instance.recyclePrice = 0;
					SavedDataManager.Instance.itemNameToBeRecycled = string.Empty;
				break;
			}		
		}catch{}
	}
	
	/// <summary>
	/// Lists crew who are unfitted or already on this ship's current slot, three per page. total
	/// counts every eligible crew member and count only those drawn: 7 eligible give ceil(7/3) = 3
	/// dots, and a start of 3 marks dot 1. It reads currentShip.crew[currentSlot], so a ship and
	/// slot must already be set.
	/// </summary>
	public void LoadCrews(int _newIndexFrom)
    {
		// Activating every button first and hiding from count onward afterwards leaves exactly the
		// filled buttons visible.
		SetButtonsActive(0, true);
		equipmentIds.Clear();
		
		indexFrom = _newIndexFrom;		
		
		int count = 0;
		int total = 0;
		
		foreach (DictionaryEntry entry in SavedDataManager.Instance.crew)
        {
			ItemBought itemB 	= (ItemBought)entry.Value;
			Crew crew 			= DataManager.Instance.GetCrew(itemB.id);
		
			if (!itemB.fitted || itemB.id == currentShip.crew[currentSlot])
			{
				if (total >= _newIndexFrom && count < columnCount)
				{
					AddCrewButtonHelper(itemB.id, count, crew, itemB.fitted);						
					count ++;
				}
				total ++;
			}
		}
		
		
		SetButtonsActive(count, false);
		dotBar.SetBar(Mathf.CeilToInt(total / 3f), Mathf.CeilToInt(_newIndexFrom / 3f));
		
		UpdateButtonStatus();
	}
	
	/// <summary>
	/// Fills one grid button with the same base-plus-level text as LoadCrew. A fitted crew member,
	/// which in LoadCrews can only be the one already on the slot, gets an empty handler so
	/// clicking does nothing, and shows the equipped marks.
	/// </summary>
	private void AddCrewButtonHelper(int commandParam, int _positionI, Crew _crew, bool _fitted)
	{
		UIEquipment uiSlot = btnEquipments[_positionI];
		UIButtonMessageProp btn = btnEquipments[_positionI].GetComponentInChildren<UIButtonMessageProp>();
		
		uiSlot.name.text 				= _crew.name;
		uiSlot.labels[0].text 			= Language.Get("Weapon");
		uiSlot.labels[1].text 			= Language.Get("Support");
		uiSlot.labels[2].text 			= Language.Get("Part");
		
		Level currentLevel 				= DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);
		uiSlot.values[0].text 			= string.Format("{0}[6bff37]+{1}[-]", _crew.weapon, (_crew.GetWeapon(currentLevel.id) - _crew.weapon));
		uiSlot.values[1].text 			= string.Format("{0}[6bff37]+{1}[-]", _crew.support, (_crew.GetSupport(currentLevel.id) - _crew.support));
		uiSlot.values[2].text 			= string.Format("{0}[6bff37]+{1}[-]", _crew.part, (_crew.GetPart(currentLevel.id) - _crew.part));

		uiSlot.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _crew.icon)));
	
		btn.commandParam				= commandParam;
		if (!_fitted)
			btn.functionName = "OnEquipCrew";
		else
			btn.functionName = string.Empty;
		uiSlot.equiped.enabled			= _fitted;
		uiSlot.equipedSquare.enabled	= _fitted;
	}
	
	/// <summary>
	/// Shows up to 16 owned parts from list position _newIndexFrom. Items at or past the player's
	/// partSlot capacity are drawn as fitted even if unequipped. The dot bar counts
	/// ceil(partSlot/16) + 1 pages, so partSlot 16 gives 2, and the last page is the one where
	/// UpdateButtonStatus shows the buy-slot panel.
	/// </summary>
	public void LoadParts(int _newIndexFrom)
    {
		SetButtonsActive(0, true);		
		indexFrom = _newIndexFrom;		
		
		int count = 0;
		int total = 0;
		for (int i=0; i<SavedDataManager.Instance.parts.Count; i++)
        {
			ItemBought itemBought 	= (ItemBought)SavedDataManager.Instance.parts[i];
			if (count < slotCount && total >= indexFrom)
			{
				bool isCurrent 		= (itemBought.shipInstanceId == shipId && itemBought.shipSlot == currentSlot) ? true : false;
				bool isFitted	 	= (itemBought.fitted || i >= SavedDataManager.Instance.myData.partSlot) ? true : false;	
				bool isSelected		= (uniqueIdOfSelected == itemBought.uniqueId) ? true : false;
				// The button parameter packs id + type*1000 + 100000*list index for
				// OnDisplayDetail: id 7 of type 4 at index 2 gives 204007. Unpacking returns the
				// same values only while id stays below 1000.
				AddPartButtonHelper(itemBought.uniqueId, count, itemBought.type, itemBought.id, isFitted, isCurrent, isSelected, itemBought.id + (itemBought.type*1000) + 100000*i, -1);
				count ++;				
			}
			total ++;
		}
		
		SetButtonsActive(count, false);
		dotBar.SetBar(Mathf.CeilToInt((float)SavedDataManager.Instance.myData.partSlot / (float)slotCount)+1, Mathf.CeilToInt((float)_newIndexFrom / (float)slotCount));
		
		UpdateButtonStatus();
	}
	
	public void LoadSupports(int _newIndexFrom)
    {
		SetButtonsActive(0, true);
		indexFrom = _newIndexFrom;		
		
		int count = 0;
		int total = 0;
		for (int i = 0; i < SavedDataManager.Instance.supports.Count; i++)
        {
			ItemBought itemBought 	= (ItemBought)SavedDataManager.Instance.supports[i];
			if (count < slotCount && total >= indexFrom)
			{
				bool isCurrent 		= (itemBought.shipInstanceId == shipId && itemBought.shipSlot == currentSlot) ? true : false;
				bool isFitted	 	= (itemBought.fitted || i >= SavedDataManager.Instance.myData.supportSlot) ? true : false;		
				bool isSelected		= (uniqueIdOfSelected == itemBought.uniqueId) ? true : false;
				// The first argument adds type*1000 to uniqueId; ButtonHelper only compares it
				// with -1 to decide whether to hide the button, so it doesn't change what the
				// button sends.
				AddPartButtonHelper(itemBought.uniqueId + (itemBought.type*1000), count, itemBought.type, itemBought.id, isFitted, isCurrent, isSelected, itemBought.id + (itemBought.type*1000) + 100000*i, -1);
				count ++;												
			}
			total ++;
		}
		
		SetButtonsActive(count, false);
		dotBar.SetBar(Mathf.CeilToInt((float)SavedDataManager.Instance.myData.supportSlot / (float)slotCount)+1, Mathf.CeilToInt((float)_newIndexFrom / (float)slotCount));
		
		UpdateButtonStatus();
	}
	
	/// <summary>
	/// Same paging as LoadParts over the weapons list, with weaponSlot as the capacity; missiles
	/// and lasers share this list, and only OnDisplayDetail tells them apart.
	/// </summary>
	public void LoadWeapons(int _newIndexFrom)
    {		
		SetButtonsActive(0, true);
		indexFrom = _newIndexFrom;		
		
		int count = 0;
		int total = 0;
		for (int i=0; i < SavedDataManager.Instance.weapons.Count; i++)
        {
			ItemBought itemBought 	= (ItemBought)SavedDataManager.Instance.weapons[i];
			if (count < slotCount && total >= indexFrom)
			{
				bool isCurrent 		= (itemBought.shipInstanceId == shipId && itemBought.shipSlot == currentSlot) ? true : false;
				bool isFitted	 	= (itemBought.fitted || i >= SavedDataManager.Instance.myData.weaponSlot) ? true : false;		
				bool isSelected		= (uniqueIdOfSelected == itemBought.uniqueId) ? true : false;
				AddPartButtonHelper(itemBought.uniqueId, count, itemBought.type, itemBought.id, isFitted, isCurrent, isSelected, itemBought.id + (itemBought.type*1000) + 100000*i, -1);
				count ++;
			}
			total ++;
		}
		
		SetButtonsActive(count, false);
		// The division here is done in floats before the ceiling. weaponSlot 20 gives ceil(1.25) = 2,
		// plus 1, so 3 pages.
		dotBar.SetBar(Mathf.CeilToInt(((float)SavedDataManager.Instance.myData.weaponSlot / (float)slotCount))+1, Mathf.CeilToInt((float)_newIndexFrom / (float)slotCount));
		
		UpdateButtonStatus();
	}
	
	/// <summary>
	/// Sets the arrows from the dot bar: Prev hides on dot 0, Next hides on the last dot, and the
	/// buy-slot panel appears only on that last dot. Every list method calls this after SetBar, so
	/// it sees the new page.
	/// </summary>
	private void UpdateButtonStatus()
	{
		if (dotBar.current == 0)
		{
			btnPrev.gameObject.SetActiveRecursively(false);
		}
		else
		{
			btnPrev.gameObject.SetActiveRecursively(true);
		}
		
		if (dotBar.current == dotBar.count - 1)
		{
			btnNext.gameObject.SetActiveRecursively(false);
			if (panelBuySlot)
				panelBuySlot.SetActiveRecursively(true);
		}
		else
		{
			btnNext.gameObject.SetActiveRecursively(true);
			if (panelBuySlot)
				panelBuySlot.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Draws one grid button. LoadFacility sets its icon and ship type and touches the detail panel
	/// only when this item is the selected one; ButtonHelper then sets its look and click handler.
	/// </summary>
	private void AddPartButtonHelper(int commandParam, int _positionI, int _type, int _eqId, bool _fitted, bool _isCurrent, bool _selected, int displayCommandParam, int _crewId)
	{
		UIEquipment uiSlot = btnEquipments[_positionI];
		UIButtonMessageProp btn = btnEquipments[_positionI].GetComponentInChildren<UIButtonMessageProp>();
		LoadFacility(_type, _eqId, _isCurrent, uiSlot, _selected, _crewId);
		ButtonHelper(btn, uiSlot, _isCurrent, _fitted, _selected, commandParam, displayCommandParam);
	}
	
	/// <summary>
	/// Every button starts out sending OnDisplayDetail with the packed value. A commandparam of -1
	/// or less hides the icon and disables the button. The current slot's item gets the equipped
	/// marks, an item fitted elsewhere or past capacity gets the disabled overlay, and anything
	/// else is plain. The selected mark is set apart from these states.
	/// </summary>
	private void ButtonHelper(UIButtonMessageProp _btn, UIEquipment _ui, bool _isCurrent, bool _fitted, bool _selected, int commandparam, int displayCommandParam)
	{
		_btn.functionName = "OnDisplayDetail";
		_btn.commandParam = displayCommandParam;
		_ui.selected.enabled = _selected;
		if (commandparam <= -1)
		{
			_ui.icon.enabled = false;
			_ui.shipTypes[0].enabled = false;
			_btn.functionName = string.Empty;
			_ui.equipedSquare.enabled = false;
			_ui.equiped.enabled = false;
			_ui.disabled.enabled = false;
			_btn.GetComponent<UIButton>().isEnabled = false;
		}
		else if (_isCurrent)
		{
			_ui.icon.enabled = true;
			_ui.shipTypes[0].enabled = true;
			_ui.equipedSquare.enabled = true;
			_ui.equiped.enabled = true;
			_ui.disabled.enabled = false;
			_btn.GetComponent<UIButton>().isEnabled = true;
		}
		else if (_fitted)
		{
			_ui.icon.enabled = true;
			_ui.shipTypes[0].enabled = true;
			_ui.equiped.enabled = false;
			_ui.equipedSquare.enabled = false;
			_ui.disabled.enabled = true;
			_btn.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			_ui.icon.enabled = true;
			_ui.shipTypes[0].enabled = true;
			_ui.equiped.enabled = false;
			_ui.equipedSquare.enabled = false;
			_ui.disabled.enabled = false;
			_btn.GetComponent<UIButton>().isEnabled = true;
		}
	}
	
	/// <summary>
	/// Unpacks the value built by the list methods: 204007 gives index 2, commandId 4007, eqId 7
	/// and type 4. The type picks which list the index refers to: parts for 3 to 9, weapons for 10,
	/// 11 and 23 to 26, supports otherwise. btnAction gets uniqueId + type*1000.
	/// </summary>
	private void OnDisplayDetail(int idNIndexNTypeId)
	{
		int index = idNIndexNTypeId / 100000;
		int commandId = idNIndexNTypeId % 100000;
		int eqId = commandId % 1000;
		int type = commandId / 1000;
		
		ItemBought ib;
		// A missile type on a Laser screen, or a laser type on a Missile screen, gets a NotAllowed
		// handler instead of OnEquipPart; the Weapon screen allows both.
		switch (type)
		{
		//defender, armor, capacitor, cargo, scanner, afterburner, amplifier
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			ib = (ItemBought)SavedDataManager.Instance.parts[index];
			btnAction.commandParam = ib.uniqueId + (type*1000);
			btnAction.functionName = "OnEquipPart";
			break;

		//missile
		case 10:
			ib = (ItemBought)SavedDataManager.Instance.weapons[index];
			btnAction.commandParam = ib.uniqueId + (type*1000);
			if (fittingType == FittingType.Laser)
				btnAction.functionName = "OnEquipMissileNotAllowed";
            else
				btnAction.functionName = "OnEquipPart";
			break;

		//laser
		case 11:
			ib = (ItemBought)SavedDataManager.Instance.weapons[index];
			if (fittingType == FittingType.Missile)
				btnAction.functionName = "OnEquipLaserNotAllowed";
            else
				btnAction.functionName = "OnEquipPart";
			btnAction.commandParam = ib.uniqueId + (type*1000);
			break;
			
		//laser
		case 24:
		case 26:
			ib = (ItemBought)SavedDataManager.Instance.weapons[index];
			btnAction.commandParam = ib.uniqueId + (type*1000);
			if (fittingType == FittingType.Missile)
				btnAction.functionName = "OnEquipLaserNotAllowed";
            else
				btnAction.functionName = "OnEquipPart";
			break;
					
		//missile
		case 23:
		case 25:
			ib = (ItemBought)SavedDataManager.Instance.weapons[index];
			btnAction.commandParam = ib.uniqueId + (type*1000);
			if (fittingType == FittingType.Laser)
				btnAction.functionName = "OnEquipMissileNotAllowed";
            else
				btnAction.functionName = "OnEquipPart";
			break;

		//special
		default:
			Debug.Log (type);
			ib = (ItemBought)SavedDataManager.Instance.supports[index];
			btnAction.functionName = "OnEquipPart";
			btnAction.commandParam = ib.uniqueId + (type*1000);
			break;
		}
		
		// Uses the item's stored ship and slot, not its list position, so an item past the slot
		// capacity counts as unfitted here even though the grid draws it disabled.
		bool isCurrent 							= (ib.shipInstanceId == shipId && ib.shipSlot == currentSlot) ? true : false;
		bool isFitted 							= (ib.fitted) ? true : false;
		selected.enabled = true;
		LoadFacility(type, eqId, isCurrent, null, true, -1);
		
		btnAction.GetComponent<UIButton>().enabled = true;
		uniqueIdOfSelected = ib.uniqueId;
		// The branches below overwrite the handler chosen in the switch, except the final Equip
		// case, which keeps it, NotAllowed handlers included. When selling, only unfitted items
		// can be sold. Otherwise the current slot's item can be removed, an item fitted elsewhere
		// is greyed out, and any other item can be equipped.
		if (isSelling) 
		{
			if (isFitted) 
			{
				btnAction.functionName = string.Empty;
				btnActionLabel.text = string.Empty;
				btnAction.GetComponent<UIButton>().isEnabled = false;
				TweenColor.Begin(btnAction.gameObject, 0.5f, new Color(0.4f, 0.4f, 0.4f, 0.4f));
			}
			else
			{
				btnAction.functionName = "OnRecyclePart";
				btnActionLabel.text = Language.Get("Sell");
				btnAction.GetComponent<UIButton>().isEnabled = true;
				TweenColor.Begin(btnAction.gameObject, 0.5f, new Color(1f, 1f, 1f, 1f));
			}
		}
		else
		{
			if (isCurrent)
			{
				btnAction.functionName = "OnUnequipFacility";
				btnActionLabel.text = Language.Get("Remove");
				btnAction.GetComponent<UIButton>().isEnabled = true;
				TweenColor.Begin(btnAction.gameObject, 0.5f, new Color(1f, 1f, 1f, 1f));
			}
			else if (isFitted)
			{
				btnAction.functionName = string.Empty;
				btnActionLabel.text = string.Empty;
				btnAction.GetComponent<UIButton>().isEnabled = false;
				TweenColor.Begin(btnAction.gameObject, 0.5f, new Color(0.4f, 0.4f, 0.4f, 0.4f));
			}
			else
			{
				btnActionLabel.text = Language.Get("Equip");
				btnAction.GetComponent<UIButton>().isEnabled = true;
				TweenColor.Begin(btnAction.gameObject, 0.5f, new Color(1f, 1f, 1f, 1f));
			}
		}
		
		// Highlights the grid button whose parameter equals the clicked packed value and clears
		// the rest; the packed value differs for each list index.
		for (int i=0; i<btnEquipments.Length; i++)
        {
			UIButtonMessageProp btn = btnEquipments[i].GetComponentInChildren<UIButtonMessageProp>();
			if (btn != null)
			{
				if (btn.commandParam == idNIndexNTypeId)
				{
					btnEquipments[i].selected.enabled = true;
				}
				else
				{
					btnEquipments[i].selected.enabled = false;
				}
			}
		}
		
		// Sends the selection event to every component under the LoadScene object.
		loadScene.gameObject.BroadcastMessage("OnEvent", "OnDisplayDetail");
	}
	
	/// <summary>
	/// Walks the owned items of currentType, counting each id once, until it meets one whose
	/// forShip flag allows the ship's type, and returns ceil(total / 3) at that point: the 4th
	/// distinct id gives 2. It returns 0 when nothing fits or there is no ship property.
	/// currentType must be 21 or more, since it indexes equipments[currentType - 21].
	/// </summary>
	private int GetEquipmentIndexFrom()
	{
		equipmentIds.Clear();
		
		int foundCount = 0;
		int total = 0;
		for (int i=0; i<SavedDataManager.Instance.equipments[currentType - 21].Count; i++)
		{
			ItemBought itemBought 	= (ItemBought)SavedDataManager.Instance.equipments[currentType - 21][i];			
			Equipment _e = DataManager.Instance.GetEquipment(currentType, itemBought.id);
			
			if (equipmentIds[itemBought.id] == null)
			{
				total ++;
				equipmentIds[itemBought.id] = 1;
				if (currentShipProperty != null && _e.forShip[currentShipProperty.type])
				{
					foundCount = (int)Mathf.Ceil((float)total / columnCount);
					break;
				}
			}
		}
		return foundCount;
	}
	
	/// <summary>
	/// Shows up to three distinct ids of currentType, starting at the indexFrom-th distinct id. Ids
	/// are recorded only while fewer than three buttons are filled, so once the page is full, later
	/// repeats of an id each add to total. Nothing is listed when currentShipProperty is null. The
	/// page count comes from supportSlot / 3 + 1 rather than from total.
	/// </summary>
	public void LoadEquipments(int _newIndexFrom)
	{
		SetButtonsActive(0, true);
		equipmentIds.Clear();
		
		indexFrom = _newIndexFrom;
		
		int count = 0;
		int total = 0;
		for (int i=0; i<SavedDataManager.Instance.equipments[currentType - 21].Count; i++)
		{
			ItemBought itemBought 	= (ItemBought)SavedDataManager.Instance.equipments[currentType - 21][i];
			Equipment _e = DataManager.Instance.GetEquipment(currentType, itemBought.id);
			
			if (equipmentIds[itemBought.id] == null)
			{
				if (currentShipProperty != null && count < 3)
				{
					equipmentIds[itemBought.id] 		= 1;
					if (total >= indexFrom)
					{
						bool isCurrent = (itemBought.shipInstanceId == shipId && itemBought.shipSlot == currentSlot) ? true : false;
						bool isFitted = (itemBought.fitted) ? true : false;
						bool isSelected = (uniqueIdOfSelected == itemBought.uniqueId) ? true : false;
						AddPartButtonHelper(itemBought.uniqueId, count, itemBought.type, itemBought.id, isFitted, isCurrent, isSelected, itemBought.id + (itemBought.type*1000) + 100000*i, -1);
						count ++;
					}
				}
				total ++;
			}
		}
				
		SetButtonsActive(count, false);
		dotBar.SetBar(Mathf.CeilToInt((float)SavedDataManager.Instance.myData.supportSlot / 3f)+1, Mathf.CeilToInt((float)_newIndexFrom / 3f));
		
		UpdateButtonStatus();
	}
	
	/// <summary>
	/// Sets every button from _fromIndex to the end of the grid.
	/// </summary>
	private void SetButtonsActive(int _fromIndex, bool _status)
	{
		for (int i = _fromIndex; i < btnEquipments.Length; i++)
			btnEquipments[i].gameObject.SetActiveRecursively(_status);
	}
	
	/// <summary>
	/// Overload that schedules destruction: Update destroys the object once more than
	/// _animationTime seconds of frame time have passed. Calling it again restarts the countdown.
	/// </summary>
	public void Destroy(float _animationTime)
	{
		waitingToDestroy 		= true;
        timeToDestroy			= _animationTime;
		accumulatedTime			= 0f;
	}
	
	/// <summary>
	/// Steps back 3 positions for crew and 16 for everything else, then redraws through Refresh.
	/// There is no lower bound here; UpdateButtonStatus hides Prev on the first dot.
	/// </summary>
	private void OnPrevBatch()
	{
		loadScene.PlaySfx(0);
		if (fittingType == FittingType.Crew)
		{
			indexFrom -= 3;
		}
		else
		{
			indexFrom -= slotCount;
		}
		Refresh();
	}
	
	/// <summary>
	/// No upper bound here either; Next is hidden on the last dot.
	/// </summary>
	private void OnNextBatch()
	{
		loadScene.PlaySfx(0);
		if (fittingType == FittingType.Crew)
		{
			indexFrom += 3;
		}
		else
		{
			indexFrom += slotCount;
		}
		Refresh();
	}
	
	/// <summary>
	/// Redraws the list at the saved indexFrom and then the slot's equipped item, in that order so
	/// the equipped item ends up in the detail widgets. FittingController.onSlotBought also calls
	/// this. Crew lists reload without any facility detail.
	/// </summary>
	public void Refresh()
	{
		switch (fittingType)
		{
			case FittingType.Missile:
				LoadWeapons(indexFrom);
				// Passes crew -1, unlike Load, which forwards its _crewId.
				LoadFacility(equippedType, equippedId, true, null, true, -1);
				break;
				
			case FittingType.Laser:	
				LoadWeapons(indexFrom);
				LoadFacility(equippedType, equippedId, true, null, true, -1);
			break;
			
			case FittingType.Weapon:	
				LoadWeapons(indexFrom);
				LoadFacility(equippedType, equippedId, true, null, true, -1);
			break;
			
			case FittingType.Special:
				LoadSupports(indexFrom);
				LoadFacility(equippedType, equippedId, true, null, true, -1);
				break;
			
			case FittingType.Part:
				LoadParts(indexFrom);
				LoadFacility(equippedType, equippedId, true, null, true, -1);
				break;
			
			case FittingType.Crew:
				LoadCrews(indexFrom);
				break;
		}
	}

	/// <summary>
	/// Opens one help panel at a time, and only for item types 3 to 32, so an empty slot (-1) opens
	/// nothing. The panel becomes a sibling of this screen at z -700 with its scale reset. Its text
	/// is the localized key EquipmentHelp followed by the type, as in EquipmentHelp10.
	/// </summary>
	private void OnHelp()
	{
		if (panelHelp == null && helpType >= 3 && helpType <= 32)
		{
			loadScene.PlaySfx(0);
			panelHelp = (GameObject)Instantiate(Resources.Load("UI/Widgets/Panel Help"),
				                                Vector3.zero, 
				                                Quaternion.identity);
			panelHelp.transform.parent = transform.parent;
			panelHelp.transform.localPosition = new Vector3(0f, 0f, -700f);
			panelHelp.transform.localRotation = Quaternion.identity;
			panelHelp.transform.localScale = Vector3.one;

			UIMessageBoxNew panelScript = panelHelp.GetComponent<UIMessageBoxNew>();
		
			panelScript.guiMessages[0].text = Language.Get(string.Format("EquipmentHelp{0}", helpType));
		}
	}

	/// <summary>
	/// Destroy with a GameObject argument is Unity's Object.Destroy, not this class's
	/// Destroy(float); clearing the field lets OnHelp open a panel again.
	/// </summary>
	private void OnHelpClose()
	{
		if (panelHelp != null)
		{
			Destroy(panelHelp);
			panelHelp = null;
		}
	}

	//Wingmen buttons stuff
	public GameObject btnToWingman;
	/// <summary>
	/// Text is set from the ship's formation slot in SetCurrentShip.
	/// </summary>
	public UILabel labelToWingman;
	/// <summary>
	/// Given the OnShopWeapons handler in the Missile and Laser cases of Load.
	/// </summary>
	public UIButtonMessageProp buyBtn;
}
