/*
 * Builds a ship's fitting screen from saved data: InitMap reads the saved ship, its fitting map
 * and its property record, then the Add methods lay out widgets for slot indices 0 to 12 at the
 * map's offsets. Indices 0–1 hold missile or laser slots, 2–4 special slots and 5–12 part slots. A
 * slot within the ship's count becomes a clickable widget showing the fitted item's icon, and the
 * rest become SlotNa placeholders. Each widget is stored in child under its slot index, which
 * ClearFittingMap destroys and HighlightSlot uses to move the highlight, and the uiTextures and
 * uiButtons caches are refilled after each build and each clear.
 */
using UnityEngine;
using System.Collections;

public class UIShipFittingNew : SceneController {
	private const int weaponCountMax = 5;
	
	public UITexture image;

	private UITexture[] uiTextures;
	private UIButtonMessageProp[] uiButtons;
	/// <summary>
	/// Maps a slot index to its widget GameObject, and a missing key reads as null, which
	/// HighlightSlot relies on. A rebuild replaces entries rather than adding to them, so
	/// ClearFittingMap should run before InitMap builds again.
	/// </summary>
	private Hashtable child;
	
	private bool sizeAdjusted = false;
	Vector2 offset = new Vector2(130f, -60f);
	int leftToIgnore = 116;
	Vector2 touchVector = new Vector2(0f, 0f);
	float scrollAdjustment = 50f;
	/// <summary>
	/// -1 means no slot is highlighted; otherwise this is the index last given to HighlightSlot,
	/// kept even when that index had no widget.
	/// </summary>
	private int selectedSlot = -1;
	/// <summary>
	/// Tint for an icon whose crew entry for that slot is -1; slots with crew use white.
	/// </summary>
	private Color alertColor = new Color(1f, 0.4f, 0.4f, 1f);
	private int shipInstanceId;
	private int emptyEquipmentId;
	
	/// <summary>
	/// Counts interactive slot widgets as they are built; SlotNa placeholders do not add to it.
	/// </summary>
	private int eqCount = 0;
	
	/// <summary>
	/// Added to every map offset's y, so a map offset of (40, -100) puts the widget at (40, 220,
	/// -100).
	/// </summary>
	private float verticalOffset = 320f;
	
	void Awake() {
		// Allocated here rather than in InitMap so ClearFittingMap and HighlightSlot work before
		// any map has been built.
		child = new Hashtable();
	}
	
