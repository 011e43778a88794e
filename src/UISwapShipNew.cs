/*
 * Shows saved ships that are not in the fleet on a page of three prebuilt buttons, with a type
 * filter, page dots and left and right arrows. Start turns on every type and shows the first page.
 * The OnSelect handlers narrow the filter to one type and go back to the start, and OnPrevBatch
 * and OnNextBatch move the start by three. AddShipButtons walks the saved ships, fills the buttons
 * for matches on the current page, hides the unused buttons and updates the empty message, dots
 * and arrows. currentIndex, selectedType and filter carry state between these calls.
 */
using UnityEngine;
using System.Collections;

public class UISwapShipNew : MonoBehaviour {
	
	private const int columnCount = 3;

	public UIDotBar dotBar;
	public UIButtonMessageProp backBtn;
	public UIButtonMessageProp leftBtn;
	public UIButtonMessageProp rightBtn;
	public bool withRemoveBtn;
	
	public GameObject[] shipBtns;
	public GameObject emptyShipPanel;
	public UILabel emptyShipLabel;
	
	public string shipButtonCommand="OnConfirmSwapShip";
	
	int currentIndex=0;
	int selectedType=0;
	/// <summary>
	/// One flag per ship type, indexed by ShipProperty.type, so types must lie between 0 and 5.
	/// </summary>
	bool[] filter=new bool[6];
	
	void Start()
	{
		for (int i=0;i<filter.Length;i++)
			filter[i]=true;
		
	   AddShipButtons(0);
		
	}
	
	void Update()
	{
		
	}
	
	public void AddShipButtons(int _fromIndex)
	{

		int btnIndex = 0;
		int count=0;
		currentIndex = _fromIndex;
		// Every button is turned on first, because an earlier page may have hidden some; the
		// unused ones are hidden again after the loop.
		SetButtonsActive(0,true);
		
		foreach(DictionaryEntry item in SavedDataManager.Instance.ships){
			Ship ship=(Ship) item.Value;
			ShipProperty sp=DataManager.Instance.GetShipProperty(ship.id);
			if(ship!=null && !ship.inFleet && filter[sp.type]){
				
				// count is the position among matching ships: with currentIndex 3, matches 3, 4
				// and 5 fill buttons 0, 1 and 2.
				if(count>=currentIndex && count<currentIndex+columnCount){
				
					AddShipButton(btnIndex,ship);
					btnIndex++;
				}
				
				count++;
			}
		}
		
		if(count==0){
			emptyShipPanel.SetActiveRecursively(true);
			// The message key ends with selectedType, which stays 0 until a type handler runs.
			emptyShipLabel.text = Language.Get("NO_SHIP_OF_TYPE"+selectedType);
		}
		else
			emptyShipPanel.SetActiveRecursively(false);
		
		SetButtonsActive(btnIndex,false);
		
		
		// Both arguments use integer division: a count of 7 passes 2 pages, and currentIndex 3
		// passes page 1.
		dotBar.SetBar(Mathf.CeilToInt(count/columnCount),currentIndex/columnCount);
		
		//left arrow
		if(_fromIndex==0)
			leftBtn.gameObject.SetActiveRecursively(false);
		else
			leftBtn.gameObject.SetActiveRecursively(true);
		
		//right arrow
		if(dotBar.current==dotBar.count)
			rightBtn.gameObject.SetActiveRecursively(false);
		else
			rightBtn.gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// _index picks one of shipBtns, so it must be below its length; a null ship leaves that button
	/// unchanged.
	/// </summary>
	public void AddShipButton(int _index, Ship _ship){
		
		
		if(_ship!=null){
			Debug.Log(_index);
			ShipModel sm=DataManager.Instance.GetShipModel(_ship.id);
			ShipProperty sp=DataManager.Instance.GetShipProperty(_ship.id);
			//get uibutton and set message
			UIButtonMessageProp uiBtn=shipBtns[_index].GetComponent<UIButtonMessageProp>();
			uiBtn.functionName=shipButtonCommand;
			uiBtn.commandParam=_ship.instanceId;
			
			//get ship icon
			UIItem uiItem=shipBtns[_index].GetComponent<UIItem>();
			uiItem.icon.material.SetTexture("_MainTex",(Texture2D)Resources.Load(string.Format("Main Game UI/u11 Shipyard/{0}",sm.icon)));
			uiItem.text[0].text=_ship.name;
			// Fitted weapons are shown against missile plus laser capacity, and the next two slots
			// show specials and parts the same way.
			uiItem.text[9].text= string.Format("{0}/{1}",_ship.weaponCount, sp.missileCount+sp.laserCount);
			uiItem.text[10].text=string.Format("{0}/{1}",_ship.specialCount,sp.specialCount);
			uiItem.text[11].text=string.Format("{0}/{1}",_ship.partCount,sp.partCount);
			uiItem.text[12].text=string.Format("{0:0}",_ship.hpMax);
			uiItem.text[13].text=string.Format("{0:0}",_ship.mpMax);
			uiItem.text[14].text=string.Format("{0:0}",_ship.powerMax);
			uiItem.text[15].text=string.Format("{0:0}",_ship.targetAngle);
			uiItem.text[16].text=string.Format("{0:0}",_ship.cargoHoldMax);
			
		
		}
		
	}
	
	void OnPrevBatch()
	{
		// Max keeps the start from going below 0: a start of 2 goes back to 0.
		AddShipButtons(Mathf.Max(currentIndex-columnCount,0));
	}
	
	void OnNextBatch()
	{
		AddShipButtons(currentIndex+columnCount);
	}
	
	void OnSelectFG()
	{
		OnSelectHelper(Constant.ShipType.LIGHT_FIGHTER);
	}
	
	void OnSelectTS()
	{
		OnSelectHelper(Constant.ShipType.TRANSPORT);
	}
	
	void OnSelectDS()
	{
		OnSelectHelper(Constant.ShipType.DESTROYER);
	}
	
	void OnSelectCS()
	{
		OnSelectHelper(Constant.ShipType.CRUISER);
	}
	
	void OnSelectBS()
	{
		OnSelectHelper(Constant.ShipType.BATTLE_SHIP);
	}
	
	void OnSelectBC()
	{
		OnSelectHelper(Constant.ShipType.BATTLE_CRUISER);
	}
	
	/// <summary>
	/// Only the chosen type's flag stays true, and the list starts again at 0.
	/// </summary>
	void OnSelectHelper(int _select)
	{
		this.selectedType=_select;
		for (int i=0;i<filter.Length;i++)
		{
			if(i==((int)_select))
				filter[i]=true;
			else
				filter[i]=false;
		}
		AddShipButtons(0);
	}
	
	/// <summary>
	/// Sets every button from _fromIndex to the end of the array.
	/// </summary>
	void SetButtonsActive(int _fromIndex, bool _status)
	{
		for (int i=_fromIndex;i<this.shipBtns.Length;i++)
		{
			this.shipBtns[i].gameObject.SetActiveRecursively(_status);
		}
	}
}
