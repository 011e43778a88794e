/*
 * Drives the title screen: it sets display quality, starts the title music, shows or hides the
 * Continue button based on saved progress, and routes button messages to the new-game, continue,
 * exit and Google Play Games sign-in flows. Confirmations use the base class dialogs, and each
 * dialog names the method to call back on accept or cancel. Because of this, starting a new game
 * over existing progress passes through two dialogs before InitSaveFile runs. Starting or
 * continuing fades out, turns off the review reminder, records the start time and broadcasts
 * AsyncLoad for the next scene. The option panel and the sign-in manager report back through
 * static events that are subscribed in OnEnable and removed in OnDisable.
 */
using System.Collections;
using UnityEngine;

public class TitleSceneManager : SceneController
{
    public LoadScene loadScene;
    public GameObject panelBottom;
    public ReviewReminder reviewReminder;

    /// <summary>
    /// Each subscription here is matched in OnDisable, so a disabled manager gets no option or
    /// sign-in callbacks.
    /// </summary>
    void OnEnable()
    {
        UIOption.blockingInputOn += new System.Action(OptionOn);
        UIOption.blockingInputOff += new System.Action(OptionOff);

        GooglePlayServicesManager.onSignInGPGResult += onSignInGPGResult;
    }

    void OnDisable()
    {
        UIOption.blockingInputOn -= new System.Action(OptionOn);
        UIOption.blockingInputOff -= new System.Action(OptionOff);
        GooglePlayServicesManager.onSignInGPGResult -= onSignInGPGResult;
    }

    /// <summary>
    /// Runs before Start, so the constants are recalculated and the sign-in service is initialised
    /// before Start asks whether the player is logged in.
    /// </summary>
    void Awake()
    {
        Constant.Recalculate();
        GooglePlayServicesManager.Instance().GooglePlayGameServicesInit();
    }
    // Use this for initialization
    void Start()
    {
        // Detection runs only when no quality is stored yet; Set then applies the stored or
        // detected quality.
        if (!PlayerPrefs.HasKey("DISPLAY_QUALITY"))
            DisplayQuality.Detect();
        DisplayQuality.Set();

        ShipModel ship = DataManager.Instance.GetShipModel(1);		//test archetype data

        SendMessage("SetAudioClip", "SolarA");

        if (PlayerPrefs.GetInt("GameSave", 0) == 0 && PlayerPrefs.GetInt("lines", 0) == 0 || SavedDataManager.Instance.myData.missionId == 0)
        {
            EnableWidget("Button Continue", false);
        }

        // The reminder appears only for a player who is not signed in and has not turned it off.
        // Its buttons call OnSignInGPG, OnDisableGPGReminder or OnCancel on the GameController
        // object.
        if (!GooglePlayServicesManager.Instance().isLoggedIn() && GooglePlayServicesManager.Instance().isGPGReminderOn())
        {
            GPGReminderDialog(Language.Get("GPGSignInReminder"), Language.Get("GPGSignInReminder_msg"), "OnSignInGPG", "OnDisableGPGReminder", GameObject.FindGameObjectWithTag("GameController"), "OnCancel");
        }
		
		Constant.inChristmas = 0;
		PlayerPrefs.SetInt ("InChristmas", Constant.inChristmas);
    }

    /// <summary>
    /// Repeats the Start check every frame while the button exists, so the button follows changes
    /// to saved progress made while the title is shown.
    /// </summary>
    void Update()
    {
        if (GameObject.Find("Button Continue") != null)
        {
            if (PlayerPrefs.GetInt("GameSave", 0) == 0 && PlayerPrefs.GetInt("lines", 0) == 0 || SavedDataManager.Instance.myData.missionId == 0)
            {
                EnableWidget("Button Continue", false);
            }
            else
            {
                EnableWidget("Button Continue", true);
            }
        }
    }

    void OnNewGame()
    {

        loadScene.PlaySfx(SFX.Confirm);

        // Only a save with GameSave set and a non-zero mission counts as progress that needs a
        // warning; otherwise the new game starts at once.
        if (PlayerPrefs.GetInt("GameSave", 0) != 0 && SavedDataManager.Instance.myData.missionId != 0)
        {
            if (reviewReminder != null)
                reviewReminder.enabled = false;

			ConfirmDialog(Language.Get("Confirmation"), Language.Get("New Game Warning"), "OnConfirmNewGame", 0, "OnCancel");
        }
        else
        {
			StartCoroutine(InitSaveFile());
        }
    }

    /// <summary>
    /// Closes the reminder first, then shows a loading box that onSignInGPGResult removes once the
    /// service answers.
    /// </summary>
    void OnSignInGPG()
    {
        OnCancel();
        LoadingDialog(Language.Get("GPGSignIn"), Language.Get("GPGSignIn_msg"));
        GooglePlayServicesManager.Instance().signIn();
    }

    void OnDisableGPGReminder()
    {
        OnCancel();
        GooglePlayServicesManager.Instance().setGPGReminderActive(false);
    }

	void OnConfirmNewGame()
	{
		loadScene.PlaySfx(SFX.Confirm);
		ConfirmDialog(Language.Get("Confirmation"), Language.Get("New Game Warning 2"), "OnConfirmNewGameForSure", 0, "OnCancel");
	}

	/// <summary>
	/// Last step of the two-dialog chain; the open dialog is destroyed before the save is reset.
	/// </summary>
	void OnConfirmNewGameForSure()
	{
		loadScene.PlaySfx(SFX.Confirm);
        if (messageBox != null)
        {
            Destroy(messageBox);
        }
		StartCoroutine(InitSaveFile());
	}

