/*
 * Runs the options panel. Awake loads the audio, y-axis, control-mode, sensitivity and
 * display-quality settings from PlayerPrefs into the widgets. Each change handler writes the new
 * value back and announces it, either through the static events or by a broadcast to the
 * GameController object. The panel also manages Google Play cloud save, load and sign-in through
 * dialog prefabs it instantiates under the Center object, and their buttons call back into
 * handlers named here by string. The msgBox, confirmBox, dialogBox and loadingBox fields track the
 * open dialogs, OnExit closes them one at a time, and isBlockingUIActive keeps them open while a
 * cloud operation is pending.
 */
using UnityEngine;

public class UIOption : SceneController
{
	public int bgmValue;
	public int sfxValue;
	public int voiceValue;
	public int yaxisValue;
	public float sensitivity;
	
	public bool isJoystick;
	public bool isJoystickFixed; 
	
	public UISlider bgmControl;
	public UISlider sfxControl;
	public UISlider voiceControl;
	public UISlider yaxisControl;
	public UISlider sensitivityControl;
	
	public UICheckboxProp[] joystickCheckBox;
	public UICheckboxProp[] displayQualityCheckBox;
	
	public GameObject displayQualityBox;
	public GameObject btnMainMenu;
	public GameObject btnManageSave; 
	public GameObject displayQualityPanel;
	public GameObject btnBack;
	public GameObject btnResetFacebookUnlock;
	
	public UILabel labelSensitivity; 
	
	public float accelerationX;
	public float accelerationY; 
	public float accelerationZ; 
	
	private GameObject gameController;
	protected GameObject dialogBox;
	protected GameObject confirmBox;
	protected GameObject msgBox; 
	protected GameObject loadingBox;
	private GameObject _panelOption;
	
	/// <summary>
	/// These static events let other components react to the panel opening or closing, to input
	/// blocking, and to control changes without holding a reference to the panel.
	/// </summary>
	public static event System.Action onOptionOn;
	public static event System.Action onOptionOff;
	public static event System.Action blockingInputOn;
	public static event System.Action blockingInputOff;
	public static event System.Action yaxisControlChanged;
	public static event System.Action joystickActive;
	public static event System.Action acceleratorActive;
	public static event System.Action acceleratorSensitivityChanaged;
	public static event System.Action acceleratorCalibrated;
	
	/// <summary>
	/// Opening the panel blocks input and restores the system sleep timeout. The three cloud
	/// callbacks are subscribed only while the panel is enabled, and OnDisable removes exactly
	/// these three so they are not added twice.
	/// </summary>
	void OnEnable(){
		if(blockingInputOn != null)
		{
			blockingInputOn();
		}
		if(onOptionOn != null)
		{
			onOptionOn();
		}
		
		
		Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
		
	
		GooglePlayServicesManager.onLoadFromCloudResult += onLoadFromCloudResult;
		GooglePlayServicesManager.onSaveToCloudResult += onSaveToCloudResult;
		GooglePlayServicesManager.onSignInGPGResult += onSignInGPGResult;
	}
	
	
	void OnDisable(){
		if(blockingInputOff != null)
		{
			blockingInputOff();
		}
		if(onOptionOff != null)
		{
			onOptionOff();
		}
		
		// Closing the panel keeps the screen awake again.
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		
		GooglePlayServicesManager.onLoadFromCloudResult -= onLoadFromCloudResult;
		GooglePlayServicesManager.onSaveToCloudResult -= onSaveToCloudResult;
		GooglePlayServicesManager.onSignInGPGResult -= onSignInGPGResult;
	}
	
