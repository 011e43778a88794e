using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The galaxy map: travel, docking, fuel and weeks, encounters and loot.</summary>
	public class MapTests : EngineTest
	{
		static void StartMap()
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			SavedDataManager.Instance.ClearGMMap();
			LoadScene("MapScene");
		}

		static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }
		static GMManager Manager { get { return GameObject.FindWithTag("GameController").GetComponent<GMManager>(); } }

		[Fact]
		public void FlyingEastDocksAtNewportSpendingFuelAndTime()
		{
			StartMap();
			Assert.Equal(3, Manager.gmNpcs.Count);
			Input.axes["Horizontal"] = 1;
			Engine.Run(5f);
			Input.axes["Horizontal"] = 0;
			Tap("OnDock");
			Assert.Equal("Newport", PlayerPrefs.GetString("CurrentLocation"));
			Assert.Equal("Space_Newport", PlayerPrefs.GetString("StarportOutScene"));
			Assert.Equal("StarportOutScene", Application.loadedLevelName);
			// About 8 s on the map (until the port loads) with one ship: 1 fuel a second, a week every 8 s.
			float week = SavedDataManager.Instance.myData.week;
			Assert.InRange(week, 7.5f / 8, 9f / 8);
			Assert.InRange(SavedDataManager.Instance.myData.food, (int)(500 - week * 8) - 1, (int)(500 - week * 8) + 1);
		}

		[Fact]
		public void NearestLocationGivesItsLandingStatus()
		{
			StartMap();
			GMMap map = (GMMap)Object.FindObjectOfType(typeof(GMMap));
			Assert.Equal(UILandingStatus.Starport, map.uiLanding.status);
			Player.position = new Vector3(1400, 0, 0);
			Engine.Run(0.1f);
			Assert.Equal("Newport", map.GetNearestLocation(Player.position).name);
			Assert.Equal(UILandingStatus.Starport, map.uiLanding.status);
			Player.position = new Vector3(30, 0, 1450);
			Engine.Run(0.1f);
			Assert.Equal(UILandingStatus.Stargate, map.uiLanding.status);
			Player.position = new Vector3(700, 0, 700);
			Engine.Run(0.1f);
			Assert.Equal(UILandingStatus.None, map.uiLanding.status);
			Tap("OnDock");
			Assert.Equal("MapScene", Application.loadedLevelName);
		}

		[Fact]
		public void FuelDrainsByFleetSizeAndNoFuelStopsTheShip()
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			Ship second = DataManager.Instance.GetNpcShip(2);
			second.instanceId = 7;
			second.slot = 2;
			second.inFleet = true;
			SavedDataManager.Instance.ships[7] = second;
			SavedDataManager.Instance.myData.food = 10;
			SavedDataManager.Instance.ClearGMMap();
			LoadScene("MapScene", 2f);
			Assert.Equal(6, SavedDataManager.Instance.myData.food);
			Engine.Run(3.5f);
			Assert.Equal(0, SavedDataManager.Instance.myData.food);
			Input.axes["Horizontal"] = 1;
			Engine.Run(1f);
			Assert.Equal(Vector3.zero, Player.position);
		}

		[Fact]
		public void AStargateJumpsToItsLinkAndEscapeWarpsBackToThePort()
		{
			StartMap();
			GMMap map = (GMMap)Object.FindObjectOfType(typeof(GMMap));
			Player.position = new Vector3(0, 0, 1500);
			Engine.Run(0.1f);
			Assert.Equal("JUMP", map.uiLanding.textDock.text);
			Tap("OnDock", 0.1f);
			Assert.Equal(new Vector3(3000, 0, 3000), Player.position);
			Assert.Equal("Ironhold", map.uiLanding.textStarport.text);
			Assert.Equal("MapScene", Application.loadedLevelName);

			Tap("UI Root Map/Camera/AnchorBottomRight/Panel Escape:OnEscape", 9.5f);
			Assert.Equal(new Vector3(3000, 0, 3000), Player.position);
			Engine.Run(1f);
			Assert.Equal(Vector3.zero, Player.position);
			Assert.Equal(UILandingStatus.Starport, map.uiLanding.status);
		}

		[Fact]
		public void TheGalaxyOverlayOpensZoomsAndCloses()
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			LoadScene("StarportOutScene");
			Tap("OnGalaxy", 0.5f);
			GMMap map = GameObject.Find("GameController/GalaxyMap(Clone)").GetComponent<GMMap>();
			Assert.Equal("Freeport ([FF0DEB]S[-][BEFF0D]I[-][FF9A0D]M[-])", map.mapItems2D[0].GetComponentInChildren<UILabel>().text);
			Assert.Equal("Vega", map.mapItemSuns2D[1].GetComponentInChildren<UILabel>().text);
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
			Manager.SaveMapImmediately();
			Npc npc = DataManager.Instance.GetNpc(1);
			float[] rates = npc.lootDropRate;
			npc.lootDropRate = new float[] { 1f, 0f };
			try
			{
				int missiles = SavedDataManager.Instance.missiles.Count;
				LoadScene("MapScene", 1f);
				GMNpc crate = (GMNpc)Manager.gmNpcs[1001];
				Assert.True(crate.forLooting);
				Player.position = crate.transform.position;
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