	/// <summary>
	/// Resets the save to a fresh game. It fades out and waits 0.8 s, longer than the 0.5 s fade,
	/// then reloads the save data, writes the starting scenes and destination, sets GameSave to 2,
	/// zeroes the six tutorial flags and starts loading.
	/// </summary>
	IEnumerator InitSaveFile()
	{
		PlayerPrefs.SetString("StartGameTime", System.DateTime.Now.ToString());

        if (reviewReminder != null)
            reviewReminder.enabled = false;

        BroadcastMessage("FadeOutOnQuit", true);
        loadScene.FadeOutLoading(0.5f);
        yield return new WaitForSeconds(0.8f);
        SavedDataManager.Instance.Init("Data/Android/SavedData01", true);

        // Gives the new save a fixed default player name.
        SavedDataManager.Instance.myData.name = "James Solomon";

        SavedDataManager.Instance.ClearGMMap();

        PlayerPrefs.SetString("BattleScene", "Space_Freeport");
        PlayerPrefs.SetString("StarportOutScene", "Space_Freeport");
        PlayerPrefs.SetString("StarportScene", "StarPort_Freeport");
        PlayerPrefs.SetString("Destination", "Freeport");

        PlayerPrefs.SetInt("GameSave", 2);
        PlayerPrefs.SetInt("ToStarport", 1);

        PlayerPrefs.SetInt("BattleTutorial1", 0);
        PlayerPrefs.SetInt("BattleTutorial2", 0);
        PlayerPrefs.SetInt("MinePlantTutorial", 0);
        PlayerPrefs.SetInt("MarketTutorial", 0);
        PlayerPrefs.SetInt("IATutorial", 0);
        PlayerPrefs.SetInt("ShipyardTutorial", 0);


        // Loading is requested before resources are unloaded, and the coroutine waits for the
        // unload to end.
        BroadcastMessage("AsyncLoad", "StarportOutScene");
        yield return SceneController.UnloadResources();
    }

    /// <summary>
    /// Continues from the current mission: a tutorial mission loads its own start scene, and any
    /// other mission loads the map. Unlike InitSaveFile, it starts the unload and the load without
    /// waiting for the fade.
    /// </summary>
    void OnContinue()
    {
        Debug.Log("OnContinue" + SavedDataManager.Instance.myData.missionId);
        CoreMission cm = StoryController.getCurrentMission();

        if (reviewReminder != null)
            reviewReminder.enabled = false;

        loadScene.PlaySfx(SFX.Confirm);

        loadScene.FadeOutLoading(0.5f);

        PlayerPrefs.SetInt("ToStarport", 1);
        StartCoroutine(SceneController.UnloadResources());
        BroadcastMessage("FadeOutOnQuit", false);

        PlayerPrefs.SetString("StartGameTime", System.DateTime.Now.ToString());
        if (cm.isTutorial)
            BroadcastMessage("AsyncLoad", cm.startScene);
        else
            BroadcastMessage("AsyncLoad", "MapScene");

        PlayHavenManager.instance.ContentRequest("start_game");
    }

    /// <summary>
    /// While the options panel is open, its main-menu button and the title's bottom panel are
    /// hidden and the review reminder is paused; OptionOff restores the panel and the reminder.
    /// </summary>
    void OptionOn()
    {
		GameObject opt = GameObject.FindWithTag("PanelOption");
		if (opt != null) 
		{
			UIOption uiOption = opt.GetComponent<UIOption> ();
			if (uiOption != null && uiOption.btnMainMenu != null)
			{
				uiOption.btnMainMenu.SetActiveRecursively (false);
			}
		}
        panelBottom.SetActiveRecursively( false );
        
        if (reviewReminder != null)
            reviewReminder.enabled = false;
    }

    void OptionOff()
    {
        panelBottom.SetActiveRecursively( true );
        
        if (reviewReminder != null)
            reviewReminder.enabled = true;
    }

    void OnExitGame()
    {
		ConfirmDialog(Language.Get("Confirmation"), Language.Get("Are you sure to exit game?"), "OnConfirmExitGame", 0, "OnCancel");
    }

    void OnConfirmExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Called by the sign-in manager with the outcome. The loading box from OnSignInGPG is closed
    /// and a result dialog is shown, naming the player on success; both dialogs close through
    /// OnCloseGPGSigninUIComponent on this object.
    /// </summary>
    void onSignInGPGResult(bool result)
    {
        Debug.Log(string.Format("onSignInGPGResult({0})", result));
        OnDisableLoadingBox();
        if (result)
        {
            MessageDialog(Language.Get("GPGSignInSucceeded"), string.Format(Language.Get("GPGSignInSucceeded_msg"), GooglePlayServicesManager.Instance().getPlayerName()), "OnCloseGPGSigninUIComponent", this.gameObject);
        }
        else
        {
            MessageDialog(Language.Get("GPGSignInFailed"), Language.Get("GPGSignInFailed_msg"), "OnCloseGPGSigninUIComponent", this.gameObject);
        }
    }

    /// <summary>
    /// Clears messageBox after destroying it, so a second call does nothing.
    /// </summary>
    void OnCloseGPGSigninUIComponent()
    {
        if (messageBox != null)
        {
            Debug.Log("Destroy msgBox");
            UIMessageBoxNew mb = messageBox.GetComponent<UIMessageBoxNew>();
            mb.Destroy();
            messageBox = null;
        }
    }
}
