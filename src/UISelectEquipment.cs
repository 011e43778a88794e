/*
 * Drives a three-slot, paged picker for a starport terminal. It lists items for sale or items
 * owned for recycling, across weapons, specials and ship parts, and it also lists crew for hire.
 * Load picks the first category in the chosen function's type array that has items, then
 * AddBuyEquipments, AddSellEquipments or AddCrew fill one page of equipBtns, hide the unused
 * slots, and set the dot bar and the arrow buttons. Per-slot helpers write each slot's text and
 * price, and set which message its button sends along with a command parameter. The type and batch
 * handlers share currentIndex, currentType and currentTypeI with the page builders, so Load has to
 * run before any of them.
 */
using UnityEngine;
using System.Collections;

public class UISelectEquipment : MonoBehaviour
{
	#region CONSTANTS
	
	/// <summary>
	/// Page size. Each page shows the items at offsets currentIndex up to currentIndex+2, and the
	/// dot bar's page count is ceil(items / 3), so 7 items give 3 pages. The slot helpers index
	/// equipBtns directly, so equipBtns needs at least this many entries.
	/// </summary>
	private const int columnCount = 3;

	#endregion
	
	#region FIELDS
	
	public UILabel title;
	/// <summary>
	/// Both title arrows are hidden on the Recruit page, because crew come from a single list and
	/// there is no type to cycle.
	/// </summary>
	public UIButtonMessageProp leftTitleBtn;
	public UIButtonMessageProp rightTitleBtn;
	/// <summary>
	/// Left and right page arrows. Each page builder shows or hides them from dotBar.current and
	/// dotBar.count after calling SetBar.
	/// </summary>
	public UIButtonMessageProp leftBtn;
	public UIButtonMessageProp rightBtn;
	public UIButtonMessageProp backBtn;
	/// <summary>
	/// On buy pages, Load either rewrites the message this button sends to a warehouse handler for
	/// the category or hides the button. It is skipped entirely when not assigned.
	/// </summary>
	public UIButtonMessageProp sellBtn;
	
	/// <summary>
	/// Page indicator. It is fed SetBar(page count, current page), and the arrow logic reads its
	/// current and count fields back.
	/// </summary>
	public UIDotBar dotBar;
	
	/// <summary>
	/// Slot objects. Each must contain a UIEquipment and a UIButtonMessageProp among its children,
	/// since every slot helper fetches both with GetComponentInChildren.
	/// </summary>
	public GameObject[] equipBtns;
	
	/// <summary>
	/// Which terminal function to display.
	/// </summary>
	public SelectFunction function;
	/// <summary>
	/// When true, buy and recruit slots send the combined buy-and-equip message instead of the
	/// per-type buy message. Part buys then also pack the type into commandParam.
	/// </summary>
	public bool buyNEquip;

	/// <summary>
	/// Use this to display an empty annoucement
	/// like "you have no warehouse items".
	/// </summary>
	public GameObject emptyPanel;
	/// <summary>
	/// Text for emptyPanel. AddBuyEquipments sets it to the nothing-on-sale message and AddCrew to
	/// the no-crew message.
	/// </summary>
	public UILabel emptyLabel;

		
	/// <summary>
	/// Cycling order for the BuyMissile function. Entry 0 is backed by the dedicated missileOnSale
	/// list; the other entries are looked up in equipmentOnSale at type - 21.
	/// </summary>
	int[] missileType = {
		(int)EquipmentType.DUMBFIRE, (int)EquipmentType.TORPEDO, (int)EquipmentType.SEEKER };
	/// <summary>
	/// Cycling order for BuyLaser. Entry 0 uses laserOnSale; the others use equipmentOnSale at type
	/// - 21.
	/// </summary>
	int[] laserType = {
		(int)EquipmentType.BEAM, (int)EquipmentType.ION, (int)EquipmentType.PLASMA};
	/// <summary>
	/// Cycling order for BuyWeapon and SellWeapon. Index 0 maps to the missile lists and index 1 to
	/// the laser lists; indices 2 and up are checked in equipmentOnSale or equipments at type - 21.
	/// The index-based branches in Load, OnPrevType and OnNextType depend on this order.
	/// </summary>
	int[] weaponType = {
		(int)EquipmentType.DUMBFIRE, (int)EquipmentType.BEAM, 
		(int)EquipmentType.TORPEDO, (int)EquipmentType.ION, 
		(int)EquipmentType.SEEKER, (int)EquipmentType.PLASMA
	};
	
	/// <summary>
	/// Cycling order for BuySpecial and SellSpecial. Every entry here is looked up in
	/// equipmentOnSale or equipments at type - 21, so no index gets special treatment.
	/// </summary>
	int[] specialType = {
		(int)EquipmentType.INHIBITOR, (int)EquipmentType.EMP, (int)EquipmentType.MINES, 
		(int)EquipmentType.CLOAK,(int)EquipmentType.CLOAKSCRAMBLER, 
		(int)EquipmentType.SHIELDDRAINER, (int)EquipmentType.INERTIADAMPENER, (int)EquipmentType.DRAG
	};
	
	/// <summary>
	/// Cycling order for BuyPart and SellPart. Each position has its own named list, and the chains
	/// in Load, OnPrevType, OnNextType and OnNextBatch match index i to a list by hand. Reordering
	/// this array means reordering those chains too.
	/// </summary>
	int[] partType = {
		(int)EquipmentType.DEFENCE_MATRIX, (int)EquipmentType.EXTRA_ARMOR, (int)EquipmentType.EXTENDED_CAPACITOR, 
		(int)EquipmentType.EXTENDED_CARGO, (int)EquipmentType.SCANNER,
		(int)EquipmentType.AFTERBURNER, (int)EquipmentType.AMPLIFIER
	};
	
	/// <summary>
	/// Offset of the first item shown, counted in the full list of the current type, including the
	/// duplicates that the sell pages skip.
	/// </summary>
	int currentIndex = 0;
	/// <summary>
	/// EquipmentType value of the page on screen. Load treats 0 as no page having been built yet
	/// and then falls back to the first type of the function.
	/// </summary>
	int currentType = 0;
	/// <summary>
	/// Position of the current type within the function's type array. OnPrevType and OnNextType
	/// step it with wraparound, and the batch handlers read it to rebuild the page.
	/// </summary>
	int currentTypeI = 0;
	
	/// <summary>
	/// Taken from the GameController-tagged object in Start. Every arrow and type handler uses it
	/// to play sound 0 before rebuilding the page.
	/// </summary>
	LoadScene loadScene;
	
	/// <summary>
	/// The open help panel, or null when none is open. OnHelp creates one only when this is null,
	/// and OnHelpClose destroys it and resets it to null.
	/// </summary>
	public GameObject panelHelp = null;
	#endregion
	
	#region OTHER METHODS
	
	// Use this for initialization
	void Start () {
		GameObject gc = null;
		// FindWithTag returns null when no object carries the tag; loadScene then stays unset.
		gc = GameObject.FindWithTag("GameController");
		if(gc != null)
		{
			loadScene = gc.GetComponent<LoadScene>();
		}
	
	}

	/// <summary>
	/// Ids already given a slot on the current sell page. AddSellEquipments clears it each time, so
	/// an id appears at most once per page. Duplicates still advance the position count, though, so
	/// owned ids [5, 5, 7] on page 0 fill only two slots.
	/// </summary>
	private System.Collections.Hashtable equipmentIds = new System.Collections.Hashtable();

