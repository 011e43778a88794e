/*
 * Builds the fleet screen's three ship slots from the saved ship table. Awake makes one panel per
 * slot. A ship in slots 1 to 3 gets a flagship or ally panel whose button carries the ship's
 * instance id. An empty slot gets a placeholder panel whose button carries the slot number.
 * AssignValuesToShipButton writes a ship's name, hit points and fuel into a panel, and
 * UpdateButtonValue reapplies it to the stored guiShips. Start then tells the GameController that
 * the fleet screen opened.
 */
using UnityEngine;
using System.Collections;

public class UIFleet : SceneController {

    public GameObject[] guiShips;

    void Awake()
    {
        AddShipButton();
    }
	// Use this for initialization
	void Start () {
        GameObject gameController = (GameObject)GameObject.FindWithTag("GameController");
        if (gameController != null)
        {
            // BroadcastMessage sends OnEvent with this string to the tagged object and every child
            // under it; nothing is sent when no object has the GameController tag.
            gameController.BroadcastMessage("OnEvent", "OnFleetForTheFirstTime");
        }
	}
    void AssignValuesToShipButton(GameObject _button, Ship _ship)
    {
        // Each widget is found by its child path under the panel, so the prefab must keep these
        // exact child names or Find returns null.
        UILabel label = _button.transform.Find("Panel/Label Name").GetComponent<UILabel>();
        label.text = _ship.name;
        UILabel labelSp = _button.transform.Find("Panel/Label SP").GetComponent<UILabel>();
        labelSp.text = string.Format("{0}/{1}", _ship.currentHp, _ship.hpMax);
        UIFilledSprite barSp = _button.transform.Find("Panel/FilledSprite (u19_fleet_bar_sp)").GetComponent<UIFilledSprite>();
        // Both values are cast to float so the ratio stays fractional: 30 of 120 gives 0.25
        // instead of integer 0.
        barSp.fillAmount = (float)_ship.currentHp / (float)_ship.hpMax;
        UILabel label0 = _button.transform.Find("Panel/Label Fuel").GetComponent<UILabel>();
        // Fuel comes from the saved food value over GetFuelMax, so every ship's panel shows the
        // same fuel figures.
        label0.text = string.Format("{0}/{1}", SavedDataManager.Instance.myData.food, SavedDataManager.Instance.GetFuelMax());
        UIFilledSprite barFuel = _button.transform.Find("Panel/FilledSprite (u19_fleet_bar_fuel)").GetComponent<UIFilledSprite>();
        barFuel.fillAmount = (float)SavedDataManager.Instance.myData.food / (float)SavedDataManager.Instance.GetFuelMax();
    }
    void UpdateButtonValue()
    {
        foreach (DictionaryEntry dictionaryEntry in SavedDataManager.Instance.ships)
        {
            Ship ship = (Ship)dictionaryEntry.Value;
            // Slots 1 to 3 map to guiShips indexes 0 to 2; ships in any other slot are skipped.
            switch (ship.slot)
            {
                case 1:
                case 2:
                case 3:
                    AssignValuesToShipButton(guiShips[ship.slot - 1], ship);
                    break;
                default:
                    break;
            }
        }
    }
    void AddShipButton()
    {
        // Panels go under AnchorRight at x -155, with y 170, 20 and -130 for slots 1, 2 and 3,
        // each at half scale.
        guiShips = new GameObject[3];
        foreach (DictionaryEntry dictionaryEntry in SavedDataManager.Instance.ships)
        {
            Ship ship = (Ship)dictionaryEntry.Value;
            switch (ship.slot)
            {
                case 1:
                    guiShips[0] = InstantiateObject("UI/Widgets/Panel Fleet FlagShip", transform.Find("AnchorRight"), new Vector3(-155, 170, 0), Vector3.zero, Vector3.one * 0.5F, false);
                    UIButtonMessageProp initShipBtnFlagship = guiShips[0].GetComponentInChildren<UIButtonMessageProp>();
                    initShipBtnFlagship.commandParam = ship.instanceId;
                    AssignValuesToShipButton(guiShips[0], ship);
                    break;
                case 2:
                    guiShips[1] = InstantiateObject("UI/Widgets/Panel Fleet AllyShip", transform.Find("AnchorRight"), new Vector3(-155, 20, 0), Vector3.zero, Vector3.one * 0.5F, false);
                    UIButtonMessageProp initShipBtn1 = guiShips[1].GetComponentInChildren<UIButtonMessageProp>();
                    initShipBtn1.commandParam = ship.instanceId;
                    AssignValuesToShipButton(guiShips[1], ship);
                    break;
                case 3:
                    guiShips[2] = InstantiateObject("UI/Widgets/Panel Fleet AllyShip", transform.Find("AnchorRight"), new Vector3(-155, -130, 0), Vector3.zero, Vector3.one * 0.5F, false);
                    UIButtonMessageProp initShipBtn2 = guiShips[2].GetComponentInChildren<UIButtonMessageProp>();
                    initShipBtn2.commandParam = ship.instanceId;
                    AssignValuesToShipButton(guiShips[2], ship);
                    break;
                default:
                    break;
            }
        }
        // Slots still empty after the loop get a placeholder whose button carries the slot number,
        // not an instance id.
        if (guiShips[0] == null)
        {
            guiShips[0] = InstantiateObject("UI/Widgets/Panel Fleet AddShip", transform.Find("AnchorRight"), new Vector3(-155, 170, 0), Vector3.zero, Vector3.one * 0.5F, false);
            UIButtonMessageProp initShipBtnFlagship = guiShips[0].GetComponentInChildren<UIButtonMessageProp>();
            initShipBtnFlagship.commandParam = 1;
        }
        if (guiShips[1] == null)
        {
            guiShips[1] = InstantiateObject("UI/Widgets/Panel Fleet AddShip", transform.Find("AnchorRight"), new Vector3(-155, 20, 0), Vector3.zero, Vector3.one * 0.5F, false);
            UIButtonMessageProp initShipBtn1 = guiShips[1].GetComponentInChildren<UIButtonMessageProp>();
            initShipBtn1.commandParam = 2;
        }
        if (guiShips[2] == null)
        {
            // GetInt returns 0 for a missing key, so the third slot counts as locked unless the
            // value is exactly 1.
            bool isUnlocked = (PlayerPrefs.GetInt("Unlock 3rd Ship") == 1) ? true : false ;
            Debug.Log(string.Format("Unlock {0}", isUnlocked));
            if (!isUnlocked)
            {
                // A locked third slot uses a different prefab; both branches give its button slot
                // number 3.
                guiShips[2] = InstantiateObject("UI/Widgets/Panel Fleet Facebook", transform.Find("AnchorRight"), new Vector3(-155, -130, 0), Vector3.zero, Vector3.one * 0.5F, false);
                UIButtonMessageProp initShipBtn2 = guiShips[2].GetComponentInChildren<UIButtonMessageProp>();
                initShipBtn2.commandParam = 3;
            }
            else
            {
                guiShips[2] = InstantiateObject("UI/Widgets/Panel Fleet AddShip", transform.Find("AnchorRight"), new Vector3(-155, -130, 0), Vector3.zero, Vector3.one * 0.5F, false);
                UIButtonMessageProp initShipBtn2 = guiShips[2].GetComponentInChildren<UIButtonMessageProp>();
                initShipBtn2.commandParam = 3;
            }
        }

    }
}
