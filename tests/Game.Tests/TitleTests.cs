/*
 * Drives the title scene and checks what a new game writes and when Continue leads on. Restart
 * clears SavedDataManager's private static instance through reflection, so the next access loads
 * the save again. SavedCampaign writes a save at a given mission and marks a game as saved before
 * restarting, and OnDisk reads the Siaqodb store directly to check what was persisted. NewRun
 * resets the engine on the same data folder, acting as a fresh launch.
 */
using System.IO;
using System.Reflection;
using Sqo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The title screen: a new campaign, continuing it, and the Continue button's rule.</summary>
	public class TitleTests : EngineTest
	{
		const string Continue = "UI Root Title/Camera/AnchorBottom/UI AdjustPosition/Panel Bottom/Button Continue:OnClick";

		/// <summary>The panels' parent is static: one left by an earlier test's engine is not this one's.</summary>
		public TitleTests()
		{
			SceneController.uiParent = null;
		}

		/// <summary>As a new run of the program: the saved game is loaded again from the data folder.</summary>
		internal static void Restart()
		{
			// With the field null, the next Instance access creates and loads a new manager.
			typeof(SavedDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>A saved campaign at the given mission, as an earlier run leaves it.</summary>
		internal static void SavedCampaign(int _missionId)
		{
			SavedDataManager.Instance.Init("Data/Android/SavedData01", true);
			SavedDataManager.Instance.myData.missionId = _missionId;
			SavedDataManager.Instance.Save(SaveOption.ToRepo);
			// GameSave 2 is the value a new game leaves, as the first test asserts.
			PlayerPrefs.SetInt("GameSave", 2);
			Restart();
		}

		internal static SavedData OnDisk()
		{
			Siaqodb db = new Siaqodb(Path.Combine(Application.persistentDataPath, "SavedGame"));
			SavedData data = null;
			// Keeps the last SavedGame loaded; the result is null if the store holds none.
			foreach (SavedGame s in db.LoadAll<SavedGame>())
				data = s.myData;
			db.Close();
			return data;
		}

		internal static string DialogText()
		{
			UIMessageBoxNew box = Object.FindObjectOfType<UIMessageBoxNew>();
			return box == null ? null : box.guiMessages[0].text;
		}

		/// <summary>A new run of the program on the same data folder.</summary>
		void NewRun()
		{
			Engine.Reset();
			// The reset engine's data path points back at this test's folder, so the save from
			// before the reset is found.
			Application.persistentDataPath = dataFolder;
			Scenes.Register();
			SceneController.uiParent = null;
			Restart();
			LoadScene("NewTitleScene");
		}

		[Fact]
		public void NewCampaignThenNewGameAsksTwiceCancelKeepsItAndContinueResumesTheTutorial()
		{
			NewRun();
			Tap("OnNewGame", 3f);
			Assert.Equal("StarportOutScene", Application.loadedLevelName);
			Assert.Equal(2, PlayerPrefs.GetInt("GameSave"));
			Assert.Equal("Freeport", PlayerPrefs.GetString("Destination"));
			// Each tutorial flag must be stored as 0; the default of -1 would mean it was never
			// written.
			foreach (string tutorial in new[] { "BattleTutorial1", "BattleTutorial2", "MinePlantTutorial", "MarketTutorial", "IATutorial", "ShipyardTutorial" })
				Assert.Equal(0, PlayerPrefs.GetInt(tutorial, -1));
			Assert.Equal("James Solomon", OnDisk().name);
			Assert.Equal(1, OnDisk().missionId);

			NewRun();
			Tap("OnNewGame");
			Assert.Equal(Language.Get("New Game Warning"), DialogText());
			Tap("OnConfirmNewGame");
			Assert.Equal(Language.Get("New Game Warning 2"), DialogText());
			string save = Path.Combine(dataFolder, "SavedGame", "SavedGame.json");
			// The save file's write time, compared after cancelling to show that nothing was
			// written.
			System.DateTime written = File.GetLastWriteTimeUtc(save);
			Tap("OnCancel", 3f);
			Assert.Null(DialogText());
			Assert.Equal("NewTitleScene", Application.loadedLevelName);
			Assert.Equal(written, File.GetLastWriteTimeUtc(save));

			// After cancelling, Continue resumes the tutorial in the starport, not on the map.
			Tap(Continue, 3f);
			Assert.Equal("StarportOutScene", Application.loadedLevelName);
		}

		[Fact]
		public void PastTheTutorialContinueGoesToTheMapAndANewGameForSureStartsAtTheFirstMission()
		{
			SavedCampaign(3);
			LoadScene("NewTitleScene");
			Tap(Continue, 3f);
			Assert.Equal("MapScene", Application.loadedLevelName);

			// Saved again so the new-game half also starts from mission 3.
			SavedCampaign(3);
			LoadScene("NewTitleScene");
			Tap("OnNewGame");
			Tap("OnConfirmNewGame");
			// On a campaign past the tutorial a third confirmation is needed, and the save then
			// starts again at mission 1.
			Tap("OnConfirmNewGameForSure", 3f);
			Assert.Equal(1, OnDisk().missionId);
			Assert.Equal("StarportOutScene", Application.loadedLevelName);
		}

		/// <summary>
		/// In these cases Continue needs a non-zero mission id together with either GameSave 2 or
		/// non-zero lines; (0,0,1) and (2,0,0) leave it disabled.
		/// </summary>
		[Theory]
		[InlineData(2, 0, 1, true)]
		[InlineData(0, 1, 1, true)]
		[InlineData(0, 0, 1, false)]
		[InlineData(2, 0, 0, false)]
		public void ContinueIsOnlyEnabledWithACampaignInProgress(int _gameSave, int _lines, int _missionId, bool _enabled)
		{
			SavedCampaign(_missionId);
			PlayerPrefs.SetInt("GameSave", _gameSave);
			PlayerPrefs.SetInt("lines", _lines);
			LoadScene("NewTitleScene");
			Assert.Equal(_enabled, GameObject.Find("Button Continue").GetComponent<UIButton>().isEnabled);
			Tap(Continue, 3f);
			Assert.Equal(_enabled, Application.loadedLevelName != "NewTitleScene");
		}
	}
}
