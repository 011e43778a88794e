/*
 * Builds and runs a warehouse screen that lists the player's owned items that are not fitted. Load
 * picks crew, weapons or equipment. Crew items are built in one pass, with every unfitted entry
 * placed as a button. Weapons and equipment are paged. For these, a per-category loader builds one
 * window of Constant.itemPerPage buttons, starting at an index into the unfitted items. It hands
 * that window to the scroll with a forward or backward flag. The loaders share the fields
 * indexFrom and currentType, and the filter handlers reset both before reloading. Destroy starts
 * the hide animations, and Update removes the object once that time has passed.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Sits on the warehouse screen object. The public widget fields must be wired in the scene,
/// because every loader and Start use them without null checks.
/// </summary>
public class UIWarehouse : MonoBehaviour
{
	/// <summary>
	/// Scroll container that becomes the parent of every created button. Its buttons list is read
	/// by CheckEmpty and by each paged loader to find the current scroll offset.
	/// </summary>
	public UIScroll scroll;
	/// <summary>
	/// Header widget; the weapon and equipment loaders call SwitchTexture on it with a different
	/// last argument per category.
	/// </summary>
	public UIAnimatedWidget label;
	public UIMenuButton backBtn;
	/// <summary>
	/// Filter bar; after each weapon or equipment load, it is sent SetButtonPress with currentType
	/// so that the matching filter button shows as pressed.
	/// </summary>
	public UIMenuButton filterPanel;
	/// <summary>
	/// Widget that CheckEmpty shows when the scroll holds no buttons and hides otherwise.
	/// </summary>
	public UIAnimatedWidget empty;
	
	/// <summary>
	/// Set by Destroy and cleared by Update just before the object is destroyed, so the destroy
	/// happens once.
	/// </summary>
	private bool waitingToDestroy = false;
	private float timeToDestroy;
	/// <summary>
	/// Category shown by the weapon and equipment paths. It starts on DefendMatrix, so the first
	/// Equipment load shows defend matrices. Load replaces it with Missile for the Weapon path.
	/// </summary>
	private int currentType = Constant.warehouseTypes.DefendMatrix;
	/// <summary>
	/// First unfitted-item index of the page currently loaded. -1 means no page, so the first
	/// request for index 0 passes the equality guard in each loader, and 0 &gt; -1 marks it as a
	/// forward load.
	/// </summary>
	private int indexFrom = -1;
	private float accumulatedTime;
	
	private WarehouseType warehouseType;
	
	/// <summary>
	/// Only LoadCrews adds to this list, which Destroy walks to hide buttons. The weapon and
	/// equipment loaders reset it to empty and pass their buttons to the scroll through a Queue
	/// instead.
	/// </summary>
	private ArrayList buttons = null;

	/// <summary>
	/// Scene controller found in Start; only the filter handlers use it, to play a sound.
	/// </summary>
	private LoadScene loadScene;
	
	/// <summary>
	/// Shows the back button with an animation time of 0.5, then caches the LoadScene component
	/// used later for sound effects.
	/// </summary>
	private void Start(){
		backBtn.Show(0, 0.5f);
		
		// FindWithTag returns the first active object tagged GameController; GetComponent on the
		// next line expects that object to carry LoadScene.
		GameObject obj = GameObject.FindWithTag("GameController");
		loadScene = obj.GetComponent<LoadScene>();
	}
	
	/// <summary>
	/// Countdown that is armed by Destroy. It sums Time.deltaTime each frame until the hide
	/// animation length has passed.
	/// </summary>
	private void Update(){
		if(waitingToDestroy){
			accumulatedTime += Time.deltaTime;
			
			// Strict comparison: with Destroy(0.5f) and frames of 0.1s, the object is removed on
			// the sixth frame, when the sum first exceeds 0.5, not when it equals it.
			if(accumulatedTime > timeToDestroy){
				waitingToDestroy = false;
				
				//Destroy
				GameObject.Destroy(this.gameObject);
			}
		}
	}
	
	//Check
	private void CheckEmpty(){
		// A null list and an empty list count the same, so the empty label also appears before the
		// scroll has ever received buttons.
		if(scroll.buttons == null || scroll.buttons.Count <= 0){
			empty.Show(0, 0);
		}else{
			empty.Hide(0, 0);
		}
	}
	
//Load
	public void Load(WarehouseType _warehouseType){
		// The warehouse type is stored, but only this switch reads it. A value outside the three
		// cases loads nothing and leaves the screen unchanged.
		warehouseType = _warehouseType;
		switch(warehouseType){
		// Weapon always starts on missiles, whatever currentType held before; the filter handler
		// can then switch to lasers.
		case WarehouseType.Weapon:			
			currentType = Constant.warehouseTypes.Missile;
			LoadWeapons();			
			break;
		// Equipment keeps the current currentType, which is DefendMatrix on a fresh screen or the
		// last equipment filter chosen.
		case WarehouseType.Equipment:
			LoadEquipments();
			break;
		case WarehouseType.Crew:
			LoadCrews();
			break;
		}
	}
	
/*
 * Crew Loading
 */
	public void LoadCrews(){
		// Crew is not paged: every unfitted crew entry becomes a button in one pass. The buttons
		// are kept in the buttons field, so Destroy can hide them later.
		buttons = new ArrayList();
		
		//LoadCrews
		int row = 0, col = 0;
		// Each entry's value is cast to ItemBought; an entry of another type would throw an
		// InvalidCastException here.
		foreach(DictionaryEntry pair in SavedDataManager.Instance.crew)
		{
			ItemBought tempItemBought = (ItemBought)pair.Value;
			
			// Fitted crew are skipped, so only crew that are free to equip appear.
			if(tempItemBought.fitted == false){
				Crew crew = DataManager.Instance.GetCrew(tempItemBought.id);
				
				// Each button is a fresh copy of the crew button prefab, loaded from Resources by
				// path. The target position set below decides where it ends up.
				GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI FittingBtnCrew"), new Vector3(0, 1f, 60), Quaternion.identity);
				
				//Retrieve the components
				GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
				// Both lookups search the new button and its children. The code below expects both
				// components to exist in the prefab.
				UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
				UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
				
				//Calculate position
				guiTexture.pixelInset = new Rect(-Constant.warehouseButtonRect.width, 
				                                 Constant.warehouseButtonRect.y - row*(Constant.warehouseButtonRect.height + Constant.warehouseButtonRect.x),
				                                 Constant.warehouseButtonRect.width, 
				                                 Constant.warehouseButtonRect.height);
				// The inset above starts the button one width left of zero, and targetPosition is
				// where it should end up. The x step uses the rect's own x as spacing; for
				// example, with x 10 and width 100, columns 0, 1 and 2 sit at 10, 120 and 230. row
				// stays 0 in this loop, so every y is warehouseButtonRect.y.
				guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.warehouseButtonRect.x)*col, 
				                                           Constant.warehouseButtonRect.y - row*(Constant.warehouseButtonRect.height + Constant.warehouseButtonRect.x));
				
				//Set the GUITexts
				guiEquipment.name.text = crew.name;
				
				//Labels
				guiEquipment.labels[0].text = "Ability";
				guiEquipment.labels[1].text = "Engineering";
				guiEquipment.labels[2].text = "Driving";
				
				guiEquipment.values[0].text = string.Format("{0}", crew.boost);
				guiEquipment.values[1].text = string.Format("{0}", crew.engineering);
				guiEquipment.values[2].text = string.Format("{0}", crew.driving);
				
				//Load icon
				guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", crew.icon)));
				
				//Remote Scripts
				guiMenuButton.commandToSend = "OnEquipCrew";
				// Crew buttons carry the crew id as their parameter. The paged loaders instead
				// pass the item's position in its saved list.
				guiMenuButton.commandParam = tempItemBought.id;
				
				// Parenting to the scroll keeps the button under the scroll container with the
				// other buttons.
				warehouseBtn.transform.parent = scroll.transform;
				
				// col advances only for crew that got a button, so there are no gaps for fitted
				// crew.
				++col;
				
				// Kept here so Destroy can hide this button, and so it can be sent to the scroll
				// below as one list.
				buttons.Add(guiMenuButton);
			}
		}
		
		// Unity's SendMessage calls OnButtonAdded on the scroll before returning, so the scroll
		// has handled the list by the time CheckEmpty runs.
		scroll.SendMessage("OnButtonAdded", buttons);
		
		//Show or Hide empty label
		CheckEmpty();
	}
	
	/*
	 * Weapons Loading
	 */
	public void LoadWeapons(){
		// Clears the buttons list, loads the first page of the chosen weapon category, swaps the
		// header texture and syncs the filter bar. The page loaders take 0 so the view starts at
		// the first unfitted item.
		buttons = new ArrayList();
		
		// Only Missile and Laser are handled. Any other currentType loads nothing, but the
		// broadcast and CheckEmpty below still run.
		switch(currentType){
		case Constant.warehouseTypes.Missile:			
			LoadMissiles(0);
			label.SwitchTexture(0, 1, 7);
			break;
		case Constant.warehouseTypes.Laser:
			LoadLasers(0);
			label.SwitchTexture(0, 1, 8);
			break;
		}
		// BroadcastMessage reaches the filter panel and all of its children, so each filter button
		// can compare its own type with currentType.
		filterPanel.BroadcastMessage("SetButtonPress", currentType);
		
		//Show or Hide empty label
		CheckEmpty();
	}
	
	/*
	 * Equipments Loading
	 */
	public void LoadEquipments(){
		// Equipment counterpart of LoadWeapons: the same reset, then a first page of the current
		// equipment category, the header texture and the filter bar sync.
		buttons = new ArrayList();
		
		// Seven equipment categories each map to their own loader and to header textures 0 through
		// 6. Weapons use 7 and 8 in LoadWeapons.
		switch(currentType){
		case Constant.warehouseTypes.DefendMatrix:
			LoadDefendMatrices(0);
			label.SwitchTexture(0, 1, 0);			
			break;
		case Constant.warehouseTypes.ExtraArmor:
			LoadExtraArmors(0);
			label.SwitchTexture(0, 1, 1);
			break;
		case Constant.warehouseTypes.ExtendedCapacitor:
			LoadExtendedCapacitors(0);
			label.SwitchTexture(0, 1, 2);
			break;
		case Constant.warehouseTypes.ExtendedCargo:
			LoadExtendedCargos(0);
			label.SwitchTexture(0, 1, 3);
			break;
		case Constant.warehouseTypes.Scanner:
			LoadScanners(0);
			label.SwitchTexture(0, 1, 4);
			break;
		case Constant.warehouseTypes.AfterBurner:
			LoadAfterBurners(0);
			label.SwitchTexture(0, 1, 5);
			break;
		case Constant.warehouseTypes.Amplifier:
			LoadAmplifiers(0);
			label.SwitchTexture(0, 1, 6);
			break;
		}
		// Runs even when currentType matched no case, so the filter bar still reflects the
		// selected type.
		filterPanel.BroadcastMessage("SetButtonPress", currentType);
		
		//Show or Hide empty label
		CheckEmpty();
	}
	
	/// <summary>
	/// Loads the page of unfitted missiles that begins at _newIndexFrom. The helper builds the
	/// buttons, and this method hands them to the scroll with a direction. The other paged loaders
	/// follow the same steps with their own list and helper.
	/// </summary>
	public void LoadMissiles(int _newIndexFrom){
		// A repeat request for the page already loaded does nothing; the filter handlers set
		// indexFrom to -1 so that a reload at 0 is not skipped.
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		// Stores this method's own name on the scroll, so the scroll's page requests come back to
		// the loader for the category now shown.
		scroll.commandToSendWhenOver = "LoadMissiles";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		// The first existing button's gap between its current inset and its target is the scroll's
		// current offset. For example, inset x 40 and target x 100 give -60, so new buttons are
		// placed 60 further left than their target, in line with what is on screen. This is read
		// before the new buttons are added.
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
				
		Queue q = new Queue();
		// total is the count of all unfitted missiles, not only this page, so the scroll can know
		// how far paging can go.
		int total = LoadMissilesHelper(_newIndexFrom, displacement, q);
		
		// An out-of-range page produces no buttons, so AddButtons is skipped. indexFrom is still
		// updated below.
		if(q.Count > 0){
			// true means moving forward through the list. This is compared with the old indexFrom,
			// which is why indexFrom is only updated after this block; the first load (0 against
			// -1) counts as forward.
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Walks every saved missile, numbering only the unfitted ones with validIndex. It builds
	/// buttons only for those whose number falls in the page window, and returns how many unfitted
	/// missiles exist.
	/// </summary>
	private int LoadMissilesHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		// validIndex is the position among unfitted items only. The loop variable i is the
		// position in the full saved list, fitted items included.
		int validIndex = 0;
		for(int i = 0; i < SavedDataManager.Instance.missiles.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.missiles[i];
			
			if(tempItemBought.fitted == false){
				// Window is [_newIndexFrom, _newIndexFrom + itemPerPage). With itemPerPage 5 and a
				// start of 5, unfitted items 5 to 9 get buttons. The loop keeps going past the
				// window only to count the rest.
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					Weapon weapon =DataManager.Instance.GetWeapon(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-1, -1, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					// The scroll index is the item's global unfitted number, not its slot on this
					// page.
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseWeaponButtonRect.x + _displacement.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseWeaponButtonRect.y + _displacement.y, 
					                                 Constant.warehouseWeaponButtonRect.width, 
					                                 Constant.warehouseWeaponButtonRect.height);
					// Target x grows with the global validIndex, so later pages lie further right.
					// For example, with x 20, width 100 and padding 10, item 3 targets 350 and
					// item 5 targets 570. The inset above adds the raw scroll displacement to the
					// same base.
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseWeaponButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseWeaponButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;
					
					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(weapon.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					// Queued in list order. The caller passes the queue to scroll.AddButtons, so
					// the page reaches the scroll in ascending validIndex order.
					resultQueue.Enqueue(guiMenuButton);
					
					//Labels
					guiEquipment.labels[0].text = "CPU Needed";
					guiEquipment.labels[1].text = "Damage";
					guiEquipment.labels[2].text = "Ammo";
					
					guiEquipment.name.text = weapon.name;
					
					guiEquipment.values[0].text = string.Format("{0}", weapon.powerConsumption);
					guiEquipment.values[1].text = string.Format("{0}", weapon.damage);
					guiEquipment.values[2].text = string.Format("{0}", weapon.ammo);
					// The price field shows the recycle price, matching the recycle command set
					// below.
					guiEquipment.price.text = string.Format("{0}", weapon.recyclePrice);
					
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", weapon.icon)));
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleMissile";
					// The parameter is the index in the full missile list. For example, in
					// [unfitted, fitted, unfitted], the third entry is shown as item 1 but sends
					// 2, so it points back to the saved entry itself.
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		// Returned even when the window was empty, so the count is correct for any page.
		return validIndex;
	}
	
	/// <summary>
	/// Laser version of LoadMissiles, with the same guard, offset, direction and indexFrom update,
	/// working on the laser list through LoadLasersHelper.
	/// </summary>
	public void LoadLasers(int _newIndexFrom){
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		scroll.commandToSendWhenOver = "LoadLasers";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadLasersHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Same walk as the missile helper over SavedDataManager.Instance.lasers, using the weapon
	/// button rect, the undivided displacement and the OnRecycleLaser command.
	/// </summary>
	private int LoadLasersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		for(int i = 0; i < SavedDataManager.Instance.lasers.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.lasers[i];
			
			if(tempItemBought.fitted == false){
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					Weapon weapon = DataManager.Instance.GetWeapon(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-1, -1, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseWeaponButtonRect.x + _displacement.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseWeaponButtonRect.y + _displacement.y, 
					                                 Constant.warehouseWeaponButtonRect.width, 
					                                 Constant.warehouseWeaponButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseWeaponButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseWeaponButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;
					
					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(weapon.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);
					
					//Labels
					guiEquipment.labels[0].text = "CPU Needed";
					// Lasers fill only two label and value rows; the third row of the prefab is
					// left as it was.
					guiEquipment.labels[1].text = "Damage";
					
					guiEquipment.name.text = weapon.name;
					
					guiEquipment.values[0].text = string.Format("{0}", weapon.powerConsumption);
					guiEquipment.values[1].text = string.Format("{0}", weapon.damage);
					guiEquipment.price.text = string.Format("{0}", weapon.recyclePrice);
					
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", weapon.icon)));
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleLaser";
					// As with missiles, this is the position in the full laser list, fitted
					// entries included.
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Paged loader for defend matrices. It logs the requested and previous start index before the
	/// same guard used by the other loaders.
	/// </summary>
	public void LoadDefendMatrices(int _newIndexFrom){
		Debug.Log(string.Format("LoadDefendMatrices index:{0} oldIndex: {1}", _newIndexFrom, indexFrom));
		if(_newIndexFrom == indexFrom){
			return;
		}
				
		scroll.commandToSendWhenOver = "LoadDefendMatrices";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		// Only the first entry of scroll.buttons is read, and only when the list exists; with no
		// buttons the displacement stays zero and new buttons start at their targets.
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadDefendMatricesHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			// Moving back to a lower start index passes false, so the scroll treats the page as
			// coming from the other side.
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Equipment helpers differ from the weapon ones in two ways: they lay out with
	/// Constant.warehouseButtonRect, and they divide the scroll displacement by Constant.guiFactor
	/// before adding it to the starting inset.
	/// </summary>
	private int LoadDefendMatricesHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		for(int i = 0; i < SavedDataManager.Instance.defendMatrices.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.defendMatrices[i];
			
			if(tempItemBought.fitted == false){
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					DefendMatrix defendMatrix = DataManager.Instance.GetDefendMatrix(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-1, -1, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					// For example, a displacement of -60 with guiFactor 2 moves the starting inset
					// 30 left of the base, while the target below takes no displacement at all.
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseButtonRect.x + _displacement.x/Constant.guiFactor + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseButtonRect.y + _displacement.y/Constant.guiFactor, 
					                                 Constant.warehouseButtonRect.width, 
					                                 Constant.warehouseButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseButtonRect.y);
					
					//Labels
					guiEquipment.labels[0].text = "CPU Needed";
										
					guiEquipment.name.text = defendMatrix.name;
					guiEquipment.values[0].text = string.Format("{0}", defendMatrix.powerConsumption);
					guiEquipment.price.text = string.Format("{0}", defendMatrix.recyclePrice);
								
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", defendMatrix.icon)));
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleDefenseMatrix";
					// Index in the full defend matrix list, so the recycle handler can find the
					// saved entry even when fitted ones come before it.
					guiMenuButton.commandParam = i;
					
					warehouseBtn.transform.parent = scroll.transform;					
					
					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						// This helper parents the button and sets its text before the ship icon
						// pass; the order does not change the result, since each step touches
						// different parts.
						if(defendMatrix.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Paged loader for extra armor. It logs the request, then applies the usual guard, callback
	/// name, offset, direction and indexFrom update.
	/// </summary>
	public void LoadExtraArmors(int _newIndexFrom){
		Debug.Log(string.Format("LoadExtraArmors index:{0} oldIndex: {1}", _newIndexFrom, indexFrom));
		
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		scroll.commandToSendWhenOver = "LoadExtraArmors";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadExtraArmorHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Walks the extra armor list. It logs the list size and each unfitted number, then builds
	/// buttons for the page window only.
	/// </summary>
	private int LoadExtraArmorHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		Debug.Log(SavedDataManager.Instance.extraArmors.Count);
		for(int i = 0; i < SavedDataManager.Instance.extraArmors.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.extraArmors[i];
			
			if(tempItemBought.fitted == false){
				Debug.Log(validIndex);
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-10, -10, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseButtonRect.x + _displacement.x/Constant.guiFactor + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseButtonRect.y + _displacement.y/Constant.guiFactor, 
					                                 Constant.warehouseButtonRect.width, 
					                                 Constant.warehouseButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;					
					
					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(extraArmor.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);
					
					//Labels
					guiEquipment.labels[0].text = "CPU Needed";
					guiEquipment.labels[1].text = "S.P.";
					
					guiEquipment.name.text = extraArmor.name;
					guiEquipment.price.text = string.Format("{0}", extraArmor.recyclePrice);
					
					guiEquipment.values[0].text = string.Format("{0}", extraArmor.powerConsumption);
					// The fraction is shown as a signed percentage, so 0.15 is displayed as
					// "+15%". The plus sign is always added, whatever the value.
					guiEquipment.values[1].text = string.Format("+{0}%", extraArmor.structurePoint*100);
					
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extraArmor.icon)));
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleExtraArmor";
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Paged loader for extended capacitors, following the same steps as the other loaders with
	/// LoadExtendedCapacitorsHelper.
	/// </summary>
	public void LoadExtendedCapacitors(int _newIndexFrom){
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		scroll.commandToSendWhenOver = "LoadExtendedCapacitors";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadExtendedCapacitorsHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Builds capacitor buttons for the page window, filling three stat rows, and returns the total
	/// unfitted count.
	/// </summary>
	private int LoadExtendedCapacitorsHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		Debug.Log(SavedDataManager.Instance.extendedCapacitors.Count);
		for(int i = 0; i < SavedDataManager.Instance.extendedCapacitors.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.extendedCapacitors[i];
			
			if(tempItemBought.fitted == false){
				Debug.Log(validIndex);
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-10, -10, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseButtonRect.x + _displacement.x/Constant.guiFactor + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseButtonRect.y + _displacement.y/Constant.guiFactor, 
					                                 Constant.warehouseButtonRect.width, 
					                                 Constant.warehouseButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;	
					
					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(extendedCapacitor.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);
					
					//Labels
					guiEquipment.labels[0].text = "CPU Needed";
					guiEquipment.labels[1].text = "Capacity";
					guiEquipment.labels[2].text = "Charge speed";
					
					guiEquipment.name.text = extendedCapacitor.name;					
					guiEquipment.values[0].text = string.Format("{0}", extendedCapacitor.powerConsumption);
					// Both capacity and recharge are stored as fractions and scaled by 100. A
					// rechargeRateIncrease of 0.2 shows "+20%".
					guiEquipment.values[1].text = string.Format("+{0}%", extendedCapacitor.extendedCapacity*100);
					guiEquipment.values[2].text = string.Format("+{0}%", extendedCapacitor.rechargeRateIncrease*100);
					guiEquipment.price.text = string.Format("{0}", extendedCapacitor.recyclePrice);
					
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extendedCapacitor.icon)));
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleExtendedCapacitor";
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Paged loader for extended cargo, following the same steps as the other loaders with
	/// LoadExtendedCargosHelper.
	/// </summary>
	public void LoadExtendedCargos(int _newIndexFrom){
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		scroll.commandToSendWhenOver = "LoadExtendedCargos";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadExtendedCargosHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Builds cargo buttons for the page window. The third stat row can show a negative change,
	/// unlike the other rows.
	/// </summary>
	private int LoadExtendedCargosHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		Debug.Log(SavedDataManager.Instance.extendedCargos.Count);
		for(int i = 0; i < SavedDataManager.Instance.extendedCargos.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.extendedCargos[i];
			
			if(tempItemBought.fitted == false){
				Debug.Log(validIndex);
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-10, -10, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseButtonRect.x + _displacement.x/Constant.guiFactor + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseButtonRect.y + _displacement.y/Constant.guiFactor, 
					                                 Constant.warehouseButtonRect.width, 
					                                 Constant.warehouseButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;	

					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(extendedCargo.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);
					
					//Labels
					guiEquipment.labels[0].text = "CPU Needed";
					guiEquipment.labels[1].text = "Cargo";
					guiEquipment.labels[2].text = "S.P.";
					
					guiEquipment.name.text = extendedCargo.name;					
					guiEquipment.values[0].text = string.Format("{0}", extendedCargo.powerConsumption);
					guiEquipment.values[1].text = string.Format("+{0}%", extendedCargo.extendedCargo*100);
					// The plus sign is added only for positive values: 0.1 shows "+10%", -0.05
					// shows "-5%" and 0 shows "0%". The other percentage rows in this class always
					// prepend "+".
					guiEquipment.values[2].text = extendedCargo.hpIncrease>0?string.Format("+{0}%", extendedCargo.hpIncrease*100):string.Format("{0}%", extendedCargo.hpIncrease*100);
					guiEquipment.price.text = string.Format("{0}", extendedCargo.recyclePrice);
					
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extendedCargo.icon)));
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleExtendedCargo";
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Paged loader for scanners, following the same steps as the other loaders with
	/// LoadScannersHelper.
	/// </summary>
	public void LoadScanners(int _newIndexFrom){
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		scroll.commandToSendWhenOver = "LoadScanners";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadScannersHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Builds scanner buttons for the page window. The name is set before the labels here, which
	/// does not affect the result.
	/// </summary>
	private int LoadScannersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		for(int i = 0; i < SavedDataManager.Instance.scanners.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.scanners[i];
			
			if(tempItemBought.fitted == false){
				Debug.Log(validIndex);
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					Scanner scanner = DataManager.Instance.GetScanner(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-10, -10, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseButtonRect.x + _displacement.x/Constant.guiFactor + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseButtonRect.y + _displacement.y/Constant.guiFactor, 
					                                 Constant.warehouseButtonRect.width, 
					                                 Constant.warehouseButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;	

					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(scanner.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);

					//Labels					
					guiEquipment.name.text = scanner.name;
					
					guiEquipment.labels[0].text = "CPU Needed";
					guiEquipment.labels[1].text = "Aiming Angle";
					guiEquipment.labels[2].text = "Damage";
					
					guiEquipment.values[0].text = string.Format("{0}", scanner.powerConsumption);
					// Aiming angle is shown as a plain percentage with no sign, for example 0.3
					// shows "30%". The damage row below always carries a "+".
					guiEquipment.values[1].text = string.Format("{0}%", scanner.aimingAngle*100);
					guiEquipment.values[2].text = string.Format("+{0}%", scanner.damage*100);
					guiEquipment.price.text = string.Format("{0}", scanner.recyclePrice);
					
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", scanner.icon)));
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleScanner";
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Paged loader for afterburners, following the same steps as the other loaders with
	/// LoadAfterBurnersHelper.
	/// </summary>
	public void LoadAfterBurners(int _newIndexFrom){
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		scroll.commandToSendWhenOver = "LoadAfterBurners";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadAfterBurnersHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Builds afterburner buttons for the page window, with warp speed and top speed as percentage
	/// increases.
	/// </summary>
	private int LoadAfterBurnersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		for(int i = 0; i < SavedDataManager.Instance.afterBurners.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.afterBurners[i];
			
			if(tempItemBought.fitted == false){
				Debug.Log(validIndex);
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-10, -10, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseButtonRect.x + _displacement.x/Constant.guiFactor + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseButtonRect.y + _displacement.y/Constant.guiFactor, 
					                                 Constant.warehouseButtonRect.width, 
					                                 Constant.warehouseButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;	

					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(afterBurner.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);
					
					//Labels					
					guiEquipment.name.text = afterBurner.name;
				
					guiEquipment.labels[0].text = "CPU Needed";
					guiEquipment.labels[1].text = "Warp Speed";
					guiEquipment.labels[2].text = "Speed";
					
					guiEquipment.values[0].text = string.Format("{0}", afterBurner.powerConsumption);
					// Both speed rows scale stored fractions by 100; a warpSpeedIncrease of 0.25
					// shows "+25%".
					guiEquipment.values[1].text = string.Format("+{0}%", afterBurner.warpSpeedIncrease*100);
					guiEquipment.values[2].text = string.Format("+{0}%", afterBurner.maxSpeedIncrease*100);
										
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", afterBurner.icon)));
					
					guiEquipment.price.text = string.Format("{0}", afterBurner.recyclePrice);
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleAfterBurner";
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Paged loader for amplifiers, following the same steps as the other loaders with
	/// LoadAmplifiersHelper.
	/// </summary>
	public void LoadAmplifiers(int _newIndexFrom){
		if(_newIndexFrom == indexFrom){
			return;
		}
		
		scroll.commandToSendWhenOver = "LoadAmplifiers";
		scroll.itemPosition = new Vector3(0, 0.5f, 140);
		
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null){
			UIMenuButton lastBtn = (UIMenuButton)scroll.buttons[0];
			displacement = new Vector2(lastBtn.guiTexture.pixelInset.x - lastBtn.targetPosition.x, lastBtn.guiTexture.pixelInset.y - lastBtn.targetPosition.y);		
		}
		
		Queue q = new Queue();
		int total = LoadAmplifiersHelper(_newIndexFrom, displacement, q);
		
		if(q.Count > 0){
			if(_newIndexFrom > indexFrom){			
				scroll.AddButtons(q, true, total, Constant.itemPerPage);
			}else{			
				scroll.AddButtons(q, false, total, Constant.itemPerPage);
			}
		}
		indexFrom = _newIndexFrom;
	}
	
	/// <summary>
	/// Builds amplifier buttons for the page window. Only two stat rows are filled, and the third
	/// row stays as the prefab has it.
	/// </summary>
	private int LoadAmplifiersHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue){
		int validIndex = 0;
		for(int i = 0; i < SavedDataManager.Instance.amplifiers.Count; ++i){
			ItemBought tempItemBought = (ItemBought)SavedDataManager.Instance.amplifiers[i];
			
			if(tempItemBought.fitted == false){
				Debug.Log(validIndex);
				if(validIndex >= _newIndexFrom && validIndex < _newIndexFrom + Constant.itemPerPage){
					Amplifier amplifier = DataManager.Instance.GetAmplifier(tempItemBought.id);
					
					//Load a new item
					GameObject warehouseBtn = (GameObject)GameObject.Instantiate(Resources.Load("Main Game UI/GUI WarehouseBtnEquipment"), new Vector3(-10, -10, -260f), Quaternion.identity);
					
					//Retrieve the components
					GUITexture guiTexture = warehouseBtn.GetComponent<GUITexture>();
					UIEquipment guiEquipment = warehouseBtn.GetComponentInChildren<UIEquipment>();
					UIMenuButton guiMenuButton = warehouseBtn.GetComponentInChildren<UIMenuButton>();
					guiMenuButton.scrollIndex = validIndex;
					
					//Calculate position
					guiTexture.pixelInset = new Rect(Constant.warehouseButtonRect.x + _displacement.x/Constant.guiFactor + (guiTexture.pixelInset.width + Constant.padding) * validIndex, 
					                                 Constant.warehouseButtonRect.y + _displacement.y/Constant.guiFactor, 
					                                 Constant.warehouseButtonRect.width, 
					                                 Constant.warehouseButtonRect.height);
					guiMenuButton.targetPosition = new Vector2(Constant.warehouseButtonRect.x + (guiTexture.pixelInset.width + Constant.padding) * validIndex, Constant.warehouseButtonRect.y);
					warehouseBtn.transform.parent = scroll.transform;	

					//Load shipTypes
					for(int j=0; j < ShipType.Count.GetHashCode(); ++j){
						if(amplifier.forShip[j] == false){
							guiEquipment.shipTypes[j].enabled = false;
						}
					}
					
					resultQueue.Enqueue(guiMenuButton);
					
					//Labels					
					guiEquipment.name.text = amplifier.name;
					
					guiEquipment.labels[0].text = "CPU Needed";
					guiEquipment.labels[1].text = "Capacity";
					
					guiEquipment.values[0].text = string.Format("{0}", amplifier.powerConsumption);
					// powerIncrease is a fraction shown as a percentage under the Capacity label;
					// 0.5 shows "+50%".
					guiEquipment.values[1].text = string.Format("+{0}%", amplifier.powerIncrease*100);
					
					//Load icon
					guiEquipment.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", amplifier.icon)));
					
					guiEquipment.price.text = string.Format("{0}", amplifier.recyclePrice);
					
					//Remote Scripts
					guiMenuButton.commandToSend = "OnRecycleAmplifier";
					guiMenuButton.commandParam = i;
				}
				
				++validIndex;
			}
		}
		return validIndex;
	}
	
	/// <summary>
	/// Starts closing the screen: it hides the back button and the buttons held in the buttons
	/// list, then arms the countdown in Update, which destroys this object once _animationTime has
	/// passed.
	/// </summary>
	public void Destroy(float _animationTime){
		//Main
		backBtn.Hide(0, _animationTime);
		
		// All three countdown fields are reset together, so calling Destroy again restarts the
		// wait from zero with the new time.
		waitingToDestroy = true;
		timeToDestroy = _animationTime;
		accumulatedTime = 0;
		
		// This loop reads the buttons list directly. Only LoadCrews puts buttons in it, so after a
		// weapon or equipment load the list is empty and this loop hides nothing.
		foreach(UIMenuButton btn in buttons){
			btn.Hide(0, _animationTime);
		}
	}
	
	/// <summary>
	/// Handler for an equipment filter choice, reached by name as a message since it is private. It
	/// switches category, clears the scroll, reloads from the first page and plays the drag sound.
	/// </summary>
	private void OnFilterEquipment(int _type){
		currentType = _type;
		// Resetting to -1 is required: if page 0 of the old category was loaded, indexFrom is 0,
		// and the new category's load at 0 would hit the guard and return without building
		// buttons.
		indexFrom = -1;
		// The old category's buttons are removed from the scroll first. Without this, the
		// displacement and button list that the loader reads would still describe the old page.
		scroll.SendMessage("DeleteButtons");
		LoadEquipments();
		loadScene.PlaySfx(Constant.Sfx.Drag);
	}
	
	/// <summary>
	/// Weapon counterpart of OnFilterEquipment, with the same reset of currentType and indexFrom,
	/// scroll clear, reload through LoadWeapons and drag sound.
	/// </summary>
	private void OnFilterWeapon(int _type){
		currentType = _type;
		indexFrom = -1;
		scroll.SendMessage("DeleteButtons");
		LoadWeapons();
		loadScene.PlaySfx(Constant.Sfx.Drag);
	}
}