	/// <summary>
	/// Sets the function and builds its first page. It also configures sellBtn on the buy pages and
	/// hides the title arrows for Recruit. Both the buy branches and the sell branches can read
	/// currentTypeI and currentType left over from an earlier Load on this instance.
	/// </summary>
	public void Load(SelectFunction _function, bool showSellButton = true)
	{
		function = _function;
		switch(function)
		{
			case SelectFunction.BuyMissile:
				// Show any missiles on sale.
				if(StarPortDataManager.Instance.missileOnSale.Count > 0)
				{
					// AddBuyEquipments sets currentType; currentTypeI stays at its value, which
					// for the first page is index 0, the DUMBFIRE entry.
					AddBuyEquipments(0, (int)EquipmentType.DUMBFIRE);
				}
				else
				{
					// Starts at 1 because index 0 was just checked through missileOnSale; only the
					// first type with stock is shown.
					for(int i = 1; i < missileType.Length; i++)
					{
						int t = missileType[i];
						// Equipment-backed types sit in equipmentOnSale at slot type - 21, the
						// same offset used by the 21 to 32 cases in the page builders.
						if(StarPortDataManager.Instance.equipmentOnSale[t - 21].Count > 0)
						{
							currentTypeI = i;
							AddBuyEquipments(0, t);
							break;
						}
					}
				}
				// With nothing of the kind on sale, the first type's empty page is built.
				if(currentType == 0) {
					// currentType is still 0 here only if no branch above built a page. In that
					// case the first type's page is drawn, and AddBuyEquipments shows emptyPanel.
					AddBuyEquipments(0, missileType[0]);
				}
				
				if(sellBtn != null) {
					if(showSellButton) {
						// Redirects the button to the warehouse handler for this category instead
						// of hiding it.
						sellBtn.functionName = "OnWarehouseWeapons";
					}
					else {
						// SetActiveRecursively deactivates the button together with all of its
						// children.
						sellBtn.gameObject.SetActiveRecursively(false);
					}
				}
				break;
			case SelectFunction.BuyLaser:
				// Same search as BuyMissile, over laserType with laserOnSale backing index 0.
				if(StarPortDataManager.Instance.laserOnSale.Count > 0)
				{
					AddBuyEquipments(0, (int)EquipmentType.BEAM);
				}
				else
				{
					for(int i = 1; i < laserType.Length; i++)
					{
						int t = laserType[i];
						if(StarPortDataManager.Instance.equipmentOnSale[t - 21].Count > 0)
						{
							currentTypeI = i;
							AddBuyEquipments(0, t);
							break;
						}
					}
				}
				if(currentType == 0) {
					AddBuyEquipments(0, laserType[0]);
				}
				if(sellBtn != null) {
					if(showSellButton) {
						sellBtn.functionName = "OnWarehouseWeapons";
					}
					else {
						sellBtn.gameObject.SetActiveRecursively(false);
					}
				}
				break;
			// Missiles are preferred, then lasers, then the equipment-backed weapon types.
			// currentTypeI is set only inside the loop, so it stays at its prior value when one of
			// the first two branches is taken.
			case SelectFunction.BuyWeapon:
				// Show any missiles on sale.
				if(StarPortDataManager.Instance.missileOnSale.Count > 0)
				{
					AddBuyEquipments(0, (int)EquipmentType.DUMBFIRE);
				}
				else if(StarPortDataManager.Instance.laserOnSale.Count > 0)
				{
					AddBuyEquipments(0, (int)EquipmentType.BEAM);
				}
				else
				{
					// When neither missiles nor lasers are on sale, the remaining weapon types
					// are tried in order.
					for(int i = 2; i < weaponType.Length; i++)
					{
						int t = weaponType[i];
						if(StarPortDataManager.Instance.equipmentOnSale[t - 21].Count > 0)
						{
							currentTypeI = i;
							AddBuyEquipments(0, t);
							break;
						}
					}
				}
				if(currentType == 0) {
					AddBuyEquipments(0, weaponType[0]);
				}
				
				if(sellBtn != null) {
					if(showSellButton) {
						sellBtn.functionName = "OnWarehouseWeapons";
					}
					else {
						sellBtn.gameObject.SetActiveRecursively(false);
					}
				}				
				break;
			// First keeps the type at the previous currentTypeI if anything of that type is still
			// owned, so reopening returns to the same category. Otherwise it falls back to the
			// first owned type in weaponType order. If nothing is owned at all, no page method
			// runs this call.
			case SelectFunction.SellWeapon:
				if(currentTypeI == 0 && SavedDataManager.Instance.missiles.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.DUMBFIRE);
				}
				else if(currentTypeI == 1 && SavedDataManager.Instance.lasers.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.BEAM);
				}
				else if(currentTypeI > 1 && SavedDataManager.Instance.equipments[weaponType[currentTypeI] - 21].Count > 0)
				{
					AddSellEquipments(0, weaponType[currentTypeI]);
				}
				else if(SavedDataManager.Instance.missiles.Count > 0) {
					AddSellEquipments(0, (int)EquipmentType.DUMBFIRE);
				}
				else if(SavedDataManager.Instance.lasers.Count > 0) {
					AddSellEquipments(0, (int)EquipmentType.BEAM);
				}
				else {
					for(int i = 2; i < weaponType.Length; i++)
					{
						int t = weaponType[i];
						if(SavedDataManager.Instance.equipments[t - 21].Count > 0)
						{
							// currentTypeI is an index into weaponType here, as it is read later.
							currentTypeI = i;
							currentType = t;
							AddSellEquipments(0, t);
							break;
						}
					}					
				}
				break;
			// Starts at 0 because all special types are equipment-backed; the first one with stock
			// wins.
			case SelectFunction.BuySpecial:
				for(int i = 0; i < specialType.Length; i++)
				{
					int t = specialType[i];
					if(StarPortDataManager.Instance.equipmentOnSale[t - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, t);
						break;
					}
				}
				if(currentType == 0) {
					// Nothing special is on sale, so the first type's empty page is built and
					// emptyPanel is shown.
					AddBuyEquipments(0, specialType[0]);
				}
				if(sellBtn != null) {
					if(showSellButton) {
						// Specials send a different warehouse handler name than weapons and parts.
						sellBtn.functionName = "OnWarehouseSupports";
					}
					else {
						sellBtn.gameObject.SetActiveRecursively(false);
					}
				}
				break;
			// Tries the previously viewed special type first, then scans from index 0 for any type
			// that is owned.
			case SelectFunction.SellSpecial:
				// currentTypeI keeps its value across Loads, so this reads whatever special index
				// was last viewed on this instance.
				if(SavedDataManager.Instance.equipments[specialType[currentTypeI] - 21].Count > 0)
				{
					AddSellEquipments(0, specialType[currentTypeI]);
				}
				else
				{
					for(int i = 0; i < specialType.Length; i++)
					{
						int t = specialType[i];
						if(SavedDataManager.Instance.equipments[t - 21].Count > 0)
						{
							currentTypeI = i;
							// Setting currentType here is repeated by AddSellEquipments, which
							// assigns it again from its argument.
							currentType = t;
							AddSellEquipments(0, t);
							break;
						}
					}
				}
				break;
			case SelectFunction.BuyPart:
				// Show first part that has some item on sale.
				if(StarPortDataManager.Instance.defendMatrices.Count > 0)
				{
					// AddBuyEquipments sets only currentType, so each branch sets currentTypeI
					// itself so that the type arrows start from the right position in partType.
					currentTypeI = 0;
					AddBuyEquipments(0, (int)EquipmentType.DEFENCE_MATRIX);
				}
				else if(StarPortDataManager.Instance.extraArmors.Count > 0)
				{
					currentTypeI = 1;
					AddBuyEquipments(0, (int)EquipmentType.EXTRA_ARMOR);
				}
				else if(StarPortDataManager.Instance.extendedCapacitors.Count > 0)
				{
					currentTypeI = 2;
					AddBuyEquipments(0, (int)EquipmentType.EXTENDED_CAPACITOR);
				}
				else if(StarPortDataManager.Instance.extendedCargos.Count > 0)
				{
					currentTypeI = 3;
					AddBuyEquipments(0, (int)EquipmentType.EXTENDED_CARGO);
				}
				else if(StarPortDataManager.Instance.scanners.Count > 0)
				{
					currentTypeI = 4;
					AddBuyEquipments(0, (int)EquipmentType.SCANNER);
				}
				else if(StarPortDataManager.Instance.afterBurners.Count > 0)
				{
					currentTypeI = 5;
					AddBuyEquipments(0, (int)EquipmentType.AFTERBURNER);
				}
				else if(StarPortDataManager.Instance.amplifiers.Count > 0)
				{
					currentTypeI = 6;
					AddBuyEquipments(0, (int)EquipmentType.AMPLIFIER);
				}
				if(currentType == 0) {
					// Reached only when every part list is empty, because each branch above sets
					// currentType to a nonzero part type.
					AddBuyEquipments(0, partType[0]);
				}
				