	void Awake ()
	{ 
		// Audio defaults to on (1) and the y-axis to 0 when no value has been saved.
		bgmValue = PlayerPrefs.GetInt ("BGM", 1);
		sfxValue = PlayerPrefs.GetInt ("SFX", 1);
		voiceValue = PlayerPrefs.GetInt ("VOICE", 1);
		yaxisValue = PlayerPrefs.GetInt ("YAXIS", 0);
		
		bgmControl.sliderValue = bgmValue;
		sfxControl.sliderValue = sfxValue;
		voiceControl.sliderValue = voiceValue;
		yaxisControl.sliderValue = yaxisValue;
		
		gameController = GameObject.FindWithTag("GameController");
		
		_panelOption = GameObject.FindWithTag("PanelOption");
		// The panel starts 1000 units above its rest position and slides down to the origin over
		// 0.3 seconds.
		transform.localPosition = new Vector3 (0.0f, 1000.0f, 0.0f);
		TweenPosition.Begin (this.gameObject, 0.3f, Vector3.zero); 
			
		// Both flags default to on, so a first run uses the fixed joystick.
		isJoystick = PlayerPrefs.GetInt ("Is Joystick", 1) > 0? true: false; 
		isJoystickFixed = PlayerPrefs.GetInt ("JoystickFixed", 1) > 0? true: false; 
		
		// The three boxes cover exclusive modes: index 0 is the fixed joystick, 1 the floating
		// joystick and 2 the accelerometer. Exactly one of them starts checked.
		joystickCheckBox [0].startsChecked = isJoystick && isJoystickFixed; 
		joystickCheckBox [1].startsChecked = isJoystick && !isJoystickFixed; 
		joystickCheckBox [2].startsChecked = !isJoystick; 
		
		sensitivity = PlayerPrefs.GetFloat ("Accelerator Sensitivity", 4.0f);
		// Sensitivity is stored on a scale ten times the slider's, so the default 4.0 puts the
		// slider at 0.4.
		sensitivityControl.sliderValue = sensitivity/10.0f; 
		labelSensitivity.text = string.Format (Language.Get ("Sensitivity (0.0)"), sensitivity); 
		
		StoryController storyController = gameController != null ? gameController.GetComponent<StoryController>() : null;
		// The main menu button is hidden during the tutorial. A missing GameController or
		// StoryController leaves it visible.
		if(storyController != null && storyController.isTutorial && btnMainMenu != null)
		{
			btnMainMenu.SetActiveRecursively (false); 
		}
		
		// The box whose index equals the stored quality starts checked. With nothing saved, GetInt
		// returns 0, so the first box is checked.
		for(int i = 0; i < displayQualityCheckBox.Length; i++)
		{
			if(PlayerPrefs.GetInt ("DISPLAY_QUALITY") == i)
			{
				displayQualityCheckBox[i].startsChecked = true; 	
			}
		}
	}
	
	void Start ()
	{
		if(Debug.isDebugBuild)
		{
    		Debug.Log ("This is a debug build!");
			btnResetFacebookUnlock.active = true;
		}
	}
	
	/// <summary>
	/// The slider value is truncated to an int before it is compared and stored, so 0.99 counts as
	/// 0. Listeners get true for any positive value. OnSFXChanged and OnVoiceChanged follow the
	/// same pattern.
	/// </summary>
	void OnBGMChanged ()
	{
		if(bgmValue != (int)bgmControl.sliderValue)
		{
			bgmValue = (int)bgmControl.sliderValue;
			PlayerPrefs.SetInt ("BGM", bgmValue); 
			if(gameController != null)
			{
				gameController.BroadcastMessage ("OnBgmSetttingUpdated", bgmValue > 0? true: false); 
			}
		}
	}
	
	void OnSFXChanged ()
	{
		if(sfxValue != sfxControl.sliderValue)
		{
			sfxValue = (int)sfxControl.sliderValue;
			PlayerPrefs.SetInt ("SFX", sfxValue); 
			if(gameController != null)
			{
				gameController.BroadcastMessage ("OnSfxSetttingUpdated", sfxValue > 0? true: false); 
			}
		}
	}
	
	void OnVoiceChanged ()
	{
		if(voiceValue != voiceControl.sliderValue)
		{
			voiceValue = (int)voiceControl.sliderValue;
			PlayerPrefs.SetInt ("VOICE", voiceValue); 
			if(gameController != null)
			{
				gameController.BroadcastMessage ("OnVoiceSetttingUpdated", voiceValue > 0? true: false ); 
			}
		}
	}
	
	void OnYasisChanged ()
	{
		if(yaxisValue != yaxisControl.sliderValue)
		{
			// Unlike the audio handlers, this handler raises the yaxisControlChanged event instead
			// of broadcasting to the GameController.
			yaxisValue = (int)yaxisControl.sliderValue;
			PlayerPrefs.SetInt ("YAXIS", yaxisValue); 
			if(yaxisControlChanged != null)
			{
				yaxisControlChanged(); 	
			}
		}
	}
	
	void Update ()
	{
	}
	
