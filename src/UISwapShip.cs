/*
 * Builds a scrollable list of buttons for saved ships that are not in the fleet, filtered by ship
 * type, and feeds them to a UIScroll in windows of up to 11 entries. OnFilterShip clears the
 * scroll, resets indexFrom to -1 and calls AddButtons, which loads the window starting at 0.
 * AddButtonsPartially gives the UIScroll its own name as commandToSendWhenOver, so the scroll can
 * call it back by message with a new start index. Each window walks every saved ship and counts
 * every match, so a ship keeps the same index in every window. AddShipButton creates and places
 * one button per ship and queues it for the scroll.
 */
using UnityEngine;
using System.Collections;

public class UISwapShip : MonoBehaviour {
	
	/// <summary>
	/// Filter value that matches every ship type in AddButtonsPartially; AddButtons broadcasts this
	/// same value to SetButtonPress whatever type was chosen.
	/// </summary>
	public const int All = 6;
	
	public Transform scrollable;
	
	public bool includeEmptyButton=true;
	
	public string shipButtonCommand="OnConfirmSwapShip";
	
	/// <summary>
	/// A null ship adds nothing, so the empty-button slot only uses up index 0. Each index moves
	/// the button down by its height plus the margin: with height 60 and margin 10, index 2 sits
	/// 140 pixels below the first position.
	/// </summary>
	public void AddShipButton(int _index, Ship _ship, Vector2 _displacement
		, Queue resultQueue){
		
		if(_ship!=null){
			
			ShipModel sm=DataManager.Instance.GetShipModel(_ship.id);
			
			GameObject goShipButton=(GameObject) Instantiate(
					Resources.Load("Main Game UI/GUI ShipSwapBtn"),
					new Vector3(2, 2, 240),
					Quaternion.identity);
			goShipButton.transform.parent=this.scrollable;
			
			GUITexture gt=goShipButton.GetComponent<GUITexture>();
			UIMenuButton ub=goShipButton.GetComponent<UIMenuButton>();
			// The displacement, divided by guiFactor, is applied only to the current inset, so a
			// new button appears where the scroll has already moved the others.
			gt.pixelInset=new Rect(
				Constant.shipButtonPosition.x+_displacement.x/Constant.guiFactor,
				Constant.shipButtonPosition.y +_displacement.y/Constant.guiFactor
					- (gt.pixelInset.height+Constant.margin.y)*(_index),
				gt.pixelInset.width,
				gt.pixelInset.height);
			
			// The resting position leaves out the displacement; UIMenuButton gets it here as
			// targetPosition.
			ub.targetPosition=new Vector2(Constant.shipButtonPosition.x,
				Constant.shipButtonPosition.y-(gt.pixelInset.height+Constant.margin.y)*(_index));
			
			
			ub.commandToSend=shipButtonCommand;
			// The confirm command receives the ship's instanceId, not its model id.
			ub.commandParam=_ship.instanceId;
			ub.scrollIndex=_index;
			
			GUITexture gtSP=goShipButton.transform.Find("GUI Picture").GetComponent<GUITexture>();
			gtSP.texture=(Texture)Resources.Load(string.Format("Main Game UI/u11 Shipyard/{0}",sm.icon));
			GUIText t=goShipButton.transform.Find("GUI Name").GetComponent<GUIText>();
			t.text=_ship.name;
			t=goShipButton.transform.Find("GUI SP").GetComponent<GUIText>();
			t.text=string.Format("{0}/{1}",_ship.currentHp,_ship.hpMax);
			t=goShipButton.transform.Find("GUI MP").GetComponent<GUIText>();
			t.text=string.Format("{0}/{1}",_ship.currentMp,_ship.mpMax);
			
			// Buttons are queued in index order, which is the order the scroll receives them.
			resultQueue.Enqueue(ub);
		}
	}
	
    float accumulatedTime=0;
	bool waitingToDestroy=false;
	float timeToDestroy=0;
	
	ArrayList shipButtons;
	
	int currentType;
	
	LoadScene loadScene;
	
    // Use this for initialization
    void Start()
    {
		GameObject o=GameObject.FindWithTag("GameController");
		loadScene=(LoadScene) o.GetComponent<LoadScene>();
    }
	
	public void Update(){
	}
	
	void AddButtons(int _type){
	
		this.shipButtons=new ArrayList();
		
		this.currentType=_type;
		
		AddButtonsPartially(0);
		
		//type 6 = all
        this.BroadcastMessage("SetButtonPress",6);
	}
	
	int indexFrom=-1;
	
	void AddButtonsPartially(int _newIndexFrom){
		
		Debug.Log(string.Format("AddButtonsPartially index:{0}",_newIndexFrom));
		int index=0;
		
		// Asking again for the window that is already loaded does nothing; OnFilterShip sets
		// indexFrom to -1 so the next call always rebuilds.
		if(indexFrom==_newIndexFrom) return;
		
		UIScroll uiScroll=(UIScroll) scrollable.GetComponent<UIScroll>();
		
		uiScroll.itemPosition=new Vector3(0.5f,1f,240);
		uiScroll.commandToSendWhenOver="AddButtonsPartially";
		
		Vector2 displacement=Vector2.zero;
		
		// The first existing button's offset from its target is the amount the list is currently
		// shifted.
		if(uiScroll.buttons!=null){
			UIMenuButton ub=(UIMenuButton)uiScroll.buttons[0];
			displacement=new Vector2(
				ub.guiTexture.pixelInset.x-ub.targetPosition.x,
				ub.guiTexture.pixelInset.y-ub.targetPosition.y); //when using iphone, initial position is made by tool bug.
		}
		
		//first add empty button of uiswap panel
		
		Queue resQ=new Queue();
		
		
		// The empty button takes index 0. Later windows only skip that index, so ship indexes
		// match those in the first window.
		if(includeEmptyButton && _newIndexFrom==0){
			AddShipButton(index,null,displacement,resQ);
			index++;
		}
		else if(includeEmptyButton){
			index++;
		}
		foreach(DictionaryEntry item in SavedDataManager.Instance.ships){
			Ship ship=(Ship) item.Value;
			ShipProperty sp=DataManager.Instance.GetShipProperty(ship.id);
			if(ship!=null && !ship.inFleet){
				if(currentType==sp.type || currentType==All){
					// Index counts every matching ship; only those in the window are added.
					if(index>=_newIndexFrom && index<(_newIndexFrom+11)){
						AddShipButton(index,ship,displacement,resQ);
					}
					index++;
				}
			}
		}
		
		//set position of slider 
		if(resQ.Count>0){
			// The scroll gets the direction of travel (true when the start moved forward), the
			// total count of entries and the window size of 11.
			if(_newIndexFrom>indexFrom)
				uiScroll.AddButtons(resQ,true,index,11);
			else
				uiScroll.AddButtons(resQ,false,index,11);

		}
		
		indexFrom=_newIndexFrom;
	}
	
    void OnFilterShip(int i){
		
		loadScene.PlaySfx(0);
		
		indexFrom=-1; //make new scroll
		
		// The old buttons are deleted before AddButtons builds the new list.
		scrollable.SendMessage("DeleteButtons");
		
		AddButtons(i);
    }
}
