/*
 * Builds a ship's fitting screen from saved data, creating sixteen slot objects under this one:
 * weapon slots 0-7, then equipment slots 8-15. Each slot is placed from a fitting map scaled by
 * Constant.guiFactor and shows an icon and a mismatch alert, depending on whether equipment or
 * crew mode is chosen. Slots are stored in child in creation order, so a slot index doubles as a
 * list position for HighlightSlot. The cached uiButtons array is re-read after every build or
 * clear, and the blink methods depend on it being current.
 */
using UnityEngine;
using System.Collections;

public class UIShipFitting : MonoBehaviour {

	/// <summary>
	/// Slots per group. Weapons use indices 0-7; equipment uses the literal range 8-15.
	/// </summary>
	private const int 							weaponCountMax 	= 8;
	public GUITexture 							image;
	private GUITexture[] 						uiTextures;
	private UIMenuButton[] 						uiButtons;	
	
	private Vector2 							offset = new Vector2(130, -60);
	private int 								leftToIgnore = 116;
	/// <summary>
	/// Slot GameObjects in creation order; after one build, position k holds the slot whose button
	/// has commandParam k.
	/// </summary>
	private ArrayList 							child;
	/// <summary>
	/// AjustSize runs from both Start and InitFittingMap. This flag applies the scaling once;
	/// otherwise factors would compound, e.g. scrollAdjustment 50 becoming 50 * factor * factor.
	/// </summary>
	private bool 								sizeAdjusted;
	private Vector2 							touchVector = new Vector2(0, 0);
	private float 								scrollAdjustment = 50f;
	
	private int									shipInstanceId;
	/// <summary>
	/// Slot index picked by BlinkEmptyEquipment and read back by BlinkEmptyEquipmentStop to find
	/// the same button.
	/// </summary>
	private int 								emptyEquipmentId;
	
	/// <summary>
	/// -1 means no slot is highlighted yet, so HighlightSlot has nothing to unmark.
	/// </summary>
	private int 								selectedSlot = -1;
	
	void Awake() {
		child = new ArrayList();
	}
	
	void Start () {
		AjustSize();
	}
	
