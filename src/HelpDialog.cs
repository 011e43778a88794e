/*
 * Runs a multi-step tutorial dialog. CreateBattleTutorial picks a tutorial and shows its first
 * step. Each OnHelpOK advances one step, updating the localized text (keys of the form "Tutorial
 * t.s"), the Next/OK label and up to two arrow markers attached to UI objects found by scene path.
 * After the last step the dialog destroys itself and sends the GameController the finish message
 * for that tutorial; static events fire on request and on finish.
 */
using UnityEngine;
using System;

public class HelpDialog : SceneController
{
	private const int tutorialCount = 8;
	public UILabel title;
	public UILabel content;
	public UILabel buttonLabel;
	
	public static event Action onHelpDialogOn;
	public static event Action onHelpDialogOff;

	/// <summary>
	/// Step count per tutorial; the running sum over earlier tutorials gives where a tutorial's
	/// steps begin in the flat path tables.
	/// </summary>
	private int[] tutorialStepCount = {
			9,	//T0
			4, 	//T1
			9,	//T2
			1, 	//T3
			5,	//T4
			3,	//T5
			9,	//T6
			4	//T7
		};

	/// <summary>
	/// Slot 0 holds the arrow for helpControlName and slot 1 the arrow for helpControlName2; either
	/// can be null.
	/// </summary>
	private GameObject[] helpArrow = new GameObject[2];
	
	public int currentTutorial = 0;
	public int currentTutorialStep = 0;
	
	/// <summary>
	/// One scene path per step, across all tutorials in order; an empty entry means that step shows
	/// no arrow.
	/// </summary>
	private string[] helpControlName = {
		string.Empty,
		"UI Root Battle/Camera/AnchorBottomLeft/UI AdjustPosition/Panel/Panel JoystickBtn",
		"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Weapon1",
		"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Magnify",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel DM",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel SP",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel EN",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel Reloading1",
		string.Empty,
		string.Empty,
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/ShieldBar Position",
		"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel Weapon3/Position",
		string.Empty,
		"UI Root Battle/Camera/AnchorBottomLeft/UI AdjustPosition/Panel/Panel JoystickBtn",
		"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Weapon1 Position",
		"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Magnify",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel DM",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel SP",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel EN",
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel Reloading1",
		"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel Weapon3/Position",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
        "UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/Panel Market(Clone)/GameObject/Checkbox Root/Title/Button Invest", // go to invest
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,		
		string.Empty,		
		string.Empty,		
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
	};
	
	/// <summary>
	/// Optional second arrow target per step, laid out the same way.
	/// </summary>
	private string[] helpControlName2 = {
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,		
		string.Empty,	
		"UI Root Battle/Camera/AnchorBottomLeft/UI AdjustPosition/Button Defense",
		string.Empty,
		string.Empty,
		string.Empty,		
		"UI Root Battle/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Weapon2 Position",
		string.Empty,	
		"UI Root Battle/Camera/AnchorBottomLeft/UI AdjustPosition/Button Defense",
		string.Empty,
		string.Empty,
		"UI Root Battle/Camera/AnchorBottom/UI AdjustPosition/Panel/Panel Reloading2",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,		
		string.Empty,		
		string.Empty,		
		string.Empty,		
		string.Empty,
		string.Empty,
		string.Empty,		
		string.Empty,		
		string.Empty,		
		string.Empty,
		string.Empty,
	};
	
	/// <summary>
	/// Message name sent to the GameController when each tutorial ends, indexed by tutorial number.
	/// </summary>
	private string[] functionOnFinish = {
		"StartBattle",
		"StartBattle",
		"ResumeBattle",
		"OnHintFinish",
		"OnMarketHelpFinish",
		"OnMinePlantHelpFinish",
		"OnShipyardHelpFinish",
		"OnIAHelpFinish"
	};

    // Use this for initialization
	public void Start () 
    {
	
	}

