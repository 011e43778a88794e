using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The starport interior, loaded with the port into StarportOutScene and run beside
/// StarportOutManager on the GameController object: it loads the port's data and runs repair and
/// refuel, the shipyard, the flagship swap and the crew office; leaving hands the player back to
/// space through onUndockStarport.
/// </summary>
public class StarportSceneManagerNew : SceneController
{
	public static event Action onChristmasSetting;
	public static event Action onUndockStarport;
	public static event Action onRepairNFuelUp;

	/// <summary>
	/// The raw materials of a ShipOnSale as the shipyard names them (UIBuildShip); the player's
	/// stock of one is the trade items whose name starts with it, e.g. "Titanium Ore".
	/// </summary>
	static readonly string[] materialNames = { "Titanium", "Aluminium", "Zinc", "Iron", "Copper", "Carbon", "Crude Oil" };

	/// <summary>
	/// The fleet slot the next OnConfirmSwapShip fills; 1 is the flagship.
	/// </summary>
	int swapSlot = 1;

	/// <summary>
	/// The swap picker (UISwapShipNew) that OnSwap opens, listing the stored ships.
	/// </summary>
	GameObject swapShipPanel;

	void Awake()
	{
		StarPortDataManager.Instance.Load(PlayerPrefs.GetString("StarportScene", "StarPort_Freeport"));
	}

	void OnEnable()
	{
		StarportOutManager.onDockStarport += OnDocked;
		StarportOutManager.onChristmasSetting += OnChristmasSetting;
	}

	void OnDisable()
	{
		StarportOutManager.onDockStarport -= OnDocked;
		StarportOutManager.onChristmasSetting -= OnChristmasSetting;
	}

	bool docked = false;

	void Start()
	{
		if (!docked)
			LogTopBar("Outside");
	}

	/// <summary>
	/// The interior keeps the top bar (without the fleet button, which is for space).
	/// </summary>
	void OnDocked()
	{
		docked = true;
		SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar", true);
		SetWidgetActive("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Fleet", false);
		LogTopBar("Docked at");
	}

	/// <summary>
	/// Logs what the top bar shows: money, credit, level and cargo used/max.
	/// </summary>
	void LogTopBar(string _where)
	{
		SavedData data = SavedDataManager.Instance.myData;
		StarportOutManager manager = GetComponent<StarportOutManager>();
		Debug.Log(string.Format("{0} {1}: money ${2:N0}, credit {3:N0}, level {4:00}, cargo {5}", _where,
			StarPortDataManager.Instance.starPortName, data.money, data.credit,
			DataManager.Instance.GetLevel(data.exp).name, manager != null ? manager.cargoHold.text : string.Empty));
	}

	void OnChristmasSetting()
	{
		if (onChristmasSetting != null)
			onChristmasSetting();
	}

	/// <summary>
	/// Leaves the starport for space.
	/// </summary>
	void OnLeaveStarport()
	{
		docked = false;
		if (onUndockStarport != null)
			onUndockStarport();
	}

	#region Repair and refuel
	/// <summary>
	/// The port's repairCost for each hp the fleet's ships are missing, e.g. 10 a point for 250
	/// missing gives 2,500.
	/// </summary>
	public int GetRepairCost()
	{
		int cost = 0;
		foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
		{
			Ship ship = (Ship)de.Value;
			if (ship.inFleet)
				cost += (int)((ship.hpMax - ship.currentHp) * StarPortDataManager.Instance.repairCost);
		}
		return cost;
	}

	/// <summary>
	/// Repairs the fleet, refused when the money doesn't cover it, then buys the fuel missing at the
	/// port's foodCost a unit, as much as the money left pays for.
	/// </summary>
	void OnRepairNFuelUp()
	{
		SavedData data = SavedDataManager.Instance.myData;
		int repairCost = GetRepairCost();
		if (repairCost > data.money)
		{
			MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
			return;
		}
		data.money -= repairCost;
		foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
		{
			Ship ship = (Ship)de.Value;
			if (ship.inFleet)
				ship.currentHp = ship.hpMax;
		}

		int fuel = SavedDataManager.Instance.GetFuelMax() - data.food;
		if (StarPortDataManager.Instance.foodCost > 0)
			fuel = Mathf.Min(fuel, (int)(data.money / StarPortDataManager.Instance.foodCost));
		if (fuel > 0)
		{
			data.money -= (int)(fuel * StarPortDataManager.Instance.foodCost);
			data.food += fuel;
		}
		Debug.Log(string.Format("Repaired for ${0:N0}, fuel {1}/{2}, money ${3:N0}", repairCost, data.food, SavedDataManager.Instance.GetFuelMax(), data.money));

		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		SendMessage("UpdateMoney", SendMessageOptions.DontRequireReceiver);
		if (onRepairNFuelUp != null)
			onRepairNFuelUp();
	}
	#endregion

	#region Shipyard
	/// <summary>
	/// The player's stock of a material: the amount of the trade items named after it.
	/// </summary>
	int GetMaterialCount(string _material)
	{
		int count = 0;
		foreach (DictionaryEntry de in SavedDataManager.Instance.items)
		{
			ItemBought item = (ItemBought)de.Value;
			Item data = DataManager.Instance.GetItem(item.id);
			if (data != null && data.name.StartsWith(_material))
				count += item.amount;
		}
		return count;
	}

