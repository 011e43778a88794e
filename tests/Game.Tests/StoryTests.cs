/*
 * Plays the story campaign through the title and port scenes and checks mission state in the saved
 * data as game events are tapped. NewCampaign and PlayToMission4 build on each other to bring a
 * fresh game to a known mission. Label and Press read and drive the UI by hierarchy path and by
 * button function. One test edits a shared CoreMission's start condition and sets it back in
 * finally, because DataManager's mission data outlives a single test.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The story campaign (StoryController): missions on events, the story log and rollback.</summary>
	public class StoryTests : EngineTest
	{
		static SavedData Data { get { return SavedDataManager.Instance.myData; } }

		/// <summary>A new campaign from the title; the port's start sends OnStart.</summary>
		static void NewCampaign(Action beforePort = null)
		{
			LoadScene("NewTitleScene");
			// beforePort runs after the title loads and before OnNewGame, so a test can change
			// mission data before the port's start sends OnStart.
			if (beforePort != null)
				beforePort();
			Tap("OnNewGame", 5f);
		}

		/// <summary>Plays the port's tutorials and the pay mission up to mission 4.</summary>
		static void PlayToMission4()
		{
			NewCampaign();
			// OnFitting ends mission 1; OnEquipEquipment, given 7 seconds, carries the campaign on
			// to mission 4.
			Tap("OnEvent:OnFitting");
			Tap("OnEvent:OnEquipEquipment", 7f);
		}

		/// <summary>The text of a view's label: "View(Clone)/path".</summary>
		static string Label(string view, string path)
		{
			return GameObject.Find(view).transform.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>Presses and releases a dialog button as NGUI does.</summary>
		static void Press(string functionName)
		{
			// Takes the first live button with that function; when none is shown, Find returns
			// null and the next line throws.
			UIButtonMessageProp button = Array.Find(UnityEngine.Object.FindObjectsOfType<UIButtonMessageProp>(), b => b.functionName == functionName);
			// Sends the press down and then up, and a second of engine time lets the dialog's
			// action run.
			button.SendMessage("OnPress", true);
			button.SendMessage("OnPress", false);
			Engine.Run(1f);
		}

		[Fact]
		public void FirstMissionsStartAndEndOnTheirEventsAndTheSaveFollows()
		{
			NewCampaign();
			Assert.Equal(1, Data.missionId);
			Assert.Equal(MissionStatus.Started, Data.missionStatus);
			Assert.Equal(2, Data.nextSubTitleId);
			Assert.Equal("Check your ship. Open Fitting to see your ship.", Label("Panel Objective(Clone)", "Message"));

			Tap("OnEvent:OnFitting");
			Assert.Equal(2, Data.missionId);
			Assert.Equal(MissionStatus.Started, Data.missionStatus);

			Tap("OnEvent:OnEquipEquipment", 7f);
			Assert.Equal(4, Data.missionId);
			Assert.Equal(4, Data.highestMissionId);
			// Money rises from the new game's 20000 to 21000 with the pay mission.
			Assert.Equal(21000, Data.money);
			Assert.Equal(1, SavedDataManager.Instance.storyMissionStep.id);
			Assert.Equal(new object[] { "Collect your pay.", "The Freeport authority pays for your work.", "Head out.", "Leave Freeport for the galaxy map." },
				SavedDataManager.Instance.storyLog.ToArray());

			Tap("OnStoryLog");
			UIStoryLog log = GameObject.Find("Panel StoryLog(Clone)").GetComponent<UIStoryLog>();
			// The panel lists number and title pairs with the latest first; the fifth label is
			// empty, and the first entry's arrow is active.
			Assert.Equal(new[] { "2", "Head out.", "1", "Check your ship.", "" }, Array.ConvertAll(log.texts, t => t.text)[..5]);
			Assert.True(log.arrow[0].activeSelf);
		}

		[Fact]
		public void UnmetConditionKeepsTheMissionWaiting()
		{
			CoreMission first = (CoreMission)DataManager.Instance.coreMissions[1];
			try
			{
				// Money:50000 isn't met on a new game and Ship:3 isn't met either, so the mission
				// stays NotStarted; once money is set to 50000, the next OnStart starts it.
				NewCampaign(() => first.startEventCondition = "Money:50000");
				Assert.Equal(MissionStatus.NotStarted, Data.missionStatus);

				first.startEventCondition = "Ship:3";
				Tap("OnEvent:OnStart");
				Assert.Equal(MissionStatus.NotStarted, Data.missionStatus);

				first.startEventCondition = "Money:50000";
				Data.money = 50000;
				Tap("OnEvent:OnStart");
				Assert.Equal(MissionStatus.Started, Data.missionStatus);
			}
			finally
			{
				// Undoes the test's change to the shared condition, even when an assertion fails.
				first.startEventCondition = "";
			}
		}

		[Fact]
		public void RollbackResetsTheMissionAfterTwoConfirmations()
		{
			PlayToMission4();
			Tap("OnStoryLog");
			Tap("OnRollBack:1");
			// The first confirmation alone changes nothing; only the second rolls back to mission
			// 1, keeps highestMissionId at 4 and clears the story step.
			Press("OnRollBackConfirmed");
			Assert.Equal(4, Data.missionId);
			Press("OnRollBackDoubleConfirmed");
			Assert.Equal(1, Data.missionId);
			Assert.Equal(MissionStatus.Started, Data.missionStatus);
			Assert.Equal(4, Data.highestMissionId);
			Assert.Null(SavedDataManager.Instance.storyMissionStep);
			// Loading the save again shows the rollback was written; the log's arrow moves from
			// the first entry to the second.
			SavedDataManager.Instance.Init("Data/Android/SavedData01", false);
			Assert.Equal(1, Data.missionId);
			UIStoryLog log = GameObject.Find("Panel StoryLog(Clone)").GetComponent<UIStoryLog>();
			Assert.False(log.arrow[0].activeSelf);
			Assert.True(log.arrow[1].activeSelf);

			// Replayed missions pay nothing.
			Tap("OnEvent:OnFitting");
			// Replaying up to mission 4 leaves money at 21000.
			Tap("OnEvent:OnEquipEquipment", 7f);
			Assert.Equal(4, Data.missionId);
			Assert.Equal(21000, Data.money);
		}

		[Fact]
		public void OnTheMapFindingTheBossStartsTheStoryBattleWhichOnlyItsWinEnds()
		{
			TitleTests.SavedCampaign(5);
			LoadScene("MapScene");
			Tap("OnEvent:OnMapStarted");
			Assert.Equal(MissionStatus.Started, Data.missionStatus);
			// An ordinary battle doesn't end mission 5; finding the story NPC moves to 6, which
			// another battle doesn't end but a story battle win does, moving to 7.
			Tap("OnEvent:OnBattle");
			Assert.Equal(5, Data.missionId);

			Tap("OnEvent:OnStoryNpcFound");
			Assert.Equal(6, Data.missionId);
			Assert.Equal(MissionStatus.Started, Data.missionStatus);
			Tap("OnEvent:OnBattle");
			Assert.Equal(6, Data.missionId);
			Tap("OnEvent:OnStoryBattleWin");
			Assert.Equal(7, Data.missionId);
		}

		[Fact]
		public void RollbackToAStoryBattleReassignsItsStoryStepAndIsRefusedOnTheMap()
		{
			PlayToMission4();
			// Passing the mission number skips both confirmations and sets mission 6 directly,
			// with story step 1.
			Tap("OnRollBackDoubleConfirmed:6");
			Assert.Equal(6, Data.missionId);
			Assert.Equal(1, SavedDataManager.Instance.storyMissionStep.id);

			// With a GMManager on the game controller, OnRollBack is refused with the
			// starport-only message and offers no confirm button, and the mission stays at 6.
			GameObject.FindWithTag("GameController").AddComponent<GMManager>();
			Tap("OnRollBack:1");
			Assert.Equal("You can roll back only in a starport.", Label("MessageBox(Clone)", "Dialog/Message"));
			Assert.Null(Array.Find(UnityEngine.Object.FindObjectsOfType<UIButtonMessageProp>(), b => b.functionName == "OnRollBackConfirmed"));
			Assert.Equal(6, Data.missionId);
		}
	}
}