	/// <summary>
	/// Each joystick mode writes both keys, which Awake reads to pick the checked box.
	/// OnAccelerator leaves JoystickFixed as it was, because Awake ignores that key while Is
	/// Joystick is 0.
	/// </summary>
	void OnJoystickFixed(){
		Debug.Log ("OnJoystickFixed"); 
		isJoystick = true; 
		PlayerPrefs.SetInt ("Is Joystick", 1);
		PlayerPrefs.SetInt ("JoystickFixed", 1);
	
		if(joystickActive != null)
		{
			joystickActive();				
		}
	} 
	
	void OnJoystickFloating(){
		isJoystick = true; 
		PlayerPrefs.SetInt ("Is Joystick", 1);
		PlayerPrefs.SetInt ("JoystickFixed", 0);
				
		if(joystickActive != null)
		{
			joystickActive();						
		}			
	}
	
	void OnAccelerator(){
		isJoystick = false; 
		PlayerPrefs.SetInt ("Is Joystick", 0);
		
		if(acceleratorActive != null)
		{
			acceleratorActive();	
		}
	}
	
	
	void OnSensitivityChanged()
	{
		if(sensitivity != sensitivityControl.sliderValue)
		{
			// The slider value is scaled by ten before it is saved and shown, so a slider value of
			// 0.55 is saved as 5.5.
			sensitivity = sensitivityControl.sliderValue * 10.0f; 
			PlayerPrefs.SetFloat ("Accelerator Sensitivity", sensitivity);
			
			if(acceleratorSensitivityChanaged != null)
			{
				acceleratorSensitivityChanaged();
			}
			
			labelSensitivity.text = string.Format (Language.Get ("Sensitivity (0.0)"), sensitivity); 
		}
	}
	void OnCalibration()
 	{
		// The panel buttons stay disabled until the player confirms the calibration message.
		setButtonActive(false);
		MessageDialog(Language.Get("Info"), Language.Get("Calibration Message"), "OnCalibrateConfirmed",this.gameObject);
	}
	
	void OnCalibrateConfirmed ()
	{
		setButtonActive (true);
		// The current accelerometer reading becomes the saved reference pose. Each axis is stored
		// before the calibration event is raised.
		accelerationX = Input.acceleration.x;
		accelerationY = Input.acceleration.y; 
		accelerationZ = Input.acceleration.z; 
		
		PlayerPrefs.SetFloat("accelerationX", accelerationX); 
		PlayerPrefs.SetFloat("accelerationY", accelerationY); 
		PlayerPrefs.SetFloat("accelerationZ", accelerationZ); 
		
		if(acceleratorCalibrated != null)
		{
			acceleratorCalibrated();
		}
		 
		OnOKHelper();
	}
	
	void OnSetDisplayQuality ()
	{
		setButtonActive (false);
		displayQualityPanel.SetActive (true); 
	}
	
	void OnSetDisplayQualityOK ()
	{
		setButtonActive (true);
		displayQualityPanel.SetActive (false); 
		DisplayQuality.Set(); 
	}
	
	/// <summary>
	/// The quality handlers only write DISPLAY_QUALITY, from 0 for fastest up to 4 for best.
	/// Nothing is applied until OnSetDisplayQualityOK calls DisplayQuality.Set.
	/// </summary>
	void OnAssignDisplayQualityFastest ()
	{
		PlayerPrefs.SetInt("DISPLAY_QUALITY", 0); 
	}
	
	void OnAssignDisplayQualityFair ()
	{
		PlayerPrefs.SetInt("DISPLAY_QUALITY", 1); 	
	}
	
	void OnAssignDisplayQualityNormal ()
	{
		PlayerPrefs.SetInt("DISPLAY_QUALITY", 2); 	
	}
	
	void OnAssignDisplayQualityGood ()
	{
		PlayerPrefs.SetInt("DISPLAY_QUALITY", 3); 	
	}
	
	void OnAssignDisplayQualityBest ()
	{
		PlayerPrefs.SetInt("DISPLAY_QUALITY", 4); 	
	}
	
