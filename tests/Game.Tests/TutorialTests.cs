/*
 * Checks the starport's help arrow, paged help tutorials and hints, and the preload scene's
 * expansion-file check, by driving scenes with taps and presses. NewGameDockAt takes a new game
 * out of the port and docks at a named building, where a first visit sets a tutorial flag and
 * places the help arrow. HelpTutorialAndBack pages through a facility's tutorial and flies out.
 * Tutorial flags live in PlayerPrefs and the arrow in SceneController's static field, so tests
 * read both directly.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Tutorials, help arrows and hints in the starport; the expansion-file check before the title.</summary>
	public class TutorialTests : EngineTest
	{
		const string Center = "UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/";
		const string Help = Center + "Panel HelpNoBG(Clone)";

		/// <summary>A new game, out of the starport and docked at Freeport's building (Market, IA, MinePlant).</summary>
		static void NewGameDockAt(string _building)
		{
			LoadScene("NewTitleScene");
			Tap("OnNewGame", 5f);
			Tap("OnLeaveStarport", 4f);
			Tap(DockButton);
			Tap(DockPanel + "/Button " + _building + ":OnClick");
		}

		static string Text(string _path)
		{
			// GameObject.Find returns null for a missing path, and reading the label then throws.
			return GameObject.Find(_path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void FirstMarketVisitPointsAtHelpWhoseTutorialRunsToItsEndOnlyOnce()
		{
			NewGameDockAt("Market");
			Assert.NotNull(SceneController.helpArrow);
			// The arrow is parented to the bottom bar's Help button, and the first visit sets the
			// Market flag to 1.
			Assert.Equal("Help", SceneController.helpArrow.transform.parent.name);
			Assert.Equal("Tap for tutorial", SceneController.helpArrow.GetComponentInChildren<UILabel>().text);
			Assert.Equal(1, PlayerPrefs.GetInt("MarketTutorial", 0));

			// The tutorial pauses the game: timeScale is 0 until the last page's OK sets it back
			// to 1.
			Tap("OnMarketHelp", 0.1f);
			// Uses == rather than Assert.Null so that Unity's overloaded equality treats a
			// destroyed arrow as null.
			Assert.True(SceneController.helpArrow == null);
			Assert.Equal(0f, Time.timeScale);
			Assert.StartsWith("This is the market", Text(Help + "/Dialog/Content"));
			// Pages 2 to 5 show Language texts Tutorial 4.1 to 4.4, each reached with Next; the
			// fifth page's button reads OK and closes the panel.
			for (int page = 1; page < 5; page++)
			{
				Assert.Equal("Next", Text(Help + "/Dialog/Button OK/Label"));
				Press(GameObject.Find(Help + "/Dialog/Button OK"));
				Assert.Equal(Language.Get("Tutorial 4." + page), Text(Help + "/Dialog/Content"));
			}
			Assert.Equal("OK", Text(Help + "/Dialog/Button OK/Label"));
			Press(GameObject.Find(Help + "/Dialog/Button OK"));
			Assert.Null(GameObject.Find(Help));
			Assert.Equal(1f, Time.timeScale);

			// On a second visit the Help button is there but no arrow is made.
			Press(GameObject.Find(Center + "Panel Market(Clone)/Panel Bottom Market/Back"), 4f);
			Tap(DockButton);
			Tap(DockPanel + "/Button Market:OnClick");
			Assert.NotNull(GameObject.Find(Center + "Panel Market(Clone)/Panel Bottom Market/Help"));
			Assert.True(SceneController.helpArrow == null);
		}

		[Fact]
		public void FinishingTheInformationCenterTutorialGivesItsPanelBack()
		{
			NewGameDockAt("IA");
			UIButton missions = GameObject.Find(Center + "Panel IA(Clone)/Tabs/Button Missions").GetComponent<UIButton>();
			Tap("OnIAHelp", 0.1f);
			// The Missions tab is disabled while the tutorial runs and enabled again after its
			// four pages.
			Assert.False(missions.isEnabled);
			for (int page = 0; page < 4; page++)
				Press(GameObject.Find(Help + "/Dialog/Button OK"));
			Assert.Null(GameObject.Find(Help));
			Assert.True(missions.isEnabled);
			Assert.Equal(1f, Time.timeScale);
		}

		/// <summary>At the facility docked at: the arrow points at its bottom bar's Help, whose tutorial pages through; Back flies out.</summary>
		static void HelpTutorialAndBack(string _bottomBar, int _pages)
		{
			// Assert.Same checks that the arrow hangs on this bar's own Help transform.
			Assert.Same(GameObject.Find(_bottomBar + "/Help").transform, SceneController.helpArrow.transform.parent);
			Tap(_bottomBar + "/Help:OnClick", 0.1f);
			for (int page = 0; page < _pages; page++)
				Press(GameObject.Find(Help + "/Dialog/Button OK"));
			Assert.Null(GameObject.Find(Help));
			Tap(_bottomBar + "/Back:OnClick", 4f);
			// After flying out, the player's ShipMoveSpace is enabled again.
			Assert.True(GameObject.Find("Fleet/Player").GetComponent<ShipMoveSpace>().enabled);
		}

		[Fact]
		public void FirstShipyardAndMinePlantVisitsPointAtHelpWhoseTutorialsPageThrough()
		{
			NewGameDockAt("Factory");
			Assert.Equal(1, PlayerPrefs.GetInt("ShipyardTutorial", 0));
			// The shipyard tutorial has 9 pages and the mine plant's has 3.
			HelpTutorialAndBack(Center + "Panel Factory(Clone)/Panel Bottom Factory", 9);
			Tap(DockButton);
			Tap(DockPanel + "/Button MinePlant:OnClick");
			HelpTutorialAndBack(Center + "Panel MinePlant(Clone)/Panel Bottom MinePlant", 3);
		}

		[Fact]
		public void AboveLevelTenNoArrowIsMadeAndOnlyTheMinePlantResetsItsFlag()
		{
			LoadScene("NewTitleScene");
			Tap("OnNewGame", 5f);
			// With exp at 6600, no arrow is made and the Market flag stays 0, while the MinePlant
			// flag, set to 1 beforehand, is reset to 0.
			SavedDataManager.Instance.myData.exp = 6600;
			PlayerPrefs.SetInt("MinePlantTutorial", 1);
			Tap("OnLeaveStarport", 4f);
			Tap(DockButton);
			Tap(DockPanel + "/Button Market:OnClick");
			Assert.True(SceneController.helpArrow == null);
			Assert.Equal(0, PlayerPrefs.GetInt("MarketTutorial", 0));
			Press(GameObject.Find(Center + "Panel Market(Clone)/Panel Bottom Market/Back"), 4f);
			Tap(DockButton);
			Tap(DockPanel + "/Button MinePlant:OnClick");
			Assert.Equal(0, PlayerPrefs.GetInt("MinePlantTutorial", 1));
		}

		[Fact]
		public void HintsListTheirTopicsAndShowTheOneTapped()
		{
			NewGameDockAt("Market");
			Tap("OnHint", 0.1f);
			string hint = Center + "Panel Hint(Clone)";
			UIButtonMessageProp[] topics = GameObject.Find(hint + "/Dialog/Topics").GetComponentsInChildren<UIButtonMessageProp>();
			// Ten topic buttons; selecting the fourth gives it the u18_btn_ds sprite while the
			// fifth keeps u18_btn_bs.
			Assert.Equal(10, topics.Length);
			Assert.Equal("Investing", topics[7].GetComponentInChildren<UILabel>().text);

			Press(topics[3].gameObject);
			Assert.StartsWith("Crew members", Text(hint + "/Dialog/Content"));
			Assert.Equal("u18_btn_ds", topics[3].GetComponentInChildren<UISlicedSprite>().spriteName);
			Assert.Equal("u18_btn_bs", topics[4].GetComponentInChildren<UISlicedSprite>().spriteName);

			Press(GameObject.Find(hint + "/Dialog/Button Close"));
			Assert.Null(GameObject.Find(hint));
		}

		[Fact]
		public void WithTheExpansionFileThePreloadSceneLoadsTheTitle()
		{
			// Writing main.obb into the data folder is enough for the preload scene to move on to
			// the title.
			File.WriteAllText(Path.Combine(dataFolder, "main.obb"), "content");
			LoadScene("PreloadScene");
			Assert.Equal("NewTitleScene", Application.loadedLevelName);
		}

		[Fact]
		public void WithoutItTheDownloadIsOfferedAndTheTitleLoadsOnceTheFileIsThere()
		{
			LoadScene("PreloadScene");
			Assert.Contains("The game needs to download 200MB of game content. It's recommanded to use WIFI connexion.", GUI.labels);
			// Starting the download leaves the scene in place; once the file exists, a second of
			// engine time lets the scene load the title.
			Tap("GUI:Start Download !");
			Assert.Equal("PreloadScene", Application.loadedLevelName);
			File.WriteAllText(Path.Combine(dataFolder, "main.obb"), "content");
			Engine.Run(1f);
			Assert.Equal("NewTitleScene", Application.loadedLevelName);
		}
	}
}