	private string FindHelpArrowParent()
	{
		// The flat index is the step counts of earlier tutorials plus the current step, so
		// tutorial 2, step 3 gives 9 + 4 + 3 = 16; an index past the table yields an empty path.
		int index = 0;
		for (int t = 0; t < currentTutorial; t++)
		{
			index += tutorialStepCount[t];
		}
		index += currentTutorialStep;
		if (index < this.helpControlName.Length)
		{
			return this.helpControlName[index];
		}
		return string.Empty;
	}
		
	private string FindHelpArrowParent2()
	{
		int index = 0;
		for (int t = 0; t < currentTutorial; t++)
		{
			index += tutorialStepCount[t];
		}
		index += currentTutorialStep;
		if (index < this.helpControlName2.Length)
		{
			return this.helpControlName2[index];
		}
		return string.Empty;
	}
	
	public void CreateBattleTutorial(int i)
	{
		// send event;
		if (onHelpDialogOn != null)
			onHelpDialogOn();
		
		// The on-event has already fired here; values of tutorialCount or more return without
		// changing any state.
		if (i >= tutorialCount)
			return;
		
		currentTutorial = i;
		currentTutorialStep = 0;
		this.title.text = Language.Get("Help");
		this.content.text = Language.Get(string.Format("Tutorial {0}.{1}",this.currentTutorial, this.currentTutorialStep));
		this.UpdateButtonLabel();
		this.CreateArrowHelper();
	}
	
	private void CreateArrowHelper()
	{
		// The old arrow is destroyed before replacement, so each slot shows at most one arrow.
		if (this.helpArrow[0] != null)
		{
			GameObject.Destroy(this.helpArrow[0]);
		}
		helpArrow[0] = this.CreateHelpArrow(FindHelpArrowParent(),1);

		if (this.helpArrow[1] != null) {
			GameObject.Destroy(this.helpArrow[1]);
		}
		helpArrow[1] = this.CreateHelpArrow(FindHelpArrowParent2(),1);
	}
	
	private void UpdateButtonLabel()
	{
		// OK on the last step, when step + 1 equals the tutorial's count, and Next otherwise.
		if (this.currentTutorialStep + 1 == this.tutorialStepCount[this.currentTutorial])
		{
            this.buttonLabel.text = Language.Get("OK");
		}
		else
		{
			this.buttonLabel.text = Language.Get("Next");
		}
	}
	
	// message
	public void OnHelpOK()
	{
		this.currentTutorialStep ++;
		if (this.currentTutorialStep 
			< this.tutorialStepCount[this.currentTutorial])
		{
			this.UpdateButtonLabel();
			this.content.text = Language.Get(string.Format("Tutorial {0}.{1}",this.currentTutorial, this.currentTutorialStep));
			this.CreateArrowHelper();
		}
		else
		{
			if (this.helpArrow[0] != null)
			{
				GameObject.Destroy(helpArrow[0]);
			}
			GameObject.Destroy(this.gameObject);
			// currentTutorial still names the finished tutorial, which picks the message; nothing
			// is sent if no object is tagged GameController.
			GameObject gameController = GameObject.FindWithTag("GameController");
            if (gameController != null)
            {
			    gameController.SendMessage(this.functionOnFinish[this.currentTutorial]);			
            }
			
			// send event;
			if (onHelpDialogOff != null)
				onHelpDialogOff();
		}	
	}	
	
	public GameObject CreateHelpArrow(string _parent, float _scale = 1)
	{
		// An empty path returns null, and so does a path that matches no object, leaving that
		// arrow slot empty.
		if (_parent == string.Empty)
		{
			return null;
		}
	
		GameObject obj = GameObject.Find(_parent);
		if (obj != null)
		{
			Transform objTransform = obj.transform;
			// Parented to the target at local offset (0, -50, -400), scaled uniformly by _scale.
			GameObject goHelpArrow = InstantiateObject("UI/Widgets/Panel HelpArrow", objTransform, new Vector3(0f, -50f, -400f), Vector3.zero , Vector3.one * _scale);
			return goHelpArrow;
		}
		return null;
	}
}
