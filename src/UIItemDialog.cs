/*
 * Lets the player pick a quantity of a cargo item and buy or sell it. UIItemSale sets itemId,
 * price, size, min, max, amount and isBuy before the dialog starts; the slider and the Min and Max
 * buttons change amount, and both labels show amount and amount times price. OK moves money,
 * updates the saved item record, adjusts the cargo hold total and the free space of ships in slots
 * 1 to 3, saves, and messages the GameController; CANCEL returns to the market.
 */
using UnityEngine;

public class UIItemDialog : MonoBehaviour {
  public GUISkin skin;

  public GUIText guiAmount;
  public GUIText guiTotal;

  public UIButtonMy buttonMin;
  public UIButtonMy buttonMax;
	
  public Vector2 buttonSize = new Vector2(208, 88);

  public Vector2 okButtonOffset = new Vector2(-80, 90);
  
  public Vector2 cancelButtonOffset = new Vector2(196, 90);
  
  public Vector2 sliderOffset = new Vector2(-50, 300);
  
  public Vector2 sliderDimension = new Vector2(300, 60);

  public int min;
  public int amount;
  public int max = 10000;
  public int type;
  public int itemId;
  public int price = 100;
  public int size;
  public bool isBuy = true;

  private GameObject sceneManager;

  void Start () {
    sceneManager = GameObject.FindWithTag("GameController");
    // Screens 480 px wide or narrower halve the layout, e.g. buttonSize 208x88 becomes 104x44.
    if (Screen.width <= 480) {
      buttonSize = buttonSize / 2;
      okButtonOffset = okButtonOffset / 2;
      cancelButtonOffset = cancelButtonOffset / 2;
      sliderOffset = sliderOffset / 2;
      sliderDimension = sliderDimension / 2;
    }
    guiAmount.text = string.Format("{0:N0}", amount);
    guiTotal.text = string.Format("{0:N0}", amount * price);
  }
  void Update () {
    // Buttons are polled each frame, so holding one keeps amount pinned to min or max.
    if (buttonMin.isPressed) {
      amount = min;
      guiAmount.text = string.Format("{0:N0}", amount);
      guiTotal.text = string.Format("{0:N0}", amount * price);
    } else if (buttonMax.isPressed) {
      amount = max;
      guiAmount.text = string.Format("{0:N0}", amount);
      guiTotal.text = string.Format("{0:N0}", amount * price);
    }
  }

  void OnGUI() {
    GUI.skin = skin;
    // The slider's float is truncated to int, so 12.7 becomes 12; labels are rewritten only when
    // the value changes.
    int sliderValue = (int)GUI.HorizontalSlider(new Rect(Screen.width/2 + sliderOffset.x, Screen.height/2 + sliderOffset.y, sliderDimension.x, sliderDimension.y) , (float) amount, (float)min, (float)max);
    if (sliderValue != amount) {
      amount = sliderValue;
      guiAmount.text = string.Format("{0:N0}", amount);
      guiTotal.text = string.Format("{0:N0}", amount * price);
    }
    // Buying needs a positive amount; selling passes this check even at zero.
    if (GUI.Button(new Rect(Screen.width/2 + okButtonOffset.x, Screen.height/2 + okButtonOffset.y, buttonSize.x, buttonSize.y) , "OK") && (amount > 0 || !isBuy)) {
      if (isBuy) {
        // Money drops by amount times price, e.g. 5 units at 100 cost 500.
        int expense = amount * price;
        SavedDataManager.Instance.myData.money -= expense;
        // Cargo space used is amount times the item's size; an existing record gains amount,
        // otherwise a new record is created.
        int total = amount * size;
        if (SavedDataManager.Instance.items.ContainsKey(itemId)) {
          ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[itemId];
          itemBought.amount += amount;
          SavedDataManager.Instance.items[itemId] = itemBought;
        } else {
          SavedDataManager.Instance.items[itemId] = new ItemBought(itemId, type, amount, false, false, size, 0f, null, -1, -1, 1);
        }
				
        SavedDataManager.Instance.myData.cargoHoldRemaining -= total;
        // Space is taken from ships in slots 1-3 in list order, each giving up to its free hold.
        // Example: total 50, first ship 30 free, second 40 free: the first drops to 0 and the
        // second to 20.
        for (int i = 0; i < SavedDataManager.Instance.ships.Count; i++) {
          Ship ship = SavedDataManager.Instance.GetShip(i);
          if (ship.slot >= 1 && ship.slot <= 3) {
            if (total <= ship.cargoHoldFree) {
              ship.cargoHoldFree -= total;
              total = 0;
              break;
            } else {
              total -= ship.cargoHoldFree;
              ship.cargoHoldFree = 0;
            }
          }
        }

        SavedDataManager.Instance.Save(SaveOption.ToRepo);
        string msg =  string.Format("You have bought ${0:N0} of {1}", expense, DataManager.Instance.GetItem(itemId).name);
        sceneManager.SendMessage("OnItemBought", msg);
      } else {
        // Selling uses the size stored on the record, and the item must already be in items.
        int expense = amount * price;
        SavedDataManager.Instance.myData.money += expense;
        ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[itemId];
        itemBought.amount -= amount;
        int total = amount * itemBought.size;
        SavedDataManager.Instance.myData.cargoHoldRemaining += total;
        for (int i = 0; i < SavedDataManager.Instance.ships.Count; i++) {
          Ship ship = SavedDataManager.Instance.GetShip(i);
          if (ship.slot >= 1 && ship.slot <= 3) {
            // Each ship in slots 1-3 gets back up to its used space, cargoHoldMax minus
            // cargoHoldFree, until total is returned.
            if (total <= ship.cargoHoldMax - ship.cargoHoldFree) {
              ship.cargoHoldFree += total;
              total = 0;
              break;
            } else {
              total -= ship.cargoHoldMax - ship.cargoHoldFree;
              ship.cargoHoldFree = ship.cargoHoldMax;
            }
          }
        }
				
        // The record is removed once its amount reaches zero or less.
        if (itemBought.amount > 0) {
          SavedDataManager.Instance.items[itemId] = itemBought;
        } else {
          SavedDataManager.Instance.items.Remove(itemId);
        }
        SavedDataManager.Instance.Save(SaveOption.ToRepo);
        string msg =  string.Format("You have sold ${0:N0} of {1}", expense, DataManager.Instance.GetItem(itemId).name);
        sceneManager.SendMessage("OnItemSold", msg);
      }
    }
    // RequireReceiver makes a missing OnMarket handler an error.
    if (GUI.Button(new Rect(Screen.width/2 + cancelButtonOffset.x, Screen.height/2 + cancelButtonOffset.y, buttonSize.x, buttonSize.y), "CANCEL")) {
      sceneManager.SendMessage("OnMarket", SendMessageOptions.RequireReceiver);
    }
  }
}
