/*
 * Drives a new game's starport through UI taps and checks the saved data that fitting, shop,
 * warehouse and slot purchases change. Each test starts through StartInPort, which loads the title
 * scene, starts a new game and loads the port. Taps are a scene path plus a handler name, and each
 * is followed by a run of engine time. Assertions read SavedDataManager.Instance directly and the
 * open dialog's first text line, so the numbers they expect are a new game's, such as 20000 money
 * and a power total of 30.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Fleet and fitting, buying equipment and slots, warehouse and recycling.</summary>
	public class FittingTests : EngineTest
	{
		const string Center = "UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/";
		/// <summary>
		/// Read through Instance on every use, so nothing here keeps hold of the object that the
		/// saving test clears by reflection.
		/// </summary>
		static SavedDataManager Saved { get { return SavedDataManager.Instance; } }
		/// <summary>
		/// The flagship is the entry stored under 0 in ships, cast to Ship.
		/// </summary>
		static Ship Flagship { get { return (Ship)Saved.ships[0]; } }

		/// <summary>A new game, docked at Freeport with the flagship's fitting open.</summary>
		void StartInPort(bool openFitting = true)
		{
			// The panels' parent and the open panel are kept in statics, as the game keeps them.
			SceneController.uiParent = null;
			SceneController.currentControl = null;
			// Starting from the title scene and tapping OnNewGame gives each test a new game's
			// data; the port scene is then loaded directly.
			LoadScene("NewTitleScene");
			Tap("OnNewGame");
			LoadScene("StarportOutScene");
			// With false the test stays on the port's top level with no panel open, which the shop
			// and warehouse tests start from.
			if (!openFitting)
				return;
			// Fleet opens the fleet and inventory panel, whose Ship1 button then opens the
			// fitting; the second tap needs the panel the first one opened.
			Tap("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/ButtonBar/Button Fleet:OnClick");
			Tap(Center + "Panel FleetNInventory_New(Clone)/Button Ship1:OnClick");
		}

		static string Message()
		{
			// MessageBox is tried first, so when both dialogs exist its text wins; null means
			// neither is open.
			GameObject box = GameObject.Find("MessageBox(Clone)") ?? GameObject.Find("ConfirmBox(Clone)");
			return box == null ? null : box.GetComponent<UIMessageBoxNew>().guiMessages[0].text;
		}

		/// <summary>Buys a weapon in the shop; answers its unique id.</summary>
		static int BuyWeapon(string confirmed, int id)
		{
			// The shop id follows the handler name, so BuyWeapon("OnMissileBuyConfirmed", 6) taps
			// "OnMissileBuyConfirmed:6", and OnOK then answers the dialog.
			Tap(confirmed + ":" + id);
			Tap("OnOK");
			// Saved.uniqueId is read without checking that the purchase went through, so it is the
			// bought weapon's id only when the buy succeeded.
			return Saved.uniqueId;
		}

		[Fact]
		public void FittingAWeaponChangesTheShipAndIsSavedOnLeaving()
		{
			StartInPort();
			Tap("OnFittingDisplayEquipment:0");
			Tap("OnFittingMissile");
			Tap("OnFittingBuyMissile");
			int uniqueId = BuyWeapon("OnMissileBuyConfirmed", 6);
			Tap("OnFittingMissile");
			// Equipping takes the weapon's unique id plus 10000, the same offset as the
			// OnConfirmMissileBuy:10006 tap for shop id 6.
			Tap("OnEquipPart:" + (10000 + uniqueId));

			Assert.Equal(new[] { 10, 6 }, new[] { Flagship.facilityType[0], Flagship.facilityId[0] });
			// Free power falls to 14; before the swap it was 21, that is 30 - 5 - 4, as the
			// refusal test keeps it.
			Assert.Equal(30 - 12 - 4, Flagship.powerFree);
			ItemBought old = null, fitted = null;
			foreach (ItemBought item in Saved.weapons)
			{
				// Id 1 is the weapon slot 0 held at the start, since the refusal test sees
				// facilityId[0] as 1; it must be unfitted after the swap. If either search finds
				// nothing, the property reads below throw and fail the test.
				if (item.id == 1) old = item;
				if (item.uniqueId == uniqueId) fitted = item;
			}
			Assert.False(old.fitted);
			Assert.True(fitted.fitted && fitted.shipSlot == 0);

			// Leaving the port saves; a new run reads the save.
			Tap(Center + "Panel Fitting(Clone)/Button Back:OnClick");
			Tap(Center + "Panel FleetNInventory_New(Clone)/Button Close:OnClick");
			Tap("OnLeaveStarport", 4f);
			Tap(LeaveButton);
			// Clearing the private static instance field by reflection drops the in-memory data,
			// so the next assertion passes only if id 6 came back from what leaving the port
			// saved.
			typeof(SavedDataManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Assert.Equal(6, Flagship.facilityId[0]);
		}

		[Fact]
		public void ALaserTakenOffItsSlotIsFittedBackThroughTheSlotsChangeButton()
		{
			StartInPort();
			// Selecting the laser slot before Remove makes slot 1 the one cleared; -1 marks it
			// empty.
			Tap(Center + "Panel Fitting(Clone)/Panel SlotLaser(Clone):OnClick");
			Tap(Center + "Panel Fitting(Clone)/Button RemoveEquipment:OnClick");
			Assert.Equal(-1, Flagship.facilityId[1]);
			Tap(Center + "Panel Fitting(Clone)/Button ChangeEquipment:OnClick");
			// Tile1 of the equipment list is chosen and Action fits it, putting type 11, id 3 back
			// in slot 1.
			Tap(Center + "Panel FittingEquipment(Clone)/Tiles/Tile1:OnClick");
			Tap(Center + "Panel FittingEquipment(Clone)/Button Action:OnClick");
			Assert.Equal(new[] { 11, 3 }, new[] { Flagship.facilityType[1], Flagship.facilityId[1] });
		}

		[Fact]
		public void ACrewMemberHiredForTheLaserSlotIsFittedByPressingItsTileAndTheLaserDrawsPower()
		{
			StartInPort();
			// A new game starts with 21 of the 30 power free.
			Assert.Equal(21, Flagship.powerFree);
			Tap(Center + "Panel Fitting(Clone)/Panel SlotLaser(Clone):OnClick");
			Tap(Center + "Panel Fitting(Clone)/Button ChangeCrew:OnClick");
			Tap(Center + "Panel FittingCrew(Clone)/Button Buy:OnClick");
			// Item0 and OK hire the first offer for 1200, leaving 18800.
			Tap(Center + "Panel SelectEquipment(Clone)/Items/Item0:OnClick");
			Tap("OnOK");
			Assert.Equal(20000 - 1200, Saved.myData.money);
			// The hired member is fitted only when its tile is pressed; crew[1] then holds 3, free
			// power drops by 6 from 21 to 15, and the CPU label shows free over total.
			Tap(Center + "Panel FittingCrew(Clone)/Tiles/Tile0:OnClick");
			Assert.Equal(3, Flagship.crew[1]);
			Assert.Equal(15, Flagship.powerFree);
			Assert.Equal("15/30", GameObject.Find(Center + "Panel FittingCrew(Clone)/Detail/CPU").GetComponent<UILabel>().text);
		}

		[Fact]
		public void APartNeedingMorePowerOrMadeForOtherShipsIsRefused()
		{
			StartInPort();
			Tap("OnFittingDisplayEquipment:0");
			Tap("OnFittingBuyMissile");
			// Both missiles are bought before the missile list opens, so each id is read right
			// after its own purchase.
			int siege = BuyWeapon("OnMissileBuyConfirmed", 5);
			int hornet = BuyWeapon("OnMissileBuyConfirmed", 2);
			Tap("OnFittingMissile");

			// The first refusal is for too little free power, the second for a part not made for
			// this ship; neither changes slot 0's id 1 or the 21 free power.
			Tap("OnEquipPart:" + (10000 + siege));
			Assert.Equal(Language.Get("NO_CPU_TO_FIT_WEAPON"), Message());
			Tap("OnEquipPart:" + (10000 + hornet));
			Assert.Equal(Language.Get("PART_NOT_FOR_SHIP"), Message());
			Assert.Equal(1, Flagship.facilityId[0]);
			Assert.Equal(30 - 5 - 4, Flagship.powerFree);
		}

		[Fact]
		public void BuyingChargesThePriceAndNeedsMoneyAndAFreeSlot()
		{
			StartInPort(false);
			Tap("OnWarehouseWeapons");
			Tap("OnShopWeapons");
			int before = Saved.weapons.Count;
			BuyWeapon("OnMissileBuyConfirmed", 6);
			BuyWeapon("OnMissileBuyConfirmed", 5);
			// Missile 6 costs 3000 and missile 5 costs 6000, so 20000 falls to 11000.
			Assert.Equal(20000 - 3000 - 6000, Saved.myData.money);
			Assert.Equal(before + 2, Saved.weapons.Count);

			// Laser 7 costs more than the 11000 left; the refusal must leave the money and the
			// weapon count as they were.
			Tap("OnLaserBuyConfirmed:7");
			Assert.Equal(Language.Get("NOT_ENOUGH_MONEY"), Message());
			Assert.Equal(11000, Saved.myData.money);
			Assert.Equal(before + 2, Saved.weapons.Count);

			// With the slot count equal to the weapons held no slot is free, so even missile 6,
			// which the money covers, is refused.
			Saved.myData.weaponSlot = Saved.weapons.Count;
			Tap("OnConfirmMissileBuy:10006");
			Assert.Equal(Language.Get("NO_FREE_SLOT"), Message());

			// Closing the dialog shows the money now in the top bar.
			Tap("OnOK");
			Tap(Center + "Panel SelectEquipment(Clone)/Button Back:OnClick");
			Tap(Center + "Panel WarehouseEquipment(Clone)/Button Back:OnClick");
			// The top bar shows the money with a dollar sign and a thousands separator, read after
			// both panels are closed.
			Assert.Equal("$11,000", GameObject.Find("UI Root StarportOut/Camera/AnchorTop/UI AdjustPosition/TopBar/Button GameMoney/Label").GetComponent<UILabel>().text);
		}

		[Fact]
		public void AShopWithNothingOfTheKindOnSaleShowsItsEmptyNoticeAndNoTiles()
		{
			StartInPort(false);
			// Setting StarportScene and reloading the port scene puts the game at Newport, whose
			// parts shop has nothing on sale.
			PlayerPrefs.SetString("StarportScene", "StarPort_Newport");
			LoadScene("StarportOutScene");
			Tap("OnWarehouseParts");
			Tap(Center + "Panel WarehouseEquipment(Clone)/Button Buy:OnClick");
			UISelectEquipment shop = GameObject.Find(Center + "Panel SelectEquipment(Clone)").GetComponent<UISelectEquipment>();
			Assert.True(shop.emptyPanel.activeSelf);
			Assert.Equal(Language.Get("NOTHING_ON_SALE"), shop.emptyLabel.text);
			// Every tile button and both paging arrows must be hidden, not just left empty.
			Assert.All(shop.equipBtns, b => Assert.False(b.activeSelf));
			Assert.False(shop.leftBtn.gameObject.activeSelf || shop.rightBtn.gameObject.activeSelf);
		}

		[Fact]
		public void RecyclingReturnsTheRecyclePriceAndRemovesThePart()
		{
			StartInPort(false);
			Tap("OnWarehouseParts");
			// The unfitted extra armor is the second part: id 1, type 4, index 1.
			Tap("Panel WarehouseEquipment(Clone):OnDisplayDetail:104001");
			UIButtonMessageProp action = GameObject.Find("Button Action").GetComponent<UIButtonMessageProp>();
			// For an unfitted part the detail's action button is wired to OnRecyclePart; its
			// command parameter is passed to the confirmed handler as the dialog would.
			Assert.Equal("OnRecyclePart", action.functionName);
			Tap("OnRecyclePartConfirmed:" + action.commandParam);

			// Recycling pays back 120 and takes the armor out of extraArmors, leaving one entry in
			// parts.
			Assert.Equal(20000 + 120, Saved.myData.money);
			Assert.Empty(Saved.extraArmors);
			Assert.Single(Saved.parts);
		}

		[Fact]
		public void ASlotCostsCreditAndWithoutItTheCreditShopIsOffered()
		{
			StartInPort(false);
			// The weapons list's last page offers the slots.
			Tap("OnWarehouseWeapons");
			Tap(Center + "Panel WarehouseEquipment(Clone)/Button Next:OnClick");
			string buySlot = Center + "Panel WarehouseEquipment(Clone)/Panel BuySlot/Button BuySlot:OnClick";
			Tap(buySlot);
			// At 50 credit the purchase fails: credit and the 16 weapon slots stay, and the
			// confirm box's first button leads to OnShopCredit.
			Assert.Equal(new[] { 50, 16 }, new[] { Saved.myData.credit, Saved.myData.weaponSlot });
			UIMessageBoxNew box = GameObject.Find("ConfirmBox(Clone)").GetComponent<UIMessageBoxNew>();
			Assert.Equal("OnShopCredit", box.buttons[0].functionName);
			Tap("OnCancel");

			Saved.myData.credit = 250;
			Tap(buySlot);
			// With 250 credit a slot purchase takes 100 credit and adds 16 slots, 16 to 32.
			Assert.Equal(new[] { 150, 32 }, new[] { Saved.myData.credit, Saved.myData.weaponSlot });
		}
	}
}
