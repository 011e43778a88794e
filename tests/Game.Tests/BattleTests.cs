using System.Globalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The battle scene: a fight started from the map, damage, debuffs, winning and losing.</summary>
	public class BattleTests : EngineTest
	{
		const string Weapon1 = "UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon1";

		static BattleControlNew Player { get { return GameObject.FindWithTag("Player").GetComponent<BattleControlNew>(); } }
		static ComputerControlNew Enemy { get { return (ComputerControlNew)Object.FindObjectOfType(typeof(ComputerControlNew)); } }
		static GMManager Map { get { return GameObject.FindWithTag("GameController").GetComponent<GMManager>(); } }

		const string Help = "UI Root Battle/Camera/AnchorCenter/UI AdjustPosition/Panel HelpNoBG(Clone)";

		/// <summary>A new game past its battle tutorials.</summary>
		static void NewGamePastTheTutorials()
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			PlayerPrefs.SetInt("BattleTutorial1", 1);
			PlayerPrefs.SetInt("BattleTutorial2", 1);
		}

		static void StartBattle(int npcId)
		{
			NewGamePastTheTutorials();
			SavedDataManager.Instance.lastBattleNpcId = npcId;
			LoadScene("BattleScene");
		}

		/// <summary>
		/// Holds the first weapon's button and steers at the enemy as a player does by the screen: where
		/// it is against the aim (the host's Where), a short tap of the stick toward it (the options'
		/// default Y axis: pushing up pitches the nose down), until one side is beaten; then lets go of the
		/// stick.
		/// </summary>
		static void SteerAndFireUntilOneIsBeaten()
		{
			ComputerControlNew enemy = Enemy;
			Transform aim = GameObject.Find("Target Mark").transform;
			Tap(Weapon1 + ":SetPress:true", 0f);
			for (int i = 0; i < 400 && !enemy.killed && Player.currentHp > 1; i++)
			{
				Vector3 seen = Scenes.Where(enemy.transform);
				if (seen.z > 0)
					seen = (seen - Scenes.Where(aim)) / 50f;
				float stick = Mathf.Max(1f, Mathf.Abs(seen.x) + Mathf.Abs(seen.y));
				Tap("Input:Horizontal:" + (seen.x / stick).ToString(CultureInfo.InvariantCulture), 0f);
				Tap("Input:Vertical:" + (-seen.y / stick).ToString(CultureInfo.InvariantCulture), 0.2f);
			}
			Tap("Input:Horizontal:0", 0f);
			Tap("Input:Vertical:0", 0f);
		}

		/// <summary>Starts the battle with a map npc and sits under its fire until lost.</summary>
		static void SitUnderFireUntilLost(GMNpc _npc)
		{
			Map.TriggerBattleFromPirate(_npc);
			Engine.Run(3f);
			for (int i = 0; i < 150 && Player.currentHp > 1; i++)
				Engine.Run(1f);
		}

		/// <summary>Presses the tutorial's OK button (Next on its earlier pages) through its 9 pages.</summary>
		static void PageThroughTheTutorial()
		{
			for (int page = 0; page < 9; page++)
			{
				Tap(Help + "/Dialog/Button OK:OnPress:true", 0f);
				Tap(Help + "/Dialog/Button OK:OnPress:false", 0.1f);
			}
			Assert.Null(GameObject.Find(Help));
		}

		/// <summary>The map's pirate, set to attack, 20 units from the ship and on the map past a crate's
		/// 40 s (its crate's time starts when it becomes one), starts its battle.</summary>
		static void MeetTheAttackingPirate()
		{
			GMNpc pirate = (GMNpc)Map.gmNpcs[4001];
			pirate.willAttackPlayer = true;
			pirate.accumulatedTimeOverall = 45f;
			GameObject.FindWithTag("Player").transform.position = pirate.transform.position + new Vector3(20, 0, 0);
			Engine.Run(3f);
			Assert.Equal("BattleScene", Application.loadedLevelName);
		}

		[Fact]
		public void SteeringAtTheMarauderAndFiringWinsItsExperienceAndTheCrateItsMoney()
		{
			NewGamePastTheTutorials();
			SavedDataManager.Instance.ClearGMMap();
			LoadScene("MapScene");
			MeetTheAttackingPirate();

			// A run ended here: the next run finds the pirate a ship, no crate; it attacks again.
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			LoadScene("MapScene");
			Assert.False(((GMNpc)Map.gmNpcs[4001]).forLooting);
			MeetTheAttackingPirate();

			SteerAndFireUntilOneIsBeaten();
			Assert.True(Enemy.killed);
			Engine.Run(3f);
			Transform result = GameObject.Find("Panel BattleResult(Clone)").transform;
			Assert.Equal("1,600", result.Find("ExpAcquired").GetComponent<UILabel>().text);
			Assert.Equal("1,500", result.Find("Money").GetComponent<UILabel>().text);
			Engine.Run(8f);
			Assert.Equal("MapScene", Application.loadedLevelName);

			// The money is in the pirate's crate: taken once, on the map.
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.Equal(1600, SavedDataManager.Instance.myData.exp);
			Assert.Equal(20000, SavedDataManager.Instance.myData.money);
			// Left a moment, the crate waits: its 40 s began when it became a crate.
			GMNpc crate = (GMNpc)Map.gmNpcs[4001];
			GameObject.FindWithTag("Player").transform.position = crate.transform.position + new Vector3(200, 0, 0);
			Engine.Run(1f);
			GameObject.FindWithTag("Player").transform.position = crate.transform.position;
			Engine.Run(7.5f);
			SavedDataManager.Instance.Save(SaveOption.ToRepo);
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.Equal(21500, SavedDataManager.Instance.myData.money);
		}

		static void TakeTheRobbingContract()
		{
			SavedDataManager.Instance.mission = new Mission();
			SavedDataManager.Instance.missionStep = DataManager.Instance.GetMissionStep(11);
		}

		[Fact]
		public void ARobbingContractPaysWhenItsConvoyIsBeatenAndFailsWhenItWins()
		{
			NewGamePastTheTutorials();
			TakeTheRobbingContract();
			LoadScene("MapScene");
			Map.TriggerBattleFromPirate((GMNpc)Map.gmNpcs[6001]);
			Engine.Run(3f);
			SteerAndFireUntilOneIsBeaten();
			Engine.Run(1f);
			Assert.Null(SavedDataManager.Instance.missionStep);
			Assert.Equal(20000 + 5000, SavedDataManager.Instance.myData.money);
			Assert.Equal(1600 + 120, SavedDataManager.Instance.myData.exp);
			// Its crate stays on the map until it is looted.
			Engine.Run(7f);
			GMNpc crate = (GMNpc)Map.gmNpcs[6001];
			GameObject.FindWithTag("Player").transform.position = crate.transform.position;
			Engine.Run(7.5f);
			Assert.Equal(20000 + 5000 + 2000, SavedDataManager.Instance.myData.money);
			Assert.False(Map.gmNpcs.ContainsKey(6001));

			// Taken again, the contract fails when its convoy wins.
			TakeTheRobbingContract();
			LoadScene("MapScene");
			SitUnderFireUntilLost((GMNpc)Map.gmNpcs[6001]);
			Engine.Run(7f);
			Assert.Equal("MapScene", Application.loadedLevelName);
			Assert.Null(SavedDataManager.Instance.missionStep);
			Assert.False(Map.gmNpcs.ContainsKey(6001));
			LetOnlyThisNpcAttack(null);
			Engine.Run(10f);
			Assert.Equal("MapScene", Application.loadedLevelName);
		}

		[Fact]
		public void ACruisersLaserHeldOnItsButtonHitsTheEnemysShield()
		{
			// At level 2 at Newport, the Bastion built and made the flagship: only cruisers and up lock lasers.
			NewGamePastTheTutorials();
			SavedDataManager.Instance.myData.exp = 100;
			SavedDataManager.Instance.myData.money = 90000;
			SavedDataManager.Instance.items[3] = new ItemBought(3, 0, 20, false, false, 2);
			PlayerPrefs.SetString("Destination", "Newport");
			PlayerPrefs.SetString("StarportScene", "StarPort_Newport");
			LoadScene("StarportOutScene");
			Tap(DockButton);
			Tap(DockPanel + "/Button Factory:OnClick");
			Tap("UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Factory(Clone)/Ship1/Build:OnClick");
			Tap("OnConfirmSwapShip:1");
			Ship bastion = SavedDataManager.Instance.GetShip(1);
			Assert.Equal(new[] { 3, 1, 0 }, new[] { bastion.id, bastion.slot, SavedDataManager.Instance.myData.money });
			// A laser and its gunner in its laser slot, as the fitting puts them (FittingTests press it).
			bastion.facilityType[1] = 11;
			bastion.facilityId[1] = 3;
			bastion.crew[1] = 1;
			SavedDataManager.Instance.lastBattleNpcId = 1;
			LoadScene("BattleScene");
			Tap(Weapon1 + ":SetPress:true", 1f);
			Assert.Equal(330f - 99f, Enemy.currentDm, 1);
		}

		[Fact]
		public void AnArmedWingmanFightsBesideTheFlagship()
		{
			NewGamePastTheTutorials();
			Ship falcon = SavedDataManager.Instance.GetShip(0);
			Ship lancer = SavedDataManager.Instance.AddShip(2);
			lancer.slot = 2;
			lancer.inFleet = true;
			// The Falcon's missile and the crew member who fires it, as the fitting moves them.
			lancer.facilityType[0] = falcon.facilityType[0];
			lancer.facilityId[0] = falcon.facilityId[0];
			lancer.crew[0] = falcon.crew[0];
			SavedDataManager.Instance.lastBattleNpcId = 4;
			LoadScene("BattleScene");
			ComputerControlNew wingman = GameObject.Find("Wingman1").GetComponent<ComputerControlNew>();
			Assert.Equal(lancer.instanceId, wingman.shipId);
			Assert.Equal("Player", wingman.tag);
			Assert.Null(GameObject.Find("Wingman2"));

			ComputerControlNew enemy = Enemy;
			for (int i = 0; i < 60 && enemy.currentHp >= enemy.hpMax; i++)
				Engine.Run(1f);
			Assert.True(enemy.currentHp < enemy.hpMax);
		}

		[Fact]
		public void ShieldTakesDamageFirstAndAMatrixHalvesItsKind()
		{
			StartBattle(1);
			ComputerControlNew enemy = Enemy;
			enemy.SendMessage("WeaponComing", Player.transform);
			Engine.Run(0.1f);
			Assert.True(enemy.defenseNow);
			enemy.missileBlocking = 5f;
			enemy.miReductionRate = 0.5f;
			enemy.DeductHp(100f, 0);
			Assert.Equal(280f, enemy.currentDm, 1);
			Assert.Equal(1000f, enemy.currentHp, 1);
			enemy.DeductHp(400f, 1);
			Assert.Equal(0f, enemy.currentDm, 1);
			Assert.Equal(880f, enemy.currentHp, 1);
			Assert.False(enemy.defenseNow);

			BattleControlNew player = Player;
			Assert.True(player.defenseNow);
			player.laserBlocking = 5f;
			player.liReductionRate = 0.5f;
			player.DeductHp(890f, 1, Vector3.zero);
			Assert.Equal(885f, player.currentHp, 1);
			Assert.False(player.defenseNow);
			player.DeductHp(100f, 0, Vector3.zero);
			Assert.Equal(785f, player.currentHp, 1);
		}

		[Fact]
		public void AStunDropsTheShieldAndHoldsItDownUntilItEnds()
		{
			StartBattle(1);
			BattleControlNew player = Player;
			player.Stun(true);
			player.ControlSpeed(0f, 0f, 2f);
			player.ApplyDebuffEffect((int)EqType.Laser_Drain);
			Assert.False(player.defenseNow);
			Assert.True(player.guiStun.activeSelf);
			Tap("/Me:OnToggleDefense", 1f);
			Assert.False(player.defenseNow);
			Engine.Run(1.5f);
			Assert.False(player.isStunned);
			Assert.False(player.guiStun.activeSelf);
			Tap("/Me:OnToggleDefense", 0.1f);
			Assert.True(player.defenseNow);
		}

		[Fact]
		public void SittingUnderAPiratesFireLosesTheBattleAndWarpsBackToThePortAt1Hp()
		{
			NewGamePastTheTutorials();
			SavedDataManager.Instance.ClearGMMap();
			LoadScene("MapScene");
			GMNpc marauder = (GMNpc)Map.gmNpcs[4001];
			marauder.willAttackPlayer = true;
			marauder.accumulatedTimeOverall = 9f;
			GameObject.FindWithTag("Player").transform.position = marauder.transform.position + new Vector3(20, 0, 0);
			Engine.Run(0.1f);
			Assert.Equal(1.4f, marauder.speedMultiple);
			SitUnderFireUntilLost(marauder);
			Engine.Run(1f);
			Assert.Equal(1f, Player.currentHp);
			Assert.Null(GameObject.Find("Panel BattleResult(Clone)"));
			// The winner is saved a ship again, back to a map ship's cruise with its chase over.
			Sqo.Siaqodb db = new Sqo.Siaqodb(SavedDataManager.SavePath);
			NpcSave winner = System.Linq.Enumerable.Single(db.LoadAll<NpcSave>(), n => n.npcId == 4);
			db.Close();
			Assert.Equal(new object[] { PirateMode.Normal, 0.1f }, new object[] { winner.mode, winner.speedMultiple });
			Engine.Run(6f);
			Assert.Equal("MapScene", Application.loadedLevelName);
			Assert.Equal(Vector3.zero, GameObject.FindWithTag("Player").transform.position);
			Engine.Run(10f);
			Assert.Equal("MapScene", Application.loadedLevelName);
			Assert.Equal(1, SavedDataManager.Instance.GetShip(0).currentHp);
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.Equal(0, SavedDataManager.Instance.myData.exp);
			Assert.Equal(1, SavedDataManager.Instance.GetShip(0).currentHp);
			Assert.False(((GMNpc)Map.gmNpcs[4001]).forLooting);
		}

		[Fact]
		public void TheFirstBattleAndItsFirstEmptyRackOpenTheirTutorialsOnce()
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			SavedDataManager.Instance.lastBattleNpcId = 1;
			LoadScene("BattleScene");
			Assert.Equal(Language.Get("Tutorial 0.0"), GameObject.Find(Help + "/Dialog/Content").GetComponent<UILabel>().text);
			Assert.Null(Enemy.enemy);
			PageThroughTheTutorial();
			Assert.Equal(1, PlayerPrefs.GetInt("BattleTutorial1"));
			Assert.NotNull(Enemy.enemy);

			Tap(Weapon1 + ":SetPress:true", 0f);
			for (int i = 0; i < 30 && GameObject.Find(Help) == null; i++)
				Engine.Run(1f);
			Tap(Weapon1 + ":SetPress:false", 0f);
			Assert.Equal(0, Player.eqAmmo[0]);
			Assert.Equal(Language.Get("Tutorial 2.0"), GameObject.Find(Help + "/Dialog/Content").GetComponent<UILabel>().text);
			Assert.True(Enemy.attackFreezed);
			PageThroughTheTutorial();
			Assert.False(Enemy.attackFreezed);
			Assert.Equal(1, PlayerPrefs.GetInt("BattleTutorial2"));

			// A second battle shows neither.
			LoadScene("BattleScene");
			Assert.Null(GameObject.Find(Help));
			Tap(Weapon1 + ":SetPress:true", 0f);
			for (int i = 0; i < 30 && Player.eqAmmo[0] > 0; i++)
				Engine.Run(1f);
			Assert.Equal(0, Player.eqAmmo[0]);
			Assert.Null(GameObject.Find(Help));
		}
	}
}
