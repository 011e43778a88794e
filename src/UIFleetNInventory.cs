/*
 * Wires the fleet and inventory buttons to the saved ships at start. Buttons 0 to 2 receive the
 * instance ids of ships in slots 1 to 3. Button 2 or button 3 is turned off, depending on whether
 * the third ship is unlocked. Buttons 1 and 2 are disabled when no ship sits in slot 2 or 3.
 */
using UnityEngine;
using System.Collections;

public class UIFleetNInventory : MonoBehaviour {

    public UIButtonMessageProp[] buttons;
	// Use this for initialization
	void Start () {
        bool enableCrew = false;
        // A missing key reads as 0, so the third crew counts as locked unless the value is exactly
        // 1. The unlocked branch uses buttons[3], so the array needs four entries.
        bool disableThirdCrew = (PlayerPrefs.GetInt("Unlock 3rd Ship") == 1)? false:true;

        foreach (DictionaryEntry dictionaryEntry in SavedDataManager.Instance.ships)
        {
            Ship ship = (Ship)dictionaryEntry.Value;
            switch (ship.slot)
            {
                case 1:
                    buttons[0].commandParam = ship.instanceId;
                    break;
                case 2:
                    buttons[1].commandParam = ship.instanceId;
                    enableCrew = true;
                    break;
                case 3:
                    buttons[2].commandParam = ship.instanceId;
                    enableCrew = true;
                    break;
                default:
                    break;
            }
        }
        if (disableThirdCrew)
        {
            buttons[2].active = false;
            if (enableCrew == false)
            {
                buttons[1].GetComponent<UIButton>().isEnabled = false;
                buttons[2].GetComponent<UIButton>().isEnabled = false;
            }
        }
        else
        {
            buttons[3].active = false;
            if (enableCrew == false)
            {
                buttons[1].GetComponent<UIButton>().isEnabled = false;
                buttons[2].GetComponent<UIButton>().isEnabled = false;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}
