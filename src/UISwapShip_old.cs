/*
 * At Start, creates one button for each saved ship that is not in the fleet. Each button carries a
 * swap command and a detail command, with the ship's slot and name as parameters. AddButton places
 * buttons in columns of three and, after each one, widens UIControlScroll's content to fit before
 * reloading it.
 */
using UnityEngine;
using System.Collections;

public class UISwapShip_old : MonoBehaviour {
	
	private const int rowCount = 3;
	
	public ArrayList shipButtons;
	public Vector2 button1Offset = new Vector2(80, 92);
	public Vector2 buttonSize = new Vector2(670, 150);

	private int count;
	
	private UIControlScroll uiControlScroll;
	
    // Use this for initialization
    void Start()
    {
		shipButtons=new ArrayList();
		uiControlScroll=(UIControlScroll) GetComponent<UIControlScroll>();
		// Ships are fetched by position, from 0 to Count - 1, through GetShip.
		for(int i=0;i<SavedDataManager.Instance.ships.Count;i++){
			Ship ship=SavedDataManager.Instance.GetShip(i);
			if(ship!=null && !ship.inFleet){
				AddButton(1,ship.id,"SWAP?","DETAIL","OnConfirmSwap","OnSwapShipDetail",string.Format("{0}",ship.slot),ship.name);
			}
		}
    }
	
	void Update(){
	}
	
	public void AddButton(int type=0, int _shipId=0, 
		string _commandText1="", 
		string _commandText2="",
		string _commandToSend1="",
		string _commandToSend2="",
		string _param1="",
		string _param2=""
	){
		GameObject obj = (GameObject) Instantiate(
			Resources.Load("StarportUI/GUI ShipButton"),
			new Vector3(0.0f,0.5f,0),
			Quaternion.identity);
		
		GUITexture gt=obj.GetComponent<GUITexture>();
		UIShipButton ub=obj.GetComponent<UIShipButton>();
		
		
		// line is the column and pos the row within it: the fourth button (Count 3) goes to column
		// 1, row 0, at x 80 + 670 and y 92.
		int line=shipButtons.Count / 3;
		int pos=shipButtons.Count % 3;
		
		gt.pixelInset=new Rect(button1Offset.x + line*buttonSize.x,button1Offset.y -pos*buttonSize.y,
			gt.pixelInset.width,gt.pixelInset.height);
		obj.transform.parent=this.gameObject.transform;
		
		ub.commandText1=_commandText1;
		ub.commandText2=_commandText2;
		ub.commandToSend1=_commandToSend1;
		ub.commandToSend2=_commandToSend2;
		ub.commandParam1=_param1;
		ub.commandParam2=_param2;
		ub.SetDetails(type,_shipId);
		
		shipButtons.Add(obj);
		
		// Width is the number of columns times the button width plus the offset, and never less
		// than the screen: 4 buttons give 2 columns, so 1420.
		float containerWidth=Mathf.Max(
				Mathf.Ceil((float)shipButtons.Count / (float)rowCount)*buttonSize.x + button1Offset.x,
				(float)Screen.width);
		
		
		this.uiControlScroll.fullsize=new Vector2(
			containerWidth,
			(float)Screen.height);
		
		// The scroll is reloaded after every added button.
		this.uiControlScroll.ReloadShipButtons();

	}
}