	/// <summary>
	/// Enables or disables every UIButtonMessageProp under the PanelOption object, so the panel
	/// ignores clicks while a dialog covers it. The buttons come back through OnCloseMsgbox,
	/// OnCloseGPGSigninUIComponent, OnSetDisplayQualityOK, or OnExit when it closes the progress
	/// dialog.
	/// </summary>
	void setButtonActive (bool state){
		UIButtonMessageProp[] buttons =  GameObject.FindGameObjectWithTag("PanelOption").GetComponentsInChildren<UIButtonMessageProp>();
		if(buttons!=null){
			for(int i=0;i<buttons.Length;i++){
				buttons[i].enabled = state;
			}
		}
	}
	
	void OnManageGameSave() {
		Debug.Log ("OnManageGameSave");
		// Cloud save management is offered only from NewTitleScene. Elsewhere a notice is shown,
		// and OnCloseMsgbox re-enables the panel when it is dismissed.
		if(Application.loadedLevelName!="NewTitleScene"){
			setButtonActive(false);
			MessageDialog(Language.Get("GPGDialogDisabled"), Language.Get("GPGDialogDisabled_msg"),_panelOption,"OnCloseMsgbox");
			return;
		}	
		
		// A signed-in player gets the save/load dialog. Otherwise a confirm dialog appears whose
		// OK starts sign-in and whose cancel closes it and re-enables the panel.
		if(GooglePlayServicesManager.Instance().isLoggedIn()){
			GameProgressDialog(Language.Get("manageGameSave"), Language.Get("manageGameSave_msg"),_panelOption);
		}else{
			setButtonActive(false);
			ConfirmDialogWithCustomReceiver(Language.Get("GPGRequireSignIn"), Language.Get("GPGRequireSignIn_msg"),"onCallSignInDialog",_panelOption,"OnCloseGPGSigninUIComponent");
		}
		
	}
	
	public void showAchievements(){
		if(GooglePlayServicesManager.Instance().isLoggedIn()){
			GameCenterScript.Instance.ShowAchievements();
		}else{
			ConfirmDialogWithCustomReceiver(Language.Get("GPGRequireSignIn"), Language.Get("GPGRequireSignIn_msg"),"onCallSignInDialog",_panelOption);
		}
	}
	
	public void showLeaderboards(){
		if(GooglePlayServicesManager.Instance().isLoggedIn()){
			GameCenterScript.Instance.ShowLeaderBoard();
		}else{
			ConfirmDialogWithCustomReceiver(Language.Get("GPGRequireSignIn"), Language.Get("GPGRequireSignIn_msg"),"onCallSignInDialog",_panelOption);			
		}
	}
	
	/// <summary>
	/// Closes the confirm box first, then shows a loading box that stays until onSignInGPGResult
	/// removes it.
	/// </summary>
	void onCallSignInDialog(){
		OnExit();
		LoadingDialog(Language.Get("GPGSignIn"),Language.Get("GPGSignIn_msg"));
		GooglePlayServicesManager.Instance().signIn();
	}
	
	void onLoadFromCloudResult (bool result){
		logMsg(string.Format("onLoadFromCloudResult({0})",result));
		// The blocking flag is cleared first so the result dialog's OnExit can close boxes again.
		// A successful load leads to OnRestartGame, which quits the application.
		isBlockingUIActive = false;
		OnDisableLoadingBox();
		if(result){
			MessageDialog(Language.Get("OPERATION SUCCEEDED"),Language.Get("LoadFromCloudSucceeded_msg"),_panelOption,"OnRestartGame");
		}else{
			MessageDialog(Language.Get("OPERATION FAILED"),Language.Get("LoadFromCloudFailed_msg"),_panelOption,"OnExit");
		}
	}
	void onSaveToCloudResult (bool result){
		logMsg(string.Format("onSaveToCloudResult({0})",result));
		isBlockingUIActive = false;
		OnDisableLoadingBox();		
		if(result){
			MessageDialog(Language.Get("OPERATION SUCCEEDED"),Language.Get("SaveToCloudSucceeded_msg"),_panelOption,"OnExit");
		}else{
			MessageDialog(Language.Get("OPERATION FAILED"),Language.Get("SaveToCloudFailed_msg"),_panelOption,"OnExit");
		}
	}
	
