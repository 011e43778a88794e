/*
 * Drives Freeport's information center through a new game and checks investing and contract
 * missions against the saved data. DockAtIA starts the game, leaves the port and docks at the
 * information center, returning its UIMissionNew; Invest and ShowMission tap the center's own
 * handlers with short runs. Missions are accepted and given up by pressing the dialog's OK button,
 * which accepts when none is taken and abandons otherwise. Checks cover money, cargo hold, mission
 * items and what is written to the Siaqodb save.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The information center (Panel IA, UIMissionNew): investing and contract missions.</summary>
	public class MissionTests : EngineTest
	{
		const string Center = "UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/";
		const string IA = Center + "Panel IA(Clone)";

		/// <summary>A new game (its tutorial played when asked), out of the starport and docked at Freeport's information center.</summary>
		static UIMissionNew DockAtIA(bool _pastTutorial = false)
		{
			LoadScene("NewTitleScene");
			Tap("OnNewGame", 5f);
			// Only the smuggling and saving tests ask for the two tutorial events.
			if (_pastTutorial)
			{
				Tap("OnEvent:OnFitting");
				Tap("OnEvent:OnEquipEquipment", 7f);
			}
			// Leaving the port gets 4 s; Dock then opens the dock panel, whose IA button loads the
			// center.
			Tap("OnLeaveStarport", 4f);
			Tap(DockButton);
			Tap(DockPanel + "/Button IA:OnClick");
			return GameObject.Find(IA).GetComponent<UIMissionNew>();
		}

		static string Message()
		{
			// Only MessageBox is looked for, so a ConfirmBox counts as no message.
			GameObject box = GameObject.Find("MessageBox(Clone)");
			return box == null ? null : box.GetComponent<UIMessageBoxNew>().guiMessages[0].text;
		}

		static void Invest(string _digits)
		{
			Tap(IA + ":LoadInvest", 0.1f);
			// Clear comes before the digits, so "4000" enters 4000 whatever amount was left;
			// confirm then takes the money.
			Tap(IA + ":OnInvestClear", 0.1f);
			foreach (char c in _digits)
				Tap(IA + ":OnNumberPressed:" + c, 0.1f);
			Tap(IA + ":OnInvestConfirm", 0.1f);
		}

		static string ShowMission(UIMissionNew _ia, string _title)
		{
			// Pages at most four times and returns whatever title shows, so a caller asserting the
			// title learns when the mission was never found.
			for (int i = 0; i < 4 && _ia.missionDialog.guiTitle.text != _title; i++)
				Tap(IA + ":OnNextMission", 0.1f);
			return _ia.missionDialog.guiTitle.text;
		}

		[Fact]
		public void InvestingTakesTheMoneyRaisesTheLevelAndTheBuildingLabelShowsIt()
		{
			UIMissionNew ia = DockAtIA();
			SavedData me = SavedDataManager.Instance.myData;
			int money = me.money;

			// 1000 keeps the level at 1 and leaves no message after OK; 4000 more makes 5000,
			// level 2, with a message naming it.
			Invest("1000");
			Assert.Equal(money - 1000, me.money);
			Assert.Equal(1000, ia.investment.currentInvestment);
			Assert.Equal("1", ia.investDialog.guiMessages[0].text);
			Tap("OnOK");
			Assert.Null(Message());

			Invest("4000");
			Assert.Equal(money - 5000, me.money);
			// The investment is stored under Freeport0 in facilityInvestment.
			Assert.Equal(5000, ((FacilityInvestment)SavedDataManager.Instance.facilityInvestment["Freeport0"]).currentInvestment);
			Assert.Equal("2", ia.investDialog.guiMessages[0].text);
			Assert.Contains("level 2", Message());

			Tap("OnOK");
			// Undock needs a press, and 4 s pass before the port's building label is read.
			Press(GameObject.Find(IA + "/Panel Bottom IA/Button Undock"), 4f);
			StarportOutManager port = (StarportOutManager)Object.FindObjectOfType(typeof(StarportOutManager));
			Assert.Equal("IA Lv.2", ((GameObject)port.buildingLabels["Building0"]).GetComponentInChildren<UILabel>().text);
		}

		[Fact]
		public void InvestingMoreThanTheMoneyIsRefused()
		{
			UIMissionNew ia = DockAtIA();
			// 4000 asked against 3000 held changes nothing and shows no message.
			SavedDataManager.Instance.myData.money = 3000;
			Invest("4000");
			Assert.Equal(3000, SavedDataManager.Instance.myData.money);
			Assert.Equal(0, ia.investment.currentInvestment);
			Assert.Null(Message());
		}

		[Fact]
		public void PagingShowsTheLevelsMissionsAndASmugglingMissionLoadsItsCargoUntilGivenUp()
		{
			UIMissionNew ia = DockAtIA();
			SavedDataManager saved = SavedDataManager.Instance;
			int hold = saved.myData.cargoHoldRemaining;

			HashSet<string> seen = new HashSet<string>();
			// Three pages show the level's three missions; next then previous returns to the same
			// one.
			for (int i = 0; i < 3; i++)
			{
				seen.Add(ia.missionDialog.guiTitle.text);
				Tap(IA + ":OnNextMission", 0.1f);
			}
			Assert.Equal(new HashSet<string> { "Ore Haul", "Convoy Raid", "Medical Run" }, seen);
			string shown = ia.missionDialog.guiTitle.text;
			Tap(IA + ":OnNextMission", 0.1f);
			Tap(IA + ":OnPrevMission", 0.1f);
			Assert.Equal(shown, ia.missionDialog.guiTitle.text);

			Assert.Equal("Medical Run", ShowMission(ia, "Medical Run"));
			// The reward dialog's text slots 20 and 14 hold the money and the cargo, and the
			// mission dialog is hidden while it shows.
			Tap(IA + ":OnMissionReward", 0.1f);
			Assert.Equal("2,000", ia.uiRewardDialog.guiMessages[20].text);
			Assert.Equal("Electronics", ia.uiRewardDialog.guiMessages[14].text);
			Assert.False(ia.missionDialog.gameObject.activeSelf);
			Tap(IA + ":OnMissionRewardOK", 0.1f);
			// OK accepts: mission 1 with a smuggling step, and 10 units of item 2 flagged as
			// mission cargo, taking 10 from the hold.
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			Assert.Equal(1, saved.mission.id);
			Assert.Equal(StepType.Smuggling, saved.missionStep.type);
			ItemBought cargo = (ItemBought)saved.items[2];
			Assert.True(cargo.isMissionItem);
			Assert.Equal(10, cargo.amount);
			Assert.Equal(hold - 10, saved.myData.cargoHoldRemaining);
			Tap("OnOK");

			// The current mission shows, with no paging to a second one, and its button gives it up.
			Assert.Equal("Medical Run", ia.missionDialog.guiTitle.text);
			Assert.Null(GameObject.Find(IA + "/Mission/Dialog/Button Next"));
			// With a mission taken the same OK abandons it, clearing mission, step and mission
			// items and freeing the hold.
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			Assert.Equal("The mission was abandoned.", Message());
			Assert.Null(saved.mission);
			Assert.Null(saved.missionStep);
			Assert.Empty(saved.items);
			Assert.Equal(hold, saved.myData.cargoHoldRemaining);
		}

		[Fact]
		public void ACargoContractIsDeliveredByDockingAtItsDestinationOnly()
		{
			UIMissionNew ia = DockAtIA();
			SavedDataManager saved = SavedDataManager.Instance;
			int hold = saved.myData.cargoHoldRemaining;
			int money = saved.myData.money;
			ShowMission(ia, "Medical Run");
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			Tap("OnOK");
			Press(GameObject.Find(IA + "/Panel Bottom IA/Button Undock"), 4f);
			Tap(LeaveButton);
			// Docking back at Freeport delivers nothing: the step and the cargo remain.
			Tap(MapDockButton);
			Assert.Equal("Freeport", saved.myData.currentLocation);
			Assert.NotNull(saved.missionStep);
			Assert.Equal(hold - 10, saved.myData.cargoHoldRemaining);

			Tap(LeaveButton);
			// With exp 100 Newport admits the ship; one second after the move the landing panel is
			// ready to dock.
			saved.myData.exp = 100;
			GameObject.FindWithTag("Player").transform.position = new Vector3(1500, 0, 0);
			Engine.Run(1f);
			Tap(MapDockButton);
			Assert.Equal("Newport", saved.myData.currentLocation);
			Assert.Null(saved.missionStep);
			// Delivery pays 2000, adds 50 exp to 150, frees the hold and removes the cargo.
			Assert.Equal(new[] { money + 2000, 150, hold }, new[] { saved.myData.money, saved.myData.exp, saved.myData.cargoHoldRemaining });
			Assert.False(saved.items.ContainsKey(2));
			// Newport's information center offers its contracts.
			Tap(DockButton);
			Tap(DockPanel + "/Button IA:OnClick");
			// Pressing Next once at Newport's center shows Convoy Raid.
			Press(GameObject.Find(IA + "/Mission/Dialog/Button Next"));
			Assert.Equal("Convoy Raid", GameObject.Find(IA).GetComponent<UIMissionNew>().missionDialog.guiTitle.text);
		}

		[Fact]
		public void ASmugglingContractsContactAndBuyerOnTheMapEndItWithItsReward()
		{
			UIMissionNew ia = DockAtIA(true);
			// 5000 invested raises the center to level 2, where Quiet Delivery is offered after
			// the Missions tab is pressed.
			Invest("5000");
			Tap("OnOK");
			Press(GameObject.Find(IA + "/Tabs/Button Missions"));
			Assert.Equal("Quiet Delivery", ShowMission(ia, "Quiet Delivery"));
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			Tap("OnOK");
			Press(GameObject.Find(IA + "/Panel Bottom IA/Button Undock"), 4f);
			Tap(LeaveButton);

			GMManager map = GameObject.FindWithTag("GameController").GetComponent<GMManager>();
			Transform player = GameObject.FindWithTag("Player").transform;
			SavedData me = SavedDataManager.Instance.myData;
			int money = me.money;
			// The contact is npc 9 and the buyer npc 10; moving onto the contact sets the step
			// status to 1, and onto the buyer ends the mission, paying 4000 with exp then at 90.
			player.position = ((GMNpc)map.gmNpcs[9001]).transform.position;
			Engine.Run(0.5f);
			Assert.Equal(1, SavedDataManager.Instance.missionStep.status);
			player.position = ((GMNpc)map.gmNpcs[10001]).transform.position;
			Engine.Run(0.5f);
			Assert.Null(SavedDataManager.Instance.missionStep);
			Assert.Null(SavedDataManager.Instance.mission);
			Assert.Equal(money + 4000, me.money);
			Assert.Equal(90, me.exp);
		}

		[Fact]
		public void AMissionWhoseCargoDoesNotFitIsRefused()
		{
			UIMissionNew ia = DockAtIA();
			int hold = SavedDataManager.Instance.myData.cargoHoldRemaining;
			// 80 units of ore, 50 free.
			Assert.Equal("Ore Haul", ShowMission(ia, "Ore Haul"));
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			Assert.Equal("Not enough cargo hold for this mission.", Message());
			Assert.Null(SavedDataManager.Instance.mission);
			Assert.Empty(SavedDataManager.Instance.items);
			Assert.Equal(hold, SavedDataManager.Instance.myData.cargoHoldRemaining);
		}

		[Fact]
		public void AContractIsRefusedWhileTheHoldCarriesItsGoodsAndTheGoodsStay()
		{
			UIMissionNew ia = DockAtIA();
			SavedDataManager saved = SavedDataManager.Instance;
			// Five units of item 2 go in the hold as the player's own goods and the hold is
			// recomputed, 50 free to 45.
			saved.items[2] = new ItemBought(2, 101, 5, false, false, 1, 120f);
			saved.UpdateCargoHold();
			ShowMission(ia, "Medical Run");
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			// The refusal leaves those goods as they were, unflagged and still taking hold space.
			Assert.Equal(Language.Get("SELL_GOODS_BEFORE_MISSION"), Message());
			Assert.Null(saved.mission);
			ItemBought owned = (ItemBought)saved.items[2];
			Assert.Equal(new object[] { 5, false, 45 }, new object[] { owned.amount, owned.isMissionItem, saved.myData.cargoHoldRemaining });
		}

		[Fact]
		public void TheMissionTakenIsSavedWhenLeavingThePort()
		{
			UIMissionNew ia = DockAtIA(true);
			ShowMission(ia, "Medical Run");
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			Tap("OnOK");
			Press(GameObject.Find(IA + "/Panel Bottom IA/Button Undock"), 4f);
			Tap(LeaveButton);

			// Opens the Siaqodb store named SavedGame in this test's data folder and closes it
			// before the assertions.
			Sqo.Siaqodb db = new Sqo.Siaqodb(Path.Combine(dataFolder, "SavedGame"));
			SavedGame save = db.LoadAll<SavedGame>().Single();
			db.Close();
			Assert.Equal(1, save.mission.id);
			Assert.Equal(StepType.Smuggling, save.missionStep.type);
			// The save holds exactly one item, the mission cargo.
			SavedItem cargo = save.items.Single();
			Assert.Equal(2, cargo.id);
			Assert.Equal(10, cargo.amount);
			Assert.True(cargo.isMissionItem);
		}

		[Fact]
		public void InFlightTheMissionIsShownAndCanBeAbandoned()
		{
			UIMissionNew ia = DockAtIA();
			SavedDataManager saved = SavedDataManager.Instance;
			int hold = saved.myData.cargoHoldRemaining;
			ShowMission(ia, "Medical Run");
			Press(GameObject.Find(IA + "/Mission/Dialog/Button OK"));
			Tap("OnOK");
			Press(GameObject.Find(IA + "/Panel Bottom IA/Button Undock"), 4f);

			// Once undocked, OnCheckMission shows the taken mission in its own panel.
			Tap("OnCheckMission");
			GameObject panel = GameObject.Find(Center + "Panel CurrentMission(Clone)");
			Assert.Equal("Medical Run", panel.GetComponent<UIMissionNew>().missionDialog.guiTitle.text);
			// Abandoning from outside clears the mission and its cargo and restores the hold;
			// OnCheckMissionFinished then closes the panel.
			Tap(Center + "Panel CurrentMission(Clone):OnAbandonMissionOutSide");
			Assert.Null(saved.mission);
			Assert.Empty(saved.items);
			Assert.Equal(hold, saved.myData.cargoHoldRemaining);
			Tap("OnCheckMissionFinished");
			Assert.Null(GameObject.Find(Center + "Panel CurrentMission(Clone)"));

			// With no mission a second check answers with a message instead of the panel.
			Tap("OnCheckMission");
			Assert.Equal("You have no mission.", Message());
		}
	}
}