	/// <summary>
	/// Creates missile widgets for slots 0 and 1 up to missileCount: a count of 1 builds only slot
	/// 0, and a count of 2 builds both. Slots past the count are left to AddLaser, with no
	/// placeholder made here.
	/// </summary>
	private void AddMissile(Ship _ship, FittingMap _map, ShipProperty _shipProperty) {
		GameObject component;
	
		for (int i = 0; i < 2; ++i) {
			if (_shipProperty.missileCount > i) {
				// The slot's map offset is raised by verticalOffset, and the widget is drawn at z
				// -100 at half scale.
				component = this.InstantiateObject("UI/Widgets/Panel SlotMissile", transform, new Vector3(_map.offsets[i].x, _map.offsets[i].y + verticalOffset, -100), Vector3.zero, Vector3.one * 0.5f, false);
				
				component.GetComponent<UIButton>().isEnabled = true;
				UIButtonMessageProp btn = component.GetComponent<UIButtonMessageProp>();
				// Stores the slot index as the button's command parameter, the same index used as
				// the key in child.
				btn.commandParam = i;


				UITexture texture = component.transform.Find("Icon").GetComponent<UITexture>();
				// Missile weapons come from the weapon table by id, and item missiles come from
				// the equipment table keyed by facility type and id; any other type leaves the
				// icon invisible.
				switch((FacilityType)_ship.facilityType[i]) {
				case FacilityType.Missile:
				case FacilityType.MissileSlot:
					Weapon _weapon = DataManager.Instance.GetWeapon(_ship.facilityId[i]);
					// Each slot index loads its own numbered material (slot 1 loads Fitting
					// WeaponMat01), so the icon texture is set per slot index.
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _weapon.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				case FacilityType.ItemMissile:
				case FacilityType.ItemMissileSlot:
					Equipment _equipment1 = DataManager.Instance.GetEquipment((int)_ship.facilityType[i], _ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _equipment1.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				default:
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					// A clear color hides the icon while the widget stays enabled.
					texture.color = Color.clear;
					break;				
				}
				
				UISlicedSprite highLight = component.transform.Find("HighLight").GetComponent<UISlicedSprite>();
				// Starts unhighlighted; HighlightSlot turns it on for the selected slot.
				highLight.enabled = false;
				
				child[i] = component;
				
				eqCount++;
			}			
		}
	}
	
	/// <summary>
	/// Fills slots from missileCount up to 1: slots inside missileCount + laserCount get laser
	/// widgets, and the remaining ones get SlotNa placeholders.
	/// </summary>
	private void AddLaser(Ship _ship, FittingMap _map, ShipProperty _shipProperty) {
		GameObject component;
		
		for (int i = (int)_shipProperty.missileCount; i < 2; ++i) {
			// With missileCount 0 and laserCount 1, slot 0 gets a laser and slot 1 a placeholder.
			// With missileCount 1 and laserCount 1, the loop starts at slot 1 and builds one laser
			// there.
			if (_shipProperty.laserCount + _shipProperty.missileCount > i) {
				component = this.InstantiateObject("UI/Widgets/Panel SlotLaser", transform, new Vector3(_map.offsets[i].x, _map.offsets[i].y + verticalOffset, -100), Vector3.zero, Vector3.one * 0.5f, false);
				
				component.GetComponent<UIButton>().isEnabled = true;
				UIButtonMessageProp btn = component.GetComponent<UIButtonMessageProp>();
				btn.commandParam = i;
				
				UITexture texture = component.transform.Find("Icon").GetComponent<UITexture>();
				// Only these facility types get an icon in a laser slot; anything else falls to
				// the hidden icon.
				switch((FacilityType)_ship.facilityType[i]) {
				case FacilityType.Missile:
				case FacilityType.MissileSlot:
					Weapon _weapon = DataManager.Instance.GetWeapon(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _weapon.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;	
					break;
				case FacilityType.ItemHybrid:
				case FacilityType.ItemHybridSlot:
					Equipment _equipment = DataManager.Instance.GetEquipment((int)_ship.facilityType[i], _ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _equipment.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				default:
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.color = Color.clear;
					break;				
				}
				
				UISlicedSprite highLight = component.transform.Find("HighLight").GetComponent<UISlicedSprite>();
				highLight.enabled = false;
				
				child[i] = component;
				
				eqCount++;
			} else {
				// Placeholders get no command parameter and do not count toward eqCount;
				// HighlightSlot checks for a HighLight child before using one.
				component = this.InstantiateObject("UI/Widgets/Panel SlotNa", transform, new Vector3(_map.offsets[i].x, _map.offsets[i].y + verticalOffset, -100), Vector3.zero, Vector3.one * 0.5f, false);
				child[i] = component;
			}
		}
	}
	
	/// <summary>
	/// Builds slots 2 to 4: the first specialCount become support widgets and the rest become
	/// placeholders. For example, specialCount 2 builds supports at 2 and 3 and a placeholder at 4,
	/// and a count of 3 or more fills all three.
	/// </summary>
	private void AddSpecials(Ship _ship, FittingMap _map, ShipProperty _shipProperty) {
		GameObject component;
		
		for (int i = 2; i < 5; ++i) {
			if (i-2 < _shipProperty.specialCount) {
				component = this.InstantiateObject("UI/Widgets/Panel SlotSupport", transform, new Vector3(_map.offsets[i].x, _map.offsets[i].y + verticalOffset, -100), Vector3.zero, Vector3.one * 0.5f, false);
				
				component.GetComponent<UIButton>().isEnabled = true;
				UIButtonMessageProp btn = component.GetComponent<UIButtonMessageProp>();
				btn.commandParam = i;
				
				UITexture texture = component.transform.Find("Icon").GetComponent<UITexture>();
				// Jammers and the listed item types take their icon from an equipment record; any
				// other type shows no icon.
				switch((FacilityType)_ship.facilityType[i]) {
				case FacilityType.JammerCss:
				case FacilityType.JammerEws:
				case FacilityType.ItemExplode:
				case FacilityType.ItemHack:
				case FacilityType.ItemInterfere:
				case FacilityType.ItemKill:
				case FacilityType.ItemPull:
				case FacilityType.ItemPush:
					Equipment _equipment1 = DataManager.Instance.GetEquipment((int)_ship.facilityType[i], _ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _equipment1.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				default:
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.color = Color.clear;
					break;				
				}
				
				UISlicedSprite highLight = component.transform.Find("HighLight").GetComponent<UISlicedSprite>();
				highLight.enabled = false;
				
				child[i] = component;
				
				eqCount++;
			} else {
				component = this.InstantiateObject("UI/Widgets/Panel SlotNa", transform, new Vector3(_map.offsets[i].x, _map.offsets[i].y + verticalOffset, -100), Vector3.zero, Vector3.one * 0.5f, false);
				child[i] = component;
			}
		}
	}
	
	/// <summary>
	/// Builds part slots 5 to 12, so the map offsets and the ship's facility type, id and crew
	/// arrays must reach index 12. For example, partCount 3 gives parts at 5, 6 and 7 and
	/// placeholders at 8 through 12.
	/// </summary>
	private void AddEquipments(Ship _ship, FittingMap _map, ShipProperty _shipProperty) {
		GameObject component;
		for (int i = 5; i < 13; ++i) {
			if (i-5 < _shipProperty.partCount) {
				component = this.InstantiateObject("UI/Widgets/Panel SlotPart", transform, new Vector3(_map.offsets[i].x, _map.offsets[i].y + verticalOffset, -100), Vector3.zero, Vector3.one * 0.5f, false);
				
				component.GetComponent<UIButton>().isEnabled = true;
				UIButtonMessageProp btn = component.GetComponent<UIButtonMessageProp>();
				btn.commandParam = i;
				
				UITexture texture = component.transform.Find("Icon").GetComponent<UITexture>();
				// Each part type is looked up in its own DataManager table by facility id, and
				// only its icon name is used.
				switch((FacilityType)_ship.facilityType[i]) {
				case FacilityType.DefendMatrix:
					DefendMatrix _matrix = DataManager.Instance.GetDefendMatrix(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _matrix.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				case FacilityType.ExtraArmor:
					ExtraArmor _armor = DataManager.Instance.GetExtraArmor(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _armor.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				case FacilityType.ExtendedCapacitor:
					ExtendedCapacitor _capacitor = DataManager.Instance.GetExtendedCapacitor(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _capacitor.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				case FacilityType.ExtendedCargo:
					ExtendedCargo _cargo = DataManager.Instance.GetExtendedCargo(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _cargo.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				case FacilityType.Scanner:
					Scanner _scanner = DataManager.Instance.GetScanner(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _scanner.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				case FacilityType.AfterBurner:
					AfterBurner _ab = DataManager.Instance.GetAfterBurner(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _ab.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				case FacilityType.Amplifier:
					Amplifier _amp = DataManager.Instance.GetAmplifier(_ship.facilityId[i]);
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.material.SetTexture ("_MainTex", Resources.Load("Main Game UI/Icon/" + _amp.icon) as Texture2D);
					texture.color = (_ship.crew[i] == -1) ? alertColor : Color.white;
					break;
				default:
					texture.material = Resources.Load("UI/Icons/Fitting WeaponMat" + string.Format("{0:00}", i)) as Material;
					texture.color = Color.clear;
					break;				
				}
				
				UISlicedSprite highLight = component.transform.Find("HighLight").GetComponent<UISlicedSprite>();
				highLight.enabled = false;
				
				child[i] = component;
				
				eqCount++;
			} else {
				component = this.InstantiateObject("UI/Widgets/Panel SlotNa", transform, new Vector3(_map.offsets[i].x, _map.offsets[i].y + verticalOffset, -100), Vector3.zero, Vector3.one * 0.5f, false);
				child[i] = component;
			}
		}
	}
	
	/// <summary>
	/// Remembers the instance id and reads the saved ship by it. It then fetches the fitting map
	/// and property by the ship's id and lays out slots in order: missiles, lasers, specials,
	/// parts.
	/// </summary>
	public void InitMap(int _instanceId) {
		shipInstanceId = _instanceId;
		Ship _ship = (Ship)SavedDataManager.Instance.ships[_instanceId];
		FittingMap _map = DataManager.Instance.GetFittingMap(_ship.id);
		ShipProperty _shipProperty = DataManager.Instance.GetShipProperty(_ship.id);
	
		if (_shipProperty.missileCount > 0) {
			this.AddMissile(_ship, _map, _shipProperty);
		}
	
		// When laserCount is 0, slots from missileCount up to 1 get no widget at all: missileCount
		// 1 leaves slot 1 out of child, and missileCount 0 leaves both out.
		if (_shipProperty.laserCount > 0) {
			this.AddLaser(_ship, _map, _shipProperty);
		}
				
		this.AddSpecials(_ship, _map, _shipProperty);
		this.AddEquipments(_ship, _map, _shipProperty);
		
		// The caches are taken after all slots exist, so SetFittingButtonsActive reaches every
		// slot button.
		uiTextures = gameObject.GetComponentsInChildren<UITexture>();
		uiButtons = gameObject.GetComponentsInChildren<UIButtonMessageProp>();
		
		// The background art is chosen by the map's name.
		image.material.SetTexture("_MainTex", Resources.Load("Main Game UI/u04 Fitting/" + _map.mapName) as Texture2D);
	}

	/// <summary>
	/// Destroys every slot widget, empties child and refreshes the caches. selectedSlot is kept;
	/// HighlightSlot copes because missing keys read as null.
	/// </summary>
	public void ClearFittingMap() {
		foreach (DictionaryEntry item in child) {
			GameObject go = (GameObject)item.Value;
			
			// Destroy takes effect only at the end of the frame, so detaching first keeps the
			// GetComponentsInChildren calls below from still finding these widgets.
			go.transform.parent = null;
			Destroy(go);
		}
		child.Clear();
		
		uiTextures = gameObject.GetComponentsInChildren<UITexture>();
		uiButtons = gameObject.GetComponentsInChildren<UIButtonMessageProp>();
	}
	
	/// <summary>
	/// Resets touchVector to zero and sets this component's enabled flag.
	/// </summary>
	public void SetActive(bool _status) {	
		touchVector = new Vector2(0f, 0f);
		
		enabled = _status;
	}
	
	/// <summary>
	/// Needs InitMap or ClearFittingMap to have run first, since only they fill uiButtons.
	/// </summary>
	public void SetFittingButtonsActive(bool status)
	{
		foreach( UIButtonMessageProp btn in uiButtons )
		{
			// Toggles the UIButton component's enabled flag, not the isEnabled property set when
			// slots are built.
			btn.GetComponent<UIButton>().enabled = status;
		}
	}
	
	/// <summary>
	/// Moves the highlight: the previous slot's HighLight sprite is turned off, then the new slot's
	/// is turned on. For example, selecting 3 then 7 leaves only slot 7 lit.
	/// </summary>
	public void HighlightSlot(int _slotId) {
		if (selectedSlot != -1) {
			GameObject _selectedSlot = (GameObject)child[selectedSlot];
			
			// A slot index with no stored widget, or a widget without a HighLight child, is
			// skipped.
			if (_selectedSlot != null && _selectedSlot.transform.Find("HighLight") != null) {
				UISlicedSprite bracket = _selectedSlot.transform.Find("HighLight").GetComponent<UISlicedSprite>();
				bracket.enabled = false;
			}
		}
		
		selectedSlot = _slotId;
		
		// selectedSlot is updated before this check, so an index with no widget still becomes the
		// selection.
		GameObject selectedSlot2 = (GameObject)child[selectedSlot];
		
		if (selectedSlot2 != null && selectedSlot2.transform.Find("HighLight") != null) {
			UISlicedSprite bracket = selectedSlot2.transform.Find("HighLight").GetComponent<UISlicedSprite>();
			bracket.enabled = true;
		}
	}
}
