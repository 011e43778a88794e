using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The market (jobs J7, J8): buying and selling goods, prices, golden trade routes.</summary>
	public class MarketTests : EngineTest
	{
		const string MarketPath = "UI Root/Panel Market(Clone)";

		/// <summary>A new game docked at a port's market: the market view opened under a UI root.</summary>
		static void OpenMarket(string _port)
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			StarPortDataManager.Instance.Load(_port);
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
			Input.guiSlider = _amount;
			Engine.Run(0.1f);
			Input.guiButton = "OK";
			Engine.Run(0.1f);
			Reopen();
		}

		static int Amount(int _itemId)
		{
			ItemBought item = (ItemBought)SavedDataManager.Instance.items[_itemId];
			return item == null ? 0 : item.amount;
		}

		static string Label(string _path)
		{
			return GameObject.Find(MarketPath + "/" + _path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void BuyingAndSellingChangesMoneyCargoAndHoldAndIsSaved()
		{
			OpenMarket("StarPort_Freeport");
			int money = SavedDataManager.Instance.myData.money;
			int hold = SavedDataManager.Instance.myData.cargoHoldRemaining;
			Assert.Equal("Food Rations", Label("Goods/Item0/Name"));
			Assert.Equal("$50", Label("Goods/Item0/BuyPrice"));

			Trade("OnBuyItem", 1, 3);
			Trade("OnBuyItem", 2, 2);
			Assert.Equal(money - 3 * 50 - 2 * 120, SavedDataManager.Instance.myData.money);
			Assert.Equal(hold - 5, SavedDataManager.Instance.myData.cargoHoldRemaining);
			Assert.Equal("3", Label("Cargo/Item0/Amount"));
			Assert.Equal("2", Label("Cargo/Item1/Amount"));

			Trade("OnSellItem", 1, 1);
			Assert.Equal(money - 3 * 50 - 2 * 120 + 40, SavedDataManager.Instance.myData.money);
			Assert.Single(Object.FindObjectsOfType<UIMarket>());

			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.Equal(money - 350, SavedDataManager.Instance.myData.money);
			Assert.Equal(2, Amount(1));
			Assert.Equal(2, Amount(2));
			Assert.Equal(hold - 4, SavedDataManager.Instance.myData.cargoHoldRemaining);
		}

		[Fact]
		public void MostThatCanBeBoughtIsLimitedByHoldAndByMoney()
		{
			OpenMarket("StarPort_Freeport");
			int hold = SavedDataManager.Instance.myData.cargoHoldRemaining;
			Trade("OnBuyItem", 3, 1000);
			Assert.Equal(hold / 2, Amount(3));
			Assert.Equal(hold % 2, SavedDataManager.Instance.myData.cargoHoldRemaining);

			OpenMarket("StarPort_Freeport");
			SavedDataManager.Instance.myData.money = 450;
			Trade("OnBuyItem", 4, 1000);
			Assert.Equal(2, Amount(4));
			Assert.Equal(50, SavedDataManager.Instance.myData.money);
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
			Assert.Equal(1.2f, factor.GetBuyFactor("Freeport"));
			Assert.Equal(0.8f, factor.GetSellFactor("Freeport"));
			Assert.Equal(1f, factor.GetBuyFactor("Newport"));

			Reopen();
			Assert.Equal("$60", Label("Goods/Item0/BuyPrice"));
			Assert.Equal("$32", Label("Goods/Item0/SellPrice"));

			SavedDataManager.Instance.ResetPriceFactor();
			Assert.Equal(1f, factor.GetBuyFactor("Freeport"));
		}

		[Fact]
		public void GoodBoughtAtARoutesFirstPortAndSoldAtTheOtherFindsTheRoute()
		{
			OpenMarket("StarPort_Freeport");
			int found = 0, routeId = -1, itemId = -1;
			System.Action<int, int> onFound = (r, i) => { found++; routeId = r; itemId = i; };
			UIMarket.onGoldenRouteFound += onFound;
			try
			{
				Trade("OnBuyItem", 2, 2);
				Trade("OnSellItem", 2, 1);
				Assert.Equal(0, found);

				// Travelling on: the next run finds where the goods were bought in the saved game.
				SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
				StarPortDataManager.Instance.Load("StarPort_Newport");
				Reopen();
				Trade("OnSellItem", 2, 1);
			}
			finally
			{
				UIMarket.onGoldenRouteFound -= onFound;
			}
			Assert.Equal(1, found);
			Assert.Equal(0, routeId);
			Assert.Equal(2, itemId);
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.True(((GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[0]).discovered);

			GameObject list = (GameObject)Object.Instantiate(Resources.Load("UI/Widgets/Panel GoldenRoute"));
			Engine.Run(0.1f);
			UIGoldenRoute ui = list.GetComponent<UIGoldenRoute>();
			Assert.Equal("Medical Supplies", ui.names[0].text);
			Assert.Equal("Newport", ui.tos[0].text);
			Assert.False(ui.cover1s[0].enabled);
			Assert.False(ui.entries[1].activeSelf);
		}
	}
}
