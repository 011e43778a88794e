using UnityEngine;

/// <summary>
/// Runs the battle scene: loads the player's flagship (the ship in slot 1) on BattleControlNew, the
/// wingmen (the ships in slots 2 and 3) on wingmanControls, and the ship of the npc met
/// (SavedDataManager.lastBattleNpcId) on each ComputerControlNew, and starts the battle (in a
/// campaign's first battle, when its tutorial sends StartBattle). When the player's ship or every
/// enemy is destroyed, a won battle shows UIBattleResult with the npc's experience (its totalHp,
/// added to the save) and money (paid when its loot crate is taken on the map, GMNpc.ReceiveLoot),
/// raises the story's OnStoryBattleWin for a story npc and ends a robbing contract's step with its
/// reward for its rob target; a lost one (a robbing contract failed) leaves the ship with 1 hp (the
/// enemies and wingmen hold their fire), back at the port it came from (as an escape puts it), and
/// the npc a ship on the map; a won one leaves it a loot crate there. Then it saves and returns to
/// the map.
/// </summary>
public class BattleSceneManager : SceneController
{
	public BattleControlNew battleControl;
	public ComputerControlNew[] enemyControls;
	public ComputerControlNew[] wingmanControls;
	System.Collections.Generic.List<ComputerControlNew> wingmen = new System.Collections.Generic.List<ComputerControlNew>();
	public float timeToLeave = 5f;

	LoadScene loadScene;
	Npc npc;
	bool battleEnded;

	void Start()
	{
		loadScene = GetComponent<LoadScene>();
		uiParent = GameObject.FindWithTag("Center").transform;
		npc = DataManager.Instance.GetNpc(SavedDataManager.Instance.lastBattleNpcId);
		Debug.Log(string.Format("Battle against {0}", npc.name));

		// The wingmen (slots 2 and 3) fight on the player's side, tagged as the flagship so that
		// the enemies take them for targets too; a wingman object with no ship stays out.
		System.Collections.Generic.List<GameObject> players = new System.Collections.Generic.List<GameObject> { battleControl.gameObject };
		foreach (System.Collections.DictionaryEntry entry in SavedDataManager.Instance.ships)
		{
			Ship ship = (Ship)entry.Value;
			if (ship.slot == 1)
				battleControl.LoadModel(ship.instanceId);
			else if (ship.slot >= 2 && ship.slot - 2 < wingmanControls.Length)
			{
				ComputerControlNew wingman = wingmanControls[ship.slot - 2];
				wingman.LoadModel(ship.instanceId, Vector2.zero, 0, battleControl.gameObject.tag, false, ship.slot - 2, battleControl.targetAngle);
				wingmen.Add(wingman);
				players.Add(wingman.gameObject);
			}
		}
		foreach (ComputerControlNew wingman in wingmanControls)
			wingman.gameObject.SetActive(wingmen.Contains(wingman));
		GameObject[] enemies = new GameObject[enemyControls.Length];
		for (int i = 0; i < enemyControls.Length; i++)
		{
			enemyControls[i].LoadModel(npc.npcId, Vector2.zero, 1, "EnemyShip", true, i, battleControl.targetAngle);
			enemyControls[i].SetEnemies(players.ToArray());
			enemies[i] = enemyControls[i].gameObject;
		}
		battleControl.SetEnemies(enemies);
		foreach (ComputerControlNew wingman in wingmen)
			wingman.SetEnemies(enemies);
		battleControl.FindEnemy();

		if (!OpenTutorial(0, "BattleTutorial1"))
			StartBattle();
	}

	/// <summary>Opens battle tutorial _i in the battle's UI the first time of a campaign (its flag
	/// set as it shows); its end sends StartBattle or ResumeBattle. False when shown before.</summary>
	bool OpenTutorial(int _i, string _flag)
	{
		if (PlayerPrefs.GetInt(_flag, 0) > 0)
			return false;
		PlayerPrefs.SetInt(_flag, 1);
		InstantiateObject("UI/Widgets/Panel HelpNoBG", uiParent, Vector3.zero, Vector3.zero, Vector3.one).GetComponent<HelpDialog>().CreateBattleTutorial(_i);
		return true;
	}

