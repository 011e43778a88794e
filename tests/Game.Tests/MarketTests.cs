using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The market: buying and selling goods, prices, golden trade routes.</summary>
	public class MarketTests : EngineTest
	{
		const string MarketPath = "UI Root/Panel Market(Clone)";

		/// <summary>A new game docked at a port's market: the market view opened under a UI root.</summary>
		static void OpenMarket(string _port)
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			StarPortDataManager.Instance.Load(_port);
			// Tagged so code looking up the GameController by tag finds it.
			new GameObject("GameController").tag = "GameController";
			SceneController.uiParent = new GameObject("UI Root").transform;
			Reopen();
		}

		/// <summary>Opens the market view as StarportOutManager.OnMarket does.</summary>
		static void Reopen()
		{
			GameObject market = (GameObject)Object.Instantiate(Resources.Load("UI/Widgets/Panel Market"));
			market.transform.parent = SceneController.uiParent;
			Engine.Run(0.1f);
		}

		/// <summary>Picks an amount in the open buy or sell dialog and confirms it.</summary>
		static void Trade(string _message, int _itemId, int _amount)
		{
			Tap(MarketPath + ":" + _message + ":" + _itemId, 0.1f);
			// The slider value and the button are read during the next frame, so each is set
			// before a run.
			Input.guiSlider = _amount;
			Engine.Run(0.1f);
			Input.guiButton = "OK";
			Engine.Run(0.1f);
			// A fresh market view shows the amounts and prices after the trade.
			Reopen();
		}

		static int Amount(int _itemId)
		{
			ItemBought item = (ItemBought)SavedDataManager.Instance.items[_itemId];
			// An item not held reads as 0.
			return item == null ? 0 : item.amount;
		}

		static string Label(string _path)
		{
			return GameObject.Find(MarketPath + "/" + _path).GetComponent<UILabel>().text;
		}

		const string ScenePath = "UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Market(Clone)";

		/// <summary>Docks at the market of the port the game is at, as the player does.</summary>
		static void DockAtMarket()
		{
			Tap("OnDockMarket", 4f);
		}

		/// <summary>Trades in the market of the starport scene: the item's button, the dialog's slider, OK, then the message's OK and the dialog's CANCEL.</summary>
		static void TradeInScene(string _message, int _itemId, int _amount)
		{
			Tap(ScenePath + ":" + _message + ":" + _itemId, 0.2f);
			Tap("GUI:Slider:" + _amount, 0.2f);
			Tap("GUI:OK", 0.5f);
			Tap("OnOK", 0.5f);
			Tap("GUI:CANCEL", 0.5f);
		}

		static string SceneLabel(string _path)
		{
			return GameObject.Find(_path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void BuyingAndSellingAtFreeportsMarketChangesMoneyAndCargoAndIsSaved()
		{
			LoadScene("NewTitleScene");
			Tap("OnNewGame", 5f);
			DockAtMarket();
			int money = SavedDataManager.Instance.myData.money;
			Assert.Equal("$120", SceneLabel(ScenePath + "/Goods/Item1/BuyPrice"));
			Assert.Equal(1, PlayerPrefs.GetInt("MarketTutorial", 0));
			Assert.NotNull(GameObject.Find(ScenePath + "/Panel Bottom Market/Help/Panel HelpArrow(Clone)"));

			TradeInScene("OnBuyItem", 1, 3);
			TradeInScene("OnBuyItem", 2, 2);
			// 3 of item 1 at 50 and 2 of item 2 at 120: 150 + 240 = 390 spent.
			Assert.Equal(money - 3 * 50 - 2 * 120, SavedDataManager.Instance.myData.money);
			Assert.Equal("3", SceneLabel(ScenePath + "/Cargo/Item0/Amount"));
			Assert.Equal("2", SceneLabel(ScenePath + "/Cargo/Item1/Amount"));

			TradeInScene("OnSellItem", 1, 1);
			// One unit of item 1 sold back for 40: 390 - 40 = 350 down.
			Assert.Equal(money - 350, SavedDataManager.Instance.myData.money);
			Assert.Equal(money - 350, Object.FindObjectOfType<StarportOutManager>().money.GetComponent<UIAnimatedText>().targetValue);
			// Trades in the scene leave a single market view, not one per refresh.
			Assert.Single(Object.FindObjectsOfType<UIMarket>());

			// Reloading from the save shows the trades were written.
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.Equal(money - 350, SavedDataManager.Instance.myData.money);
			Assert.Equal(2, Amount(1));
			Assert.Equal(2, Amount(2));
		}

		[Fact]
		public void MostThatCanBeBoughtIsLimitedByHoldAndByMoney()
		{
			OpenMarket("StarPort_Freeport");
			int hold = SavedDataManager.Instance.myData.cargoHoldRemaining;
			Trade("OnBuyItem", 3, 1000);
			// Item 3 takes two hold units each: half the hold is bought, the odd unit stays free.
			Assert.Equal(hold / 2, Amount(3));
			Assert.Equal(hold % 2, SavedDataManager.Instance.myData.cargoHoldRemaining);

			OpenMarket("StarPort_Freeport");
			SavedDataManager.Instance.myData.money = 450;
			Trade("OnBuyItem", 4, 1000);
			// Item 4 at 200: 450 buys 2 and leaves 50.
			Assert.Equal(2, Amount(4));
			Assert.Equal(50, SavedDataManager.Instance.myData.money);

			// Short of one unit's price, OK buys nothing and leaves no empty entry.
			Trade("OnBuyItem", 3, 1000);
			Assert.False(SavedDataManager.Instance.items.ContainsKey(3));
		}

		[Fact]
		public void SellingTheLastUnitRemovesTheEntryAndFreesTheHold()
		{
			OpenMarket("StarPort_Freeport");
			int hold = SavedDataManager.Instance.myData.cargoHoldRemaining;
			Trade("OnBuyItem", 3, 4);
			Trade("OnSellItem", 3, 1000);
			Assert.False(SavedDataManager.Instance.items.ContainsKey(3));
			Assert.Equal(hold, SavedDataManager.Instance.myData.cargoHoldRemaining);
			Assert.False(GameObject.Find(MarketPath).transform.Find("Cargo/Item0").gameObject.activeSelf);
		}

		[Fact]
		public void PriceFactorsStayWithinTheirBoundsAndSetTheListedPrices()
		{
			OpenMarket("StarPort_Freeport");
			PriceFactor factor = SavedDataManager.Instance.GetPriceFactor(1);
			factor.IncreaseBuyPrice("Freeport", 0.15f);
			factor.IncreaseBuyPrice("Freeport", 0.15f);
			factor.DecreaseSellPrice("Freeport", 0.15f);
			factor.DecreaseSellPrice("Freeport", 0.15f);
			// Two raises of 0.15 would give 1.3 and two cuts 0.7; the factors stay at 1.2 and 0.8.
			Assert.Equal(1.2f, factor.GetBuyFactor("Freeport"));
			Assert.Equal(0.8f, factor.GetSellFactor("Freeport"));
			// Factors are kept per port; another port is untouched.
			Assert.Equal(1f, factor.GetBuyFactor("Newport"));

			Reopen();
			// Item 1's buy price 50 × 1.2 = 60 and sell price 40 × 0.8 = 32.
			Assert.Equal("$60", Label("Goods/Item0/BuyPrice"));
			Assert.Equal("$32", Label("Goods/Item0/SellPrice"));

			SavedDataManager.Instance.ResetPriceFactor();
			Assert.Equal(1f, factor.GetBuyFactor("Freeport"));
		}

		[Fact]
		public void GoodBoughtAtARoutesFirstPortAndSoldAtTheOtherFindsShowsAndListsTheRoute()
		{
			LoadScene("NewTitleScene");
			Tap("OnNewGame", 5f);
			DockAtMarket();
			TradeInScene("OnBuyItem", 2, 2);
			TradeInScene("OnSellItem", 2, 1);
			// Buying and selling at the same port finds no route.
			Assert.False(((GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[0]).discovered);

			// The galaxy map docks at Newport as it hands over; the next run finds the saved cargo.
			PlayerPrefs.SetString("Destination", "Newport");
			PlayerPrefs.SetString("StarportScene", "StarPort_Newport");
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			LoadScene("StarportOutScene", 5f);
			DockAtMarket();
			Tap(ScenePath + ":OnSellItem:2", 0.2f);
			// No slider is set here, so the dialog's starting amount is sold.
			Tap("GUI:OK", 0.5f);
			Assert.True(((GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[0]).discovered);
			Assert.Equal("Golden trade route found: buy Medical Supplies at Freeport and sell at Newport.",
				SceneLabel("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel GoldenRouteResult(Clone)/Dialog/Title"));

			Tap("OnOK");
			Tap("OnGoldenRouteResultFinished");
			Press(GameObject.Find(ScenePath + "/Panel Bottom Market/Back"), 4f);
			Tap("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Fleet:OnClick");
			Tap("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel FleetNInventory_New(Clone)/Button GoldenRoutes:OnClick");
			Assert.Null(GameObject.Find(DockButton.Split(':')[0]));
			UIGoldenRoute list = Object.FindObjectOfType<UIGoldenRoute>();
			Assert.Equal("Medical Supplies", list.names[0].text);
			Assert.Equal("Newport", list.tos[0].text);
			Assert.False(list.cover1s[0].enabled);
			Assert.False(list.entries[1].activeSelf);
			Press(list.backPanel);
			Assert.Null(Object.FindObjectOfType<UIGoldenRoute>());
			// Closing the list gives control back to the ship.
			Assert.True(GameObject.Find("Fleet/Player").GetComponent<ShipMoveSpace>().enabled);
			Tap(DockButton);
			Tap(DockPanel + "/Button Market:OnClick", 4f);
			Assert.NotNull(GameObject.Find(ScenePath));
			// The discovery survives a reload from the save.
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.True(((GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[0]).discovered);
		}
	}
}