	void onSignInGPGResult (bool result){
		logMsg(string.Format("onSignInGPGResult({0})",result));
		OnDisableLoadingBox();
		if(result){
			// Either outcome closes through OnCloseGPGSigninUIComponent, which also re-enables the
			// panel buttons.
			MessageDialog(Language.Get("GPGSignInSucceeded"),string.Format(Language.Get("GPGSignInSucceeded_msg"),GooglePlayServicesManager.Instance().getPlayerName()),_panelOption,"OnCloseGPGSigninUIComponent");
		}else{
			MessageDialog(Language.Get("GPGSignInFailed"),Language.Get("GPGSignInFailed_msg"),_panelOption,"OnCloseGPGSigninUIComponent");
		}
			
	}
	void OnCloseMsgbox(){
		OnExit();
		setButtonActive(true);
	}
	
	bool isBlockingUIActive = false;
	/// <summary>
	/// Each call closes at most one box, in the order message box, confirm box, then progress
	/// dialog, and only closing the progress dialog re-enables the panel. While a cloud operation
	/// is pending the method does nothing. The loading box is closed only by OnDisableLoadingBox.
	/// </summary>
	void OnExit(){
		if(isBlockingUIActive)return;
		if(msgBox != null){
			logMsg("Destroy msgBox");
			UIMessageBoxNew box = msgBox.GetComponent<UIMessageBoxNew>();
			box.Destroy(0);
			msgBox = null;
		}else if(confirmBox != null){
			logMsg("Destroy confirmBox");
			UIMessageBoxNew box = confirmBox.GetComponent<UIMessageBoxNew>();
			box.Destroy(0);
			confirmBox = null;	
		}else if(dialogBox != null){
			logMsg("Destroy dialogBox");
			UIMessageBoxNew box = dialogBox.GetComponent<UIMessageBoxNew>();
			box.Destroy(0);
			dialogBox = null;
			setButtonActive(true);
		}
	}
	
	void OnCloseGPGSigninUIComponent(){
		OnExit();
		setButtonActive(true);
	}
	
	
	void OnRestartGame(){
		logMsg("OnRestartGame");
		Application.Quit();
	}
	
	void OnDisableLoadingBox(){
		if(loadingBox != null){
			logMsg("Destroy loadingBox");
			UIMessageBoxNew box = loadingBox.GetComponent<UIMessageBoxNew>();
			box.Destroy(0);
			loadingBox = null;
		}
	}

	void OnSaveProgress(){
		logMsg("OnSaveProgress");
		ConfirmDialogWithCustomReceiver(Language.Get("Warning"),Language.Get("OverwriteCloudSave_msg"),"OnConfirmOnSaveProgress",_panelOption);
	}
	
	void OnLoadProgress(){
		logMsg("OnLoadProgress");
		// There is no local progress when both GameSave and lines are 0, or when missionId is 0.
		// In that case the warning is about restoring a save; otherwise it is about overwriting
		// the local save.
		if((PlayerPrefs.GetInt ("GameSave", 0) == 0 && PlayerPrefs.GetInt ("lines", 0) == 0) || SavedDataManager.Instance.myData.missionId==0) {
			ConfirmDialogWithCustomReceiver(Language.Get("Warning"),Language.Get("ConfirmRestoreSave_msg"),"OnConfirmLoadProgress",_panelOption);
		}else{
			ConfirmDialogWithCustomReceiver(Language.Get("Warning"),Language.Get("OverwriteLocalSave_msg"),"OnConfirmLoadProgress",_panelOption);
		}
	}
	
	void OnConfirmOnSaveProgress(){
		logMsg("OnConfirmOnSaveProgress");
		// OnExit runs before the flag is set, so the confirm box still closes. The loading box
		// then stays until the cloud result arrives.
		OnExit();
		LoadingDialog(Language.Get("Saving Progress"),Language.Get("saveprogress_msg"));
		isBlockingUIActive = true;
		GooglePlayServicesManager.Instance().saveToCloud();	
	}
	void OnConfirmLoadProgress(){
		logMsg("OnConfirmLoadProgress");
		OnExit();
		LoadingDialog(Language.Get("Loading Progress"),Language.Get("loadprogress_msg"));
		isBlockingUIActive = true;
		GooglePlayServicesManager.Instance().loadFromCloud();
	}

