/*
 * Fills the texta labels with one ship's numbers. LoadShipDetail reads a saved ship, and its
 * model's mass, from SavedDataManager. LoadShipModelDetail reads only catalogue data from
 * DataManager. Each writes fixed indices with its own layout, so texta needs at least 12 labels
 * for the first and 11 for the second.
 */
using UnityEngine;

public class UIShipDetailFull : MonoBehaviour {
	public UILabel[] texta;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
			 
	}
	
	public void LoadShipDetail( int shipId )
	{
		// The saved table is indexed by shipId, but the catalogue lookups use the stored ship's
		// own id.
		Ship ship = (Ship)SavedDataManager.Instance.ships[shipId];
		ShipProperty property = DataManager.Instance.GetShipProperty(ship.id);
		ShipModel model = DataManager.Instance.GetShipModel(ship.id);						

		texta[0].text = string.Format("{0:N0}/{1:N0}", ship.currentHp, ship.hpMax); 
		texta[1].text = string.Format("{0}/{1}", ship.currentMp, ship.mpMax);
		// Shown with no decimals as max capacity divided by recharge rate; for example 100 and 4
		// give 25.
		texta[2].text = string.Format("{0:0}", ship.mpMax/ship.mpRechargeRate);
		texta[3].text = string.Format("{0:0.0}", ship.targetAngle);
		texta[4].text = string.Format("{0}", ship.powerMax);
		texta[5].text = string.Format("{0:N0}", ship.currentArmor);
		texta[6].text = string.Format("{0:N0}", ship.dmRegenRate);
		texta[7].text = string.Format("{0}", ship.cargoHoldMax);
		// Speeds are divided by the model's mass before display, so a heavier model shows a lower
		// figure.
		texta[8].text = string.Format("{0:N0}", ship.battleSpeed/model.mass);
		texta[9].text = string.Format("{0:N0}", ship.warpSpeed/model.mass);
		texta[10].text = string.Format("{0:N0}", ship.turningSpeed/model.mass);
		texta[11].text = string.Format("{0:N0}", property.length);
	}	
	
	public void LoadShipModelDetail( int shipId )
	{
		ShipProperty property = DataManager.Instance.GetShipProperty(shipId);
		ShipModel model = DataManager.Instance.GetShipModel(shipId);
						
		texta[0].text = string.Format("{0:N0}", property.hp); 
		texta[1].text = string.Format("{0}", property.mp);
		
		// Missiles take precedence: a ship with both missiles and lasers shows only its missile
		// count.
		if(property.missileCount > 0)
			texta[2].text = string.Format("{0} X {1}", Language.Get("Missile"), property.missileCount);
		else if(property.laserCount > 0)
			texta[2].text = string.Format("{0} X {1}", Language.Get("Laser"), property.laserCount);
		else
			texta[2].text = Language.Get("nil");
		
		texta[3].text = string.Format("{0}", property.cargoHold);
		texta[4].text = string.Format("{0}", property.specialCount);
		texta[5].text = string.Format("{0}", property.partCount);
		texta[6].text = string.Format("{0:N0}", property.length);
		texta[7].text = string.Format("{0}", property.targetAngle);
		texta[8].text = string.Format("{0:N0}", property.battleSpeed/model.mass);
		texta[9].text = string.Format("{0:N0}", property.food);
		texta[10].text = string.Format("{0:N0}", property.power);
	}	
}
