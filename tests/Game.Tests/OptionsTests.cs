using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Options, pause, main menu, sign-in and cloud save, from the title screen.</summary>
	public class OptionsTests : EngineTest
	{
		const string Panel = "UI Root Title/Camera/AnchorCenter/UI AdjustPosition/Panel Option(Clone)";

		public OptionsTests()
		{
			// The UI parent is static and would point at the previous test's scene.
			SceneController.uiParent = null;
			TitleTests.Restart();
		}

		static LoadScene Game()
		{
			return GameObject.FindWithTag("GameController").GetComponent<LoadScene>();
		}

		static bool Reminding()
		{
			return GameObject.Find("ConfirmBox2(Clone)") != null;
		}

		/// <summary>A button of the three-button dialog (the reminder, or the options' sign-in question).</summary>
		static GameObject Box2(string _button)
		{
			return GameObject.Find("ConfirmBox2(Clone)").transform.Find("Dialog/" + _button).gameObject;
		}

		[Fact]
		public void MusicAndEffectsSwitchedOffStayOffInTheNextRun()
		{
			LoadScene("NewTitleScene");
			Tap("OnOption");
			// LeftArrow steps the switch to off.
			Tap(Panel + "/Music:OnKey:LeftArrow");
			Tap(Panel + "/Effects:OnKey:LeftArrow");
			Tap("OnOptionOK");
			Assert.Null(GameObject.Find(Panel));
			Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
			Assert.Equal(0, PlayerPrefs.GetInt("SFX"));
			Assert.False(Game().sfxEnabled);

			// Reset stands for a new run; PlayerPrefs are kept across it.
			Engine.Reset();
			LoadScene("NewTitleScene");
			Assert.False(Game().bgmEnabled);
			Assert.False(Game().sfxEnabled);
			Assert.True(Game().voiceEnabled);
			Assert.False(GameObject.FindWithTag("BGM").audio.isPlaying);
		}

		[Fact]
		public void ControlAndQualitySettingsAreStoredAndShownWhenReopened()
		{
			LoadScene("NewTitleScene");
			Tap("OnOption");
			Tap(Panel + ":OnJoystickFloating");
			Tap(Panel + "/Sensitivity:OnKey:RightArrow");
			Press(GameObject.Find(Panel + "/Button Display Quality"));
			Press(GameObject.Find(Panel + "/Display Quality/Best"));
			Press(GameObject.Find(Panel + "/Display Quality/Button OK"));
			Assert.True(Constant.isHighQualityDevice && Constant.useMetallicMaterial);
			Tap("OnOptionOK");
			Assert.Equal(1, PlayerPrefs.GetInt("Is Joystick"));
			// The floating joystick is stored as JoystickFixed 0.
			Assert.Equal(0, PlayerPrefs.GetInt("JoystickFixed"));
			// One RightArrow step gives 5.25, which the label shows rounded as 5.3.
			Assert.Equal(5.25f, PlayerPrefs.GetFloat("Accelerator Sensitivity"), 3);
			// Best is display quality 4, the checkbox checked on reopening.
			Assert.Equal(4, PlayerPrefs.GetInt("DISPLAY_QUALITY"));

			Tap("OnOption");
			UIOption option = GameObject.Find(Panel).GetComponent<UIOption>();
			Assert.False(option.joystickCheckBox[0].startsChecked);
			Assert.True(option.joystickCheckBox[1].startsChecked);
			Assert.True(option.displayQualityCheckBox[4].startsChecked);
			Assert.Equal("Sensitivity (5.3)", option.labelSensitivity.text);
		}

		[Fact]
		public void PauseStopsTimeAndASecondPauseResumes()
		{
			LoadScene("NewTitleScene");
			Tap("OnPause");
			Assert.Equal(0f, Time.timeScale);
			Assert.NotNull(GameObject.Find("Panel Pause(Clone)"));
			Tap("OnPause");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(GameObject.Find("Panel Pause(Clone)"));
		}

		[Fact]
		public void SignInFailsAndTheReminderCanBeTurnedOff()
		{
			LoadScene("NewTitleScene");
			// The sign-in reminder appears on start; OK tries to sign in, which fails here.
			Assert.True(Reminding());
			Press(Box2("Button OK"));
			Assert.Equal(Language.Get("GPGSignInFailed_msg"), TitleTests.DialogText());

			Engine.Reset();
			LoadScene("NewTitleScene");
			// Other turns the reminder off; the third run shows it stays off.
			Press(Box2("Button Other"));
			Assert.False(Reminding());

			Engine.Reset();
			LoadScene("NewTitleScene");
			Assert.False(Reminding());
		}

		[Fact]
		public void CloudSaveAndLoadReportTheServicesFailure()
		{
			LoadScene("NewTitleScene");
			Press(Box2("Button Cancel"));
			Assert.False(Reminding());
			Tap("OnOption");
			Press(GameObject.Find(Panel + "/Button Manage Save"));
			// The Rate button is disabled while the sign-in question is open.
			Assert.False(GameObject.Find(Panel + "/Button Rate").GetComponent<UIButtonMessageProp>().enabled);
			Press(Box2("Button Cancel"));
			Assert.False(Reminding());
			Assert.True(GameObject.Find(Panel + "/Button Rate").GetComponent<UIButtonMessageProp>().enabled);
			Tap(Panel + ":OnSaveProgress");
			Tap(Panel + ":OnConfirmOnSaveProgress");
			Assert.Equal(Language.Get("SaveToCloudFailed_msg"), TitleTests.DialogText());
			Tap(Panel + ":OnExit");
			Tap(Panel + ":OnLoadProgress");
			Tap(Panel + ":OnConfirmLoadProgress");
			Assert.Equal(Language.Get("LoadFromCloudFailed_msg"), TitleTests.DialogText());
		}

		[Theory]
		[InlineData(3, true)]
		[InlineData(1, false)]
		[InlineData(6, false)]
		public void MainMenuSavesExceptInTheTutorialAndMissionSix(int _missionId, bool _saved)
		{
			TitleTests.SavedCampaign(_missionId);
			LoadScene("NewTitleScene");
			SavedDataManager.Instance.myData.money = 12345;
			Tap("OnMainMenu", 3f);
			Assert.Equal(_saved, TitleTests.OnDisk().money == 12345);
			Assert.Equal(_saved ? _missionId : 0, SavedDataManager.Instance.myData.missionId);
		}
	}
}
