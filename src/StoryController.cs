/*
 * Runs the story missions kept in SavedDataManager.Instance.myData. Awake loads the CoreMission at
 * the saved missionId. OnEvent starts or completes it when the event name, scene, PlayerPrefs
 * scene filename and a condition string all match. Starting shows the mission's subtitle entries
 * one at a time; each LoadScene.vlPLayFinished advances to the next until an entry belongs to a
 * later mission, then the objective panel appears. Completing advances missionId and runs OnEvent
 * again so the next mission can start on the same event. Money rewards, the story log panel and a
 * two-step rollback are handled here too.
 */
using UnityEngine;
using System.Collections;

public class StoryController : SceneController
{
	public static event System.Action onMoneyUpdatedEvent;
	public static event System.Action onStoryMissionAssignedEvent;
	public static event System.Action onStoryConversationStartEvent;
	public static event System.Action onStoryConversationEndEvent;
	public static event System.Action onMissionLoaded;
		
	public UISubTitle uiSubTitle;
	public GuiCaution uiMissionObjective;
	public Transform dialogParent;
	public string currentScene = "StarportOutScene";

	private LoadScene loadScene;
	private CoreMission currentMission;
	private GameObject moneyReceivedControl;
	private GameObject storyLogDialog;	
	
	/// <summary>
	/// Both properties read currentMission, so they throw until Awake has loaded a mission; their
	/// setters are empty, so assigning does nothing.
	/// </summary>
	public bool isTutorial
	{
		get
		{
			return currentMission.isTutorial;
		}
		
		private set
		{
			
		}
	}
	
	public int missionId
	{
		get
		{
			return currentMission.id;
		}
		
		private set
		{
			
		}
	}
		
	void OnEnable()
	{
       // The event is static, so subscribing only while enabled keeps a disabled controller from
       // advancing subtitles.
       LoadScene.vlPLayFinished += NextSubTitle;		
	}
	
	void OnDisable()
	{
        LoadScene.vlPLayFinished -= NextSubTitle;		
	}

	void Awake()
	{
		loadScene = GetComponent<LoadScene>();		
		Debug.Log ("Debugging");
		LoadMission();
	}
	
	void Start()
	{
		
	}
	
	void ReviseSubTitle()
	{
		// Scans backwards for the last subtitle of an earlier mission and points nextSubTitleId
		// just past it. Example: subtitle missionIds [0,0,1,1,2] with missionId 2 stop at index 3
		// and set 4. If none matches, as for mission 0, the index is left as it was.
		int _maxSubTitleIndex = DataManager.Instance.subTitles.Count-1;
		for (int i=_maxSubTitleIndex; i>=0; i--)
		{
			SubTitle _subTitle = (SubTitle)DataManager.Instance.subTitles[i];
			if (_subTitle.missionId < SavedDataManager.Instance.myData.missionId)
			{
				SavedDataManager.Instance.myData.nextSubTitleId = i+1;
				break;
			}
		}
	}
	
