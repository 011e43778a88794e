/*
 * Runs the galaxy map scene on the test engine and checks travel, docking, fuel and week time, npc
 * behaviour, contracts and loot. Most tests start from StartMap, which loads saved data from the
 * Android data path, clears the stored map and loads MapScene. Contract tests use StartContract
 * instead, which sets a mission step before the map loads. Tests steer through Input.axes or by
 * moving player and npc transforms directly, advance time with Engine.Run, and assert on
 * SavedDataManager and the GMManager's npc table, where npc n is keyed n * 1000 + 1.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The galaxy map: travel, docking, fuel and weeks, encounters and loot.</summary>
	public class MapTests : EngineTest
	{
		static void StartMap()
		{
			// Every test that calls this starts from the same data, which gives the four npcs,
			// 20000 money and 500 food the assertions expect.
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			SavedDataManager.Instance.ClearGMMap();
			LoadScene("MapScene");
		}

		/// <summary>
		/// Panel paths for the landing and escape widgets, joined with child names in the tests.
		/// </summary>
		const string Landing = "UI Root Map/Camera/AnchorBottomRight/Panel Landing";
		const string Escape = "UI Root Map/Camera/AnchorBottomRight/Panel Escape";

		/// <summary>
		/// Both are looked up on each use, so after a scene reload they find the new scene's
		/// objects, while a value kept in a local stays with the old scene.
		/// </summary>
		static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }
		static GMManager Manager { get { return GameObject.FindWithTag("GameController").GetComponent<GMManager>(); } }

		[Fact]
		public void FlyingEastDocksAtNewportFromLevelTwoSpendingFuelAndTime()
		{
			StartMap();
			Assert.Equal(4, Manager.gmNpcs.Count);
			// Holding the horizontal axis at 1 for 5 seconds flies the player east towards Newport
			// at (1500, 0, 0).
			Input.axes["Horizontal"] = 1;
			Engine.Run(5f);
			Input.axes["Horizontal"] = 0;
			// Newport admits level 2 and up: the level-01 ship is refused with a message, which OK closes.
			Tap(MapDockButton, 0.1f);
			GameObject box = GameObject.Find("MessageBox(Clone)");
			Assert.Equal("This port admits ships of level 2 and above.", box.GetComponent<UIMessageBoxNew>().guiMessages[0].text);
			Assert.Equal("MapScene", Application.loadedLevelName);
			string ok = "UI Root Map/Camera/AnchorCenter/UI AdjustPosition/MessageBox(Clone)/Dialog/Button OK:OnPress:";
			// OK reacts to a press and a release, sent as OnPress true then false, the first with
			// no time run after it.
			Tap(ok + "true", 0f);
			Tap(ok + "false", 0.1f);
			Assert.Null(GameObject.Find("MessageBox(Clone)"));
			// With exp at 100 the level check passes and the second dock loads the port.
			SavedDataManager.Instance.myData.exp = 100;
			Tap(MapDockButton);
			Assert.Equal("Newport", PlayerPrefs.GetString("CurrentLocation"));
			Assert.Equal("Space_Newport", PlayerPrefs.GetString("StarportOutScene"));
			Assert.Equal("StarportOutScene", Application.loadedLevelName);
			// About 8 s on the map (until the port loads) with one ship: 1 fuel a second, a week every 8 s.
			float week = SavedDataManager.Instance.myData.week;
			// The range 7.5/8 to 9/8 weeks allows 7.5 to 9 seconds on the map; for week 1.0 the
			// food check expects 500 - 8 = 492, accepting 491 to 493.
			Assert.InRange(week, 7.5f / 8, 9f / 8);
			Assert.InRange(SavedDataManager.Instance.myData.food, (int)(500 - week * 8) - 1, (int)(500 - week * 8) + 1);
		}

		[Fact]
		public void ATraderFliesItsRouteAndDocksAndAnAttackingPirateFliesToThePlayer()
		{
			StartMap();
			// The trader is npc 2 and the pirate npc 1; only the pirate is left free to attack.
			GMNpc trader = (GMNpc)Manager.gmNpcs[2001];
			GMNpc pirate = (GMNpc)Manager.gmNpcs[1001];
			LetOnlyThisNpcAttack(pirate);
			Vector3 newport = new Vector3(1500, 0, 0);
			float far = Vector3.Distance(trader.transform.position, newport);
			Engine.Run(4f);
			// It flies its route to Newport.
			Assert.True(far - Vector3.Distance(trader.transform.position, newport) > 10f);
			Assert.False(Manager.loadingBattleScene);
			// 9 more seconds let the pirate reach the player; the battle scene then records npc 1
			// and the player's zero position.
			Engine.Run(9f);
			Assert.Equal("BattleScene", Application.loadedLevelName);
			Assert.Equal(1, SavedDataManager.Instance.lastBattleNpcId);
			Assert.Equal(Vector3.zero, SavedDataManager.Instance.lastPosition);

			// Back on the map, the trader next to Newport flies in and docks there: its last round is over.
			LoadScene("MapScene", 1f);
			GMManager manager = Manager;
			((GMNpc)manager.gmNpcs[2001]).transform.position = new Vector3(1430, 0, 0);
			Engine.Run(3f);
			Assert.False(manager.gmNpcs.ContainsKey(2001));

			// Docking at Freeport as the pirate comes within reach: the port loads and no battle starts.
			pirate = (GMNpc)manager.gmNpcs[1001];
			LetOnlyThisNpcAttack(pirate);
			// The pirate is placed 20 units from the player just before docking at Freeport; the
			// dock wins and no battle loads.
			pirate.transform.position = Player.position + new Vector3(20, 0, 0);
			Tap(MapDockButton, 5f);
			Assert.False(manager.loadingBattleScene);
			Assert.Equal("StarportOutScene", Application.loadedLevelName);
		}

		[Fact]
		public void PirateModeMakesALastRoundTraderFleeAndOffSendsTheOthersBackToTheirRoutes()
		{
			StartMap();
			GMNpc trader = (GMNpc)Manager.gmNpcs[2001];
			GMNpc freighter = (GMNpc)Manager.gmNpcs[5001];
			UIPlayerInMap panel = (UIPlayerInMap)Object.FindObjectOfType(typeof(UIPlayerInMap));
			// The player sits between ports and the trader near Newport, making Newport the
			// trader's nearest port.
			Player.position = new Vector3(700, 0, 700);
			trader.transform.position = new Vector3(1300, 0, 100);
			string button = "UI Root Map/Camera/AnchorTopLeft/Panel Player/Button Mode:OnPress:";
			// The mode button, like OK, needs a press then a release.
			Tap(button + "true", 0f);
			Tap(button + "false", 0.1f);
			Assert.True(SavedDataManager.Instance.isPirate);
			Assert.Equal("PIRATE", panel.txtMode.text);
			// The trader on its last round flees to the port nearest it; the freighter, a round left, comes to the pirate.
			Assert.Equal(new Vector3(1500, 0, 0), trader.nextPosition);
			// The freighter heads for the player's position; the player has not moved since it was
			// set.
			Assert.Equal(Player.position, freighter.nextPosition);

			Tap(button + "true", 0f);
			Tap(button + "false", 0.1f);
			Assert.False(SavedDataManager.Instance.isPirate);
			Assert.Equal("NORMAL", panel.txtMode.text);
			// Turning the mode off clears the freighter's next position to zero, which the test
			// takes as its route again.
			Assert.Equal(Vector3.zero, freighter.nextPosition);
		}

		/// <summary>A contract's step as the information center hands it over, then the map with its npc (no pirate attacks).</summary>
		static GMNpc StartContract(int _step, int _npc)
		{
			// Initialising again resets the money to the data's 20000, so a reward from an earlier
			// contract in the same test does not carry over.
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			SavedDataManager.Instance.mission = new Mission();
			// The step is taken from DataManager by id and given its details before the map scene
			// loads.
			SavedDataManager.Instance.missionStep = DataManager.Instance.GetMissionStep(_step);
			SavedDataManager.Instance.missionStep.GenerateDetails();
			return LoadMapWithNoAttacks(_npc);
		}

		static GMNpc LoadMapWithNoAttacks(int _npc)
		{
			LoadScene("MapScene");
			// Passing null holds every npc back from attacking.
			LetOnlyThisNpcAttack(null);
			// For _npc 8 this reads key 8001.
			return (GMNpc)Manager.gmNpcs[_npc * 1000 + 1];
		}

		[Fact]
		public void AContractsSearchTargetFoundPaysAndARobTargetReachingItsRouteEndEscapes()
		{
			GMNpc probe = StartContract(14, 8);
			SavedData me = SavedDataManager.Instance.myData;
			// Step 14's probe appears at (400, 0, 1200); a player 60 units away finds it within
			// 0.5 s, which pays 2500 and sets exp to 100.
			Assert.Equal(new Vector3(400, 0, 1200), probe.transform.position);
			Player.position = probe.transform.position + new Vector3(60, 0, 0);
			Engine.Run(0.5f);
			Assert.Null(SavedDataManager.Instance.missionStep);
			Assert.False(Manager.gmNpcs.ContainsKey(8001));
			Assert.Equal(20000 + 2500, me.money);
			Assert.Equal(100, me.exp);

			// Docked at Freeport (the map saved), the player takes the next contract: the convoy is
			// put on the saved map, where it waits for the player, also once the map is saved by
			// another docking. Once he comes near it flies from Newport to Freeport; he doesn't catch it.
			Player.position = Vector3.zero;
			Engine.Run(0.1f);
			Tap(MapDockButton);
			GMNpc convoy = StartContract(11, 6);
			Vector3 waiting = convoy.transform.position;
			Engine.Run(5f);
			// The convoy stays put for 5 seconds, and again after another dock and a fresh map
			// load.
			Assert.Equal(waiting, convoy.transform.position);
			Tap(MapDockButton);
			convoy = LoadMapWithNoAttacks(6);
			Engine.Run(5f);
			Assert.Equal(waiting, convoy.transform.position);
			Assert.Equal(PirateMode.Normal, convoy.mode);
			// Coming within 150 units turns the convoy to Chasing; the loop then runs at most 60
			// seconds, stopping as soon as the step ends.
			Player.position = waiting + new Vector3(150, 0, 0);
			Engine.Run(0.1f);
			Assert.Equal(PirateMode.Chasing, convoy.mode);
			for (int i = 0; i < 60 && SavedDataManager.Instance.missionStep != null; i++)
				Engine.Run(1f);
			Assert.Null(SavedDataManager.Instance.missionStep);
			Assert.False(Manager.gmNpcs.ContainsKey(6001));
			// The step ends with the convoy gone and no pay, the money still at the 20000 set by
			// the new Init.
			Assert.Equal(20000, SavedDataManager.Instance.myData.money);
		}

		[Fact]
		public void AFollowedTargetArrivingPaysAndOneLostFailsTheStep()
		{
			GMNpc target = StartContract(12, 7);
			// The target starts 200 short of Newport with the player 150 behind it; within 15 s it
			// arrives and 6000 is paid.
			target.transform.position = new Vector3(1300, 0, 0);
			Player.position = new Vector3(1150, 0, 0);
			Engine.Run(15f);
			Assert.Null(SavedDataManager.Instance.missionStep);
			Assert.Equal(20000 + 6000, SavedDataManager.Instance.myData.money);

			target = StartContract(12, 7);
			target.transform.position = new Vector3(1000, 0, 0);
			Player.position = new Vector3(850, 0, 0);
			Engine.Run(1f);
			// After 1 s near the target the player jumps to the origin, 1000 units away; 6 s later
			// the step has failed unpaid and the target is gone.
			Player.position = Vector3.zero;
			Engine.Run(6f);
			Assert.Null(SavedDataManager.Instance.missionStep);
			Assert.Equal(20000, SavedDataManager.Instance.myData.money);
			Assert.False(Manager.gmNpcs.ContainsKey(7001));
		}

		[Fact]
		public void NearestLocationGivesItsLandingStatus()
		{
			StartMap();
			GMMap map = (GMMap)Object.FindObjectOfType(typeof(GMMap));
			// At the start the player is at Freeport, a starport, and the Dock button exists.
			Assert.Equal(UILandingStatus.Starport, map.uiLanding.status);
			Assert.NotNull(GameObject.Find(Landing + "/Button Dock"));
			Player.position = new Vector3(1400, 0, 0);
			Engine.Run(0.1f);
			Assert.Equal("Newport", map.GetNearestLocation(Player.position).name);
			Assert.Equal(UILandingStatus.Starport, map.uiLanding.status);
			// Near the stargate the status is Stargate; between locations at (700, 0, 700) it is
			// None, the Dock button is gone and tapping its path leaves the scene unchanged.
			Player.position = new Vector3(30, 0, 1450);
			Engine.Run(0.1f);
			Assert.Equal(UILandingStatus.Stargate, map.uiLanding.status);
			Player.position = new Vector3(700, 0, 700);
			Engine.Run(0.1f);
			Assert.Equal(UILandingStatus.None, map.uiLanding.status);
			Assert.Null(GameObject.Find(Landing + "/Button Dock"));
			Tap(MapDockButton);
			Assert.Equal("MapScene", Application.loadedLevelName);
		}

		[Fact]
		public void FuelDrainsByFleetSizeAndNoFuelStopsTheShip()
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			// Npc ship 2 joins the fleet under instance 7 and slot 2, making two ships to feed.
			Ship second = DataManager.Instance.GetNpcShip(2);
			second.instanceId = 7;
			second.slot = 2;
			second.inFleet = true;
			SavedDataManager.Instance.ships[7] = second;
			SavedDataManager.Instance.myData.food = 10;
			SavedDataManager.Instance.ClearGMMap();
			LoadScene("MapScene", 2f);
			// 2 seconds with two ships cost 4 fuel, 10 to 6; 3.5 seconds more would cost 7, yet
			// the fuel stops at 0.
			Assert.Equal(6, SavedDataManager.Instance.myData.food);
			Engine.Run(3.5f);
			Assert.Equal(0, SavedDataManager.Instance.myData.food);
			Input.axes["Horizontal"] = 1;
			Engine.Run(1f);
			// At 0 fuel a second of full input leaves the player at the origin.
			Assert.Equal(Vector3.zero, Player.position);
		}

		[Fact]
		public void AStargateJumpsToItsLinkInAnotherSystemAndEscapeWarpsBackToThePort()
		{
			StartMap();
			GMMap map = (GMMap)Object.FindObjectOfType(typeof(GMMap));
			Player.position = new Vector3(0, 0, 1500);
			Engine.Run(0.1f);
			// Near the stargate at (0, 0, 1500) the dock button reads JUMP.
			Assert.Equal("JUMP", map.uiLanding.textDock.text);
			Tap(MapDockButton, 0.1f);
			// The jump moves the player to Ironhold at (3000, 0, 3000) without leaving MapScene.
			Assert.Equal(new Vector3(3000, 0, 3000), Player.position);
			Assert.Equal("Ironhold", map.uiLanding.textStarport.text);
			Assert.Equal("MapScene", Application.loadedLevelName);
			// Ironhold is in the second system (Vega's): its object is loaded, Freeport's system's are gone.
			Assert.Equal(2, map.playerCurrentSystem);
			Assert.NotNull(GameObject.Find("Galaxy Map/GM_Object_004_p(Clone)"));
			Assert.Equal("Ironhold", GameObject.Find("UI Root Map/Camera/AnchorBottomLeft/Panel PlanetIndicator(Clone)").GetComponentInChildren<UILabel>().text);
			Assert.Null(GameObject.Find("Galaxy Map/GM_Object_001_p(Clone)"));

			// Before the escape only the escape button shows, no Cancel.
			Assert.Null(GameObject.Find(Escape + "/Panel Cancel/Button Cancel"));
			// 9.5 s after Escape the player has not moved and Cancel replaces the button; one
			// second more warps the player to Freeport at the origin, back in system 1.
			Tap(Escape + "/Button Escape/Button:OnClick", 9.5f);
			Assert.Equal(new Vector3(3000, 0, 3000), Player.position);
			Assert.Null(GameObject.Find(Escape + "/Button Escape/Button"));
			Assert.NotNull(GameObject.Find(Escape + "/Panel Cancel/Button Cancel"));
			Engine.Run(1f);
			Assert.Equal(Vector3.zero, Player.position);
			Assert.Equal(UILandingStatus.Starport, map.uiLanding.status);
			Assert.Equal(1, map.playerCurrentSystem);
		}

		[Fact]
		public void TheGalaxyOverlayOpensZoomsAndCloses()
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			// The overlay is opened from the port scene, not from the map.
			LoadScene("StarportOutScene");
			Tap("OnGalaxy", 0.5f);
			GMMap map = GameObject.Find("GameController/GalaxyMap(Clone)").GetComponent<GMMap>();
			Assert.Equal("Freeport ([FF0DEB]S[-][BEFF0D]I[-][FF9A0D]M[-])", map.mapItems2D[0].GetComponentInChildren<UILabel>().text);
			Assert.Equal("Vega", map.mapItemSuns2D[1].GetComponentInChildren<UILabel>().text);
			// Zooming out blanks the item labels and sets the map's scale to 0.017.
			Tap("GameController/GalaxyMap(Clone):OnZoomOut", 0.1f);
			Assert.Equal(string.Empty, map.mapItems2D[0].GetComponentInChildren<UILabel>().text);
			Assert.Equal(Vector3.one * 0.017f, map.transform.localScale);
			Tap("OnGalaxyCancel", 0.1f);
			Assert.Null(GameObject.Find("GameController/GalaxyMap(Clone)"));
		}

		[Fact]
		public void APiratesCrateDropsItsLootByItsRatesAndIsGone()
		{
			// A pirate left as a crate, as a won battle leaves it (the battle's win test takes that
			// path and the crate's money): reaching it drops each loot by its rate.
			StartMap();
			((GMNpc)Manager.gmNpcs[1001]).forLooting = true;
			// Saving at once keeps the crate flag in the stored map, so the reloaded scene
			// rebuilds npc 1001 as a crate.
			Manager.SaveMapImmediately();
			Npc npc = DataManager.Instance.GetNpc(1);
			float[] rates = npc.lootDropRate;
			// Rates 1 and 0 make the first loot certain and the second impossible; finally
			// restores the Npc's rates even when an assertion fails.
			npc.lootDropRate = new float[] { 1f, 0f };
			try
			{
				int missiles = SavedDataManager.Instance.missiles.Count;
				LoadScene("MapScene", 1f);
				GMNpc crate = (GMNpc)Manager.gmNpcs[1001];
				Assert.True(crate.forLooting);
				Player.position = crate.transform.position;
				// 7.5 s at the crate adds one missile, no item 3, and removes the crate.
				Engine.Run(7.5f);
				Assert.Equal(missiles + 1, SavedDataManager.Instance.missiles.Count);
				Assert.False(SavedDataManager.Instance.items.ContainsKey(3));
				Assert.False(Manager.gmNpcs.ContainsKey(1001));
			}
			finally
			{
				npc.lootDropRate = rates;
			}
		}
	}
}
