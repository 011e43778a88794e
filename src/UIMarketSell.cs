/*
 * Builds one page of up to six sell tiles from the player's saved items, two per row, with left
 * and right paging buttons. The tiles slide in from either screen edge, chosen by the caller.
 * AddSellItems must run before Start and Update, which loop over the list it creates. HideLeft and
 * HideRight slide the tiles out and set hiding, so Destroy starts an exit only when none is
 * running.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIMarketSell : MonoBehaviour {
	public UIMenuButton btnLeft;
	public UIMenuButton btnRight;
	ArrayList buttons;
	/// <summary>
	/// Set by either hide so that Destroy does not start a second exit animation.
	/// </summary>
	bool hiding;
	bool itemPositionUpdated;
	Vector3 itemPosition = new Vector3(0.5f, 0.5f, 160);
	
	void Start () {
		UIMenu uiMenu = GetComponent<UIMenu>();
		// The menu itself appears with no animation time, while the tiles still take 0.5 seconds.
		uiMenu.Show(0, 0);
		
		foreach (UIMenuButton btn in buttons)
			btn.Show(0, 0.5f);
		
	}
	
	public void AddSellItems(int indexStart, bool animatedFromLeft) {
		buttons = new ArrayList();
		
		int index = 0, drawIndex = 0;
		foreach (System.Collections.DictionaryEntry entry in SavedDataManager.Instance.items) {
			// Every saved entry counts toward paging, including ones whose trade is not allowed,
			// so those still take a slot.
			if (index >= indexStart && index < indexStart + 6) {
				int row = drawIndex / 2;
				int column = drawIndex % 2;
				ItemBought boughtItem = (ItemBought)entry.Value;
				// The sale price and icon come from the star port's on-sale entry with the same id
				// as the saved item.
				ItemOnSale item = (ItemOnSale)StarPortDataManager.Instance.itemOnSale[boughtItem.id];
				
				PriceFactor factor = SavedDataManager.Instance.GetPriceFactor(boughtItem.id);
				float sellFactor = factor.GetSellFactor(StarPortDataManager.Instance.starPortName);
				int sellPrice = (int)(item.sellPrice * sellFactor);

				GameObject obj = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI SellItem"), new Vector3(-1, -1, -200), Quaternion.identity);
				GUITexture texture = obj.GetComponent<GUITexture>();
				
				// Entering from the left uses the same start offsets as the buy page. Otherwise
				// column c starts at Screen.width + (width + margin.x) * c, so the grid keeps its
				// spacing as it enters from the right.
				if (animatedFromLeft) {
					texture.pixelInset = new Rect(-texture.pixelInset.width
								- (texture.pixelInset.width + Constant.margin.x) * (1 - column), 
							Constant.itemButtonRect.y
								- (texture.pixelInset.height + Constant.margin.y / 2) * row, 
							texture.pixelInset.width,
							texture.pixelInset.height);
				}
				else {
					texture.pixelInset = new Rect(Screen.width + (texture.pixelInset.width + Constant.margin.x) * column, 
						Constant.itemButtonRect.y
							- (texture.pixelInset.height + Constant.margin.y / 2) * row, 
						texture.pixelInset.width,
						texture.pixelInset.height);
				}
				
				UIMenuButton btn = obj.GetComponentInChildren<UIMenuButton>();
				btn.targetPosition = new Vector2(
					Constant.itemButtonRect.x + (texture.pixelInset.width + Constant.margin.x) * column,
					Constant.itemButtonRect.y - (texture.pixelInset.height + Constant.margin.y / 2) * row
					);
				btn.commandParam = boughtItem.id;
				
				Item itm = DataManager.Instance.GetItem(boughtItem.id);
				UIItem uiItem = obj.GetComponentInChildren<UIItem>();
				uiItem.text[0].text = itm.name;
				uiItem.text[1].text = string.Format("{0}", boughtItem.amount);
				// The bought price and the integer sell price are both formatted with one decimal
				// place.
				uiItem.text[2].text = string.Format("${0:0.0}", boughtItem.boughtPrice);
				uiItem.text[3].text = string.Format("${0:0.0}", sellPrice);
				uiItem.icon.material.SetTexture("_MainTex", 
					(Texture2D)Resources.Load(String.Format("Main Game UI/Icon/{0}", item.icon)));

				obj.transform.parent = this.transform;
				buttons.Add(btn);
				
				drawIndex++;
				
				// Items that cannot be traded are still drawn but disabled.
				if (!itm.tradeAllowed) {
					btn.SetActive(false);
				}
			}
			index++;
		}
		
		// Paging follows the same rule as the buy page: the right button appears only when more
		// entries exist past indexStart + 6.
		if (index > indexStart + 6) {
			btnRight.gameObject.SetActiveRecursively(true);
			btnRight.commandParam = indexStart + 6;
		}
		else
			btnRight.gameObject.SetActiveRecursively(false);
		
		if (indexStart == 0) 
			btnLeft.gameObject.SetActiveRecursively(false);
		else {
			btnLeft.gameObject.SetActiveRecursively(true);
			btnLeft.commandParam = indexStart - 6;			
		}
	}

	public void HideLeft() {
		hiding = true;
		foreach (UIMenuButton btn in buttons)
			btn.HideLeft(0, 0.5f);
	}
	
	public void HideRight() {
		hiding = true;
		foreach (UIMenuButton btn in buttons)
			btn.HideRight(0, 0.5f);		
	}
	
	public void Destroy(float _animationTime) {
		// If neither hide has run, Destroy slides the tiles out to the right.
		if (!hiding)
			HideRight();
		hiding = true;
	}

	void Update () {
		if (!itemPositionUpdated) {
			itemPositionUpdated = true;
			foreach (UIMenuButton btn in buttons)
				btn.transform.position = itemPosition;
		}
	}
}