	void LoadMission()
	{
		// coreMissions is indexed by mission id, so list position must equal the id.
		currentMission = (CoreMission)DataManager.Instance.coreMissions[SavedDataManager.Instance.myData.missionId];
		ReviseSubTitle();
		
		switch (SavedDataManager.Instance.myData.missionStatus)
		{
		case MissionStatus.NotStarted:
			Debug.Log ("MissionStatus.NotStarted");
			break;
		case MissionStatus.Started:
			Debug.Log ("MissionStatus.Started");
			break;
		}
		
		// Raised after every load, including the reload a rollback triggers.
		if (onMissionLoaded != null)
		{
			onMissionLoaded();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static CoreMission getCurrentMission()
	{
		return (CoreMission)DataManager.Instance.coreMissions[SavedDataManager.Instance.myData.missionId];
	}
	
	/// <summary>
	/// A NotStarted mission waits only for its start event; a Started one waits for its start or
	/// end event; any other status waits for nothing. Scene and condition are not checked here.
	/// </summary>
	public bool IsWaitingEvent(string _event)
	{
		switch (SavedDataManager.Instance.myData.missionStatus)
		{
		case MissionStatus.NotStarted:
			if (currentMission != null && currentMission.startEvent == _event)
			{
                return true;
			}
			break;
		case MissionStatus.Started:
			if (currentMission != null)
			{
				if (currentMission.startEvent == _event || currentMission.endEvent == _event)
				{
					return true;
				}
			}
			break;
		}
		return false;
	}
	
	void OnEvent(string _event)
	{
		Debug.Log (string.Format("------------------StoryController OnEvent::{0}", _event));
		switch (SavedDataManager.Instance.myData.missionStatus)
		{
		case MissionStatus.NotStarted:
			Debug.Log ("MissionStatus.NotStarted");
            
            Debug.Log (string.Format("current scene {0}, mission start scenes: {1} {2}, current mission startevent: {3}, new event: {4} ", 
			           PlayerPrefs.GetString(currentScene),
                       currentMission.startSceneFilename1,
                                 currentMission.startSceneFilename2,                       
                       currentMission.startEvent,
			           _event));
			
			// A mission starts only when the event, the scene and one of the two trimmed start
			// filenames stored in PlayerPrefs under currentScene all match, and the start
			// condition holds.
			if (currentMission != null && currentMission.startEvent == _event && currentMission.startScene == currentScene)
			{
				if (PlayerPrefs.GetString(currentScene, string.Empty) == currentMission.startSceneFilename1.Trim() || PlayerPrefs.GetString(currentScene, string.Empty) == currentMission.startSceneFilename2.Trim())
				{
					if (CheckCondition(currentMission.startEventCondition))
					{
						StartMission(_event);
					}	
				}
			}
			break;
		case MissionStatus.Started:
			Debug.Log ("MissionStatus.Started");
            Debug.Log ( currentMission.endEvent);
			Debug.Log ( PlayerPrefs.GetString(currentScene));
						
            Debug.Log (string.Format("current scene {0}, current mission end event: {1}, new event: {2} ", 
			           PlayerPrefs.GetString(currentScene),
                       currentMission.endEvent,
			           _event));

			// A Started mission that sees its start event again in its start scene restarts; the
			// break then skips the end check, even when the condition fails.
			if (currentMission != null && currentMission.startEvent == _event && currentMission.startScene == currentScene)
			{
				if (PlayerPrefs.GetString(currentScene) == currentMission.startSceneFilename1 || PlayerPrefs.GetString(currentScene) == currentMission.startSceneFilename2)
				{
                    Debug.Log ("StartMission");
					if (CheckCondition(currentMission.startEventCondition))
					{
						StartMission(_event);
					}
					break;
				}
			}
			
			if (currentMission != null && currentMission.endEvent == _event && currentMission.endScene == currentScene)
			{
				if (PlayerPrefs.GetString(currentScene) == currentMission.endSceneFilename1 || PlayerPrefs.GetString(currentScene) == currentMission.endSceneFilename2)
				{
					Debug.Log ("Can end Mission, checking condition");
					if (CheckCondition(currentMission.endEventCondition))
					{
						Debug.Log (string.Format("Mission {0} Completed", currentMission.id));
						// Example with 5 missions: at missionId 3 the story advances to 4; at
						// missionId 4, 5 is not below 5, so the status becomes Completed and
						// missionId stays.
						if (SavedDataManager.Instance.myData.missionId+1 < DataManager.Instance.coreMissions.Count)
						{
							RemoveObjective();
							SendEndCommand();
							SavedDataManager.Instance.myData.missionId = SavedDataManager.Instance.myData.missionId+1;
							SavedDataManager.Instance.myData.highestMissionId =
							    Mathf.Max(SavedDataManager.Instance.myData.missionId, SavedDataManager.Instance.myData.highestMissionId);

							SavedDataManager.Instance.myData.missionStatus = MissionStatus.NotStarted;
							currentMission = (CoreMission)DataManager.Instance.coreMissions[SavedDataManager.Instance.myData.missionId];
							// The new mission is NotStarted, so this call can only start it, and
							// does so when its start event equals the event just handled.
							OnEvent(_event);
						}
						else
						{
							RemoveObjective();
							SendEndCommand();
							SavedDataManager.Instance.myData.missionStatus = MissionStatus.Completed;
						}
					}	
				}
			}
			
			break;
		}
	}
	
	// Condition Pattern: Money:10000 (attribute, attribute value)
	bool CheckCondition(string _condition)
	{
		// Expects "Name:value". Anything that is not exactly two parts, an unknown name or an
		// unparsable number passes. "Money:10000" with 9999 money fails. "Ship:3" passes only if
		// an owned ship has id 3. An empty string splits into one part and passes; null throws.
		char[] _splitter = {':'};
		string[] _eventString = _condition.Split(_splitter);
		
		if (_eventString.Length == 2)
		{
			if (_eventString[0].ToLower() == "money")
			{
				int _value = 0;
				try
				{
					_value = int.Parse(_eventString[1]);
				}
				catch
				{
					return true;
				}
				
				if (SavedDataManager.Instance.myData.money >= _value)
				{
					return true;	
				}
				else
				{
					return false;
				}
			}
			else if (_eventString[0].ToLower() == "ship")
			{
				int _id = 0;
				try
				{
					_id = int.Parse(_eventString[1]);
				}
				catch
				{
					return true;
				}
				
				foreach (System.Collections.DictionaryEntry _de in SavedDataManager.Instance.ships)
				{
					Ship _s = (Ship)_de.Value;
					Debug.Log (_s.id);
					if (_s.id == _id)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Fills the dialog from the subtitle at nextSubTitleId: "{0}" in the speaker name becomes the
	/// player's name, double quotes are removed from the message, and the icon path is loaded from
	/// Resources before PlayVl is called with the subtitle's id plus one.
	/// </summary>
	void LoadSubtitleMessage()
	{
		SubTitle _subTitle = (SubTitle)DataManager.Instance.subTitles[SavedDataManager.Instance.myData.nextSubTitleId];
		uiSubTitle.chatName.text = _subTitle.name.Replace("{0}", SavedDataManager.Instance.myData.name);
		string _message = string.Empty;
		_message += _subTitle.message.Replace("\"", string.Empty);
		uiSubTitle.subTitle.text = _message;
		Debug.Log(uiSubTitle.chatName.text + ": " + _message);
		uiSubTitle.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(_subTitle.icon));
		loadScene.PlayVl(_subTitle.id+1);
	}
	
	/// <summary>
	/// When the next entry belongs to a later mission, or the list is exhausted, the conversation
	/// ends: playback stops, the dialog is destroyed, the objective is shown and OnFinishSubTitle
	/// is fed to OnEvent. Only the first case advances nextSubTitleId.
	/// </summary>
	void NextSubTitle()
	{
		if (SavedDataManager.Instance.myData.nextSubTitleId+1 < DataManager.Instance.subTitles.Count)
		{
			SubTitle _subTitle = (SubTitle)DataManager.Instance.subTitles[SavedDataManager.Instance.myData.nextSubTitleId+1];
			if (_subTitle.missionId > SavedDataManager.Instance.myData.missionId)
			{
				loadScene.StopVl();
				if (onStoryConversationEndEvent != null)
				{
					onStoryConversationEndEvent();
				}
				SavedDataManager.Instance.myData.nextSubTitleId++;
				if (uiSubTitle != null)
				{
					Destroy(uiSubTitle.gameObject);
					uiSubTitle = null;	
				}
                SetObjective();
				// This lets a mission whose start or end event is OnFinishSubTitle react as soon
				// as the dialogue closes.
				OnEvent("OnFinishSubTitle");
  			}
			else
			{
				SavedDataManager.Instance.myData.nextSubTitleId++;
				LoadSubtitleMessage();				
			}
			
		}
		else
		{
			loadScene.StopVl();
			if (onStoryConversationEndEvent != null)
			{
				onStoryConversationEndEvent();
			}
			if (uiSubTitle != null)
			{
				Destroy(uiSubTitle.gameObject);
				uiSubTitle = null;	
			}
            
            SetObjective();
			OnEvent("OnFinishSubTitle");
		}
	}
	
	/// <summary>
	/// ReviseSubTitle runs first so dialogue begins at the first subtitle of the current mission,
	/// whatever index was saved.
	/// </summary>
	void StartMission(string _event)
	{
		Debug.Log (string.Format("Mission {0} Started, SubTitle = {1}", SavedDataManager.Instance.myData.missionId, SavedDataManager.Instance.myData.nextSubTitleId));

		ReviseSubTitle();
		SendStartCommand();
		// With nextSubTitleId at the last index or beyond, no dialog opens and the objective is
		// shown directly.
		if (SavedDataManager.Instance.myData.nextSubTitleId+1 >= DataManager.Instance.subTitles.Count)
		{		
			if (onStoryConversationStartEvent != null)
			{
				onStoryConversationStartEvent();
			}
		    SetObjective();
            Debug.Log ("StartMission 1");
		}
		else
		{
            Debug.Log ("StartMission 2");
			SubTitle _subTitle = (SubTitle)DataManager.Instance.subTitles[SavedDataManager.Instance.myData.nextSubTitleId];
			// The dialog opens only if the pending subtitle belongs to this mission; the panel is
			// created once and reused by NextSubTitle.
			if (_subTitle.missionId == SavedDataManager.Instance.myData.missionId)
			{
                Debug.Log ("StartMission 3");
				if (onStoryConversationStartEvent != null)
				{
					onStoryConversationStartEvent();
				}
				if (uiSubTitle == null)
				{
					uiSubTitle = InstantiateObject("UI/Widgets/Panel StoryDialog", dialogParent, new Vector3(0, 0, -100), Vector3.zero, Vector3.one).GetComponent<UISubTitle>();
				}
				Debug.Log ("StartMission 4");
				LoadSubtitleMessage();
			}
			else
			{
				SetObjective();
			}
		}
		
		// The status check must come before the status is set below, so only a first start adds a
		// story log entry; restarts and tutorials add none.
		if (SavedDataManager.Instance.myData.missionStatus == MissionStatus.NotStarted && !currentMission.isTutorial )
		{
			SavedDataManager.Instance.AddStoryLog(currentMission.objective1, currentMission.objective2);
		}
		SavedDataManager.Instance.myData.missionStatus = MissionStatus.Started;
	}
	
	/// <summary>
	/// The command is a method name broadcast to this GameObject and its children, such as
	/// OnAssignStoryMission here, with the parameter string only when it is non-empty.
	/// </summary>
	void SendStartCommand()
	{
		if (currentMission.commandToSendOnStart.Trim() != string.Empty)
		{
			if (currentMission.commandParamOnStart != string.Empty)
			{
				BroadcastMessage(currentMission.commandToSendOnStart, currentMission.commandParamOnStart);
			}
			else
			{
				BroadcastMessage(currentMission.commandToSendOnStart);
			}
		}	
	}
	
	void SendEndCommand()
	{
		if (currentMission.commandToSendOnEnd.Trim() != string.Empty)
		{
			if (currentMission.commandParamOnEnd != string.Empty)
			{
				BroadcastMessage(currentMission.commandToSendOnEnd, currentMission.commandParamOnEnd);
			}
			else
			{
				BroadcastMessage(currentMission.commandToSendOnEnd);
			}
		}	
	}
	
	/// <summary>
	/// Nothing is shown when objective1 is empty; the panel is created once and its text replaced
	/// on later calls.
	/// </summary>
	void SetObjective()
	{
		if (currentMission.objective1 != string.Empty)
		{
			if (uiMissionObjective == null)
			{
				uiMissionObjective = InstantiateObject("UI/Widgets/Panel Objective", dialogParent, new Vector3(0, 0, -210), Vector3.zero, Vector3.one).GetComponent<GuiCaution>();
			}
			
			if (currentMission.isTutorial)
			{
				Debug.Log ("Is Tutorial");
				uiMissionObjective.SetTextInfinite(currentMission.objective1+" "+currentMission.objective2);
			}
			else
			{
				Debug.Log ("Is not Tutorial");
				uiMissionObjective.SetText(currentMission.objective1+" "+currentMission.objective2);
			}
		}
	}
	
	void RemoveObjective()
	{
		if (uiMissionObjective != null)
		{
			Debug.Log ("Remove Objective");
            Destroy(uiMissionObjective.gameObject);
            uiMissionObjective = null;
		}
	}
		
	void OnFinishSubTitle()
	{
		
	}

	void OnAssignStoryMission(string _missionIdStr)
	{
		Debug.Log (string.Format("OnAssignStoryMission: {0}", _missionIdStr));
		// int.Parse throws on a non-numeric parameter.
		int _missionId = int.Parse(_missionIdStr);
		SavedDataManager.Instance.AssignStoryMission(_missionId);
		if (onStoryMissionAssignedEvent != null)
		{
			onStoryMissionAssignedEvent();
		}
	}
	
	void OnAddMoneyNShowUI(string _sum)
	{ 
		// Money is paid only while missionId equals highestMissionId, so replaying missions after
		// a rollback pays nothing. Both paths close the panel and raise onMoneyUpdatedEvent, and
		// OnMoneyAdded follows 5 seconds later either way.
		if (SavedDataManager.Instance.myData.highestMissionId == SavedDataManager.Instance.myData.missionId)
		{
			Debug.Log (string.Format("OnAddMoney {0}", _sum));
			int _addMoney = int.Parse(_sum);
			SavedDataManager.Instance.myData.money += _addMoney;
			
			moneyReceivedControl = InstantiateObject("UI/Widgets/Panel Money Received", SceneController.uiParent, new Vector3(0, 0, 0), Vector3.zero, Vector3.one);
			UIMessageBoxNew _uiMessageBoxNew = moneyReceivedControl.GetComponent<UIMessageBoxNew>(); 	
			if (_uiMessageBoxNew != null)
			{
				_uiMessageBoxNew.guiMessages[0].text = string.Format(Language.Get("You receive"), _addMoney);
			}
			loadScene.PlaySfx(24);
			StartCoroutine(CloseControlNSendMoneyEvent(5));
		}
		else
		{
			StartCoroutine(CloseControlNSendMoneyEvent(0.01f));
		}
		// The broadcast reaches this class's OnEvent, so a mission can start or end on
		// OnMoneyAdded.
		StartCoroutine(SendEventAysnc("OnMoneyAdded", 5));
	}
	
    IEnumerator SendEventAysnc(string _event, float _waitTime = 5)
	{
		yield return new WaitForSeconds(_waitTime);
		BroadcastMessage("OnEvent", _event);
	}
	
	IEnumerator CloseControlNSendMoneyEvent(float _waitTime = 5)
	{
		yield return new WaitForSeconds(_waitTime);
		if (moneyReceivedControl != null)
		{
		    Destroy(moneyReceivedControl);
			moneyReceivedControl = null;
		}
		if (onMoneyUpdatedEvent != null)
		{
			onMoneyUpdatedEvent();
		}
	}
	
	/// <summary>
	/// Hides SceneController.currentControl while the log is open; OnStoryLogBack destroys the log
	/// and shows it again. The third Show argument is true only when this object has no GMManager.
	/// </summary>
	void OnStoryLog()
	{
		loadScene.PlaySfx(0);
	    storyLogDialog = InstantiateObject("UI/Widgets/Panel StoryLog", SceneController.uiParent, new Vector3(0, 0, 0), Vector3.zero, Vector3.one);
		GMManager _gm = gameObject.GetComponent<GMManager>();
		if (storyLogDialog != null)
		{
			UIStoryLog uiStoryLog = storyLogDialog.GetComponent<UIStoryLog>();
			uiStoryLog.Show(0, true, _gm==null);
			if (SceneController.currentControl != null)
			{
				SceneController.currentControl.SetActiveRecursively(false);
			}
		}
	}
	
	void OnStoryLogBack()
	{
		loadScene.PlaySfx(1);
		if (storyLogDialog != null)
		{
			Destroy (storyLogDialog);
			storyLogDialog = null;
			if (SceneController.currentControl != null)
			{
				SceneController.currentControl.SetActiveRecursively(true);
			}			
		}
	}
			
	/// <summary>
	/// Rollback takes two confirmations: this asks, OnRollBackConfirmed asks again, and
	/// OnRollBackDoubleConfirmed applies it. Both asking steps refuse when a GMManager component is
	/// present.
	/// </summary>
	void OnRollBack(int _rollbackMissionId)
	{
		GMManager _gm = gameObject.GetComponent<GMManager>();
	    if (_gm != null)
		{
			MessageDialog(Language.Get("Info"), Language.Get("Rollback in Starport only"), "OnOK", null);
            return;
		}
		
		CoreMission _rollbackMission = (CoreMission)DataManager.Instance.coreMissions[_rollbackMissionId];
		if (_rollbackMission == null)
		{
			return;	
		}
		
		ConfirmDialog("Confirmation", string.Format(Language.Get("Confirm Rollback"), _rollbackMission.objective1), 
		              "OnRollBackConfirmed", _rollbackMissionId, "OnCancel");
	}

	void OnRollBackConfirmed(int _rollbackMissionId)
	{
		GMManager _gm = gameObject.GetComponent<GMManager>();
	    if (_gm != null)
		{
			MessageDialog(Language.Get("Info"), Language.Get("Rollback in Starport only"), "OnOK", null);
            return;
		}		
		
		CoreMission _rollbackMission = (CoreMission)DataManager.Instance.coreMissions[_rollbackMissionId];
		if (_rollbackMission == null)
		{
			return;	
		}
		ConfirmDialog("Confirmation", string.Format(Language.Get("Confirm Rollback2"), _rollbackMission.objective1), 
		              "OnRollBackDoubleConfirmed", _rollbackMissionId, "OnCancel");
	}
	
	/// <summary>
	/// Sets the mission and status directly and reloads, which also recomputes the subtitle index.
	/// highestMissionId is left as it was.
	/// </summary>
	void OnRollBackDoubleConfirmed(int _rollbackMissionId)
	{
		OnOKHelper();
		SavedDataManager.Instance.myData.missionId = _rollbackMissionId;
		SavedDataManager.Instance.myData.missionStatus = MissionStatus.Started;
		SavedDataManager.Instance.ClearStoryMission();
		LoadMission();
				
		Debug.Log (SavedDataManager.Instance.myData.nextSubTitleId);
		// A mission ending on OnStoryBattleWin needs its story mission assigned again, so this
		// searches back to the nearest mission whose start command is OnAssignStoryMission.
		// Example: rolling back to 7, which ends in battle, rebroadcasts mission 5's assignment if
		// 6 does not assign.
		if (currentMission.endEvent == "OnStoryBattleWin")
		{
			for (int i=SavedDataManager.Instance.myData.missionId; i>=0; i--)
			{
				CoreMission _coreMission = (CoreMission)DataManager.Instance.coreMissions[i];
				if (_coreMission.commandToSendOnStart == "OnAssignStoryMission")
				{
					BroadcastMessage(_coreMission.commandToSendOnStart, _coreMission.commandParamOnStart);
					break;
				}
			}
		}
		else if (currentMission.commandToSendOnStart == "OnAssignStoryMission")
		{
			BroadcastMessage(currentMission.commandToSendOnStart, currentMission.commandParamOnStart);
		}
		
		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		
		// An open story log panel is found by its instance name and refreshed to show the new
		// position.
		GameObject _uiDialog = GameObject.Find ("Panel StoryLog(Clone)");
		if (_uiDialog != null)
		{
			UIStoryLog _uiStoryLog = _uiDialog.GetComponent<UIStoryLog>();
			_uiStoryLog.Refresh();
		}
	}	
}
