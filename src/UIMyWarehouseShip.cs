/*
 * Lists the ships stored beyond slot 3 as buttons in a scrollable grid. Start adds one DETAIL
 * button for each such ship, then sizes the UIControlScroll content from the button count and asks
 * it to reload. The scroll component must sit on the same object, and every button must exist
 * before the reload reads them.
 */
using UnityEngine;
using System.Collections;
using System;
using Random=UnityEngine.Random;
using Hashtable = System.Collections.Hashtable;

public class UIMyWarehouseShip : MonoBehaviour
{
	private const int rowCount = 3; 
	
	public Vector2 button1Offset = new Vector2(80.0f,92.0f);
	public Vector2 buttonSize = new Vector2(670.0f,150.0f);
	
	
	public ArrayList shipButtons; 
	private int count;
	private UIControlScroll uiControlScroll; 
	
	private void Start ()
	{		
		shipButtons = new ArrayList(); 
		uiControlScroll = GetComponent<UIControlScroll>(); 
		
		for(int i = 0; i < SavedDataManager.Instance.ships.Count; i++) 
		{
			Ship ship = (Ship)SavedDataManager.Instance.ships[i]; 
			if(ship.slot > 3) 
			{
				// The index passed is the ship's position in the saved list, not its slot.
				// AddButton turns it into the button's first parameter.
				AddButton(1, i, ship.id, "DETAIL", "", "OnShipDetail", ""); 
			}
		}
		
		// The width is the column count times the button width plus the left offset. For example,
		// 4 buttons give Ceil(4/3 + 1) = 3 columns, and 3 * 670 + 80 = 2090 pixels.
		uiControlScroll.fullsize = new Vector2(Mathf.Ceil((float)shipButtons.Count/UIMyWarehouseShip.rowCount + 1)*buttonSize.x+button1Offset.x,Screen.height);
		uiControlScroll.ReloadShipButtons (); 
	}
	
	private void Update ()
	{
	}
	
	// ADD BUTTON WAREHOUSE 
	public void AddButton(
								int type = 0, 
								int _index = 0, 
								int _shipId = 0, 
								string _commandText1 ="", 
								string _commandText2 ="", 
								string _commandToSend1 = "", 
								string _commandToSend2 = ""
								 ) 
	{
		GameObject temp = (GameObject)Instantiate(Resources.Load("StarportUI/GUI ShipButton"), new Vector3(0.00f, 0.5f, 0.00f), Quaternion.identity);
		GUITexture tempGui = temp.GetComponent<GUITexture>();
		UIShipButton tempShipButton = temp.GetComponent<UIShipButton>();
		
		// The position comes from how many buttons already exist. Warehouse ships therefore fill
		// the grid column by column in list order, whatever their slot numbers.
		int x = shipButtons.Count / UIMyWarehouseShip.rowCount;
		int y = shipButtons.Count % UIMyWarehouseShip.rowCount;
	
		
		tempGui.pixelInset = new Rect(button1Offset.x + (x * buttonSize.x), button1Offset.y - (y * buttonSize.y), tempGui.pixelInset.width, tempGui.pixelInset.height);
		temp.transform.parent = this.gameObject.transform; 
		
		tempShipButton.commandText1 = _commandText1; 
		tempShipButton.commandText2 = _commandText2; 
		tempShipButton.commandToSend1 = _commandToSend1; 
		tempShipButton.commandToSend2 = _commandToSend2; 
		tempShipButton.commandParam1 = string.Format("{0}", _index);
		tempShipButton.commandParam2 = string.Empty;
		

		tempShipButton.SetDetails(type, _shipId); 
		shipButtons.Add(temp); 
	}
}