	/// <summary>
	/// Takes _count of a material from the trade items named after it.
	/// </summary>
	void UseMaterial(string _material, int _count)
	{
		ArrayList empty = new ArrayList();
		foreach (DictionaryEntry de in SavedDataManager.Instance.items)
		{
			ItemBought item = (ItemBought)de.Value;
			Item data = DataManager.Instance.GetItem(item.id);
			if (_count <= 0 || data == null || !data.name.StartsWith(_material))
				continue;
			int used = Mathf.Min(_count, item.amount);
			item.amount -= used;
			_count -= used;
			if (item.amount <= 0)
				empty.Add(de.Key);
		}
		foreach (object key in empty)
			SavedDataManager.Instance.items.Remove(key);
	}

	static int[] GetMaterials(ShipOnSale _sale)
	{
		return new int[] { _sale.titanium, _sale.aluminium, _sale.zinc, _sale.iron, _sale.copper, _sale.carbon, _sale.crudeOil };
	}

	/// <summary>
	/// Buys the ship at _index of the port's ships on sale when the money and the materials cover
	/// its cost; it goes to the warehouse (a slot above 3).
	/// </summary>
	void OnBuildShip(int _index)
	{
		ShipOnSale sale = (ShipOnSale)StarPortDataManager.Instance.shipOnSale[_index];
		SavedData data = SavedDataManager.Instance.myData;
		if (sale.price > data.money)
		{
			MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
			return;
		}
		int[] materials = GetMaterials(sale);
		for (int i = 0; i < materials.Length; i++)
		{
			if (materials[i] > GetMaterialCount(materialNames[i]))
			{
				MessageDialog(Language.Get("Info"), string.Format(Language.Get("NOT_ENOUGH_MATERIAL"), materialNames[i]), "OnOK");
				return;
			}
		}

		data.money -= sale.price;
		for (int i = 0; i < materials.Length; i++)
			UseMaterial(materialNames[i], materials[i]);

		Ship ship = SavedDataManager.Instance.AddShip(sale.id);
		Debug.Log(string.Format("Ship {0} ({1}) bought for ${2:N0}", ship.instanceId, ship.name, sale.price));

		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		SendMessage("UpdateMoney", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Picks the fleet slot ("1" to "3") that the ship chosen next will fill, and opens the picker
	/// of the stored ships.
	/// </summary>
	void OnSwap(string _slot)
	{
		swapSlot = int.Parse(_slot);
		swapShipPanel = InstantiateObject("UI/Widgets/Panel SwapShip", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
	}

	/// <summary>
	/// The picker's Back: closes it (after a swap too).
	/// </summary>
	void OnSwapShipBack()
	{
		if (swapShipPanel != null)
			Destroy(swapShipPanel);
	}

	/// <summary>
	/// Puts the stored ship _instanceId in the chosen fleet slot (the flagship's by default); the
	/// ship there takes the stored ship's place.
	/// </summary>
	void OnConfirmSwapShip(int _instanceId)
	{
		Ship chosen = SavedDataManager.Instance.GetShip(_instanceId);
		foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
		{
			Ship ship = (Ship)de.Value;
			if (ship.slot == swapSlot && ship != chosen)
			{
				ship.slot = chosen.slot;
				ship.Recalculate();
			}
		}
		chosen.slot = swapSlot;
		chosen.Recalculate();
		Debug.Log(string.Format("Ship {0} ({1}) in slot {2}", chosen.instanceId, chosen.name, swapSlot));
		swapSlot = 1;
		OnSwapShipBack();

		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		SendMessage("UpdateCargoHold", SendMessageOptions.DontRequireReceiver);
	}
	#endregion

	#region Crew
	/// <summary>
	/// Dismisses a crew member who isn't on a ship. (Recruiting, OnRecruitCrew and
	/// OnRecruitCrewNEquip, is FittingController's, on the same object.)
	/// </summary>
	void OnDismissCrew(int _crewId)
	{
		SavedDataManager.Instance.crew.Remove(_crewId);
		Debug.Log(string.Format("{0} dismissed", DataManager.Instance.GetCrew(_crewId).name));
		SavedDataManager.Instance.Save(SaveOption.ToRepo);
	}

	/// <summary>
	/// Takes the crew member off his ship and dismisses him, refused when the ship's power would go
	/// below zero without him.
	/// </summary>
	void OnDismissFittedCrew(int _crewId)
	{
		foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
		{
			Ship ship = (Ship)de.Value;
			int slot = Array.IndexOf(ship.crew, _crewId);
			if (slot < 0)
				continue;
			ship.crew[slot] = -1;
			ship.Recalculate();
			if (ship.powerFree < 0)
			{
				ship.crew[slot] = _crewId;
				ship.Recalculate();
				Crew crew = DataManager.Instance.GetCrew(_crewId);
				MessageDialog(Language.Get("Notice"), string.Format(Language.Get("UNEQUIPPED_FAILED1"), crew.name) +
					string.Format(Language.Get("UNEQUIPPED_FAILED2"), crew.name), "OnOK");
				return;
			}
		}
		OnDismissCrew(_crewId);
	}
	#endregion
}
