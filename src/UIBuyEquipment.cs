/*
 * Builds the shop's buy list by creating one button prefab per item on sale and parenting each
 * under the scroll. Load picks a category and whether buying should also equip. Equipment and
 * weapon categories are built in one pass through LoadEquipments, collected in buttons and handed
 * to the scroll with OnButtonAdded. Crews are built in windows of eight unowned crews through
 * LoadCrews, which remembers its last window in indexFrom. The filter panel switches category
 * through OnFilterEquipment, and Destroy(float) only starts a timer that Update counts down before
 * removing the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBuyEquipment : MonoBehaviour {

	/// <summary>
	/// Every created button is parented here, and its buttons list decides whether the empty
	/// placeholder shows.
	/// </summary>
	public UIScroll scroll;
	/// <summary>
	/// Texture 0 is selected for equipment and weapon lists, texture 1 for the crew list.
	/// </summary>
	public UIAnimatedWidget label;
	public UIButtonMessageProp backBtn;
	/// <summary>
	/// Receives SetButtonPress with currentType after each Load so the highlighted filter matches
	/// the list shown.
	/// </summary>
	public UIButtonMessageProp filterPanel;
	public UIAnimatedWidget empty;

	/// <summary>
	/// Filled by the equipment loaders and replaced on every LoadEquipments call, so it holds only
	/// the current category's buttons.
	/// </summary>
	private ArrayList buttons;

	/// <summary>
	/// The three timer fields are used only between Destroy(float) and the frame that removes the
	/// object.
	/// </summary>
	private float accumulatedTime = 0.0f;
	private bool waitingToDestroy = false;
	private float timeToDestroy = 0.0f;
	private ItemType itemType;

	/// <summary>
	/// First unowned-crew index of the window last loaded; -1 means none, so a request for index 0
	/// is never mistaken for a repeat.
	/// </summary>
	private int indexFrom = -1;
	/// <summary>
	/// Category code matched by LoadEquipments: 3 to 9 are equipment kinds, 10 missiles, 11 lasers;
	/// it also becomes the filter value sent to filterPanel.
	/// </summary>
	private int currentType = 3;

	private LoadScene loadScene;

	/// <summary>
	/// Chosen per Load call; every loader reads it to pick which message name and parameter its
	/// buttons send.
	/// </summary>
	private bool equipAfterBuy = false;

	// Use this for initialization
	void Start () {
		// Needs an object tagged GameController carrying LoadScene; FindWithTag returns null when
		// none exists, and the next line then throws.
		GameObject go = GameObject.FindWithTag("GameController");
        loadScene = go.GetComponent<LoadScene>();
	}

	/// <summary>
	/// Called at the end of every load so the placeholder reflects the buttons now in the scroll; a
	/// null list counts as empty.
	/// </summary>
	private void CheckEmpty () {
		if (scroll.buttons != null && scroll.buttons.Count > 0) {
			empty.Hide(0f, 0f);
		} else {
			empty.Show(0f, 0f);
		}
	}

	void Update () {
		if(waitingToDestroy) {
			accumulatedTime += Time.deltaTime;
			// Strict comparison: with timeToDestroy 0.5 the object goes on the first frame whose
			// running total passes 0.5, and with 0 on the first frame with nonzero deltaTime.
			if(accumulatedTime > timeToDestroy) {
				waitingToDestroy = false;
				// This is UnityEngine.Object.Destroy with a GameObject argument, not the float
				// overload declared below.
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Equipment takes the first non-empty list in the fixed order 3 to 9; if all are empty
	/// currentType keeps its earlier value and that empty list is loaded. Weapon chooses lasers
	/// whenever no missile is on sale, even if lasers are empty too. Crew leaves currentType
	/// untouched, so the filter still receives the last equipment code.
	/// </summary>
	public void Load(ItemType _itemType, bool _equipAfterBuy = false) {
		equipAfterBuy = _equipAfterBuy;

		itemType = _itemType;
		switch(itemType) {
			case ItemType.Equipment:
				if(StarPortDataManager.Instance.defendMatrices.Count > 0) currentType = 3;
				else if(StarPortDataManager.Instance.extraArmors.Count > 0) currentType = 4;
				else if(StarPortDataManager.Instance.extendedCapacitors.Count > 0) currentType = 5;
				else if(StarPortDataManager.Instance.extendedCargos.Count > 0) currentType = 6;
				else if(StarPortDataManager.Instance.scanners.Count > 0) currentType = 7;
				else if(StarPortDataManager.Instance.afterBurners.Count > 0) currentType = 8;
				else if(StarPortDataManager.Instance.amplifiers.Count > 0) currentType = 9;
				LoadEquipments();
				break;
			case ItemType.Weapon:
				if(StarPortDataManager.Instance.missileOnSale.Count > 0) {
					currentType = 10;
				} else {
					currentType = 11;
				}
				LoadEquipments();
				break;
			case ItemType.Crew:
				LoadCrews(0);
				label.SwitchTexture(0f, 0.5f, 1);
				break;
		}

		// set filter value
		if (filterPanel != null) {
			filterPanel.BroadcastMessage("SetButtonPress", currentType);
		}

	}


	/// <summary>
	/// Makes buttons for crews whose SavedDataManager entry is null, taking only those whose
	/// position among such crews falls in the half-open window from _newIndexFrom to _newIndexFrom
	/// + 8. Buttons are queued in crew-list order and the count made is returned, which is below
	/// eight near the end of the list.
	/// </summary>
	int LoadCrewHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue) {
		int k = 0;
		int made = 0;
		foreach(int c in StarPortDataManager.Instance.crews) {
			// k counts only crews without an entry in SavedDataManager, so crews that already have an entry in
			// SavedDataManager do not move the window. Example: with _newIndexFrom 8, nothing is
			// made until eight unowned crews have been counted.
			if(k >= _newIndexFrom && k < (_newIndexFrom + 8) && SavedDataManager.Instance.crew[c] == null) {
				Crew crew = DataManager.Instance.GetCrew(c);
				// Created with the same prefab for every crew and moved under the scroll further
				// down.
				GameObject btnGo = (GameObject)Instantiate(Resources.Load("UI/Widgets/Panel BtnRecruitCrew"), new Vector3(-1f, -1f, -100), Quaternion.identity);
				UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
				UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
				ui.name.text = crew.name;
				ui.labels[0].text = "Ability";
				ui.values[0].text = string.Format("{0}", crew.boost);
				ui.labels[1].text = "Engineering";
				ui.values[1].text = string.Format("{0}", crew.engineering);
				ui.labels[2].text = string.Empty;
				ui.values[2].text = string.Empty;
				ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", crew.icon)));
				ui.price.text = string.Format("${0:N0}", crew.referralFee);

				// The message name decides whether the receiver also equips the crew; commandParam
				// carries the crew id c in both cases.
				if(equipAfterBuy) {
					btn.functionName = "OnRecruitCrewNEquip";
				} else {
					btn.functionName = "OnRecruitCrew";
				}
				
				btn.commandParam = c;
				btnGo.transform.parent = scroll.transform;

				resultQueue.Enqueue(btn);
				made++;
			}
			// Counted after the window test, so the crew just tested had position k. Example: with
			// from 0 and three crews, the middle one already owned, the unowned ones get positions
			// 0 and 1 and both are made.
			if(SavedDataManager.Instance.crew[c] == null) k++;
		}
		return made;
	}
	/// <summary>
	/// Loads one window of eight unowned crews starting at _newIndexFrom; Load calls it with 0.
	/// </summary>
	public void LoadCrews (int _newIndexFrom) {
		Debug.Log(string.Format("LoadCrews index:{0}", _newIndexFrom));
		// Asking for the window already shown returns here, so it adds no duplicate buttons; only
		// the log line runs.
		if(_newIndexFrom == indexFrom) return; // no action taken
		// The scroll is given this method's name as its command string.
		scroll.commandToSendWhenOver = "LoadCrews";
		scroll.itemPosition = new Vector3(0f, 0.5f, 60);
		Vector2 displacement = Vector2.zero;
		if(scroll.buttons != null) {
			UIButtonMessageProp button = (UIButtonMessageProp)scroll.buttons[0];
		}

		Queue resultQueue = new Queue();
		int crewCount = LoadCrewHelper(_newIndexFrom, displacement, resultQueue);

		if(resultQueue.Count > 0) {
			// The flag tells AddButtons which way the window moved. Example: indexFrom 0 and
			// request 8 passes true; going back from 8 to 0 passes false. The made count and
			// window size 8 are passed with it.
			if(_newIndexFrom > indexFrom) {
				scroll.AddButtons(resultQueue, true, crewCount, 8);
			} else {
				scroll.AddButtons(resultQueue, false, crewCount, 8);
			}
		}
		// Updated even when no button was made, so a repeat request for an exhausted window still
		// returns early.
		indexFrom = _newIndexFrom;

		CheckEmpty();
	}
	/// <summary>
	/// Builds the whole list for currentType at once; a code outside 3 to 11 builds nothing and an
	/// empty list is still sent to the scroll.
	/// </summary>
	public void LoadEquipments () {
		scroll.itemPosition = new Vector3(0f, 0.5f, 60);
		// Fresh list each time, so buttons from an earlier category are never sent again.
		buttons = new ArrayList();
		switch(currentType) {
			case 3:
				LoadDefendMatrices(0);
				break;
			case 4:
				LoadExtraArmors(0);
				break;
			case 5:
				LoadExtendedCapacitors(0);
				break;
			case 6:
				LoadExtendedCargos(0);
				break;
			case 7:
				LoadScanners(0);
				break;
			case 8:
				LoadAfterBurners(0);
				break;
			case 9:
				LoadAmplifiers(0);
				break;
			case 10:
				LoadMissiles(0);
				break;
			case 11:
				LoadLasers(0);
				break;
		}

		scroll.SendMessage("OnButtonAdded", buttons);
		label.SwitchTexture(0f, 0.5f, 0);
		CheckEmpty();
	}

	/// <summary>
	/// The loaders share one shape: look up stats by the sale entry's id, fill up to three
	/// label/value rows, set icon, price and message, hide icons of unsupported ship types, and add
	/// the button to buttons. Each returns k plus the number of buttons it made.
	/// </summary>
	int LoadMissiles(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.missileOnSale) {
			Weapon weapon = DataManager.Instance.GetWeapon(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			// A negative x equal to the width makes the texture extend leftward from the button's
			// position; weapons use warehouseWeaponButtonRect while the other equipment kinds use
			// factoryButtonRect.
			tex.pixelInset = new Rect(-Constant.warehouseWeaponButtonRect.width, Constant.warehouseWeaponButtonRect.y, Constant.warehouseWeaponButtonRect.width, Constant.warehouseWeaponButtonRect.height);

			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "Damage";
			ui.labels[2].text = "Ammo";
			ui.name.text = weapon.name;
			ui.values[0].text = string.Format("{0}", weapon.powerConsumption);
			ui.values[1].text = string.Format("{0}", weapon.damage);
			ui.values[2].text = string.Format("{0}", weapon.ammo);
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", weapon.icon)));
			// N0 adds group separators and no decimals, so a price of 12500 shows as $12,500 with
			// the current culture's separator.
			ui.price.text = string.Format("${0:N0}", e.buyPrice);

			if(equipAfterBuy) {
				btn.functionName = "OnConfirmMissileBuyNEquip";
			} else {
				btn.functionName = "OnConfirmMissileBuy";
			}
			
			btn.commandParam = e.id;
			btnGo.transform.parent = scroll.transform;

			// Indexes 0 to 5 of forShip map to the same indexes of shipTypes; icons start enabled
			// and only unsupported types are switched off.
			for(int i = 0; i < 6; ++i) {
				if(!weapon.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	int LoadLasers(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.laserOnSale) {
			Weapon weapon = DataManager.Instance.GetWeapon(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.warehouseWeaponButtonRect.width, Constant.warehouseWeaponButtonRect.y, Constant.warehouseWeaponButtonRect.width, Constant.warehouseWeaponButtonRect.height);

			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "Damage";
			ui.labels[2].text = "Effect";
			ui.name.text = weapon.name;
			ui.values[0].text = string.Format("{0}", weapon.powerConsumption);
			ui.values[1].text = string.Format("{0}", weapon.damage);
			// Lasers show a yes/no effect in the third row where missiles show ammo.
			ui.values[2].text = (weapon.breakShield) ? "Break Shield" : "Nil";
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", weapon.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);
			
			if(equipAfterBuy) {
				btn.functionName = "OnConfirmLaserBuyNEquip";
			} else {
				btn.functionName = "OnConfirmLaserBuy";
			}
			
			btn.commandParam = e.id;
			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!weapon.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}
	int LoadDefendMatrices(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.defendMatrices) {
			DefendMatrix defendMatrix = DataManager.Instance.GetDefendMatrix(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.factoryButtonRect.width, Constant.factoryButtonRect.y, Constant.factoryButtonRect.width, Constant.factoryButtonRect.height);

			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "Effect";
			ui.name.text = defendMatrix.name;
			ui.values[0].text = string.Format("{0}", defendMatrix.powerConsumption);
			ui.values[1].text = "Shield On";
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", defendMatrix.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);

			if(equipAfterBuy) {
				btn.functionName = "OnConfirmEquipmentBuyNEquip";
				// In the equip-after-buy path all equipment kinds share one message, so the
				// parameter adds the category code times 100: a defend matrix with id 4 sends 304,
				// a scanner with id 4 sends 704. The codes stay distinct only while ids stay below
				// 100.
				btn.commandParam = 300 + e.id;
			} else {
				btn.functionName = "OnConfirmDefendMatrixBuy";
				btn.commandParam = e.id;
			}

			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!defendMatrix.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	int LoadExtraArmors(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.extraArmors) {
			ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.factoryButtonRect.width, Constant.factoryButtonRect.y, Constant.factoryButtonRect.width, Constant.factoryButtonRect.height);

			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "S.P.";
			ui.name.text = extraArmor.name;
			ui.values[0].text = string.Format("{0}", extraArmor.powerConsumption);
			// The fraction is scaled to a percentage with an explicit sign: 0.15 shows +15%, -0.1
			// shows -10%, and 0 takes the first section and shows +0%.
			ui.values[1].text = string.Format("{0:+0;-0}%", extraArmor.structurePoint*100);
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extraArmor.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);

			if(equipAfterBuy) {
				btn.functionName = "OnConfirmEquipmentBuyNEquip";
				btn.commandParam = 400 + e.id;
			} else {
				btn.functionName = "OnConfirmExtraArmorBuy";
				btn.commandParam = e.id;
			}

			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!extraArmor.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	int LoadExtendedCapacitors(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.extendedCapacitors) {
			ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.factoryButtonRect.width, Constant.factoryButtonRect.y, Constant.factoryButtonRect.width, Constant.factoryButtonRect.height);

			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "Capacity";
			ui.labels[2].text = "Charge Speed";
			Debug.Log(e.id);
			Debug.Log(extendedCapacitor.name);
			ui.name.text = extendedCapacitor.name;
			ui.values[0].text = string.Format("{0}", extendedCapacitor.powerConsumption);
			// Both rows use the signed percent format, so 0.2 capacity and 0.05 recharge show +20%
			// and +5%.
			ui.values[1].text = string.Format("{0:+0;-0}%", extendedCapacitor.extendedCapacity*100);
			ui.values[2].text = string.Format("{0:+0;-0}%", extendedCapacitor.rechargeRateIncrease*100);
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extendedCapacitor.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);

			if(equipAfterBuy) {
				btn.functionName = "OnConfirmEquipmentBuyNEquip";
				btn.commandParam = 500 + e.id;
			} else {
				btn.functionName = "OnConfirmExtendedCapacitorBuy";
				btn.commandParam = e.id;
			}

			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!extendedCapacitor.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	int LoadExtendedCargos(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.extendedCargos) {
			ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.factoryButtonRect.width, Constant.factoryButtonRect.y, Constant.factoryButtonRect.width, Constant.factoryButtonRect.height);

			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "Cargo";
			ui.labels[2].text = "S.P.";
			ui.name.text = extendedCargo.name;
			ui.values[0].text = string.Format("{0}", extendedCargo.powerConsumption);
			// Cargo and structure points are both fractions shown as signed percentages, e.g. 0.3
			// shows +30%.
			ui.values[1].text = string.Format("{0:+0;-0}%", extendedCargo.extendedCargo*100);
			ui.values[2].text = string.Format("{0:+0;-0}%", extendedCargo.hpIncrease*100);
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", extendedCargo.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);

			if(equipAfterBuy) {
				btn.functionName = "OnConfirmEquipmentBuyNEquip";
				btn.commandParam = 600 + e.id;
			} else {
				btn.functionName = "OnConfirmExtendedCargoBuy";
				btn.commandParam = e.id;
			}

			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!extendedCargo.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	int LoadScanners(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.scanners) {
			Scanner scanner = DataManager.Instance.GetScanner(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.factoryButtonRect.width, Constant.factoryButtonRect.y, Constant.factoryButtonRect.width, Constant.factoryButtonRect.height);

			ui.name.text = scanner.name;
			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "Cool Down";
			ui.labels[2].text = "Firing Range";
			ui.values[0].text = string.Format("{0}",scanner.powerConsumption);
			ui.values[1].text = string.Format("{0:+0;-0}%", scanner.damage*100);
			// Both percentages follow the same signed format; a value of -0.25 shows -25%.
			ui.values[2].text = string.Format("{0:+0;-0}%", scanner.aimingAngle*100);
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", scanner.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);
			
			if(equipAfterBuy) {
				btn.functionName = "OnConfirmEquipmentBuyNEquip";
				btn.commandParam = 700 + e.id;
			} else {
				btn.functionName = "OnConfirmScannerBuy";
				btn.commandParam = e.id;
			}

			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!scanner.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	int LoadAfterBurners(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.afterBurners) {
			AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.factoryButtonRect.width, Constant.factoryButtonRect.y, Constant.factoryButtonRect.width, Constant.factoryButtonRect.height);

			ui.name.text = afterBurner.name;
			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "Warp Speed";
			ui.labels[2].text = "Speed";
			ui.values[0].text = string.Format("{0}",afterBurner.powerConsumption);
			// Warp and top speed increases are fractions; 0.1 warp shows +10%.
			ui.values[1].text = string.Format("{0:+0;-0}%", afterBurner.warpSpeedIncrease*100);
			ui.values[2].text = string.Format("{0:+0;-0}%", afterBurner.maxSpeedIncrease*100);
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", afterBurner.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);
			
			if(equipAfterBuy) {
				btn.functionName = "OnConfirmEquipmentBuyNEquip";
				btn.commandParam = 800 + e.id;
			} else {
				btn.functionName = "OnConfirmAfterBurnerBuy";
				btn.commandParam = e.id;
			}
			
			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!afterBurner.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	int LoadAmplifiers(int k) {
		foreach(EquipmentOnSale e in StarPortDataManager.Instance.amplifiers) {
			Amplifier amplifier = DataManager.Instance.GetAmplifier(e.id);
			GameObject btnGo = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FactoryBtnEquipment"), new Vector3(-1f, -1f, -200), Quaternion.identity);
			GUITexture tex = btnGo.GetComponent<GUITexture>();
			UIEquipment ui = (UIEquipment)btnGo.GetComponentInChildren(typeof(UIEquipment));
			UIButtonMessageProp btn = (UIButtonMessageProp)btnGo.GetComponentInChildren(typeof(UIButtonMessageProp));
			tex.pixelInset = new Rect(-Constant.factoryButtonRect.width, Constant.factoryButtonRect.y, Constant.factoryButtonRect.width, Constant.factoryButtonRect.height);

			ui.name.text = amplifier.name;
			ui.labels[0].text = "CPU Needed";
			ui.labels[1].text = "CPU Added.";
			ui.values[0].text = string.Format("{0}", amplifier.powerConsumption);
			// Only two rows are filled here, so the third row keeps whatever text the prefab
			// carries.
			ui.values[1].text = string.Format("{0:+0;-0}%", amplifier.powerIncrease*100);
			ui.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", amplifier.icon)));
			ui.price.text = string.Format("${0:N0}", e.buyPrice);
			
			if(equipAfterBuy) {
				btn.functionName = "OnConfirmEquipmentBuyNEquip";
				btn.commandParam = 900 + e.id;
			} else {
				btn.functionName = "OnConfirmAmplifierBuy";
				btn.commandParam = e.id;
			}

			btnGo.transform.parent = scroll.transform;

			for(int i = 0; i < 6; ++i) {
				if(!amplifier.forShip[i]) {
					ui.shipTypes[i].enabled = false;
				}
			}
			k++;
			buttons.Add(btn);
		}
		return k;
	}

	/// <summary>
	/// Only starts the countdown; Update removes the object once _animationTime has passed. Calling
	/// it again restarts the wait from zero with the new time.
	/// </summary>
	public void Destroy (float _animationTime) {
		waitingToDestroy = true;
		timeToDestroy = _animationTime;
		accumulatedTime = 0f;
	}

	/// <summary>
	/// Receives the category code from the filter panel: plays sound 0 through loadScene, clears
	/// indexFrom so a later LoadCrews(0) is not skipped as a repeat, and has the scroll delete its
	/// old buttons before the new list is built.
	/// </summary>
	void OnFilterEquipment (int _type) {
		loadScene.PlaySfx(0);
		currentType = _type;
		indexFrom = -1;
		scroll.SendMessage ("DeleteButtons");
		LoadEquipments();
	}
}