	void AjustSize() {
		if (!sizeAdjusted) {
			sizeAdjusted = true;
			
			scrollAdjustment = scrollAdjustment * Constant.guiFactor;
			offset = new Vector2(offset.x * Constant.guiFactor, offset.y * Constant.guiFactor);
        	uiTextures = gameObject.GetComponentsInChildren<GUITexture>();
			uiButtons = gameObject.GetComponentsInChildren<UIMenuButton>();
			
			leftToIgnore = (int) (leftToIgnore * Constant.guiFactor);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Slots below weaponCount get a weapon or crew prefab; the rest, up to 8, get SlotEmpty, e.g.
	/// weaponCount 3 gives slots 0-2 real and 3-7 empty. In equipment mode, hybrid and missile
	/// slots show the weapon icon and alert when crew is -1; other types alert when crew is
	/// assigned. In crew mode, the alert marks crew without a facility or a facility without crew.
	/// </summary>
	void AddWeapons(Ship _ship, FittingMap _map, ShipProperty _shipProperty, bool _isEquipment) {
		Debug.Log(string.Format("AddWeapons Ship Instnace ID:{0} facility: {1}", _ship.instanceId, _shipProperty.facilityCount));
		
		for (int i=0; i<weaponCountMax; i++) {
			GameObject go;
			if (i<_shipProperty.weaponCount) {
				if (_isEquipment) {
					go = (GameObject) GameObject.Instantiate(Resources.Load("Main Game UI/GUI SlotWeapon"), Vector3.zero, Quaternion.identity);
				} else {
					go = (GameObject) GameObject.Instantiate(Resources.Load("Main Game UI/GUI SlotCrew"), Vector3.zero, Quaternion.identity);				
				}
				
				UIMenuButton uiButton = go.GetComponent<UIMenuButton>();
				uiButton.commandParam = i;
				
				GUITexture icon = go.transform.Find("GUI Icon").GetComponent<GUITexture>();
				GUITexture alert = go.transform.Find("GUI Alert").GetComponent<GUITexture>();
				if (_isEquipment) {
					switch (_ship.facilityType[i]) {
						case (int)Constant.FITTING_SLOT_TYPE.WEAPON_HYBRID:
							Weapon hybrid = DataManager.Instance.GetWeapon(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",hybrid.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						case (int)Constant.FITTING_SLOT_TYPE.WEAPON_MISSILE:
							Weapon missile = DataManager.Instance.GetWeapon(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",missile.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						default:
							if (_ship.crew[i] != -1) {
								alert.enabled = true;
							}
							break;
					}
					GUITexture selected = go.transform.Find("GUI Selected").GetComponent<GUITexture>();
					selected.enabled = false;
				} else {
					if (_ship.crew[i] != -1) {
						Crew crew = DataManager.Instance.GetCrew(_ship.crew[i]);
						icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",crew.icon));	
						if (_ship.facilityId[i] == -1) {
							alert.enabled = true;	
						}
					} else {
						if (_ship.facilityId[i] != -1) {
							alert.enabled = true;
						}
					}
				}
			} else {
				go = (GameObject) GameObject.Instantiate(Resources.Load("Main Game UI/GUI SlotEmpty"), Vector3.zero, Quaternion.identity);
			}				
			
			// The visible placement comes from pixelInset, scaled by guiFactor, while
			// targetPosition below receives the unscaled map offset.
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0,1,70);
			go.guiTexture.pixelInset =  new Rect(_map.offsets[i].x * Constant.guiFactor, 
				_map.offsets[i].y * Constant.guiFactor, 
				go.guiTexture.pixelInset.width, 
				go.guiTexture.pixelInset.height);
			
			child.Add(go);
			
			// Runs for empty slots too, so the SlotEmpty prefab must also carry a UIMenuButton.
			// Its commandParam is not set here.
			UIMenuButton uiButton1 = go.GetComponent<UIMenuButton>();
			uiButton1.targetPosition = new Vector2(_map.offsets[i].x, 
				_map.offsets[i].y);	
			uiButton1.Show(0,0);
			
		}
	}	
	
	/// <summary>
	/// Mirrors AddWeapons for indices 8-15, bounded by facilityCount, e.g. facilityCount 5 gives
	/// slots 8-12 real and 13-15 empty. The ship arrays and map offsets must hold at least 16
	/// entries. Each equipment type reads its icon from its own DataManager lookup, with the same
	/// crew-based alert rule.
	/// </summary>
	void AddEquipments(Ship _ship, FittingMap _map, ShipProperty _shipProperty, bool _isEquipment) {
		Debug.Log(string.Format("AddEquipments Ship Instnace ID:{0} facility: {1}", _ship.instanceId, _shipProperty.facilityCount));
		
		for (int i=8; i<16; i++) {
			GameObject go;
			if (i<_shipProperty.facilityCount + 8) {
				if (_isEquipment) {
					go = (GameObject) GameObject.Instantiate(Resources.Load("Main Game UI/GUI SlotEquipment"), Vector3.zero, Quaternion.identity);
				} else {
					go = (GameObject) GameObject.Instantiate(Resources.Load("Main Game UI/GUI SlotCrew"), Vector3.zero, Quaternion.identity);
				}
				
				UIMenuButton uiButton = go.GetComponent<UIMenuButton>();
				uiButton.commandParam = i;
				
				GUITexture icon = go.transform.Find("GUI Icon").GetComponent<GUITexture>();
				GUITexture alert = go.transform.Find("GUI Alert").GetComponent<GUITexture>();
				if (_isEquipment) {
					switch (_ship.facilityType[i]) {
						case (int)Constant.FITTING_SLOT_TYPE.DEFEND_MATRIX:
							DefendMatrix defend = DataManager.Instance.GetDefendMatrix(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",defend.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						case (int)Constant.FITTING_SLOT_TYPE.EXTRA_ARMOR:
							ExtraArmor armor = DataManager.Instance.GetExtraArmor(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",armor.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						case (int)Constant.FITTING_SLOT_TYPE.EXTENDED_CAPACITOR:
							ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",extendedCapacitor.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						case (int)Constant.FITTING_SLOT_TYPE.EXTENDED_CARGO:
							ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",extendedCargo.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						case (int)Constant.FITTING_SLOT_TYPE.SCANNER:
							Scanner scanner = DataManager.Instance.GetScanner(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",scanner.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						case (int)Constant.FITTING_SLOT_TYPE.AFTER_BURNER:
							AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",afterBurner.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;
						case (int)Constant.FITTING_SLOT_TYPE.PRODUCTION_ENHANCE:
							Amplifier amp = DataManager.Instance.GetAmplifier(_ship.facilityId[i]);
							icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",amp.icon));
							if (_ship.crew[i] == -1) {
								alert.enabled = true;
							}
							break;			
						default:
							if (_ship.crew[i] != -1) {
								alert.enabled = true;
							}
							break;
					}
					GUITexture selected = go.transform.Find("GUI Selected").GetComponent<GUITexture>();
					selected.enabled = false;
				} else {
					if (_ship.crew[i] != -1) {
						Crew crew = DataManager.Instance.GetCrew(_ship.crew[i]);
						icon.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}",crew.icon));	
						if (_ship.facilityId[i] == -1) {
							alert.enabled = true;	
						}
					} else {
						if (_ship.facilityId[i] != -1) {
							alert.enabled = true;
						}
					}
				}
			} else {
				go = (GameObject) GameObject.Instantiate(Resources.Load("Main Game UI/GUI SlotEmpty"), Vector3.zero, Quaternion.identity);
			}				
			
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0,1,70);
			go.guiTexture.pixelInset = new Rect(_map.offsets[i].x * Constant.guiFactor, 
				_map.offsets[i].y * Constant.guiFactor, 
				go.guiTexture.pixelInset.width, 
				go.guiTexture.pixelInset.height);
			
			child.Add(go);
			
			UIMenuButton uiButton1 = go.GetComponent<UIMenuButton>();
			uiButton1.targetPosition = new Vector2(_map.offsets[i].x, _map.offsets[i].y);	
			uiButton1.Show(0,0);		
		}
		
	}	
	
	/// <summary>
	/// The ship is found by instance id, while the map and property are found by the ship's type
	/// id. Weapons are built before equipment so child order matches slot indices. The component
	/// caches are re-read because new children now exist.
	/// </summary>
	public void InitFittingMap(int _instanceId, bool _isEquipment) {
		shipInstanceId = _instanceId;
		AjustSize();

		Ship ship = (Ship) SavedDataManager.Instance.ships[_instanceId];
		FittingMap map = DataManager.Instance.GetFittingMap(ship.id);
		ShipProperty shipProperty = DataManager.Instance.GetShipProperty(ship.id); 

		AddWeapons(ship, map, shipProperty, _isEquipment);
		AddEquipments(ship, map, shipProperty, _isEquipment);
		
   	 	uiTextures = gameObject.GetComponentsInChildren<GUITexture>();
		uiButtons = gameObject.GetComponentsInChildren<UIMenuButton>();
		
		image.texture = (Texture2D) Resources.Load(string.Format("Main Game UI/u04 Fitting/{0}",map.mapName));
	}
	
	/// <summary>
	/// Destroy is deferred until the end of the frame, so slots are detached first. That keeps the
	/// GetComponentsInChildren calls below from picking up slots that are about to vanish.
	/// </summary>
	public void ClearFittingMap() {
		foreach (GameObject go in child) {
			go.transform.parent = null;
			Destroy(go);
		}
		child.Clear();
		
   	 	uiTextures = gameObject.GetComponentsInChildren<GUITexture>();
		uiButtons = gameObject.GetComponentsInChildren<UIMenuButton>();
	}
	
	/// <summary>
	/// Clears the touch vector and toggles this component's enabled flag, which switches Update on
	/// or off.
	/// </summary>
	public void SetActive(bool _status) {
		touchVector = new Vector2(0,0);
		
		enabled = _status;
	}
	
	/// <summary>
	/// Scans the ship's equipment slots for the first facilityType outside 3-9. If every slot is in
	/// range, it defaults to 10. Example: facilityCount 4 with types 4, 5, 0, 6 at slots 8-11 picks
	/// 10. The matching button blinks and every other button is deactivated.
	/// </summary>
	public void BlinkEmptyEquipment() {
		Ship ship = (Ship) SavedDataManager.Instance.ships[shipInstanceId];
		ShipProperty shipProperty = DataManager.Instance.GetShipProperty(ship.id); 
			
		emptyEquipmentId = 10;
		for (int i=8; i<shipProperty.facilityCount + 8; i++) {
			if (ship.facilityType[i] < 3 || 
				ship.facilityType[i] > 9) {
					emptyEquipmentId = i;
					break;
			}
		}
				
		Debug.Log(emptyEquipmentId);
		foreach (UIMenuButton uiButton in uiButtons) {
			if (uiButton.commandParam == emptyEquipmentId) {
				uiButton.SetBlinking(true);
			} else {
				uiButton.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Stops only the blinking. Buttons deactivated by BlinkEmptyEquipment stay inactive until
	/// SetFittingButtonsActive(true) is called.
	/// </summary>
	public void BlinkEmptyEquipmentStop() {
		foreach (UIMenuButton uiButton in uiButtons) {
			if (uiButton.commandParam == emptyEquipmentId) {
				uiButton.SetBlinking(false);
			}
		}		
	}
	
	public void SetFittingButtonsActive(bool status) {
		foreach (UIMenuButton uiButton in uiButtons) {
			uiButton.SetActive(status);
		}
	}
	
	/// <summary>
	/// Treats _slotId as a position in child, so it must be 0-15 after a single build. The previous
	/// overlay is turned off before the new one is turned on, and repeating the same id ends
	/// highlighted.
	/// </summary>
	public void HighlightSlot(int _slotId) {
		if (selectedSlot != -1) {
			GameObject go = (GameObject) child[selectedSlot];
			// Slots without a "GUI Selected" child are skipped rather than failing.
			if (go.transform.Find("GUI Selected") != null) {
				GUITexture selected = go.transform.Find("GUI Selected").GetComponent<GUITexture>();
				selected.enabled = false;
			}
		}
		
		selectedSlot = _slotId;
		GameObject go2 = (GameObject) child[selectedSlot];
		if (go2.transform.Find("GUI Selected") != null) {
			GUITexture selected2 = go2.transform.Find("GUI Selected").GetComponent<GUITexture>();
			selected2.enabled = true;
		}
	}
}