				if(sellBtn != null) {
					if(showSellButton) {
						sellBtn.functionName = "OnWarehouseParts";
					}
					else {
						sellBtn.gameObject.SetActiveRecursively(false);
					}
				}				
				break;
			case SelectFunction.SellPart:				
				// Show first part that has some item in possession.
				if(currentTypeI == 0 && SavedDataManager.Instance.defendMatrices.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.DEFENCE_MATRIX);
				}
				else if(currentTypeI == 1 && SavedDataManager.Instance.extraArmors.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.EXTRA_ARMOR);
				}
				else if(currentTypeI == 2 && SavedDataManager.Instance.extendedCapacitors.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.EXTENDED_CAPACITOR);
				}
				else if(currentTypeI == 3 && SavedDataManager.Instance.extendedCargos.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.EXTENDED_CARGO);
				}
				else if(currentTypeI == 4 && SavedDataManager.Instance.scanners.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.SCANNER);
				}
				else if(currentTypeI == 5 && SavedDataManager.Instance.afterBurners.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.AFTERBURNER);
				}
				else if(currentTypeI == 6 && SavedDataManager.Instance.amplifiers.Count > 0)
				{
					AddSellEquipments(0, (int)EquipmentType.AMPLIFIER);
				}
				else if(SavedDataManager.Instance.defendMatrices.Count > 0)
				{
					currentTypeI = 0;
					// Reading the type back from partType keeps currentType and currentTypeI
					// aligned.
					currentType = partType[currentTypeI];
					AddSellEquipments(0, currentType);
				}
				else if(SavedDataManager.Instance.extraArmors.Count > 0)
				{
					currentTypeI = 1;
					currentType = partType[currentTypeI];
					AddSellEquipments(0, currentType);
				}
				else if(SavedDataManager.Instance.extendedCapacitors.Count > 0)
				{
					currentTypeI = 2;
					currentType = partType[currentTypeI];
					AddSellEquipments(0, currentType);
				}
				else if(SavedDataManager.Instance.extendedCargos.Count > 0)
				{
					currentTypeI = 3;
					currentType = partType[currentTypeI];
					AddSellEquipments(0, currentType);
				}
				else if(SavedDataManager.Instance.scanners.Count > 0)
				{
					currentTypeI = 4;
					currentType = partType[currentTypeI];
					AddSellEquipments(0, currentType);
				}
				else if(SavedDataManager.Instance.afterBurners.Count > 0)
				{
					currentTypeI = 5;
					currentType = partType[currentTypeI];
					AddSellEquipments(0, currentType);
				}
				else if(SavedDataManager.Instance.amplifiers.Count > 0)
				{
					currentTypeI = 6;
					currentType = partType[currentTypeI];
					AddSellEquipments(0, currentType);
				}
				break;
			case SelectFunction.Recruit:
				// Crew pages have no types, so only the page arrows stay in use.
				leftTitleBtn.gameObject.SetActiveRecursively(false);
				rightTitleBtn.gameObject.SetActiveRecursively(false);
				AddCrew(0);
				break;
		}	
	}
	
	/// <summary>
	/// Builds one recruit page from the crew ids on offer. It skips any id already present in the
	/// player's crew record and shows the remaining ones from position _index onward, at most three
	/// per page. Example: 5 unhired crew with _index 3 gives SetBar(2, 1), so the right arrow is
	/// hidden and the left one shown.
	/// </summary>
	private void AddCrew(int _index)
	{
		// Shows every slot first; the unused ones are hidden again after filling.
		SetButtonsActive(0, true);
		currentIndex = _index;
		int offerCount = 0;
		int displayCount = 0;
		title.text = Language.Get("RECRUIT");
		foreach(int cid in StarPortDataManager.Instance.crews)
		{
			Crew crew = DataManager.Instance.GetCrew(cid);
			// A null entry in the saved crew record for this id means the crew member has not been
			// hired, so it counts as an offer.
			ItemBought crewMan = (ItemBought)SavedDataManager.Instance.crew[cid];
			if(crewMan == null)
			{
				// There is no upper bound on offerCount here; the displayCount check stops filling
				// after three slots while counting continues, so the dot bar still gets the full
				// total.
				if(offerCount >= currentIndex && displayCount < columnCount)
				{
					AddCrewButton(displayCount, crew);
					displayCount++;
				}

				// Counts every unhired crew member, including those before and after this page, so
				// the dot bar's page count covers all of them.
				offerCount++;
			}
		}
		// The empty panel is shown or hidden here and on the buy pages; the sell pages leave it
		// alone.
		if(offerCount <= 0) {
			// Only the recruit and buy pages set emptyPanel; AddSellEquipments leaves it in
			// whatever state it was in.
			emptyPanel.SetActiveRecursively(true);
			emptyLabel.text = Language.Get("NO_CREWMAN_AVAILABLE");
		}
		else {
			emptyPanel.SetActiveRecursively(false);
		}
		
		SetButtonsActive(displayCount, false);
		
		// Page count is ceil(offers / 3) and current page is ceil(index / 3). For example, 7
		// offers at index 3 give SetBar(3, 1).
		dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
			Mathf.CeilToInt((float)currentIndex / (float)columnCount));
		
		// An empty list hides both arrows regardless of what the dot bar reports.
		if(dotBar.current == 0 || offerCount == 0) {
			leftBtn.gameObject.SetActiveRecursively(false);
		}
		else {
			leftBtn.gameObject.SetActiveRecursively(true);
		}
		if(dotBar.current == dotBar.count - 1 || offerCount == 0)
		{
			rightBtn.gameObject.SetActiveRecursively(false);
		}
		else {
			rightBtn.gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Fills a slot with a crew member's name, price, icon and the three stats. Each stat shows the
	/// base value followed by the gain at the player's level, colored by the label's markup tags.
	/// The button sends a recruit message with the crew id.
	/// </summary>
	public void AddCrewButton(int _i, Crew _crew)
	{
		UIEquipment ue = equipBtns[_i].GetComponentInChildren<UIEquipment>();
		UIButtonMessageProp bp = equipBtns[_i].GetComponentInChildren<UIButtonMessageProp>();
		
		ue.name.text = _crew.name;
		// The level comes from the player's saved experience, and its id selects the
		// level-dependent stat values.
		Level lvl = DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);

		// Shows base plus bonus. With weapon 10 and GetWeapon returning 14, the text is 10
		// followed by +4 inside the color tag.
		ue.values[0].text = string.Format("{0}[6bff37]+{1}[-]",
					_crew.weapon,					
					_crew.GetWeapon(lvl.id) - _crew.weapon);
		ue.values[1].text = string.Format("{0}[6bff37]+{1}[-]",
					_crew.support,					
					_crew.GetSupport(lvl.id) - _crew.support);
		ue.values[2].text = string.Format("{0}[6bff37]+{1}[-]",
					_crew.part,					
					_crew.GetPart(lvl.id) - _crew.part);
		
		bp.functionName = (buyNEquip ? "OnRecruitCrewNEquip" : "OnRecruitCrew");
		// The recruit handler receives the crew id, not a list position.
		bp.commandParam = _crew.id;

		// The icon is loaded from Resources by the crew's icon name and set as the slot material's
		// main texture.
		ue.icon.material.SetTexture("_MainTex",
							(Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", _crew.icon)));
		// N0 formats with group separators and no decimals, so 12500 is shown as $12,500 under an
		// English culture.
		ue.price.text = string.Format("${0:N0}", _crew.referralFee);
	}
	
	/// <summary>
	/// Builds one recycle page from the player's owned items of _type. Items at list positions
	/// currentIndex to currentIndex+2 are shown, skipping any id already placed on this page. Each
	/// slot's commandParam holds the item's position in the owned list, so a recycle handler can
	/// find that exact entry. The page count is based on the full owned count.
	/// </summary>
	private void AddSellEquipments(int _index, int _type)
	{
		SetButtonsActive(0, true);
		// Clearing here makes duplicate suppression apply per page, not across pages.
		equipmentIds.Clear();
		
		currentIndex = _index;
		// The handlers and OnHelp read currentType afterwards, so it is stored before the page is
		// filled.
		currentType = _type;
		int offerCount = 0;
		int displayCount = 0;
		
		switch(currentType)
		{
			case (int)EquipmentType.DEFENCE_MATRIX:				
				foreach(ItemBought eq in SavedDataManager.Instance.defendMatrices)
				{
					// Window check. With currentIndex 3, only positions 3, 4 and 5 qualify, and a
					// repeated id inside that range is left out.
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						// Passes offerCount, the position in the owned list, so the recycle
						// message points at this entry rather than at the slot.
						AddPartSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				// offerCount has counted the whole list by this point, so the page count is
				// ceil(owned / 3).
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				
				break;
			case (int)EquipmentType.EXTRA_ARMOR:
				foreach(ItemBought eq in SavedDataManager.Instance.extraArmors)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddPartSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.EXTENDED_CAPACITOR:
				foreach(ItemBought eq in SavedDataManager.Instance.extendedCapacitors)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddPartSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.EXTENDED_CARGO:
				foreach(ItemBought eq in SavedDataManager.Instance.extendedCargos)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddPartSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.SCANNER:
				foreach(ItemBought eq in SavedDataManager.Instance.scanners)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddPartSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.AFTERBURNER:
				foreach(ItemBought eq in SavedDataManager.Instance.afterBurners)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddPartSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.AMPLIFIER:
				foreach(ItemBought eq in SavedDataManager.Instance.amplifiers)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddPartSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			// Missiles and lasers have their own owned lists and use the weapon sell button, which
			// picks the missile or laser recycle message.
			case (int)EquipmentType.DUMBFIRE:
				foreach(ItemBought eq in SavedDataManager.Instance.missiles)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddWeaponSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.BEAM:
				foreach(ItemBought eq in SavedDataManager.Instance.lasers)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						AddWeaponSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					offerCount++;
				}
				
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
				
			// Types 21 to 32 share one owned-list array indexed by type - 21 and one generic sell
			// button.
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
				foreach(ItemBought eq in SavedDataManager.Instance.equipments[currentType - 21])
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount
							&& equipmentIds[eq.id] == null)
					{
						equipmentIds[eq.id] = 1;
						// The generic sell button packs the type into commandParam along with the
						// list position.
						AddEquipmentSellButton(displayCount, eq, offerCount);
						displayCount++;
					}
					
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)offerCount / (float)columnCount),
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
		}
		
		// Hides the slots that this page did not fill.
		SetButtonsActive(displayCount, false);
		
		// The left arrow shows on every page after the first; the right arrow shows on every page
		// before the last, as reported by the dot bar.
		if(dotBar.current == 0)
		{
			leftBtn.gameObject.SetActiveRecursively(false);
		}
		else {
			leftBtn.gameObject.SetActiveRecursively(true);
		}
		if(dotBar.current == dotBar.count - 1)
		{
			rightBtn.gameObject.SetActiveRecursively(false);
		}
		else {
			rightBtn.gameObject.SetActiveRecursively(true);
		}

	}
	
	/// <summary>
	/// Builds one buy page from the starport's stock of _type, filling slots for list positions
	/// currentIndex to currentIndex+2. Unlike the sell page there is no id dedupe, and the dot bar
	/// uses the list's Count directly. After filling, it shows emptyPanel with the nothing-on-sale
	/// text when the list is empty and sets the arrows.
	/// </summary>
	private void AddBuyEquipments(int _index, int _type)
	{
		SetButtonsActive(0, true);
		
		currentIndex = _index;
		currentType = _type;
		int offerCount = 0;
		int displayCount = 0;
		
		switch(currentType)
		{
			case (int)EquipmentType.DEFENCE_MATRIX:				
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.defendMatrices)
				{
					// With currentIndex 6 and a list of 8, positions 6 and 7 fill slots 0 and 1,
					// and slot 2 is hidden afterwards.
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddPartButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				// Uses the list's Count rather than offerCount; without dedupe the two are equal.
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.defendMatrices.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.EXTRA_ARMOR:
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.extraArmors)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddPartButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.extraArmors.Count / (float)columnCount), 
						Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.EXTENDED_CAPACITOR:
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.extendedCapacitors)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddPartButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.extendedCapacitors.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.EXTENDED_CARGO:
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.extendedCargos)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddPartButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.extendedCargos.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.SCANNER:
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.scanners)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddPartButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.scanners.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.AFTERBURNER:
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.afterBurners)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddPartButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.afterBurners.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.AMPLIFIER:
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.amplifiers)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddPartButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.amplifiers.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.DUMBFIRE:
				// Missiles and lasers on sale use AddWeaponButton, which packs a fixed weapon type
				// into commandParam.
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.missileOnSale)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddWeaponButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.missileOnSale.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			case (int)EquipmentType.BEAM:
				foreach(EquipmentOnSale eq in StarPortDataManager.Instance.laserOnSale)
				{
					if(offerCount >= currentIndex && offerCount < currentIndex + columnCount)
					{
						AddWeaponButton(displayCount, eq);
						displayCount++;
					}
					offerCount++;
				}
				dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.laserOnSale.Count / (float)columnCount), 
					Mathf.CeilToInt((float)currentIndex / (float)columnCount));
				break;
			// Equipment-backed types go through AddButtonHelper, which updates offerCount and
			// displayCount by reference so the code after the switch sees the real totals.
			case 21:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 22:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 23:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 24:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 25:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 26:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 27:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 28:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 29:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 30:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 31:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
			case 32:
				AddButtonHelper(ref offerCount, ref displayCount, currentType-21);
				break;
		}
		
		// Hides the slots left over when fewer than three items fell on this page.
		SetButtonsActive(displayCount, false);
		// The label text is set every time, but emptyPanel becomes visible only when no item of
		// this type is on sale.
		emptyPanel.SetActiveRecursively(offerCount == 0);
		emptyLabel.text = Language.Get("NOTHING_ON_SALE");
		
		if(dotBar.current == 0)
		{
			leftBtn.gameObject.SetActiveRecursively(false);
		}
		else {
			leftBtn.gameObject.SetActiveRecursively(true);
		}
		// The right arrow is also hidden on an empty list, since there is no next page to go to.
		if(dotBar.current == dotBar.count - 1 || offerCount == 0)
		{
			rightBtn.gameObject.SetActiveRecursively(false);
		}
		else {
			rightBtn.gameObject.SetActiveRecursively(true);
		}
	}
	/// <summary>
	/// Fills the current buy page from equipmentOnSale[_itemTypeI]. i is the running list position
	/// and positionI the next free slot; both are passed by reference so the caller's counts
	/// advance too. It also sets the dot bar from that list's Count.
	/// </summary>
	private void AddButtonHelper(ref int i, ref int positionI, int _itemTypeI){
		foreach(EquipmentOnSale equipment in StarPortDataManager.Instance.equipmentOnSale[_itemTypeI])
		{
			if(i >= currentIndex && i < currentIndex + columnCount)
			{
				AddEquipmentButton(positionI, equipment);
				positionI++;
			}
			i++;
		}
		dotBar.SetBar(Mathf.CeilToInt((float)StarPortDataManager.Instance.equipmentOnSale[_itemTypeI].Count / (float)columnCount), 
			Mathf.CeilToInt((float)currentIndex / (float)columnCount));
	}
	
	/// <summary>
	/// Fills a slot with a ship part on sale. AssignDesc writes the name, stat labels and values,
	/// icon, ship types and the shared page title. The switch then sets the part's buy message, and
	/// the slot shows the buy price.
	/// </summary>
	public void AddPartButton(int _i, EquipmentOnSale _item)
	{
		UIEquipment ue = equipBtns[_i].GetComponentInChildren<UIEquipment>();
		UIButtonMessageProp bp = equipBtns[_i].GetComponentInChildren<UIButtonMessageProp>();

		// title is the single page label, so every filled slot writes it again and the last one
		// wins.
		UIEquipmentDesc.AssignDesc(_item.id, _item.type, 
			ue.name, ue.labels, ue.values, ue.icon, 
			ue.shipTypes, title, null, -1);
		
		switch(_item.type)
		{
			case (int)EquipmentType.DEFENCE_MATRIX:
				bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmDefendMatrixBuy");
				// In buy-and-equip mode, one handler serves every type, so the type is packed as
				// id + type * 1000; an id of 7 with a type of 5 gives 5007. Otherwise the per-type
				// handler receives the plain id.
				bp.commandParam = (buyNEquip ? (_item.id + _item.type*1000) : _item.id);
				break;
			case (int)EquipmentType.EXTRA_ARMOR:
				bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmExtraArmorBuy");
				bp.commandParam = (buyNEquip ? (_item.id + _item.type*1000) : _item.id);
				break;
			case (int)EquipmentType.EXTENDED_CAPACITOR:
				bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmExtendedCapacitorBuy");
				bp.commandParam = (buyNEquip ? (_item.id + _item.type*1000) : _item.id);
				break;
			case (int)EquipmentType.EXTENDED_CARGO:
				bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmExtendedCargoBuy");
				bp.commandParam = (buyNEquip ? (_item.id + _item.type*1000) : _item.id);
				break;
			case (int)EquipmentType.SCANNER:
				bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmScannerBuy");
				bp.commandParam = (buyNEquip ? (_item.id + _item.type*1000) : _item.id);
				break;
			case (int)EquipmentType.AFTERBURNER:
				bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmAfterBurnerBuy");
				bp.commandParam = (buyNEquip ? (_item.id + _item.type*1000) : _item.id);
				break;
			case (int)EquipmentType.AMPLIFIER:
				bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmAmplifierBuy");
				bp.commandParam = (buyNEquip ? (_item.id + _item.type*1000) : _item.id);
				break;
		}
		ue.price.text = string.Format("${0:N0}", _item.buyPrice);
	}
	
	/// <summary>
	/// Fills a recycle slot for an owned part. The fifth label is renamed to the recycle price
	/// caption, and the price comes from the part definition's recyclePrice, looked up by item id.
	/// commandParam holds the position in the owned list, as passed in by AddSellEquipments.
	/// </summary>
	public void AddPartSellButton(int _i, ItemBought _item, int _itemIndex)
	{
		UIEquipment ue = equipBtns[_i].GetComponentInChildren<UIEquipment>();
		UIButtonMessageProp bp = equipBtns[_i].GetComponentInChildren<UIButtonMessageProp>();

		UIEquipmentDesc.AssignDesc(_item.id, _item.type, 
			ue.name, ue.labels, ue.values, ue.icon, 
			ue.shipTypes, title, null, -1);
		// labels[4] is the caption next to the price; buy slots keep whatever AssignDesc put
		// there.
		ue.labels[4].text = Language.Get("Recycle Price");
		
		switch(_item.type)
		{
			case (int)EquipmentType.DEFENCE_MATRIX:
				// Each case looks up the definition of its own part type, because recyclePrice
				// lives on the typed record and not on ItemBought.
				DefendMatrix dm = DataManager.Instance.GetDefendMatrix(_item.id);
				bp.functionName = "OnRecycleDefenseMatrix";
				bp.commandParam = _itemIndex;
				ue.price.text = string.Format("${0:N0}", dm.recyclePrice);
				break;
			case (int)EquipmentType.EXTRA_ARMOR:				
				ExtraArmor em = DataManager.Instance.GetExtraArmor(_item.id);
				bp.functionName = "OnRecycleExtraArmor";
				bp.commandParam = _itemIndex;
				ue.price.text = string.Format("${0:N0}", em.recyclePrice);
				break;
			case (int)EquipmentType.EXTENDED_CAPACITOR:				
				ExtendedCapacitor ec = DataManager.Instance.GetExtendedCapacitor(_item.id);
				bp.functionName = "OnRecycleExtendedCapacitor";
				bp.commandParam = _itemIndex;
				ue.price.text = string.Format("${0:N0}", ec.recyclePrice);
				break;
			case (int)EquipmentType.EXTENDED_CARGO:				
				ExtendedCargo ep = DataManager.Instance.GetExtendedCargo(_item.id);
				bp.functionName = "OnRecycleExtendedCargo";
				bp.commandParam = _itemIndex;
				ue.price.text = string.Format("${0:N0}", ep.recyclePrice);
				break;
			case (int)EquipmentType.SCANNER:	
				Scanner sn = DataManager.Instance.GetScanner(_item.id);
				bp.functionName = "OnRecycleScanner";
				bp.commandParam = _itemIndex;
				ue.price.text = string.Format("${0:N0}", sn.recyclePrice);
				break;
			case (int)EquipmentType.AFTERBURNER:
				AfterBurner ab = DataManager.Instance.GetAfterBurner(_item.id);
				bp.functionName = "OnRecycleAfterBurner";
				bp.commandParam = _itemIndex;
				ue.price.text = string.Format("${0:N0}", ab.recyclePrice);
				break;
			case (int)EquipmentType.AMPLIFIER:
				Amplifier ap = DataManager.Instance.GetAmplifier(_item.id);
				bp.functionName = "OnRecycleAmplifier";
				bp.commandParam = _itemIndex;
				ue.price.text = string.Format("${0:N0}", ap.recyclePrice);
				break;
		}
	}

	/// <summary>
	/// Fills a recycle slot for an owned missile or laser. The weapon definition decides which
	/// recycle message is sent: MISSILE types send the missile message and every other type sends
	/// the laser message. commandParam is the item's position in its owned list.
	/// </summary>
	public void AddWeaponSellButton(int _i, ItemBought _item, int _itemIndex)
	{
		Weapon rpt = DataManager.Instance.GetWeapon(_item.id);
		UIEquipment ue = equipBtns[_i].GetComponentInChildren<UIEquipment>();
		UIButtonMessageProp bp = equipBtns[_i].GetComponentInChildren<UIButtonMessageProp>();

		UIEquipmentDesc.AssignDesc(_item.id, _item.type, 
			ue.name, ue.labels, ue.values, ue.icon, 
			ue.shipTypes, title, null, -1);
		ue.labels[4].text = Language.Get("Recycle Price");
		
		if(rpt.type == (int)WeaponType.MISSILE)
		{
			bp.functionName = "OnRecycleMissile";
		}
		else {
			bp.functionName = "OnRecycleLaser";
		}
		ue.price.text = string.Format("${0:N0}", rpt.recyclePrice);
		bp.commandParam = _itemIndex;
	}
	
	/// <summary>
	/// Fills a slot for a missile or laser on sale. Any type other than DUMBFIRE is treated as a
	/// laser. commandParam always packs the id with the DUMBFIRE or BEAM type times 1000, whichever
	/// buy message is chosen.
	/// </summary>
	public void AddWeaponButton(int _i, EquipmentOnSale _item)
	{
		UIEquipment ue = equipBtns[_i].GetComponentInChildren<UIEquipment>();
		UIButtonMessageProp bp = equipBtns[_i].GetComponentInChildren<UIButtonMessageProp>();

		UIEquipmentDesc.AssignDesc(_item.id, _item.type, 
			ue.name, ue.labels, ue.values, ue.icon, 
			ue.shipTypes, title, null, -1);
		
		if(_item.type == (int)EquipmentType.DUMBFIRE)
		{
			bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmMissileBuy");
			// Packs the fixed missile type, not _item.type, so a handler decoding the type sees
			// DUMBFIRE for every missile.
			bp.commandParam = _item.id + (int)EquipmentType.DUMBFIRE*1000;
		}
		else {
			bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmLaserBuy");
			bp.commandParam = _item.id + (int)EquipmentType.BEAM*1000;
		}
		ue.price.text = string.Format("${0:N0}", _item.buyPrice);
	}
	
	/// <summary>
	/// Fills a recycle slot for an owned item of the equipment-backed types. A single recycle
	/// handler serves all of them, so commandParam packs the owned-list position plus type * 1000;
	/// position 2 with a type of 24 gives 24002.
	/// </summary>
	public void AddEquipmentSellButton(int _i, ItemBought _item, int _itemIndex)
	{
		Equipment equipment = DataManager.Instance.GetEquipment(_item.type, _item.id);
		
		UIEquipment ue = equipBtns[_i].GetComponentInChildren<UIEquipment>();
		UIButtonMessageProp bp = equipBtns[_i].GetComponentInChildren<UIButtonMessageProp>();

		UIEquipmentDesc.AssignDesc(_item.id, _item.type, 
			ue.name, ue.labels, ue.values, ue.icon, 
			ue.shipTypes, title, null, -1);
		ue.labels[4].text = Language.Get("Recycle Price");
		ue.price.text = string.Format("${0:N0}", equipment.recyclePrice);
		bp.functionName = "OnRecycleEquipment";
		bp.commandParam = _itemIndex + _item.type*1000;
	}

	/// <summary>
	/// Fills a slot for an equipment-backed item on sale. commandParam packs id + type * 1000 in
	/// both buy modes, so the handler can tell which equipmentOnSale slot the id belongs to.
	/// </summary>
	public void AddEquipmentButton(int _i, EquipmentOnSale _item)
	{
		Equipment equipment = DataManager.Instance.GetEquipment(_item.type, _item.id);
		
		UIEquipment ue = equipBtns[_i].GetComponentInChildren<UIEquipment>();
		UIButtonMessageProp bp = equipBtns[_i].GetComponentInChildren<UIButtonMessageProp>();
		
		UIEquipmentDesc.AssignDesc(_item.id, _item.type, 
			ue.name, ue.labels, ue.values, ue.icon, 
			ue.shipTypes, title, null, -1);
		
		ue.price.text = string.Format("${0:N0}", _item.buyPrice);
		bp.functionName = (buyNEquip ? "OnConfirmEquipmentBuyNEquip" : "OnConfirmEquipmentBuy");
		bp.commandParam = _item.id + _item.type*1000;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Steps backward through the function's type array with wraparound and shows the first other
	/// type that has items. It tries each other index once, so if none has items, the page and
	/// currentTypeI stay as they are. Example for missileType at index 0: j=1 gives -1+3=2, then
	/// j=2 gives 1.
	/// </summary>
	private void OnPrevType()
	{
		loadScene.PlaySfx(0);
		
		// Overwritten on the first loop pass; the loop never revisits the current index.
		int i = currentTypeI;
		switch(function)
		{
			case SelectFunction.BuyMissile:
				for(int j = 1; j < missileType.Length; j++)
				{
					i = currentTypeI - j;
					// C# keeps the sign with %, so negative indices are wrapped by adding the
					// length instead.
					if(i < 0)
					{
						i += missileType.Length;
					}
					Debug.Log(i);
					// Index 0 of missileType is checked through missileOnSale; the other indices
					// are checked through equipmentOnSale.
					if(i == 0 && StarPortDataManager.Instance.missileOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, missileType[currentTypeI]);
						break;
					}
					else if(i > 0 && StarPortDataManager.Instance.equipmentOnSale[missileType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, missileType[currentTypeI]);
						break;
					}
				}
				break;
			case SelectFunction.BuyLaser:
				for(int j = 1; j < laserType.Length; j++)
				{
					i = currentTypeI - j;
					if(i < 0)
					{
						i += laserType.Length;
					}
					Debug.Log(i);
					if(i == 0 && StarPortDataManager.Instance.laserOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, laserType[currentTypeI]);
						break;
					}
					else if(i > 0 && StarPortDataManager.Instance.equipmentOnSale[laserType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, laserType[currentTypeI]);
						break;
					}
				}
				break;
			// The index decides which list is checked: 0 uses missileOnSale, 1 uses laserOnSale,
			// and higher indices use equipmentOnSale.
			case SelectFunction.BuyWeapon:
				for(int j = 1; j < weaponType.Length; j++)
				{
					i = currentTypeI - j;
					if(i < 0)
					{
						i += weaponType.Length;
					}
					// Show any missiles on sale.
					if(i == 0 && StarPortDataManager.Instance.missileOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, weaponType[currentTypeI]);
						break;
					}
					else if(i == 1 && StarPortDataManager.Instance.laserOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, weaponType[currentTypeI]);
						break;
					}
					else if(i > 1 && StarPortDataManager.Instance.equipmentOnSale[weaponType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, weaponType[currentTypeI]);
						break;
					}
				}
				break;
			// The owned lists are checked with the same index split as BuyWeapon.
			// AddSellEquipments sets currentType from the weaponType entry.
			case SelectFunction.SellWeapon:
				for(int j = 1; j < weaponType.Length; j++)
				{
					i = currentTypeI - j;
					if(i < 0)
					{
						i += weaponType.Length;
					}
					if(i == 0 && SavedDataManager.Instance.missiles.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, weaponType[currentTypeI]);
						break;
					}
					else if(i == 1 && SavedDataManager.Instance.lasers.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, weaponType[currentTypeI]);
						break;
					}
					else if(i > 1 && SavedDataManager.Instance.equipments[weaponType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, weaponType[currentTypeI]);
						break;
					}
				}
				break;
			// Every special type is equipment-backed, so one check covers all indices.
			case SelectFunction.BuySpecial:
				for(int j = 1; j < specialType.Length; j++)
				{
					i = currentTypeI - j;
					if(i < 0)
					{
						i += specialType.Length;
					}
					
					if(StarPortDataManager.Instance.equipmentOnSale[specialType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, specialType[currentTypeI]);
						break;
					}
				}
				break;
			case SelectFunction.SellSpecial:
				for(int j = 1; j < specialType.Length; j++)
				{
					i = currentTypeI - j;
					if(i < 0)
					{
						i += specialType.Length;
					}
					
					// Only owned special types are visited, so the arrows skip types the player
					// holds none of.
					if(SavedDataManager.Instance.equipments[specialType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						currentType = specialType[currentTypeI];
						AddSellEquipments(0, currentType);
						break;
					}
				}
				break;
			case SelectFunction.BuyPart:
				// Show first part that has some item on sale.
				for(int j = 1; j < partType.Length; j++)
				{
					i = currentTypeI - j;
					if(i < 0)
					{
						i += partType.Length;
					}
					// Each index is matched to its own part list, in the same order as partType.
					if(i == 0 && StarPortDataManager.Instance.defendMatrices.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 1 && StarPortDataManager.Instance.extraArmors.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 2 && StarPortDataManager.Instance.extendedCapacitors.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 3 && StarPortDataManager.Instance.extendedCargos.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 4 && StarPortDataManager.Instance.scanners.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 5 && StarPortDataManager.Instance.afterBurners.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 6 && StarPortDataManager.Instance.amplifiers.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
				}
				break;
			case SelectFunction.SellPart:
				// Show first part that has some item in possession.
				for(int j = 1; j < partType.Length; j++)
				{
					i = currentTypeI - j;					
					if(i < 0)
					{
						i += partType.Length;
					}
					// The owned part lists follow the same index order as the on-sale ones.
					if(i == 0 && SavedDataManager.Instance.defendMatrices.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 1 && SavedDataManager.Instance.extraArmors.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 2 && SavedDataManager.Instance.extendedCapacitors.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 3 && SavedDataManager.Instance.extendedCargos.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 4 && SavedDataManager.Instance.scanners.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 5 && SavedDataManager.Instance.afterBurners.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 6 && SavedDataManager.Instance.amplifiers.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
				}
				break;
		}
	}
	/// <summary>
	/// Steps forward through the function's type array, wrapping with %, and shows the first other
	/// type that has items. For example, at index 2 of a 3-entry array it tries 0, then 1. If none
	/// qualifies, nothing changes.
	/// </summary>
	private void OnNextType()
	{
		loadScene.PlaySfx(0);
		
		int i = currentTypeI;
		switch(function)
		{
			case SelectFunction.BuyMissile:
				for(int j = 1; j < missileType.Length; j++)
				{
					// (currentTypeI + j) % Length stays in range because both terms are
					// non-negative.
					i = (currentTypeI + j) % missileType.Length;
					if(i == 0 && StarPortDataManager.Instance.missileOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, missileType[currentTypeI]);
						break;
					}
					else if(i > 0 && StarPortDataManager.Instance.equipmentOnSale[missileType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, missileType[currentTypeI]);
						break;
					}
				}
				break;
			case SelectFunction.BuyLaser:
				for(int j = 1; j < laserType.Length; j++)
				{
					i = (currentTypeI + j) % laserType.Length;
					if(i == 0 && StarPortDataManager.Instance.laserOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, laserType[currentTypeI]);
						break;
					}
					else if(i > 0 && StarPortDataManager.Instance.equipmentOnSale[laserType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, laserType[currentTypeI]);
						break;
					}
				}
				break;
			case SelectFunction.BuyWeapon:
				for(int j = 1; j < weaponType.Length; j++)
				{
					i = (currentTypeI + j) % weaponType.Length;
					// Show any missiles on sale.
					if(i == 0 && StarPortDataManager.Instance.missileOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, weaponType[currentTypeI]);
						break;
					}
					else if(i == 1 && StarPortDataManager.Instance.laserOnSale.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, weaponType[currentTypeI]);
						break;
					}
					else if(i > 1 && StarPortDataManager.Instance.equipmentOnSale[weaponType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, weaponType[currentTypeI]);
						break;
					}
				}
				break;
			case SelectFunction.SellWeapon:
				for(int j = 1; j < weaponType.Length; j++)
				{
					i = (currentTypeI + j) % weaponType.Length;
					if(i == 0 && SavedDataManager.Instance.missiles.Count > 0)
					{
						currentTypeI = i;
						// Setting currentType before the call matches what AddSellEquipments
						// assigns from its argument.
						currentType = weaponType[currentTypeI];
						AddSellEquipments(0, currentType);
						break;
					}
					else if(i == 1 && SavedDataManager.Instance.lasers.Count > 0)
					{
						currentTypeI = i;
						currentType = weaponType[currentTypeI];
						AddSellEquipments(0, currentType);
						break;
					}
					else if(i > 1 && SavedDataManager.Instance.equipments[weaponType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						currentType = weaponType[currentTypeI];
						AddSellEquipments(0, currentType);
						break;
					}
				}
				break;
			case SelectFunction.BuySpecial:
				for(int j = 1; j < specialType.Length; j++)
				{
					// With 8 special types, index 7 plus 1 wraps to 0.
					i = (currentTypeI + j) % specialType.Length;
					
					if(StarPortDataManager.Instance.equipmentOnSale[specialType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, specialType[currentTypeI]);
						break;
					}
				}
				break;
			case SelectFunction.SellSpecial:
				for(int j = 1; j < specialType.Length; j++)
				{
					i = (currentTypeI + j) % specialType.Length;
					
					if(SavedDataManager.Instance.equipments[specialType[i] - 21].Count > 0)
					{
						currentTypeI = i;
						currentType = specialType[currentTypeI];
						AddSellEquipments(0, currentType);
						break;
					}
				}
				break;
			case SelectFunction.BuyPart:
				// Show first part that has some item on sale.
				for(int j = 1; j < partType.Length; j++)
				{
					// Forward search over the seven part lists, using the same index mapping as
					// OnPrevType.
					i = (currentTypeI + j) % partType.Length;
					if(i == 0 && StarPortDataManager.Instance.defendMatrices.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 1 && StarPortDataManager.Instance.extraArmors.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 2 && StarPortDataManager.Instance.extendedCapacitors.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 3 && StarPortDataManager.Instance.extendedCargos.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 4 && StarPortDataManager.Instance.scanners.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 5 && StarPortDataManager.Instance.afterBurners.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 6 && StarPortDataManager.Instance.amplifiers.Count > 0)
					{
						currentTypeI = i;
						AddBuyEquipments(0, partType[currentTypeI]);
						break;
					}
				}
				break;			
			case SelectFunction.SellPart:
				// Show first part that has some item in possession.
				for(int j = 1; j < partType.Length; j++)
				{
					// Same forward search over the player's owned part lists.
					i = (currentTypeI + j) % partType.Length;
					if(i == 0 && SavedDataManager.Instance.defendMatrices.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 1 && SavedDataManager.Instance.extraArmors.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 2 && SavedDataManager.Instance.extendedCapacitors.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 3 && SavedDataManager.Instance.extendedCargos.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 4 && SavedDataManager.Instance.scanners.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 5 && SavedDataManager.Instance.afterBurners.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
					else if(i == 6 && SavedDataManager.Instance.amplifiers.Count > 0)
					{
						currentTypeI = i;
						AddSellEquipments(0, partType[currentTypeI]);
						break;
					}
				}
				break;
		}
	}
	/// <summary>
	/// Moves one page back, clamped at 0, and rebuilds the page for the current type and function.
	/// Buy pages rebuild from the type array entry at currentTypeI; the sell special and part pages
	/// rebuild from currentType.
	/// </summary>
	private void OnPrevBatch()
	{
		loadScene.PlaySfx(0);
		switch(function)
		{
			case SelectFunction.BuyMissile:
				// Max keeps the offset from going negative, so index 2 moves to 0 rather than -1.
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddBuyEquipments(currentIndex, missileType[currentTypeI]);
				break;
			case SelectFunction.BuyLaser:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddBuyEquipments(currentIndex, laserType[currentTypeI]);
				break;
			case SelectFunction.BuyWeapon:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddBuyEquipments(currentIndex, weaponType[currentTypeI]);
				break;
			case SelectFunction.BuySpecial:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddBuyEquipments(currentIndex, specialType[currentTypeI]);
				break;
			case SelectFunction.BuyPart:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddBuyEquipments(currentIndex, partType[currentTypeI]);
				break;
			case SelectFunction.Recruit:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				// AddCrew recounts the unhired crew, so the page reflects hires made since the
				// last build.
				AddCrew(currentIndex);
				break;				
			case SelectFunction.SellWeapon:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddSellEquipments(currentIndex, weaponType[currentTypeI]);
				break;
			case SelectFunction.SellSpecial:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddSellEquipments(currentIndex, currentType);
				break;
			case SelectFunction.SellPart:
				currentIndex = Mathf.Max(currentIndex - columnCount, 0);
				AddSellEquipments(currentIndex, currentType);
				break;
		}
	}
	
	/// <summary>
	/// Moves one page forward, clamped to the list's Count, and rebuilds. For example, 7 items at
	/// index 3 go to min(6, 7) = 6, a page with one item. The right arrow is hidden on the last
	/// page, which keeps normal use from moving past it.
	/// </summary>
	private void OnNextBatch()
	{
		loadScene.PlaySfx(0);
		switch(function)
		{
			case SelectFunction.BuyMissile:
				currentIndex = Mathf.Min(
					currentIndex + columnCount, 
					(currentType == (int)EquipmentType.DUMBFIRE ? StarPortDataManager.Instance.missileOnSale.Count : StarPortDataManager.Instance.equipmentOnSale[currentType - 21].Count));
				AddBuyEquipments(currentIndex, missileType[currentTypeI]);
				break;
			case SelectFunction.BuyLaser:
				currentIndex = Mathf.Min(
					currentIndex + columnCount, 
					(currentType == (int)EquipmentType.BEAM ? StarPortDataManager.Instance.laserOnSale.Count : StarPortDataManager.Instance.equipmentOnSale[currentType - 21].Count));
				AddBuyEquipments(currentIndex, laserType[currentTypeI]);
				break;
			case SelectFunction.BuyWeapon:
				// The clamp has to use the list that actually backs currentType, which differs
				// between missiles, lasers and equipment-backed weapons.
				switch(currentType)
				{
					case (int)EquipmentType.DUMBFIRE:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.missileOnSale.Count);
						break;
					case (int)EquipmentType.BEAM:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.laserOnSale.Count);
						break;
					case 23:
					case 24:
					case 25:
					case 26:
						currentIndex = Mathf.Min(
						currentIndex + columnCount, 
						StarPortDataManager.Instance.equipmentOnSale[currentType - 21].Count);
						break;
				}
				AddBuyEquipments(currentIndex, weaponType[currentTypeI]);
				break;
			case SelectFunction.BuySpecial:
				currentIndex = Mathf.Min(
					currentIndex + columnCount, 
					StarPortDataManager.Instance.equipmentOnSale[currentType - 21].Count);
				AddBuyEquipments(currentIndex, specialType[currentTypeI]);
				break;
			case SelectFunction.BuyPart:
				switch(currentType)
				{
					case (int)EquipmentType.DEFENCE_MATRIX:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.defendMatrices.Count);
						break;
					case (int)EquipmentType.EXTRA_ARMOR:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.extraArmors.Count);
						break;
					case (int)EquipmentType.EXTENDED_CAPACITOR:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.extendedCapacitors.Count);
						break;
					case (int)EquipmentType.EXTENDED_CARGO:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.extendedCargos.Count);
						break;
					case (int)EquipmentType.SCANNER:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.scanners.Count);
						break;
					case (int)EquipmentType.AFTERBURNER:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.afterBurners.Count);
						break;
					case (int)EquipmentType.AMPLIFIER:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							StarPortDataManager.Instance.amplifiers.Count);
						break;
				}
				AddBuyEquipments(currentIndex, partType[currentTypeI]);
				break;
			case SelectFunction.Recruit:
				// No clamp here; AddCrew hides the right arrow on the last page of unhired crew.
				currentIndex = currentIndex + columnCount;
				AddCrew(currentIndex);
				break;
			case SelectFunction.SellWeapon:
				switch(currentType)
				{
					case (int)EquipmentType.DUMBFIRE:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.missiles.Count);
						break;
					case (int)EquipmentType.BEAM:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.lasers.Count);
						break;
					case 23:
					case 24:
					case 25:
					case 26:
						currentIndex = Mathf.Min(
						currentIndex + columnCount, 
						SavedDataManager.Instance.equipments[currentType - 21].Count);
						break;
				}
				// Sell pages rebuild from currentType, which the type handlers and Load keep in
				// step with currentTypeI.
				AddSellEquipments(currentIndex, currentType);
				break;
			case SelectFunction.SellSpecial:
				currentIndex = Mathf.Min(
					currentIndex + columnCount, 
					SavedDataManager.Instance.equipments[currentType - 21].Count);
				// Specials are all equipment-backed, so one clamp covers every type.
				AddSellEquipments(currentIndex, currentType);
				break;
			case SelectFunction.SellPart:
				switch(currentType)
				{
					case (int)EquipmentType.DEFENCE_MATRIX:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.defendMatrices.Count);
						break;
					case (int)EquipmentType.EXTRA_ARMOR:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.extraArmors.Count);
						break;
					case (int)EquipmentType.EXTENDED_CAPACITOR:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.extendedCapacitors.Count);
						break;
					case (int)EquipmentType.EXTENDED_CARGO:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.extendedCargos.Count);
						break;
					case (int)EquipmentType.SCANNER:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.scanners.Count);
						break;
					case (int)EquipmentType.AFTERBURNER:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.afterBurners.Count);
						break;
					case (int)EquipmentType.AMPLIFIER:
						currentIndex = Mathf.Min(
							currentIndex + columnCount, 
							SavedDataManager.Instance.amplifiers.Count);
						break;
				}
				// The inner switch clamps against the owned list of the current part type before
				// rebuilding.
				AddSellEquipments(currentIndex, currentType);
				break;
		}
	}
	
	/// <summary>
	/// Rebuilds the buy page at the current offset and type, re-reading the starport's stock. It
	/// always uses the buy path, whatever the current function is.
	/// </summary>
	public void Refresh()
	{
		AddBuyEquipments(currentIndex, currentType);
	}
	
	/// <summary>
	/// Sets every slot from _fromIndex to the end of equipBtns. The page builders call it with (0,
	/// true) before filling and with (displayCount, false) afterwards to hide the slots left
	/// unused.
	/// </summary>
	private void SetButtonsActive(int _fromIndex, bool _status)
	{
		for(int i = _fromIndex; i < equipBtns.Length; i++)
		{
			equipBtns[i].SetActiveRecursively(_status);
		}
	}
	
	#region help
	/// <summary>
	/// Opens a single help panel explaining the current equipment type. A second call does nothing
	/// while a panel exists. The message text is looked up under EquipmentHelp followed by the
	/// currentType number, so a currentType of 22 reads EquipmentHelp22.
	/// </summary>
	private void OnHelp()
	{
		if(panelHelp == null)
		{
			loadScene.PlaySfx(0);
			
			// The prefab is loaded from Resources and cast to GameObject; Instantiate's world
			// placement is replaced right after by the local transform reset.
			panelHelp = (GameObject)GameObject.Instantiate(Resources.Load("UI/Widgets/Panel Help"), new Vector3(0,0,0), Quaternion.identity);
			// Setting transform.parent keeps the world pose, so position, rotation and scale are
			// reset afterwards to sit at the parent's origin with unit scale.
			panelHelp.transform.parent = transform.parent;
			panelHelp.transform.localPosition = Vector3.zero;
			panelHelp.transform.localRotation = Quaternion.identity;
			panelHelp.transform.localScale = Vector3.one;
			
			// The first message label of the panel carries the help text.
			UIMessageBoxNew messageBox = panelHelp.GetComponent<UIMessageBoxNew>();
			messageBox.guiMessages[0].text = 
					(Language.Get(string.Format("EquipmentHelp{0}", currentType)));
		}
	}
	
	/// <summary>
	/// Destroys the open help panel and clears the reference so OnHelp can open a new one.
	/// </summary>
	private void OnHelpClose()
	{
		if(panelHelp != null)
		{
			GameObject.Destroy(panelHelp);
			// Destroy only takes effect later in the frame, so the reference is cleared here to
			// mark the panel as gone immediately.
			panelHelp = null;
		}
	}
	#endregion
	#endregion
}