	public void StartBattle()
	{
		for (int i = 0; i < enemyControls.Length; i++)
			enemyControls[i].StartBattle(battleControl.gameObject.tag);
		foreach (ComputerControlNew wingman in wingmen)
			wingman.StartBattle("EnemyShip");
	}

	void Update()
	{
		if (battleEnded)
			return;
		bool allKilled = true;
		for (int i = 0; i < enemyControls.Length; i++)
			allKilled = allKilled && enemyControls[i].killed;
		if (battleControl.currentHp > 0 && !allKilled)
			return;

		battleEnded = true;
		bool robTarget = npc.type == NpcType.RobTargetTrader || npc.type == NpcType.RobTargetCargo || npc.type == NpcType.RobTargetPirate;
		battleControl.BattleFinished();
		bool won = battleControl.currentHp > 0;
		if (won)
		{
			Debug.Log(string.Format("Battle won: exp {0}, money {1}", npc.totalHp, npc.money));
			GameObject result = InstantiateObject("UI/Widgets/Panel BattleResult", uiParent, Vector3.zero, Vector3.zero, Vector3.one);
			UIBattleResult uiResult = result.GetComponent<UIBattleResult>();
			uiResult.intExpCurrent = SavedDataManager.Instance.myData.exp;
			uiResult.intExpAcquired = npc.totalHp;
			uiResult.intMoney = npc.money;
			SavedDataManager.Instance.myData.exp += npc.totalHp;
			if (npc.type == NpcType.IdleBoss || npc.type == NpcType.ActiveBoss)
				BroadcastMessage("OnEvent", "OnStoryBattleWin");
			if (robTarget)
				GMManager.EndMissionStep(true, "The target is robbed");
		}
		else
		{
			Debug.Log("Battle lost");
			battleControl.SetMinHp();
			for (int i = 0; i < enemyControls.Length; i++)
				enemyControls[i].FreezeAttack(true);
			foreach (ComputerControlNew wingman in wingmen)
				wingman.FreezeAttack(true);
			SavedDataManager.Instance.lastPosition = Vector3.zero;
			if (robTarget)
				GMManager.EndMissionStep(false, "The target has escaped");
		}
		// The npc met (as GMManager saved the map) becomes its loot crate for a win, the crate's 40 s
		// from now; after a loss it stays a ship, back to its route at a map ship's cruise (GMNpc's 0.1).
		Sqo.Siaqodb db = new Sqo.Siaqodb(SavedDataManager.SavePath);
		foreach (NpcSave s in new System.Collections.Generic.List<NpcSave>(db.LoadAll<NpcSave>()))
			if (s.npcId == SavedDataManager.Instance.lastBattleNpcId && s.roundId == SavedDataManager.Instance.lastBattleNpcRound)
			{
				s.forLooting = won;
				if (won)
					s.accumulatedTimeOverall = 0f;
				s.mode = PirateMode.Normal;
				s.speedMultiple = 0.1f;
				db.StoreObject(s);
			}
		db.Close();
		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		Invoke("ReturnToMap", timeToLeave);
	}

	void ReturnToMap()
	{
		BroadcastMessage("FadeOutOnQuit", true);
		BroadcastMessage("AsyncLoad", "MapScene");
	}

	/// <summary>The campaign's first empty missile rack holds the enemies' attacks and shows the
	/// reloading tutorial, whose end sends ResumeBattle.</summary>
	void OnMissileEmpty()
	{
		if (!OpenTutorial(2, "BattleTutorial2"))
			return;
		for (int i = 0; i < enemyControls.Length; i++)
			enemyControls[i].FreezeAttack(true);
	}

	public void ResumeBattle()
	{
		for (int i = 0; i < enemyControls.Length; i++)
			enemyControls[i].FreezeAttack(false);
	}
}
