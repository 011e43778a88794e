/*
 * Fills GUIText fields with a saved ship's stats: SetValue looks up the ship by id, then its
 * property record by the ship's id, and writes each value as text.
 */
using UnityEngine;

public class UIShipProperty : MonoBehaviour {
	public GUIText length;
	public GUIText battleSpeed;
	public GUIText warpSpeed;
	public GUIText capacity;
	public GUIText capacityRechargeTime;
	public GUIText hp;
	public GUIText cargoHold;
	public GUIText cpu;
	public GUIText weaponCount;
	public GUIText partCount;

	// Use this for initialization
	void Start () {
	}
	
	void SetValue(int _shipId) {
		Ship _ship = SavedDataManager.Instance.GetShip(_shipId);
		ShipProperty _shipProperty = DataManager.Instance.GetShipProperty(_ship.id);
		
		// N0 rounds to a whole number with group separators, so 12345.6 becomes 12,346 under an
		// English culture.
		length.text = string.Format("{0:N0}", _shipProperty.length);
		battleSpeed.text = string.Format("{0:N0}", _ship.battleSpeed);
		warpSpeed.text = string.Format("{0:N0}", _ship.warpSpeed);
		capacity.text = string.Format("{0}", _ship.mpMax);
		// Recharge time is mpMax divided by mpRechargeRate, shown with one decimal.
		capacityRechargeTime.text = string.Format("{0:0.0}", _ship.mpMax/_ship.mpRechargeRate);
		cpu.text = string.Format("{0}/{1}", _ship.powerFree, _ship.powerMax);
		hp.text = string.Format("{0}/{1}", _ship.currentHp, _ship.hpMax);
		cargoHold.text = string.Format("{0}/{1}", _ship.cargoHoldFree, _ship.cargoHoldMax);
		weaponCount.text = string.Format("{0}", _shipProperty.weaponCount);
		// The part count label shows facilityCount.
		partCount.text = string.Format("{0}", _shipProperty.facilityCount);
		
	}
	// Update is called once per frame
	void Update () {
	}
}
