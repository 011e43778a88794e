/*
 * Builds one page of up to six buy tiles from the star port's items on sale, two per row, and sets
 * up the left and right paging buttons. AddBuyItems must run before Start, because Start and
 * Update loop over the button list it creates. Start then animates the menu and every tile in, and
 * Update places every tile's transform once, on its first frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIMarketBuy : MonoBehaviour {
	public UIMenuButton btnLeft;
	public UIMenuButton btnRight;
	private ArrayList buttons;
	private bool itemPositionUpdated;
	/// <summary>
	/// Update copies this to every tile once; the tiles' pixelInset offsets are then drawn relative
	/// to this position.
	/// </summary>
	private Vector3 itemPosition = new Vector3(0.5f, 0.5f, 160);

	void Start () {
		UIMenu uiMenu = GetComponent<UIMenu>();
		uiMenu.Show(0, 0.5f);
		
		foreach (UIMenuButton btn in buttons)
			btn.Show(0, 0.5f);
	}

	void Update () {
		if (!itemPositionUpdated) {
			itemPositionUpdated = true;
			foreach (UIMenuButton btn in buttons)
				btn.transform.position = itemPosition;
		}
	}

	public void AddBuyItems(int indexStart) {
		buttons = new ArrayList();
		
		int index = 0, drawIndex = 0;
		foreach (System.Collections.DictionaryEntry entry in StarPortDataManager.Instance.itemOnSale) {
			ItemOnSale item = (ItemOnSale)entry.Value;
			PriceFactor factor = SavedDataManager.Instance.GetPriceFactor(item.id);
			float buyFactor = factor.GetBuyFactor(StarPortDataManager.Instance.starPortName);
			// The price is truncated after scaling, e.g. 100 * 1.25 gives 125, and 99 * 1.01 =
			// 99.99 gives 99.
			int buyPrice = (int)(item.buyPrice * buyFactor);
			if (item.available) {
				// index counts only available items, so pages step over available items:
				// indexStart 6 draws available items 6 to 11.
				if (index >= indexStart && index < indexStart + 6) {
					// drawIndex 0..5 fills a 2-column, 3-row grid, e.g. drawIndex 3 gives row 1,
					// column 1.
					int row = drawIndex / 2;
					int column = drawIndex % 2;
					GameObject obj = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI BuyItem"), new Vector3(-1, -1, -200), Quaternion.identity);
					GUITexture texture = obj.GetComponent<GUITexture>();
					// Each tile starts left of the screen, column 1 at x = -width and column 0 at
					// x = -2*width - margin.x, and slides toward targetPosition.
					texture.pixelInset = new Rect(-texture.pixelInset.width
					                              - (texture.pixelInset.width + Constant.margin.x) * (1 - column), 
					                               Constant.itemButtonRect.y
					                              - (texture.pixelInset.height + Constant.margin.y / 2) * row, 
					                              texture.pixelInset.width,
					                              texture.pixelInset.height);
					
					UIMenuButton btn = obj.GetComponentInChildren<UIMenuButton>();
					btn.targetPosition = new Vector2(
						Constant.itemButtonRect.x + (texture.pixelInset.width + Constant.margin.x) * column,
						Constant.itemButtonRect.y - (texture.pixelInset.height + Constant.margin.y / 2) * row
						);
					btn.commandParam = item.id;
					
					UIItem uiItem = obj.GetComponentInChildren<UIItem>();
					uiItem.text[0].text = DataManager.Instance.GetItem(item.id).name;
					int amount = factor.GetAmountMax(StarPortDataManager.Instance.starPortName);
					// A star port whose maximum amount is zero or less sends a different command
					// for this tile.
					if (amount <= 0)
						btn.commandToSend = "OnMarketBuyZeroItem";
					uiItem.text[1].text = string.Format("{0}", amount);
					uiItem.text[2].text = string.Format("${0:0}", buyPrice);
					Debug.Log(item.icon);
					uiItem.icon.material.SetTexture("_MainTex", 
						(Texture2D)Resources.Load(String.Format("Main Game UI/Icon/{0}", item.icon)));
	
					obj.transform.parent = this.transform;
					buttons.Add(btn);
					
					// A full cargo hold disables every tile on the page.
					if (SavedDataManager.Instance.myData.cargoHoldRemaining <= 0)
						btn.SetActive(false);
					
					drawIndex++;
				}
				index++;
			}
			
		}
		
		// The right button appears only if available items remain past this page, e.g. 7 items
		// from start 0 gives param 6, while exactly 6 hides it.
		if (index > indexStart + 6) {
			btnRight.gameObject.SetActiveRecursively(true);
			btnRight.commandParam = indexStart + 6;
		}
		else
			btnRight.gameObject.SetActiveRecursively(false);
		
		// The first page hides the left button; later pages point it at the previous page's start.
		if (indexStart == 0) 
			btnLeft.gameObject.SetActiveRecursively(false);
		else {
			btnLeft.gameObject.SetActiveRecursively(true);
			btnLeft.commandParam = indexStart - 6;			
		}
	}

	public void Destroy(float _animationTime) {
		// Each tile plays its hide animation with no delay over 0.5 seconds.
		foreach (UIMenuButton btn in buttons)
			btn.Hide(0, 0.5f);
	}
}
