using UnityEngine;

/// <summary>
/// This class is responsible for the buy/sell modal dialog
/// </summary>
public class UIBuyDialog : MonoBehaviour {
	public UIAnimatedWidget guiDialog;	
	public GUIText guiName;
	public GUIText guiAmountMax;
	public GUIText guiPrice;	/// price for a single unit
	public GUIText guiAmount;	/// number of items you wanna buy
	public GUIText guiTotalPrice; 	/// total price = amount * price
	public GUIText guiBoughtPrice; /// price paid per unit when bought
	
	public UIMenuButton buttonMin;
	public UIMenuButton buttonMax;
	public UIMenuButton buttonOK;
	
	public GUITexture guiIcon;
	
	public GUISkin skin;
	
	GUITexture guiDialogTexture;
	
	/// <summary>
	/// Slider placement is scaled along with the skin when guiFactor is below 1.
	/// </summary>
	Vector2 sliderOffset = new Vector2(46, -98);	/// pixel offset of the slider
	Vector2 sliderDimension = new Vector2(62, 264); /// pixel width and height
	
	public int max = 10000;
	
	public bool isBuy;
	public int min;
	public int amount;
	public int price;
	
	public int itemId = -1; /// which item are we gonna buy?
	
	LoadScene loadScene;
	
	bool minPressed = false;
	bool maxPressed = false;
	
	void Start () {
		if(Constant.guiFactor < 1) {
			skin = (GUISkin)Resources.Load("GUISKins/" + skin.name + " Small");
			sliderOffset = new Vector2(46 * Constant.guiFactor, -98 * Constant.guiFactor);
			sliderDimension = new Vector2(62 * Constant.guiFactor, 264 * Constant.guiFactor);
		}
		// itemId -1 means no item is set, so no values are filled in and OnGUI draws nothing.
		if(itemId != -1) {
			if(isBuy) {
				AssignBuyValues();
			}
			else {
				AssignSellValues();
			}
		}

		// LoadScene is taken from the GameController-tagged object and plays the button sounds.
		GameObject go =  GameObject.FindWithTag("GameController");
		loadScene = go.GetComponent<LoadScene>();
	}
	
	// initialize the buy dialog values based on current items
	void AssignBuyValues() {
		ItemOnSale itemOnSale = (ItemOnSale)(StarPortDataManager.Instance.itemOnSale[itemId]);

		///= figure out the price on this star port
		PriceFactor priceFactor = SavedDataManager.Instance.GetPriceFactor(itemOnSale.id);
		float buyFriceFactor = priceFactor.GetBuyFactor(StarPortDataManager.Instance.starPortName);

		// The integer cast truncates; 99 at a factor of 1.15 gives 113, not 113.85.
		price = (int)(itemOnSale.buyPrice * buyFriceFactor);
		///= [end]

		int max;
		if(itemOnSale.size == 0)
			max = SavedDataManager.Instance.myData.money / price;
		else {	/// for a weapon or equipment
			/// max is limited to how much cargo space is remaining, and how much the player can afford
			max = Mathf.Min(SavedDataManager.Instance.myData.cargoHoldRemaining / itemOnSale.size, SavedDataManager.Instance.myData.money / price);
		}

		/// max can't be greater than maxmimum
		max = Mathf.Min(max, priceFactor.GetAmountMax(StarPortDataManager.Instance.starPortName));
		// When the player can afford nothing, max is 0 and min falls to 0, so the dialog opens at
		// 0 units.
		min = Mathf.Min(1, max);
		this.max = max;
		
		amount = min;
		guiDialog.Show(0, 0.5f);
		guiName.text = itemOnSale.name;
		guiAmount.text = string.Format("{0}", amount);
		guiPrice.text = string.Format("${0:0}", price);
		guiTotalPrice.text = string.Format("${0:0}", amount * price);
		guiIcon.texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", itemOnSale.icon));
		guiAmountMax.text = string.Format("{0}", max);
		
		guiDialogTexture = guiDialog.guiTexture;
		
		// The OK button sends the chosen amount as its command parameter, so every amount change
		// must update it.
		buttonOK.commandParam = amount;
	}

	// sells loaded dialog
	void AssignSellValues() {
		ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[itemId];
		ItemOnSale itemOnSale = (ItemOnSale)(StarPortDataManager.Instance.itemOnSale[itemId]);

		///= price to sell
		PriceFactor priceFactor = SavedDataManager.Instance.GetPriceFactor(itemBought.id);
		float sellFactor = priceFactor.GetSellFactor(StarPortDataManager.Instance.starPortName);

		// The sell price uses the port's item listing with the sell factor, and the cast truncates
		// like the buy price.
		price = (int)(itemOnSale.sellPrice * sellFactor);
		///= end
		
		///= amount you can sell
		min = 1;
		max = itemBought.amount; /// I can sell however many of this
		
		amount = min;
		guiDialog.Show(0, 0.5f);
		guiName.text = itemOnSale.name;
		guiAmount.text = string.Format("{0}", amount);
		guiPrice.text = string.Format("${0:0.0}", price);
		guiTotalPrice.text = string.Format("${0:0.0}", amount * price);
		guiIcon.texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", itemOnSale.icon));
		guiAmountMax.text = string.Format("{0}", max);
		
		guiDialogTexture = guiDialog.guiTexture;
		
		guiBoughtPrice.text = string.Format("{0:0.0}", itemBought.boughtPrice);
		
		buttonOK.commandParam = amount;
	}
	
	void Update () {
		// else-if: when both change in the same frame, Max is handled on the next frame.
		if(buttonMin.isPressed != minPressed) {
			minPressed = buttonMin.isPressed;
			if(buttonMin.isPressed) {
				loadScene.PlaySfx (0);
				amount = min;
				guiAmount.text = string.Format("{0}", amount);
				guiTotalPrice.text = string.Format("{0:N0}", amount * price);
				buttonOK.commandParam = amount;
			}
		}
		else if(buttonMax.isPressed != maxPressed) {
			maxPressed = buttonMax.isPressed;
			if(buttonMax.isPressed) {
				loadScene.PlaySfx (0);
				amount = max;
				guiAmount.text = string.Format("{0}", amount);
				guiTotalPrice.text = string.Format("{0:N0}", amount * price);
				buttonOK.commandParam = amount;
			}
		}
	}
	
	/// <summary>
	/// Hides the dialog.
	/// </summary>
	/// <param name='_animationTime'>
	/// _animation time.
	/// </param>
	public void Destroy(float _animationTime) {
		guiDialog.Hide(0, 0.5f);
	}
	
	void OnGUI() {
		if(itemId != -1) {
			GUI.skin = this.skin;
			// Passing max as the top value and min as the bottom puts the largest amount at the
			// top of the slider; the cast truncates the float position.
			int value = (int)GUI.VerticalSlider(new Rect(Screen.width / 2 + guiDialogTexture.pixelInset.x + sliderOffset.x
				, Screen.height / 2 + sliderOffset.y
				, sliderDimension.x, sliderDimension.y), amount, max, min);
			if(value != amount) {
				amount = value;
				guiAmount.text = string.Format("{0}", amount);
				guiTotalPrice.text = string.Format("${0:N0}", amount * price);
				buttonOK.commandParam = amount;
			}
		}
	}
}
