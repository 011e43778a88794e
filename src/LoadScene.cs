/*
 * Runs the audio and scene-exit side of a game scene: background music, sound effects, voice
 * lines, a pause menu, popups for options, credits, ending and help, and fading out before the
 * next scene loads. Audio goes through a listener object, found by tag or instantiated from
 * Resources and parented to the main camera. Music lives on a separate object tagged BGM, which is
 * reused when it already holds the wanted clip. To leave a scene, a FadeOut variant sets
 * isFadingOut, AsyncLoad records the target, and Update later broadcasts OnQuit and then loads it.
 * Static events report pause, option, ending and voice-finished changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Aperture;
public class LoadScene : SceneController {
	/// <summary>
	/// Seconds counted by Update while isFadingOut. The fade-out variants start it at 0 or 0.5, so
	/// Update's 0.8 s threshold comes after 0.8 s or 0.3 s.
	/// </summary>
	private float accumulatedTime;
	/// <summary>
	/// This flag and quitSent are never reset, so the OnQuit broadcast and the scene load each
	/// happen at most once per instance.
	/// </summary>
	private bool sceneLoaded;
	private bool quitSent;
	/// <summary>
	/// Set by the first AsyncLoad and never cleared here, so later calls cannot change the target
	/// scene.
	/// </summary>
	private bool isLoading;
	/// <summary>
	/// Cached AudioSource of the current music object. When it is set, SetAudioClipAsync changes it
	/// in place instead of searching by tag.
	/// </summary>
	private AudioSource audioBject;
	private bool isFadingOut;
	/// <summary>
	/// Empty means no load was requested, and Update only starts a load when this is not empty.
	/// </summary>
	private string nextScene = string.Empty;
	/// <summary>
	/// These three flags are overwritten from the PlayerPrefs keys BGM, SFX and VOICE (default 1,
	/// meaning on) by several methods, so Inspector values do not last.
	/// </summary>
	public bool bgmEnabled = true;
	public bool sfxEnabled = true;
	public bool voiceEnabled = true;
	/// <summary>
	/// Clip name under Resources/BGM. It is compared with clip.name to decide whether an existing
	/// music object already holds the wanted track.
	/// </summary>
	string bgmSource = string.Empty;
	GameObject bgmObject;
	public GameObject engineFireSoundObject;
	public Bgm bgm;
	/// <summary>
	/// Last play time for each sfx index, used by PlaySfx for throttling. With 100 entries, indexes
	/// passed to PlaySfx must be 0 to 99.
	/// </summary>
	float[] lastSfxTime = new float[100];
	public GameObject listenerObject;
	StarMap2DManager starMap;
	GameObject credit;
	public UIDisplayQueue guiGameCenter;
	public AudioSource audioSfx;
	public AudioSource audioVl;
	public UICamera uiCamera;
	/* POPUP */
	GameObject panelCredit;
	GameObject pauseMenu;
	bool isPaused;
	public GameObject panelHelp;
	public UIFullScreen panelLoading;
	public UIFullScreen panelSaving;
	public UIFullScreen panelBlack;
	/// <summary>
	/// Raised by Update once, 0.5 s after a voice line started by PlayVl has stopped playing.
	/// </summary>
	public static event System.Action vlPLayFinished;

	public static event System.Action onOptionOn;
	public static event System.Action onOptionOff;
	/// <summary>
	/// Receives true when the game pauses and false when it resumes.
	/// </summary>
	public static event System.Action<bool> onPauseEvent;
	public static event System.Action onGameEndingOn;
	public static event System.Action onGameEndingOff;
	bool displayUI = true;

	bool isPlayingVl = false;
	/// <summary>
	/// Time since the voice source stopped. PlayVl resets it, and Update compares it with 0.5 s.
	/// </summary>
	float vlFinishedTimeElapse = 0.0f;

	/* ---------------------------------------------------------------------------------- */
	private void OnEnable() {
		// Each subscription here is undone in OnDisable, so the static events stop calling this
		// instance once it is disabled.
		UIOption.acceleratorActive += AdjustAutorotation;
		UIOption.joystickActive += AdjustAutorotation;

		StarportOutManager.onChristmasSetting += AdjustSoundIfNecessary;
		StarportSceneManagerNew.onChristmasSetting += AdjustSoundIfNecessary;
	}
	/* ---------------------------------------------------------------------------------- */
	private void OnDisable() {
		UIOption.acceleratorActive -= AdjustAutorotation;
		UIOption.joystickActive -= AdjustAutorotation;

		StarportOutManager.onChristmasSetting -= AdjustSoundIfNecessary;
		StarportSceneManagerNew.onChristmasSetting -= AdjustSoundIfNecessary;
	}
	/* ---------------------------------------------------------------------------------- */
	public void PlaySfx(int i) {
		if (sfxEnabled == true) {
			float currentTime = Time.time;
			if (audioSfx != null && bgm != null && ((currentTime - lastSfxTime[i]) > bgm.sfxRepeatLimit[i])) {
				// When Constant.inChristmas is 1, indexes 0 and 1 play clip 55 instead, but the
				// throttle time is still stored under i.
				if (Constant.inChristmas == 1
				    && i <= 1) {
					audioSfx.PlayOneShot(bgm.sfx[55]); //SEPCIAL
				} else {
					audioSfx.PlayOneShot(bgm.sfx[i]);
				}
				lastSfxTime[i] = currentTime;
			}
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void PlayVl(int i) {
		if (voiceEnabled == true) {
			// Builds the listener first when no voice source has been cached yet.
			if (audioVl == null) {
				InitListenerObjectIfNecessary();
			}
			if (audioVl != null) {
				isPlayingVl = true;
				audioVl.clip = Resources.Load(string.Format("Voice/vl{0:000}",i)) as AudioClip;
				
				audioVl.Play();
				vlFinishedTimeElapse = 0.0f;
			}
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void StopVl() {
		Debug.Log("StopVl");
		if (voiceEnabled == true) {
			if (audioVl != null) {
				isPlayingVl = false;
				audioVl.clip = null;
				audioVl.Stop();
			}
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void SetBgmParent() {
		InitListenerObjectIfNecessary();
		if (listenerObject != null) {
			bgmObject.transform.parent = listenerObject.transform;
			bgmObject.transform.localPosition = Vector3.zero;
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public IEnumerator SetAudioClipReserveTimeAsync(int _sfxId = -1) {
		float _time = 0f;
		bool objectFound = false;
		GameObject[] _bgmObjects = GameObject.FindGameObjectsWithTag("BGM");
		for (int i = 0; i < _bgmObjects.Length; i++) {
			if (_bgmObjects[i].audio != null) {
				if (_bgmObjects[i].audio.clip != null) {
					if (_bgmObjects[i].audio.clip.name == bgmSource) {
						objectFound = true;
						bgmObject = _bgmObjects[i];
						audioBject = bgmObject.GetComponent<AudioSource>();
						_time = audioBject.time;
						bgm = bgmObject.GetComponent<Bgm>();
						break;
					} else {
						bgmObject = _bgmObjects[i];
						audioBject = bgmObject.GetComponent<AudioSource>();
						_time = audioBject.time;
						bgm = bgmObject.GetComponent<Bgm>();
						bgm.FadeNow(1.5f, Fade.Out, true);
					}
				}
			}
		}
		// Fades out whatever music object was last adopted, or the one cached from earlier, before
		// its replacement starts.
		if (objectFound == false) {
			if (bgm != null) {
				bgm.FadeNow(1.0f, Fade.Out, true);
			}
			bgmObject = Instantiate(Resources.Load("Main Game UI/BgmObject"), Vector3.zero, Quaternion.identity) as GameObject;
			audioBject = bgmObject.GetComponent<AudioSource>();
			audioBject.clip = Resources.Load(string.Format("BGM/{0}", bgmSource)) as AudioClip;
			audioBject.Play();
			audioBject.loop = true;
			audioBject.time = _time;
			bgm = bgmObject.GetComponent<Bgm>();
			// -1 means no sound effect. SetAudioClipReserveTimeWithSfx passes 22, which plays
			// through the normal PlaySfx throttle.
			if (_sfxId != -1) {
				PlaySfx(_sfxId);
			}
			SetBgmParent();
		}
		yield return new WaitForFixedUpdate();
	}
	/* ---------------------------------------------------------------------------------- */
	public IEnumerator SetAudioClipAsync(bool _fadeIn = true) {
		Debug.Log("SetAudioClipAsync");
		if (audioBject == null) {
			bool objectFound = false;
			GameObject[] _bgmObjects = GameObject.FindGameObjectsWithTag("BGM");
			for (int i = 0; i < _bgmObjects.Length; i++) {
				if (_bgmObjects[i].audio != null) {
					if (_bgmObjects[i].audio.clip != null) {
						if (_bgmObjects[i].audio.clip.name == bgmSource) {
							objectFound = true;
							bgmObject = _bgmObjects[i];
							audioBject = bgmObject.GetComponent<AudioSource>();
							bgm = bgmObject.GetComponent<Bgm>();
							break;
						} else {
							Debug.Log("SetAudioClipAsync fading out");
							bgmObject = _bgmObjects[i];
							audioBject = bgmObject.GetComponent<AudioSource>();
							bgm = bgmObject.GetComponent<Bgm>();
							bgm.FadeNow(1.0f, Fade.Out, true);
						}
					}
				}
			}
			// No BGM-tagged object holds the wanted clip, so a new music object is created,
			// playing from the start.
			if (objectFound == false) {
				bgmObject = Instantiate(Resources.Load("Main Game UI/BgmObject"), Vector3.zero, Quaternion.identity) as GameObject;
				audioBject = bgmObject.GetComponent<AudioSource>();
				audioBject.clip = Resources.Load(string.Format("BGM/{0}", bgmSource)) as AudioClip;
				audioBject.Play();
				audioBject.loop = true;
				bgm = bgmObject.GetComponent<Bgm>();
				if (_fadeIn) {
					bgm.FadeNow(1.0f, Fade.In, false);
				} else {
					bgm.FadeNow(0.01f, Fade.In, false);
				}
				SetBgmParent();
			}
		} else {
			// A cached source that already holds the wanted clip is only resumed if stopped, never
			// restarted. A null clip is loaded like a different one.
			if (audioBject.clip == null || audioBject.clip.name != bgmSource) {
				audioBject.clip = Resources.Load(string.Format("BGM/{0}", bgmSource)) as AudioClip;
				audioBject.Play();
				audioBject.loop = true;
				if (_fadeIn) {
					bgm.FadeNow(1.0f, Fade.In, false);
				} else {
					bgm.FadeNow(0.01f, Fade.In, false);
				}
			} else {
				if (!audioBject.isPlaying) {
					audioBject.Play();
					audioBject.loop = true;
				}
			}
		}
		yield return new WaitForFixedUpdate();
	}
	/* ---------------------------------------------------------------------------------- */
	public void StopAudioClip() {
		if (audioBject != null) {
			audioBject.Stop();
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void SetAudioClipNoFadeIn(string _source) {
		// Each public setter records bgmSource even while music is off, so
		// OnBgmSetttingUpdated(true) later starts the right track.
		bgmEnabled = PlayerPrefs.GetInt("BGM", 1) > 0 ? true : false;
		bgmSource = _source;
		Debug.Log(string.Format("SetAudioClipNoFadeIn {0}", bgmEnabled));
		if (bgmEnabled) {
			StartCoroutine(SetAudioClipAsync(false));
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void SetAudioClip(string _source) {
		bgmEnabled = PlayerPrefs.GetInt("BGM", 1) > 0 ? true : false;
		bgmSource = _source;
		Debug.Log(string.Format("SetAudioClip {0}", bgmEnabled));
		if (bgmEnabled) {
			StartCoroutine(SetAudioClipAsync(true));
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void SetAudioClipReserveTime(string _source) {
		bgmEnabled = PlayerPrefs.GetInt("BGM", 1) > 0 ? true : false;
		Debug.Log(string.Format("SetAudioClipReserveTime {0}", bgmEnabled));
		bgmSource = _source;
		if (bgmEnabled) {
			StartCoroutine(SetAudioClipReserveTimeAsync());
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void SetAudioClipReserveTimeWithSfx(string _source) {
		bgmEnabled = PlayerPrefs.GetInt("BGM", 1) > 0 ? true : false;
		Debug.Log(string.Format("SetAudioClipReserveTimeWithSfx {0}", bgmEnabled));
		bgmSource = _source;
		if (bgmEnabled) {
			StartCoroutine(SetAudioClipReserveTimeAsync(22));
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnSfxSetttingUpdated(bool _sfxEnabled) {
		sfxEnabled = _sfxEnabled;
		Debug.Log(string.Format("OnSfxSetttingUpdated {0}", sfxEnabled));
		if (engineFireSoundObject != null) {
			engineFireSoundObject.SetActiveRecursively(sfxEnabled);
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnBgmSetttingUpdated(bool _bgmEnabled) {
		bgmEnabled = _bgmEnabled;
		if (bgmEnabled) {
			StartCoroutine(SetAudioClipAsync(true));
		} else {
			if (audioBject != null) {
				audioBject.Stop();
			}
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnVoiceSetttingUpdated(bool _voiceEnabled) {
		voiceEnabled = _voiceEnabled;
		Debug.Log(string.Format("OnVoiceSetttingUpdated {0}", voiceEnabled));
	}
	/* ---------------------------------------------------------------------------------- */
	void FadeOutOnQuit(bool fadeOut = true) {
		if (bgm != null && fadeOut) {
			Debug.Log("Load Scene FadeOutOnQuit");
			bgm.FadeNow(1.0f, Fade.Out, true);
		}
		if (listenerObject != null) {
			listenerObject.transform.parent = null;
		}
		FadeOutLoading();
		accumulatedTime = 0.0f;
		isFadingOut = true;
	}
	/* ---------------------------------------------------------------------------------- */
	void FadeOutOnQuitMusicOnly(bool fadeOut = true) {
		if (bgm != null && fadeOut) {
			Debug.Log("Load Scene FadeOutOnQuit");
			bgm.FadeNow(2.0f, Fade.Out, true);
		}
		if (listenerObject != null) {
			listenerObject.transform.parent = null;
		}
		accumulatedTime = 0.5f;
		isFadingOut = true;
	}
	/* ---------------------------------------------------------------------------------- */
	void FadeOutToSaveOnQuit(bool fadeOut = true) {
		if (bgm != null && fadeOut) {
			Debug.Log("Load Scene FadeOutOnQuit");
			bgm.FadeNow(1.0f, Fade.Out, true);
		}
		if (listenerObject != null) {
			listenerObject.transform.parent = null;
		}
		FadeOutSaving();
		accumulatedTime = 0.0f;
		isFadingOut = true;
	}
	/* ---------------------------------------------------------------------------------- */
	void AsyncLoad(string _scene) {
		if (!isLoading) {
			isLoading = true;
			Debug.Log("AsyncLoad");
			nextScene = _scene;
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void SetListenerParent() {
		if (Camera.main != null) {
			Transform cameraTransform = Camera.main.transform;
			listenerObject.transform.parent = cameraTransform;
			listenerObject.transform.localPosition = Vector3.zero;
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void InitListenerObjectIfNecessary() {
		bgmEnabled = PlayerPrefs.GetInt("BGM", 1) > 0 ? true : false;
		sfxEnabled = PlayerPrefs.GetInt("SFX", 1) > 0 ? true : false;
		voiceEnabled = PlayerPrefs.GetInt("VOICE", 1) > 0 ? true : false;
		
		listenerObject = GameObject.FindWithTag("Listener");
		if (listenerObject == null) {
			listenerObject = Instantiate(Resources.Load("Main Game UI/Listener"), Vector3.zero, Quaternion.identity) as GameObject;
		}
		SetListenerParent();
		
		starMap = GetComponent<StarMap2DManager>();
		AdjustSoundIfNecessary();
		audioSfx = listenerObject.GetComponent<Listener>().audioSfx;
		audioVl = listenerObject.GetComponent<Listener>().audioVl;
		// While music is off, a stopped music object is still prepared, so a source exists if
		// music is turned on later.
		if (!bgmEnabled)
			FindOrInitBGMObject();
	}
	/* ---------------------------------------------------------------------------------- */
	void AdjustSoundIfNecessary() {
		engineFireSoundObject = GameObject.FindWithTag("EngineFireSound");
		if (engineFireSoundObject != null) {
			engineFireSoundObject.SetActiveRecursively(sfxEnabled);
			if (sfxEnabled == true) {
				AudioSource xAudio = engineFireSoundObject.GetComponentInChildren<AudioSource>();
				if (xAudio != null) {
					if (Constant.inChristmas == 1) {
						xAudio.clip = Resources.Load(string.Format("Sfx/sfx_engine_xmas")) as AudioClip;
						xAudio.Play();
					} else {
						xAudio.clip = Resources.Load(string.Format("Sfx/SFX009")) as AudioClip;
						xAudio.Play();
					}
				}
			}
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void AdjustAutorotation() {
		// Landscape autorotation to both sides is allowed when the Is Joystick preference is
		// nonzero, which is the default.
		Screen.autorotateToLandscapeRight = Screen.autorotateToLandscapeLeft = PlayerPrefs.GetInt("Is Joystick", 1) > 0 ? true : false;
	}
	/* ---------------------------------------------------------------------------------- */
	void Awake() {
		// Runs before Start, so the flag is set before InitListenerObjectIfNecessary calls
		// AdjustSoundIfNecessary and before any PlaySfx.
		Constant.inChristmas = PlayerPrefs.GetInt("InChristmas", 0);
	}
	/* ---------------------------------------------------------------------------------- */
	IEnumerator Start() {
		AdjustAutorotation();
		NGUITools.soundVolume = 0;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		InitListenerObjectIfNecessary();
		DisableUIForAWhile();
		yield return SceneController.UnloadResources();
	}
	/* ---------------------------------------------------------------------------------- */
	void DisableUIForAWhile() {
		if (uiCamera != null) {
			StartCoroutine(DisableUIForAWhileAsync());
		}
	}
	/* ---------------------------------------------------------------------------------- */
	IEnumerator DisableUIForAWhileAsync() {
		uiCamera.useMouse = false;
		uiCamera.useTouch = false;
		yield return new WaitForSeconds(1.0f);
		uiCamera.useMouse = true;
		uiCamera.useTouch = true;
	}
	/* ---------------------------------------------------------------------------------- */
	IEnumerator LoadSceneAsync() {
		yield return new WaitForFixedUpdate();
		Application.LoadLevel(nextScene);
	}
	/* ---------------------------------------------------------------------------------- */
	void Update() {
		// On the first frame with accumulatedTime at 0.8 or more, OnQuit is broadcast. Because of
		// the else-if, the load starts on a later frame, so OnQuit receivers run before the scene
		// changes. Example: with a 0.1 s deltaTime after FadeOutOnQuit, frame 8 sends OnQuit and
		// frame 9 starts the load.
		if (isFadingOut) {
			accumulatedTime += Time.deltaTime;
			if (accumulatedTime >= 0.8f && !quitSent) {
				quitSent = true;
				BroadcastMessage("OnQuit", SendMessageOptions.DontRequireReceiver);
				
			} else if (accumulatedTime >= 0.8f && !sceneLoaded && nextScene != string.Empty) {
				sceneLoaded = true;
				StartCoroutine(LoadSceneAsync());
			}
		}
		// The silence timer only advances while vlPLayFinished has a subscriber. After more than
		// 0.5 s of silence, the event fires once and isPlayingVl is cleared.
		if(isPlayingVl == true &&  audioVl.isPlaying == false){
			if(LoadScene.vlPLayFinished != null){
				vlFinishedTimeElapse += Time.deltaTime;
				if(vlFinishedTimeElapse > 0.5f){
					isPlayingVl = false;
					LoadScene.vlPLayFinished();
				}
			}
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnPause() {
		Debug.Log("OnPause");
		if (isPaused == false) {
			if (!pauseMenu) {
				pauseMenu = Instantiate(Resources.Load("UI/Widgets/Panel Pause"), new Vector3(0, 0, -2000), Quaternion.identity) as GameObject;
				// Aspect ratios from 1.3 to 1.4 (for example 4:3, about 1.333) get the smaller
				// scale. Others, such as 16:9 (about 1.778), get 0.003125.
				if (((float)Screen.width/(float)Screen.height) >= 1.3f &&
				    ((float)Screen.width/(float)Screen.height) <= 1.4f)
				{
					pauseMenu.transform.localScale = new Vector3(0.002625f, 0.002625f, 0.002625f);
				}
				else
				{
					pauseMenu.transform.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				}
			}
			Time.timeScale = 0;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			if (LoadScene.onPauseEvent != null) {
				LoadScene.onPauseEvent(true);
			}
		} else {
			if (pauseMenu) {
				Destroy(pauseMenu);
				pauseMenu = null;
			}
			Time.timeScale = 1;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			if (LoadScene.onPauseEvent != null) {
				LoadScene.onPauseEvent(false);
			}
		}
		isPaused = !isPaused;
	}
	/* ---------------------------------------------------------------------------------- */
	void DestroyPauseMenu() {
		if (pauseMenu) {
			Destroy(pauseMenu);
			pauseMenu = null;
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void SetOtherScene(bool _status) {
		if (starMap != null) {
			starMap.enabled = _status;
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnOption() {
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		currentControl = InstantiateObject("UI/Widgets/Panel Option", uiParent, new Vector3(0f, 0f, 0f), Vector3.zero, Vector3.one);
		PlaySfx(0);
		if (pauseMenu) {
			Destroy(pauseMenu);
			pauseMenu = null;
		}
		if (LoadScene.onOptionOn != null) { LoadScene.onOptionOn(); }
	}
	/* ---------------------------------------------------------------------------------- */
	void OnOptionOK() {
		PlaySfx(0);
		Destroy(currentControl);
		// Clearing isPaused and then calling OnPause runs its pause branch again. That rebuilds
		// the pause menu and keeps time at 0, so closing options returns to the pause menu.
		if (isPaused) {
			isPaused = false;
			OnPause();
		}
		if (LoadScene.onOptionOff != null) { LoadScene.onOptionOff(); }
	}
	/* ---------------------------------------------------------------------------------- */
	void OnLeaderBoard() {
		PlaySfx(0);
		// The option panel is found by its PanelOption tag.
		UIOption uiOption = GameObject.FindWithTag("PanelOption").GetComponent<UIOption>();
		if (uiOption != null) {
			uiOption.showLeaderboards();
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnAchievement() {
		PlaySfx(0);
		UIOption uiOption = GameObject.FindWithTag("PanelOption").GetComponent<UIOption>();
		if (uiOption != null) {
			uiOption.showAchievements();
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnFacebook() {
		PlaySfx(0);
		LinkToFacebook();
	}
	/// <summary>
	/// Opens Constant.facebookAppLink when the checked package is installed, and
	/// Constant.facebookBrowserLink otherwise.
	/// </summary>
	public void LinkToFacebook()
	{
		if(CheckFacebookIsInstalled.checkPackageAppIsPresent("com.facebook.katana"))
		{
			Application.OpenURL(Constant.facebookAppLink);
		}
		else
		{
			Application.OpenURL(Constant.facebookBrowserLink);
		}
	
	}
	/* ---------------------------------------------------------------------------------- */
	void OnTwitter() {
		Application.OpenURL("http://twitter.com/#!/ExampleGameNews");
	}
	/* ---------------------------------------------------------------------------------- */
	void OnRateIt() {
		Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.app");
	}
	/* ---------------------------------------------------------------------------------- */
	public void ShowAchievement(string _title, string _description) {
		// Achievements are dropped when no guiGameCenter is assigned.
		if (guiGameCenter != null) {
			guiGameCenter.AddToQueue(_title, _description);
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void gotoMainMenu() {
		OnMainMenu();
	}
	/* ---------------------------------------------------------------------------------- */
	void OnMainMenu() {
		// Outside the tutorial and mission 6, the map and the save data are written. Otherwise the
		// mission is reset to 0 and NotStarted.
		if(StoryController.getCurrentMission().isTutorial == false &&
		   SavedDataManager.Instance.myData.missionId!=6){
			GameObject gmManagerObject = GameObject.FindWithTag("GameController");
			GMManager gmManagerScript = gmManagerObject.GetComponent<GMManager>();
			if(gmManagerScript != null){
				gmManagerScript.SaveMapImmediately();
			}
			SavedDataManager.Instance.Save(SaveOption.ToRepo);
		}else{
			SavedDataManager.Instance.myData.missionId = 0;
			SavedDataManager.Instance.myData.missionStatus = MissionStatus.NotStarted;
		}
		// Unpausing first restores Time.timeScale. Update's fade timer uses Time.deltaTime, so
		// while paused it would never reach 0.8 s and the title scene would not load.
		if (isPaused == true)
			OnPause();
		PlaySfx(0);
		FadeOutOnQuit();
		AsyncLoad("NewTitleScene");
	}
	/* ---------------------------------------------------------------------------------- */
	void OnMainMenuWithoutSave() {
		// Skips saving, but still resets tutorial and mission 6 progress in memory before
		// returning to the title scene.
		if(StoryController.getCurrentMission().isTutorial == true ||
		   SavedDataManager.Instance.myData.missionId==6){
			SavedDataManager.Instance.myData.missionId = 0;
			SavedDataManager.Instance.myData.missionStatus = MissionStatus.NotStarted;
		}
		if (isPaused == true)
			OnPause();
		PlaySfx(0);
		FadeOutOnQuit();
		AsyncLoad("NewTitleScene");
	}
	/* ---------------------------------------------------------------------------------- */
	void OnGameEnding() {
		// onGameEndingOn is raised before the panel exists. The ending panel is stored in
		// panelCredit, so OnGameEndingOK can destroy it.
		if (LoadScene.onGameEndingOn != null) { LoadScene.onGameEndingOn(); }
		Debug.Log("OnCredit");
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		panelCredit = InstantiateObject("UI/Widgets/Panel Ending", uiParent, new Vector3(0f, 0f, -700f), Vector3.zero, Vector3.one);
		StartCoroutine(UnloadResources());
		if (uiCamera != null) {
			uiCamera.allowMultiTouch = true;
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnGameEndingOK() {
		PlaySfx(0);
		if (panelCredit != null) {
			Destroy(panelCredit);
		}
		if (LoadScene.onGameEndingOff != null) { LoadScene.onGameEndingOff(); }
	}
	/* ---------------------------------------------------------------------------------- */
	void OnCredit() {
		Debug.Log("OnCredit");
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		// Shares panelCredit with the ending panel, so only the most recently opened one is
		// tracked.
		panelCredit = InstantiateObject("UI/Widgets/Panel Credits", uiParent, new Vector3(0f, 0f, -700f), Vector3.zero, Vector3.one);
		StartCoroutine(UnloadResources());
		PlaySfx(0);
	}
	/* ---------------------------------------------------------------------------------- */
	void OnCreditOK() {
		PlaySfx(0);
		if (panelCredit != null) {
			Destroy(panelCredit);
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void FindOrInitBGMObject() {
		Debug.Log("FindOrInitBGMObject");
		if (audioBject == null) {
			bool objectFound = false;
			bgmObject = GameObject.FindGameObjectWithTag("BGM");
			if (bgmObject != null) {
				objectFound = true;
				audioBject = bgmObject.GetComponent<AudioSource>();
				bgm = bgmObject.GetComponent<Bgm>();
				bgm.FadeNow(1.0f, Fade.In, false);
			}
			if (objectFound == false) {
				bgmObject = Instantiate(Resources.Load("Main Game UI/BgmObject"), Vector3.zero, Quaternion.identity) as GameObject;
				audioBject = bgmObject.GetComponent<AudioSource>();
				audioBject.clip = Resources.Load(string.Format("BGM/{0}", bgmSource)) as AudioClip;
				audioBject.Stop();
				audioBject.loop = true;
				bgm = bgmObject.GetComponent<Bgm>();
				bgm.FadeNow(1.0f, Fade.In, false);
				SetBgmParent();
			}
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnHelp(string helpMessage) {
		PlaySfx(0);
		if (panelHelp == null) {
			panelHelp = InstantiateObject("UI/Widgets/Panel Help", uiParent, new Vector3(0, 0, -1000), Vector3.zero, Vector3.one);
			UIMessageBoxNew messageBox = panelHelp.GetComponent<UIMessageBoxNew>();
			messageBox.guiMessages[0].text = Language.Get(helpMessage);
		}
	}
	/* ---------------------------------------------------------------------------------- */
	void OnHelpClose() {
		// Falls back to the HelpPanel tag when the field is empty, so a panel created elsewhere
		// can still be closed.
		if (panelHelp == null) {
			panelHelp = GameObject.FindWithTag("HelpPanel");
		}
		if (panelHelp != null) {
			Destroy(panelHelp);
			panelHelp = null;
		}
	}
	/* ---------------------------------------------------------------------------------- */
	public void FadeOutLoading(float _duration = 0.5f) {
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		panelLoading.FadeOut(_duration);
	}
	
	public void FadeInLoading(float _duration = 1.5f) {
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		panelLoading.FadeIn(_duration);
	}
	/* ---------------------------------------------------------------------------------- */
	public void FadeInSaving(float _duration = 1.5f) {
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		panelSaving.FadeIn(_duration);
	}
	
	public void FadeOutSaving(float _duration = 0.5f) {
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		panelSaving.FadeOut(_duration);
	}
	/* ---------------------------------------------------------------------------------- */
	public void FadeOutBlack(float _duration = 0.5f) {
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		panelBlack.FadeOut(_duration);
	}
	
	public void FadeInBlack(float _duration = 1.5f) {
		if (uiParent == null) {
			uiParent = GameObject.FindGameObjectWithTag("Center").transform;
		}
		panelBlack.FadeIn(_duration);
	}
	/* ---------------------------------------------------------------------------------- */
	void OnEmailInvite(){
	}
	/* ---------------------------------------------------------------------------------- */
	void OnSMSInvite(){
	}
	/* ---------------------------------------------------------------------------------- */

}