	public void GameProgressDialog(string _title, string _message, GameObject btnTarget = null, string _saveCommand = "OnSaveProgress", string _loadCommand = "OnLoadProgress", string _cancelCommand="OnExit")
	{
		setButtonActive (false);
		if(dialogBox != null) 
			Destroy (dialogBox); 
		
		Transform theCenter = GameObject.FindGameObjectWithTag("Center").transform;
		dialogBox = InstantiateObject ("UI/Widgets/ManageGameProgressBox", theCenter, Vector3.zero, Vector3.zero, Vector3.one); 
		
		// This local msgBox shadows the field of the same name, so the field keeps tracking only
		// the boxes made by MessageDialog.
		UIMessageBoxNew msgBox = dialogBox.GetComponent<UIMessageBoxNew>();
		msgBox.guiTitle.text = _title;
		msgBox.guiMessages [0].text = _message; 
		
		// The buttons are wired by index: 0 saves, 1 cancels and 2 loads. All three get the same
		// target when one is given.
		msgBox.buttons [0].functionName = _saveCommand; 
		msgBox.buttons [1].functionName = _cancelCommand;
		msgBox.buttons [2].functionName = _loadCommand; 
				
		if(btnTarget != null)
		{
			msgBox.buttons [0].target = btnTarget; 
			msgBox.buttons [1].target = btnTarget; 	
			msgBox.buttons [2].target = btnTarget;	
		}
		
		// The save button is disabled under the same no-local-progress test that OnLoadProgress
		// uses.
		if(((PlayerPrefs.GetInt("GameSave", 0) == 0 && PlayerPrefs.GetInt("lines", 0) == 0) || SavedDataManager.Instance.myData.missionId==0)) {
			EnableWidget ("Button Save", false);
		}
		msgBox.Show ();
	}
	
	public void MessageDialog(string _title, string _message, GameObject buttonTarget = null, string _okCommand = "OnExit")
	{
		// Any earlier message box is destroyed before the new one replaces it. uiParent is looked
		// up once by the Center tag and then reused. With no target given, the OK button keeps the
		// prefab's own target.
		if(msgBox != null) Destroy (msgBox); 
		if(uiParent == null) uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		msgBox = InstantiateObject ("UI/Widgets/MessageBox", uiParent, Vector3.zero, Vector3.zero, Vector3.one);
		
		UIMessageBoxNew _messageBox = msgBox.GetComponent<UIMessageBoxNew>();
		_messageBox.guiTitle.text = _title;
		_messageBox.guiMessages [0].text = _message; 
		
		_messageBox.buttons [0].functionName = _okCommand; 
		if(buttonTarget != null)
		{
			_messageBox.buttons [0].target = buttonTarget; 	
		}
		
		_messageBox.Show ();
	}
	
	public void ConfirmDialogWithCustomReceiver(string _title, string _message, string _okCommand, GameObject buttonTarget = null, string _cancelCommand="OnExit")
	{
		// As with the message box, the previous confirm box is destroyed first. Both buttons share
		// the target when one is given, and cancel defaults to OnExit.
		if(confirmBox != null) Destroy (confirmBox); 
		if(uiParent == null) uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		confirmBox = InstantiateObject ("UI/Widgets/ConfirmBox2", uiParent, Vector3.zero, Vector3.zero, Vector3.one);
		
		UIMessageBoxNew _messageBox2 = confirmBox.GetComponent<UIMessageBoxNew>();
		_messageBox2.guiTitle.text = _title;
		_messageBox2.guiMessages [0].text = _message; 
		
		_messageBox2.buttons [0].functionName = _okCommand; 
		_messageBox2.buttons [1].functionName = _cancelCommand; 
		
		if(buttonTarget != null)
		{
			_messageBox2.buttons [0].target = buttonTarget;
			_messageBox2.buttons [1].target = buttonTarget;
		}
		
		_messageBox2.Show ();
	}

	public void LoadingDialog(string _title, string _message)
	{
		// The loading box has no buttons wired here. It stays until OnDisableLoadingBox destroys
		// it or a later LoadingDialog call replaces it.
		if(loadingBox != null) Destroy (loadingBox); 
		if(uiParent == null) uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		loadingBox = InstantiateObject ("UI/Widgets/LoadingBox", uiParent, Vector3.zero, Vector3.zero, Vector3.one);
		
		UIMessageBoxNew _messageBox = loadingBox.GetComponent<UIMessageBoxNew>();
		_messageBox.guiTitle.text = _title;
		_messageBox.guiMessages [0].text = _message; 
		
		_messageBox.Show ();
	}
	
	/// <summary>
	/// Prefixes each log line so this panel's messages can be told apart from other output.
	/// </summary>
	private void logMsg(object obj){
		Debug.Log ("_______________UIOption:"+obj);
	}
}
