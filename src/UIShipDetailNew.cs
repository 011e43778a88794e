/*
 * Shows ship stats next to a compared value. assignText writes the first value to texta, and when
 * the second differs it writes that to textb with a colour and sign sprite chosen by direction.
 * LoadShipDetail compares catalogue base values with the saved ship. LoadShipDetailForNewEquipment
 * predicts the stats after swapping the part in one fitting slot: it removes the current part's
 * crew-boosted effect and adds the new part's effect.
 */
using UnityEngine;

public class UIShipDetailNew : MonoBehaviour {
	public UILabel[] texta;
	public UILabel[] textb;
	public Color[] textbColor;
	public UISprite[] textSign;
	public string[] textureSign;
	public UILabel	cpuAvail;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
			 
	}
	
	/// <summary>
	/// When _value2 is below _value1 (or above, with reverseSign), entry 1 of textbColor and
	/// textureSign is used; otherwise entry 0 is used. For example, 100 against 120 uses entry 0.
	/// Both arrays need two entries, and equal values hide the sign and clear textb.
	/// </summary>
	void assignText(int i, float _value1, float _value2, string _format, bool reverseSign = false)
	{
		texta[i].text = string.Format(_format, _value1);
		
		if(_value1 == _value2)
		{
			textb[i].text = string.Empty;			
			textSign[i].enabled = false;
		}
		else if((_value1 > _value2 && !reverseSign) || (_value1 < _value2 && reverseSign))
		{
			textb[i].text = string.Format(_format, _value2);
			textb[i].color = textbColor[1];			
			textSign[i].enabled = true;
			textSign[i].spriteName = textureSign[1];
		}
		else
		{
			textb[i].text = string.Format(_format, _value2);
			textb[i].color = textbColor[0];			
			textSign[i].enabled = true;
			textSign[i].spriteName = textureSign[0];			
		}
	}
	
	public void LoadShipDetailForNewEquipment( int shipId, int currentFittingSlot, int type, int equipmentId)
	{
		Ship ship = (Ship)SavedDataManager.Instance.ships[shipId];
		ShipProperty property = DataManager.Instance.GetShipProperty(ship.id);
		ShipModel model = DataManager.Instance.GetShipModel(ship.id);

		// powerPenalty is the power the slot's current part draws and powerConsumption is what the
		// new part would draw. Free power after the swap is powerFree + powerPenalty -
		// powerConsumption; for example 10 + 4 - 7 gives 7.
		int powerPenalty = DataManager.Instance.GetPowerConsumption(ship.facilityId[currentFittingSlot], ship.facilityType[currentFittingSlot]);
		int powerConsumption = DataManager.Instance.GetPowerConsumption(equipmentId, type);


		// A negative crew entry means no crew is assigned to the slot. Every row except power is
		// then shown equal to itself, so assignText hides its second value.
		if(ship.crew[currentFittingSlot] < 0)
		{
			assignText(0, ship.hpMax, ship.hpMax, "{0:N0}", false);
			assignText(1, ship.mpMax, ship.mpMax, "{0}", false);			
			assignText(2, ship.mpRechargeRate, ship.mpRechargeRate, "{0:0.0}", false);
			assignText(3, ship.targetAngle, ship.targetAngle, "{0:0.0}", false);
			// Here the first value is powerFree itself, as in the crewed path.
			assignText(4, ship.powerFree, ship.powerFree + powerPenalty - powerConsumption, "{0}", false);
			assignText(5, ship.currentArmor, ship.currentArmor, "{0:N0}", false);
			Debug.Log(ship.currentArmor + " " + ship.currentArmor);
			assignText(6, ship.dmRegenRate, ship.dmRegenRate, "{0:0.0}/s", false);
			assignText(7, ship.cargoHoldMax, ship.cargoHoldMax, "{0}", false);
			assignText(8, ship.battleSpeed/model.mass, ship.battleSpeed/model.mass, "{0:0}", false);
			
			return;
		}
		
		Crew crew =  DataManager.Instance.GetCrew(ship.crew[currentFittingSlot]);
		
		// The crew bonus depends on the player's level, which is derived from the saved
		// experience.
		Level level = DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);			
		
		int armorReduction = 0;	
		float dmRegenReduction = 0;
		
		int hpReduction = 0;
		
		int mpIncrease = 0;
		// Multiplicative factors start at 1 and additive amounts at 0, so a slot type with no
		// matching case leaves the stat unchanged.
		float rechargeRateReduction = 1;
		
		int cargoIncrease = 0;
		
		float aimingAngleReduction = 1;
		float damageReduction =  0;
		
		float warpSpeedReduction = 1;
		float maxSpeedReduction = 1;
		
		int powerIncrease = 0;
		

		// This switch measures the effect of the part now in the slot so it can be taken away from
		// the ship's totals. Each positive effect is raised by 1 + crew.GetPartBoost(level.id).
		// For example, ExtraArmor 0.1 on hp 1000 with a boost of 0.2 gives (int)(1000*0.1*1.2) =
		// 120.
		switch(ship.facilityType[currentFittingSlot])
		{
			case 3:
				DefendMatrix defend = DataManager.Instance.GetDefendMatrix(ship.facilityId[currentFittingSlot]);
				armorReduction += (int)(defend.count * ((defend.count > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				dmRegenReduction += defend.regenRate * ((defend.regenRate > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 4:
				ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(ship.facilityId[currentFittingSlot]);
				hpReduction += (int)(property.hp * extraArmor.structurePoint * ((extraArmor.structurePoint > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				break;
			case 5:
				ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(ship.facilityId[currentFittingSlot]);
				mpIncrease += (int)(property.mp * (extendedCapacitor.extendedCapacity * ((extendedCapacitor.extendedCapacity > 0)? (1f + crew.GetPartBoost(level.id)) : 1f)));
				rechargeRateReduction *= (1f + extendedCapacitor.rechargeRateIncrease) * ((extendedCapacitor.rechargeRateIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 6:
				ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(ship.facilityId[currentFittingSlot]);
				cargoIncrease += (int)(property.cargoHold * extendedCargo.extendedCargo * ((extendedCargo.extendedCargo > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				// The cargo part's hp effect is scaled by crew.GetEquipmentBoost() instead of the
				// part boost used elsewhere.
				hpReduction += (int)(property.hp * extendedCargo.hpIncrease * ((extendedCargo.hpIncrease > 0)? (1f + crew.GetEquipmentBoost()) : 1f));
				break;
			case 7:
				Scanner scanner = DataManager.Instance.GetScanner(ship.facilityId[currentFittingSlot]);
				aimingAngleReduction *= (1f + scanner.aimingAngle) * ((scanner.aimingAngle > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				damageReduction *= (1f + scanner.damage) * ((scanner.damage > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 8:
				AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(ship.facilityId[currentFittingSlot]);
				maxSpeedReduction *= (1f + afterBurner.maxSpeedIncrease) * ((afterBurner.maxSpeedIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				warpSpeedReduction *= (1f + afterBurner.warpSpeedIncrease) * ((afterBurner.warpSpeedIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 9:
				Amplifier amplifier = DataManager.Instance.GetAmplifier(ship.facilityId[currentFittingSlot]);
				powerIncrease = (int)(property.power * amplifier.powerIncrease * ((amplifier.powerIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				break;
			case 10:
				break;
			case 11:
				break;
		}
		
		int armorReduction1 = 0;	
		float dmRegenReduction1 = 0;
		
		int hpReduction1 = 0;
		
		int mpIncrease1 = 0;
		float rechargeRateReduction1 = 1;
		
		int cargoIncrease1 = 0;
		
		float aimingAngleReduction1 = 1;
		float damageReduction1 = 0;
		
		float warpSpeedReduction1 = 1;
		float maxSpeedReduction1 = 1;
		
		int powerIncrease1 = 0;
		

		// The same calculation for the candidate equipment; its results, suffixed 1, are added
		// back in place of the current part's.
		switch(type)
		{
			case 3:
				DefendMatrix defend = DataManager.Instance.GetDefendMatrix(equipmentId);
				armorReduction1 += (int)(defend.count * ((defend.count > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				dmRegenReduction1 += defend.regenRate * ((defend.regenRate > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 4:
				ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(equipmentId);
				hpReduction1 += (int)(property.hp * extraArmor.structurePoint * ((extraArmor.structurePoint > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				break;
			case 5:
				ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(equipmentId);
				mpIncrease1 += (int)(property.mp * (extendedCapacitor.extendedCapacity * ((extendedCapacitor.extendedCapacity > 0)? (1f + crew.GetPartBoost(level.id)) : 1f)));
				rechargeRateReduction1 *= (1f + extendedCapacitor.rechargeRateIncrease) * ((extendedCapacitor.rechargeRateIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 6:
				ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(equipmentId);
				cargoIncrease1 += (int)(property.cargoHold * extendedCargo.extendedCargo * ((extendedCargo.extendedCargo > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				hpReduction1 += (int)(property.hp * extendedCargo.hpIncrease * ((extendedCargo.hpIncrease > 0)? (1f + crew.GetEquipmentBoost()) : 1f));
				break;
			case 7:
				Scanner scanner = DataManager.Instance.GetScanner(equipmentId);
				aimingAngleReduction1 *= (1f + scanner.aimingAngle) * ((scanner.aimingAngle > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				damageReduction1 *= (1f + scanner.damage) * ((scanner.damage > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 8:
				AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(equipmentId);
				maxSpeedReduction1 *= (1f + afterBurner.maxSpeedIncrease) * ((afterBurner.maxSpeedIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				warpSpeedReduction1 *= (1f + afterBurner.warpSpeedIncrease) * ((afterBurner.warpSpeedIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f);
				break;
			case 9:
				Amplifier amplifier = DataManager.Instance.GetAmplifier(equipmentId);
				powerIncrease1 = (int)(property.power * amplifier.powerIncrease * ((amplifier.powerIncrease > 0)? (1f + crew.GetPartBoost(level.id)) : 1f));
				break;
			case 10:
				break;
			case 11:
				break;
		}
		
		// The old effect is subtracted and the new one added. With hpMax 1120, an old reduction of
		// 120 and a new one of 200, the prediction is 1200.
		assignText(0, ship.hpMax, ship.hpMax - hpReduction + hpReduction1, "{0:N0}", false);
		assignText(1, ship.mpMax, ship.mpMax - mpIncrease + mpIncrease1, "{0}", false);			
		// Rate factors are divided out and multiplied in instead. With rate 6, old factor 1.2 and
		// new factor 1.5, the result is 6 / 1.2 * 1.5 = 7.5.
		assignText(2, ship.mpRechargeRate, ship.mpRechargeRate/rechargeRateReduction * rechargeRateReduction1, "{0:0.0}", false);
		assignText(4, ship.powerFree, ship.powerFree + powerPenalty - powerConsumption - powerIncrease + powerIncrease1, "{0}", false);

		assignText(3, ship.targetAngle, ship.targetAngle/aimingAngleReduction * aimingAngleReduction1, "{0:0.0}", false);
		assignText(5, ship.currentArmor, ship.currentArmor - armorReduction + armorReduction1, "{0:N0}", false);
		assignText(6, ship.dmRegenRate, ship.dmRegenRate - dmRegenReduction + dmRegenReduction1, "{0:0.0}", false);
		assignText(7, ship.cargoHoldMax, ship.cargoHoldMax - cargoIncrease + cargoIncrease1, "{0}", false);
		assignText(8, ship.battleSpeed/model.mass, (ship.battleSpeed/model.mass)/maxSpeedReduction * maxSpeedReduction1, "{0:0}", false);
		
		// cpuAvail shows the ship's current free and maximum power, not the predicted value.
		if(cpuAvail != null)
			cpuAvail.text = string.Format("{0}/{1}", ship.powerFree, ship.powerMax);
	}
	
	/// <summary>
	/// Compares catalogue base values with the saved ship, so a second value appears only for stats
	/// that the fitted parts have changed.
	/// </summary>
	public void LoadShipDetail( int shipId )
	{
		Ship ship = (Ship)SavedDataManager.Instance.ships[shipId];
		ShipProperty property = DataManager.Instance.GetShipProperty(ship.id);
		ShipModel model = DataManager.Instance.GetShipModel(ship.id);
		
		assignText(0, property.hp, ship.hpMax, "{0:N0}", false);	
		assignText(1, property.mp, ship.mpMax, "{0}", false);			
		// Both sides are a full-recharge time: base mp and then current max mp, each divided by
		// the current recharge rate.
		assignText(2, property.mp/ship.mpRechargeRate, ship.mpMax/ship.mpRechargeRate, "{0:0}", false);
		assignText(3, property.targetAngle, ship.targetAngle, "{0}", false);
		assignText(4, ship.powerFree, ship.powerFree, "{0}", false);
		assignText(5, ship.currentArmor, ship.currentArmor, "{0:N0}", false);
		assignText(6, ship.dmRegenRate, ship.dmRegenRate, "{0:N0}/s", false);
		assignText(7, property.cargoHold, ship.cargoHoldMax, "{0}", false);
		assignText(8, property.battleSpeed/model.mass, ship.battleSpeed/model.mass, "{0:0}", false);
		
		if(cpuAvail != null)
			cpuAvail.text = string.Format("{0}/{1}", ship.powerFree, ship.powerMax);
	}	
}
