/*
 * Sets up the item panel and UIItemDialog for one starport item read from StarPortDataManager's
 * sale list. SetItemToBuy shows buy price and space and caps quantity by cargo room and money;
 * SetItemToSell shows sell price, space and owned count and caps quantity by the owned amount.
 */
using UnityEngine;

public class UIItemSale : MonoBehaviour {
  public UIEquipmentButton uiEquipmentButton;

  public UIItemDialog uiItemDialog;

  // Use this for initialization
  void Start () {

  }
	
  // Update is called once per frame
  void Update () {
		
  }

  public void SetItemToBuy(int _itemId) {
    ItemOnSale item = (ItemOnSale)StarPortDataManager.Instance.itemOnSale[_itemId];
    uiEquipmentButton.childLabel1.text = "Buy Price";
    uiEquipmentButton.childLabel2.text = "Space Required";
    uiEquipmentButton.nameText.text = item.name;
    uiEquipmentButton.childText1.text = string.Format("${0}", item.buyPrice);
    uiEquipmentButton.childText2.text = string.Format("{0} Unit", item.size);
    uiEquipmentButton.confirmButtonText = "Buy";
    uiEquipmentButton.confirmRequired = false;
    uiEquipmentButton.commandToSend = string.Empty;
    uiEquipmentButton.commandParam = item.id;
    uiEquipmentButton.childIcon.texture = (Texture2D)Resources.Load(string.Format("StarportUI/{0}", item.icon));

    uiItemDialog.itemId = item.id;
    uiItemDialog.price = item.buyPrice;
    uiItemDialog.type = item.id;
    uiItemDialog.size = item.size;
    uiItemDialog.isBuy = true;
		
    int money = SavedDataManager.Instance.myData.money;
    Debug.Log(SavedDataManager.Instance.myData.cargoHoldRemaining);
    Debug.Log(money/item.buyPrice);
    // Max is the smaller of what fits and what is affordable: 50 free units of size 4 fit 12, and
    // 1000 money at price 300 buys 3, so max is 3.
    int max = Mathf.Min(SavedDataManager.Instance.myData.cargoHoldRemaining/item.size, money/item.buyPrice);
    // When nothing is affordable max is 0, so min and amount become 0 and the dialog's buy check
    // rejects OK.
    uiItemDialog.min = Mathf.Min(1, max);
    uiItemDialog.max = max;
    uiItemDialog.amount = uiItemDialog.min;
	}

  public void SetItemToSell(int _itemId) {
    ItemOnSale item = (ItemOnSale)StarPortDataManager.Instance.itemOnSale[_itemId];
    // Selling reads the saved record, so the item must already be owned.
    ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[_itemId];
    uiEquipmentButton.childLabel1.text = "Sell Price";
    uiEquipmentButton.childLabel2.text = "Space Required";
    uiEquipmentButton.childLabel3.text = "You have";

    uiEquipmentButton.nameText.text = DataManager.Instance.GetItem(item.id).name;
    uiEquipmentButton.childText1.text = string.Format("${0}", item.sellPrice);
    uiEquipmentButton.childText2.text = string.Format("{0} Unit", item.size);
    uiEquipmentButton.childText3.text = string.Format("{0}", itemBought.amount);
    // Sell clears the confirm text that the buy path sets to Buy.
    uiEquipmentButton.confirmButtonText = string.Empty;
    uiEquipmentButton.confirmRequired = false;
    uiEquipmentButton.commandToSend = string.Empty;
    uiEquipmentButton.commandParam = item.id;
    uiEquipmentButton.childIcon.texture = (Texture2D)Resources.Load(string.Format("StarportUI/{0}", item.icon));

    uiItemDialog.itemId = item.id;
    uiItemDialog.price = item.sellPrice;
    uiItemDialog.amount = 1;
    uiItemDialog.type = item.id;
    uiItemDialog.isBuy = false;
		
    uiItemDialog.min = 1;
    // The player can sell from 1 up to everything they own.
    uiItemDialog.max = itemBought.amount;
  }
}
