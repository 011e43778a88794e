using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The market panel ("UI/Widgets/Panel Market"): the port's goods with their buy and sell prices
/// after the port's price factors, and the player's cargo. A row's button opens the amount picker
/// ("UI/Widgets/Panel ItemDialog", UIItemSale and UIItemDialog) to buy or sell the good; the
/// picker's Cancel sends OnMarket, which opens a new market panel in place of this one.
/// A good bought at a golden trade route's first port and sold at its other port discovers the
/// route: it is saved and onGoldenRouteFound(route index, item id) is raised.
/// </summary>
public class UIMarket : MonoBehaviour
{
	public static event Action<int, int> onGoldenRouteFound;

	public UIItem[] goods;
	public UIButtonMessageProp[] buyButtons;
	public UIItem[] cargo;
	public UIButtonMessageProp[] sellButtons;
	public UILabel cargoHold;
	/// <summary>Hidden while the amount picker is open.</summary>
	public GameObject[] lists;

	static UIMarket shown;

	GameObject dialog;
	int dialogItemId = -1;
	bool dialogIsBuy;
	int dialogPrice;
	int dialogAmount;
	ItemBought dialogItem;

	void Start()
	{
		// The picker's Cancel opens a new market panel; the one that opened the picker goes with it.
		if (shown != null && shown != this)
		{
			Destroy(shown.gameObject);
		}
		shown = this;
		Refresh();
	}

	void Update()
	{
		if (dialogItemId < 0)
		{
			return;
		}
		ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[dialogItemId];
		int amount = itemBought == null ? 0 : itemBought.amount;
		if (amount == dialogAmount)
		{
			return;
		}
		// The picker has bought or sold: the port a good was bought at is kept with it (price by
		// port), and a sale is checked against the golden trade routes.
		if (dialogIsBuy && amount > dialogAmount)
		{
			itemBought.boughtLocations[StarPortDataManager.Instance.starPortName] = (float)dialogPrice;
			SavedDataManager.Instance.Save(SaveOption.ToRepo);
		}
		else if (!dialogIsBuy && amount < dialogAmount)
		{
			CheckGoldenRoute(dialogItem);
		}
		dialogAmount = amount;
	}

	/// <summary>
	/// Fills the goods rows (available goods by id) and the cargo rows (owned goods by id); rows
	/// left over are hidden.
	/// </summary>
	public void Refresh()
	{
		string port = StarPortDataManager.Instance.starPortName;
		int row = 0;
		foreach (int id in SortedKeys(StarPortDataManager.Instance.itemOnSale))
		{
			ItemOnSale item = (ItemOnSale)StarPortDataManager.Instance.itemOnSale[id];
			if (!item.available || row >= goods.Length)
			{
				continue;
			}
			PriceFactor factor = SavedDataManager.Instance.GetPriceFactor(item.id);
			goods[row].gameObject.SetActiveRecursively(true);
			goods[row].text[0].text = DataManager.Instance.GetItem(item.id).name;
			goods[row].text[1].text = string.Format("${0:N0}", (int)(item.buyPrice * factor.GetBuyFactor(port)));
			goods[row].text[2].text = string.Format("${0:N0}", (int)(item.sellPrice * factor.GetSellFactor(port)));
			goods[row].icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", item.icon)));
			buyButtons[row].commandParam = item.id;
			// A full hold leaves nothing to buy.
			buyButtons[row].gameObject.SetActiveRecursively(SavedDataManager.Instance.myData.cargoHoldRemaining > 0);
			row++;
		}
		for (; row < goods.Length; row++)
		{
			goods[row].gameObject.SetActiveRecursively(false);
		}

		row = 0;
		foreach (int id in SortedKeys(SavedDataManager.Instance.items))
		{
			if (row >= cargo.Length)
			{
				break;
			}
			ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[id];
			Item item = DataManager.Instance.GetItem(itemBought.id);
			ItemOnSale onSale = (ItemOnSale)StarPortDataManager.Instance.itemOnSale[itemBought.id];
			cargo[row].gameObject.SetActiveRecursively(true);
			cargo[row].text[0].text = item.name;
			cargo[row].text[1].text = string.Format("{0}", itemBought.amount);
			// Only a good this port deals in, and one the markets take, can be sold here.
			bool sellable = onSale != null && item.tradeAllowed;
			if (sellable)
			{
				PriceFactor factor = SavedDataManager.Instance.GetPriceFactor(itemBought.id);
				cargo[row].text[2].text = string.Format("${0:N0}", (int)(onSale.sellPrice * factor.GetSellFactor(port)));
			}
			else
			{
				cargo[row].text[2].text = "-";
			}
			cargo[row].icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", item.icon)));
			sellButtons[row].commandParam = itemBought.id;
			sellButtons[row].gameObject.SetActiveRecursively(sellable);
			row++;
		}
		for (; row < cargo.Length; row++)
		{
			cargo[row].gameObject.SetActiveRecursively(false);
		}

		if (cargoHold != null)
		{
			cargoHold.text = string.Format("{0:N0}", SavedDataManager.Instance.myData.cargoHoldRemaining);
		}
	}

	static List<int> SortedKeys(Hashtable _table)
	{
		List<int> keys = new List<int>();
		foreach (DictionaryEntry entry in _table)
		{
			keys.Add((int)entry.Key);
		}
		keys.Sort();
		return keys;
	}

	void OnBuyItem(int _itemId)
	{
		OpenDialog(_itemId, true);
	}

	void OnSellItem(int _itemId)
	{
		OpenDialog(_itemId, false);
	}

	/// <summary>
	/// Opens the amount picker for a good, over the hidden lists.
	/// </summary>
	void OpenDialog(int _itemId, bool _isBuy)
	{
		if (dialog != null)
		{
			return;
		}
		dialog = (GameObject)Instantiate(Resources.Load("UI/Widgets/Panel ItemDialog"), Vector3.zero, Quaternion.identity);
		dialog.transform.parent = transform;
		UIItemSale sale = dialog.GetComponent<UIItemSale>();
		if (_isBuy)
		{
			sale.SetItemToBuy(_itemId);
		}
		else
		{
			sale.SetItemToSell(_itemId);
		}
		foreach (GameObject list in lists)
		{
			list.SetActiveRecursively(false);
		}

		dialogItemId = _itemId;
		dialogIsBuy = _isBuy;
		dialogPrice = sale.uiItemDialog.price;
		dialogItem = (ItemBought)SavedDataManager.Instance.items[_itemId];
		dialogAmount = dialogItem == null ? 0 : dialogItem.amount;
	}

	/// <summary>
	/// A sale here of a good bought at a route's first port, for a route this port ends, discovers
	/// the route.
	/// </summary>
	void CheckGoldenRoute(ItemBought _sold)
	{
		string port = StarPortDataManager.Instance.starPortName;
		for (int i = 0; i < SavedDataManager.Instance.goldenTradeRoutes.Count; i++)
		{
			GoldenTradeRoute route = (GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[i];
			if (route.discovered || route.itemId != _sold.id || route.to != port || !_sold.boughtLocations.ContainsKey(route.from))
			{
				continue;
			}
			route.discovered = true;
			SavedDataManager.Instance.Save(SaveOption.ToRepo);
			Debug.Log(string.Format("Golden trade route found: {0} from {1} to {2}", _sold.id, route.from, route.to));
			if (onGoldenRouteFound != null)
			{
				onGoldenRouteFound(i, _sold.id);
			}
		}
	}
}
