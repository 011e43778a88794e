using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The older screens a prefab could carry, sending their taps to the starport's controller.</summary>
	public class OlderScreenTests : EngineTest
	{
		const string Center = "UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/";

		[Fact]
		public void AnOlderSellPageRecyclesTheItemAtItsListPosition()
		{
			SceneController.uiParent = null;
			SceneController.currentControl = null;
			LoadScene("NewTitleScene");
			Tap("OnNewGame");
			LoadScene("StarportOutScene");
			SavedDataManager saved = SavedDataManager.Instance;
			// A spare Hornet behind the fitted Dart: the page's second tile sends its position, 1.
			saved.missiles.Add(new ItemBought(2, 10, 1, false, false, 0, 0, null, -1, -1, 77));
			int money = saved.myData.money;
			Tap("OnShopParts");
			SceneController.currentControl.GetComponent<UISelectEquipment>().Load(SelectFunction.SellWeapon);
			Engine.Run(0.5f);

			Tap(Center + "Panel SelectEquipment(Clone)/Items/Item1:OnClick");
			Tap(Center + "ConfirmBox(Clone)/Dialog/Button OK:OnPress:true");
			Tap(Center + "ConfirmBox(Clone)/Dialog/Button OK:OnPress:false");

			Assert.Single(saved.missiles);
			Assert.Equal(1, ((ItemBought)saved.missiles[0]).id);
			Assert.Equal(money + 450, saved.myData.money);

			// Owning no missiles, the page opens on the lasers.
			saved.missiles.Clear();
			SceneController.currentControl.GetComponent<UISelectEquipment>().Load(SelectFunction.SellWeapon);
			Engine.Run(0.5f);
			Assert.Equal("Pulse Laser", GameObject.Find(Center + "Panel SelectEquipment(Clone)/Items/Item0/Name").GetComponent<UILabel>().text);
		}
	}
}
