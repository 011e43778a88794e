using UnityEngine;

/// <summary>
/// A ship the player owns (SavedDataManager.ships, by instanceId) or meets in battle
/// (DataManager.GetNpcShip). id is its model (ShipProperty, ShipModel, FittingMap). Each of its
/// SlotCount slots holds a facility (facilityType per GameDefines.EquipmentType, 0 for none, and
/// facilityId, -1 for none) and a crew member (crew id, -1 for none); a facility works only while
/// its slot is crewed. slot is the place in the fleet: 1 the flagship, 2 and 3 the wingmen, 0 in
/// the warehouse. Recalculate works out the stats from the model, the crewed facilities and the
/// crew's skills at the player's level.
/// </summary>
public class Ship
{
	const int SlotCount = 16;

	public int id;
	public int instanceId;
	public string name;
	public int slot;
	public bool inFleet;

	public int[] facilityType = new int[SlotCount];
	public int[] facilityId = NewEmptySlots();
	public int[] crew = NewEmptySlots();

	public int currentHp;
	public int currentMp;

	public int hpMax;
	public int mpMax;
	public float mpRechargeRate;
	public int currentArmor;
	public float dmRegenRate;
	public float dmDeductionRate;
	public int powerMax;
	public int powerFree;
	public int cargoHoldMax;
	public int cargoHoldFree;
	public float battleSpeed;
	public float warpSpeed;
	public float turningSpeed;
	public float warpTurningSpeed;
	public float cameraTurningSpeed;
	public float targetAngle;
	public float coolDownIncrease;

	public int weaponCount;
	public int specialCount;
	public int partCount;

	static int[] NewEmptySlots()
	{
		int[] slots = new int[SlotCount];
		for (int i = 0; i < SlotCount; i++)
			slots[i] = -1;
		return slots;
	}

	/// <summary>
	/// Recomputes the stats for the player's current level. With _log the result is written to the
	/// log.
	/// </summary>
	public void Recalculate(bool _log = false)
	{
		RecalculateForLevel(DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp).id);
		if (_log)
		{
			Debug.Log(string.Format("Ship {0} ({1}): hp {2}/{3}, mp {4}/{5}, armor {6}, power {7}/{8}, cargo {9}/{10}, speed {11}",
				instanceId, name, currentHp, hpMax, currentMp, mpMax, currentArmor, powerFree, powerMax, cargoHoldFree, cargoHoldMax, battleSpeed));
		}
	}

	/// <summary>
	/// The same sums as UIShipDetailNew shows: a part adds a share of the model's stat, grown by the
	/// crew's part skill when the share is positive; rates multiply. A crewed facility draws its
	/// power. The free cargo room keeps the cargo already loaded; hp and mp are cut to the new
	/// maxima.
	/// </summary>
	internal void RecalculateForLevel(int _levelId)
	{
		ShipProperty property = DataManager.Instance.GetShipProperty(id);
		if (string.IsNullOrEmpty(name))
			name = property.name;
		inFleet = slot >= 1 && slot <= 3;

		int cargoLoaded = Mathf.Max(0, cargoHoldMax - cargoHoldFree);

		hpMax = property.hp;
		mpMax = property.mp;
		mpRechargeRate = property.mpRechargeRate;
		currentArmor = 0;
		dmRegenRate = 0;
		dmDeductionRate = 100;
		powerMax = property.power;
		cargoHoldMax = property.cargoHold;
		battleSpeed = property.battleSpeed;
		warpSpeed = property.warpSpeed;
		turningSpeed = property.turningSpeed;
		warpTurningSpeed = property.warpTurningSpeed;
		cameraTurningSpeed = property.turningSpeed;
		targetAngle = property.targetAngle;
		coolDownIncrease = 0;

		weaponCount = 0;
		specialCount = 0;
		partCount = 0;
		int powerUsed = 0;

		for (int i = 0; i < facilityType.Length; i++)
		{
			int type = facilityType[i];
			if (type == 0 || facilityId[i] < 0)
				continue;

			if (type >= 3 && type <= 9)
				partCount++;
			else if (type == 10 || type == 11 || (type >= 23 && type <= 26))
				weaponCount++;
			else
				specialCount++;

			if (i >= crew.Length || crew[i] < 0)
				continue;

			Crew c = DataManager.Instance.GetCrew(crew[i]);
			float partBoost = c.GetPartBoost(_levelId);
			powerUsed += DataManager.Instance.GetPowerConsumption(facilityId[i], type);

			switch (type)
			{
				case 3:
					DefendMatrix defend = DataManager.Instance.GetDefendMatrix(facilityId[i]);
					currentArmor += (int)(defend.count * ((defend.count > 0) ? (1f + partBoost) : 1f));
					dmRegenRate += defend.regenRate * ((defend.regenRate > 0) ? (1f + partBoost) : 1f);
					dmDeductionRate = defend.enDeductionRate;
					break;
				case 4:
					ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(facilityId[i]);
					hpMax += (int)(property.hp * extraArmor.structurePoint * ((extraArmor.structurePoint > 0) ? (1f + partBoost) : 1f));
					break;
				case 5:
					ExtendedCapacitor capacitor = DataManager.Instance.GetExtendedCapacitor(facilityId[i]);
					mpMax += (int)(property.mp * capacitor.extendedCapacity * ((capacitor.extendedCapacity > 0) ? (1f + partBoost) : 1f));
					mpRechargeRate *= (1f + capacitor.rechargeRateIncrease) * ((capacitor.rechargeRateIncrease > 0) ? (1f + partBoost) : 1f);
					break;
				case 6:
					ExtendedCargo cargo = DataManager.Instance.GetExtendedCargo(facilityId[i]);
					cargoHoldMax += (int)(property.cargoHold * cargo.extendedCargo * ((cargo.extendedCargo > 0) ? (1f + partBoost) : 1f));
					hpMax += (int)(property.hp * cargo.hpIncrease * ((cargo.hpIncrease > 0) ? (1f + c.GetEquipmentBoost()) : 1f));
					break;
				case 7:
					Scanner scanner = DataManager.Instance.GetScanner(facilityId[i]);
					targetAngle *= (1f + scanner.aimingAngle) * ((scanner.aimingAngle > 0) ? (1f + partBoost) : 1f);
					break;
				case 8:
					AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(facilityId[i]);
					battleSpeed *= (1f + afterBurner.maxSpeedIncrease) * ((afterBurner.maxSpeedIncrease > 0) ? (1f + partBoost) : 1f);
					warpSpeed *= (1f + afterBurner.warpSpeedIncrease) * ((afterBurner.warpSpeedIncrease > 0) ? (1f + partBoost) : 1f);
					break;
				case 9:
					Amplifier amplifier = DataManager.Instance.GetAmplifier(facilityId[i]);
					powerMax += (int)(property.power * amplifier.powerIncrease * ((amplifier.powerIncrease > 0) ? (1f + partBoost) : 1f));
					break;
			}
		}

		powerFree = powerMax - powerUsed;
		cargoHoldFree = Mathf.Max(0, cargoHoldMax - cargoLoaded);
		currentHp = Mathf.Min(currentHp, hpMax);
		currentMp = Mathf.Min(currentMp, mpMax);
	}
}
