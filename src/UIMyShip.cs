/*
 * Builds the buttons for the ships in slots 1 to 3 from the saved ship list when the object
 * starts. Start walks SavedDataManager.Instance.ships and passes each ship with slot 3 or less to
 * AddButton. AddButton instantiates the button prefab, places it in a grid three rows high by its
 * slot, parents it here, and fills in its two commands and parameters.
 */
using UnityEngine;
using System.Collections;
using System;
using Random=UnityEngine.Random;
using Hashtable = System.Collections.Hashtable;

public class UIMyShip : MonoBehaviour
{
	private const int rowCount = 3; 
	
	public Vector2 button1Offset = new Vector2(80.0f,92.0f);
	public Vector2 buttonSize = new Vector2(670.0f,150.0f);
	
	
	public ArrayList shipButtons; 
	private int count;
	
	private void Start ()
	{		
		shipButtons = new ArrayList(); 
		
		for(int i = 0; i < SavedDataManager.Instance.ships.Count; i++) 
		{
			Ship ship = (Ship)SavedDataManager.Instance.ships[i]; 
			if(ship != null)
			{
				// Slots 1 to 3 hold the active ships. The first parameter carries the slot and the
				// second the ship's index in the saved list, both as strings.
				if(ship.slot <= 3)
					AddButton(1, ship.slot, ship.id, "SWAP", "DETAIL", "OnSwap", "OnShipDetail", string.Format("{0}", ship.slot), string.Format("{0}", i)); 
			}
		}
	}
	
	private void Update ()
	{
	}
	// ADD BUTTON SLOT 
	public void AddButton(
								int type = 0, 
								int _slot = 1, 
								int _shipId = 0, 
								string _commandText1 ="", 
								string _commandText2 ="", 
								string _commandToSend1 = "", 
								string _commandToSend2 = "",
								string _param1 = "",
								string _param2 = "" 
								 ) 
	{
		GameObject temp = (GameObject)Instantiate(Resources.Load("StarportUI/GUI ShipButton"), new Vector3(0.00f, 0.5f, 0.00f), Quaternion.identity);
		GUITexture tempGui = temp.GetComponent<GUITexture>();
		UIShipButton tempShipButton = temp.GetComponent<UIShipButton>();
		
		// Slots 1 to 3 give x = 0 and y = 0, 1, 2, so the ships stack in the first column. Slot 3
		// lands at a y inset of 92 - 2 * 150 = -208.
		int x = (_slot -1) / UIMyShip.rowCount;
		int y = (_slot -1) % UIMyShip.rowCount;
	
		
		tempGui.pixelInset = new Rect(button1Offset.x + (x * buttonSize.x), button1Offset.y - (y * buttonSize.y), tempGui.pixelInset.width, tempGui.pixelInset.height);
		temp.transform.parent = this.gameObject.transform; 
		
		tempShipButton.commandText1 = _commandText1; 
		tempShipButton.commandText2 = _commandText2; 
		tempShipButton.commandToSend1 = _commandToSend1; 
		tempShipButton.commandToSend2 = _commandToSend2; 
		tempShipButton.commandParam1 = _param1; 
		tempShipButton.commandParam2 = _param2;

		tempShipButton.SetDetails(type, _shipId); 
		shipButtons.Add(temp); 
	}
}
