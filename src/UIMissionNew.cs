/*
 * Runs an information-center screen with three panels: mission, investment and reward. On this
 * screen the player browses missions for the facility's current level, accepts or abandons one,
 * and invests money to raise the level. Start builds a list of mission ids from the star port
 * data, then loads or creates the saved investment record. It works out the level and opens the
 * mission panel. The level drives the rest: EvaluateLevel sets currentLevel and nextLevel, which
 * choose the missions the prev/next buttons cycle through and cap the amount that can be typed in.
 * Accepting writes the mission and step into SavedDataManager, and abandoning clears them, returns
 * cargo space and raises the static events.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIMissionNew : MonoBehaviour
{
    public UIMessageBoxNew missionDialog;
    public UIMessageBoxNew investDialog;
    public UIMessageBoxNew uiRewardDialog;
    public GameObject prevBtn, nextBtn;
    public UIDotBar dotBar;
	public UIButton[] buttons;
	public UILabel[] tabLabels;

    public UILabel labelLevel;
    /// <summary>
    /// Key of the shown mission in the star port missions table, always copied from
    /// missionIds[currentMissionI].
    /// </summary>
    public int currentMissionId;
    public Mission mission;
    public MissionStep missionStep;
    public int facilityId;
    /// <summary>
    /// Position of the shown mission inside missionIds, as opposed to its key.
    /// </summary>
    private int currentMissionI;
    private int missionCount;
    private int[] missionIds;
    /// <summary>
    /// amountToInvest is built digit by digit from the keypad; investMax caps it and is replaced by
    /// the next level's threshold in DisplayLevel.
    /// </summary>
    private int amountToInvest, investMax = 1000;
	public bool allowAbandon = true;
	
    public FacilityInvestment investment;
    private FacilityLevel level;
	/// <summary>
	/// dotBarI is the shown mission's position among the missions matching the current level, and
	/// dotBarCount is how many match.
	/// </summary>
	private int currentLevel, nextLevel, dotBarI, dotBarCount;
    private GameObject sceneManager;
	private LoadScene loadScene;
	
	/// <summary>
	/// Tints in the order Smuggling, Following, Searching, Robbing, picked by step type in
	/// ShowMission.
	/// </summary>
	private Color[] missionBg = new Color[]{new Color(0.51f,0.588f,1.0f),new Color(0.55f,1.0f,0.0f),new Color(1.0f,0.745f,0.0f),new Color(1.0f,0.0f,0.0f)};
	

	/// <summary>
	/// Raised after a mission item is taken out of the hold, so listeners can refresh cargo
	/// displays.
	/// </summary>
	public static event System.Action onUpdateCargo;
	public static event System.Action onMissionAbandon;
	
	/// <summary>
	/// The order matters: missionIds must be filled and the investment record must exist before
	/// LoadMission, because FindFirstMission and EvaluateLevel read both.
	/// </summary>
	public void Start(){
        loadScene = GameObject.FindWithTag("GameController").GetComponent<LoadScene>();
        missionCount = StarPortDataManager.Instance.missions.Count;
        missionIds = new int[missionCount];
        int i = 0;
        // missionIds follows the table's enumeration order, and that order decides the sequence
        // the prev/next buttons walk.
        foreach (DictionaryEntry m in StarPortDataManager.Instance.missions)
        {
            Mission mission = (Mission)m.Value;
            missionIds[i] = mission.id;
            i++;
        }
        level = (FacilityLevel)StarPortDataManager.Instance.facilityLevels[facilityId];

        Debug.Log(String.Format("{0}{1}", StarPortDataManager.Instance.starPortName, facilityId));
        // The saved key joins the port name and facility id, so port "Alpha" with facility 3 gives
        // "Alpha3". A new zero record is stored under the same key when none is found.
        investment = (FacilityInvestment)SavedDataManager.Instance.facilityInvestment[String.Format("{0}{1}", StarPortDataManager.Instance.starPortName, facilityId)];
        if (investment == null)
        {
            investment = new FacilityInvestment(StarPortDataManager.Instance.starPortName, facilityId, 0, 0f);
            SavedDataManager.Instance.facilityInvestment[string.Format("{0}{1}", StarPortDataManager.Instance.starPortName, facilityId)] = investment;
        }
        EvaluateLevel();
        investment.type = facilityId;
        LoadMission();
		sceneManager = GameObject.FindWithTag("GameController");
		sceneManager.SendMessage("OnEvent", "OnEnterInformationCenter");
	}

    /// <summary>
    /// A saved mission takes precedence over browsing new ones. With no saved mission and an empty
    /// missions table, the dialog is shown without loading anything into it.
    /// </summary>
    public void LoadMission()
    {
        loadScene.PlaySfx(0);
  
        missionDialog.gameObject.SetActiveRecursively(true);
        uiRewardDialog.gameObject.SetActiveRecursively(false);
        if (investDialog != null)
            investDialog.gameObject.SetActiveRecursively(false);

        if (SavedDataManager.Instance.mission != null)
            LoadCurrentMission();
        else if (missionCount > 0)
            LoadNewMission();
	}

    public void LoadInvest()
    {
        loadScene.PlaySfx(0);
        Debug.Log("LoadInvest");
        missionDialog.gameObject.SetActiveRecursively(false);
        uiRewardDialog.gameObject.SetActiveRecursively(false);
        investDialog.gameObject.SetActiveRecursively(true);
        
        investDialog.guiMessages[4].text = string.Format("{0:N0}", amountToInvest);
        DisplayLevel();
    }

    /// <summary>
    /// levelInvestment holds per-level increments, and the running sum is the total needed to reach
    /// each level. currentLevel becomes the last index whose sum is covered. For example, with {0,
    /// 500, 1000} and 700 invested, the sums are 0, 500 and 1500, so currentLevel is 1 and
    /// nextLevel is 2. If not even the first sum is covered, currentLevel keeps its previous value.
    /// </summary>
    private void EvaluateLevel()
    {
        if (level != null)
        {
            
            int levelUp = 0;
            for (int i = 0; i < level.levelInvestment.Length; i++)
            {
                levelUp += level.levelInvestment[i];
                if (investment.currentInvestment >= levelUp)
                {
                    currentLevel = i;
                    // At the top level nextLevel is clamped to equal currentLevel, which
                    // DisplayLevel uses to show "-".
                    nextLevel = Mathf.Min(currentLevel+1,level.levelInvestment.Length-1);
                } 
            }
            labelLevel.text = string.Format("{0}", currentLevel + 1);

            // At the last level every button and message prop in the invest dialog is disabled, so
            // no more amounts can be entered. Nothing here enables them again.
            if (currentLevel + 1 >= level.levelInvestment.Length && investDialog != null)
            {
                UIButton[] buttons = investDialog.GetComponentsInChildren<UIButton>();
                for (int i = 0; i < buttons.Length; i++)
                    buttons[i].isEnabled = false;

                UIButtonMessageProp[] btns = investDialog.GetComponentsInChildren<UIButtonMessageProp>();
                for (int i = 0; i < btns.Length; i++)
                    btns[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Recomputes the level before filling the invest panel, so the figures reflect any investment
    /// just made.
    /// </summary>
    private void DisplayLevel()
    {
        EvaluateLevel();
        if (level != null)
        {
            investDialog.guiMessages[0].text = string.Format("{0}", currentLevel+1);
            investDialog.guiMessages[1].text = string.Format("{0}", nextLevel+1);
            investDialog.guiMessages[2].text = string.Format("{0:N0}", investment.currentInvestment);
            if (nextLevel != currentLevel){
                investDialog.guiMessages[3].text = String.Format("{0:N0}", level.levelInvestment[nextLevel]);	
            }	
            else{
                investDialog.guiMessages[3].text = "-";
            }
            // The cap is the increment for the next level, not the amount still missing. In the
            // example above, investMax becomes 1000 even though 800 more would reach it.
            investMax = level.levelInvestment[nextLevel];
		}

    }
	
	void Update(){}
	
    /// <summary>
    /// Shows the single saved mission, so the dot bar and the prev/next buttons are hidden. When
    /// abandoning isn't allowed, only the label changes and the button keeps whatever function name
    /// it had.
    /// </summary>
    public void LoadCurrentMission()
    {
		for(int i = 0; i < tabLabels.Length; i++){
			tabLabels[i].text = Language.Get("Current");
		}
        
        if (SavedDataManager.Instance.mission != null)
        {
            mission = SavedDataManager.Instance.mission;
            missionStep = SavedDataManager.Instance.missionStep;
            GenerateMissionDetailIfNeeded();
            ShowMission();
            missionDialog.Show();
			if(allowAbandon){
            	missionDialog.guiMessages[8].text = "Abandon";
            	// The mission dialog's second button calls the method named here, so swapping
            	// between OnAcceptMission and OnAbandonMission changes what it does.
            	missionDialog.buttons[1].functionName = "OnAbandonMission";
			}
			else{
				missionDialog.guiMessages[8].text = "OK";
			}
			
            SetDotBar(false);
        }
        uiRewardDialog.gameObject.SetActiveRecursively(false);
        if (nextBtn != null)
            nextBtn.SetActiveRecursively(false);
        if (prevBtn != null)
            prevBtn.SetActiveRecursively(false);
    }

    /// <summary>
    /// Does nothing without a dot bar. When showing, it passes the count and the current position
    /// set by FindFirstMission and the prev/next methods.
    /// </summary>
    public void SetDotBar(bool _status)
    {
        if (dotBar == null)
        {
            return;
        }

        if (_status)
        {
            dotBar.SetBar(dotBarCount, dotBarI);
            dotBar.enabled = true;
        }
        else
        {
            dotBar.enabled = false;
        }
    }

    /// <summary>
    /// Picks the first mission whose level equals currentLevel+1 and counts all such missions. For
    /// example, with mission levels [2,1,2,3] and currentLevel 1, currentMissionI becomes 0 and
    /// dotBarCount 2. If none match, currentMissionI keeps its earlier value, which is 0 at first.
    /// </summary>
    private void FindFirstMission()
    {
        EvaluateLevel();

        bool found = false;
        dotBarCount = 0;
        for (int i = 0; i < missionIds.Length; i++)
        {
            Mission m = (Mission)(StarPortDataManager.Instance.missions[missionIds[i]]);
            if (m.level == currentLevel + 1)
            {
                if (!found)
                {
                    currentMissionI = i;
                    dotBarI = 0;
                    found = true;
                }
                dotBarCount++;
            }
        }

        // Guards the lookup for an empty table, where missionIds has no element 0.
        if (missionIds.Length > 0)
        {
            currentMissionId = missionIds[currentMissionI];
        }
    }

    public void LoadNewMission()
    {
		for(int i = 0; i < tabLabels.Length; i++){
			tabLabels[i].text = Language.Get("New");
		}
        Debug.Log("LoadNewMission");
        Debug.Log(StarPortDataManager.Instance.starPortName);
        FindFirstMission();
        
        mission = (Mission)(StarPortDataManager.Instance.missions[currentMissionId]);
        // The step shown is the mission's step at its currentStep index, looked up by id in
        // DataManager.
        missionStep = (MissionStep)DataManager.Instance.GetMissionStep(mission.steps[mission.currentStep]);

        GenerateMissionDetailIfNeeded();

        ShowMission();
        SetDotBar(true);
        missionDialog.Show();
        missionDialog.buttons[1].functionName = "OnAcceptMission";
        missionDialog.guiMessages[8].text = "OK";
        uiRewardDialog.gameObject.SetActiveRecursively(false);
		if(nextBtn!=null)
			nextBtn.SetActiveRecursively(true);
		if(prevBtn!=null)
			prevBtn.SetActiveRecursively(true);
    }

    /// <summary>
    /// A mission that has a quantity range but no quantity yet gets its details generated. A step
    /// is generated when it is a searching step or its start is negative. The story label is
    /// written in every case.
    /// </summary>
    private void GenerateMissionDetailIfNeeded()
    {
        if (mission.qtyFrom > 0 && mission.qtyTo > 0 && mission.qty <= 0) 
		{
			mission.GenerateDetails();
		}
        if (missionStep.type == StepType.Searching || missionStep.start < 0)
        {
            missionStep.GenerateDetails(); 
        }
		missionDialog.guiMessages[4].text = missionStep.story; 
    }
    /// <summary>
    /// Fills the mission panel. The position is 1-based, and step progress reads "2/5" for
    /// currentStep 1 of 5 steps. Step types outside the four listed leave the sprites white.
    /// </summary>
    private void ShowMission()
    {
        if (missionStep != null)
        {
			missionDialog.guiTitle.text = missionStep.title;
			if(missionDialog.guiMessages[0]!=null)
				missionDialog.guiMessages[0].text = String.Format("{0}",dotBarI+1);
            missionDialog.guiMessages[1].text = String.Format("{0}", mission.level);
            Crew crew = DataManager.Instance.GetCrew(missionStep.crewId);
            missionDialog.guiMessages[2].text = crew.name;
            missionDialog.widgets[0].material.SetTexture("_MainTex",(Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", crew.icon)));
			
            missionDialog.guiMessages[3].text = string.Format("{0}/{1}", mission.currentStep + 1, mission.steps.Length); 
			missionDialog.guiMessages[6].text = missionStep.GetTask(0);
			Color c = Color.white;
			switch(missionStep.type){
                case StepType.Smuggling:c = missionBg[0];break;
                case StepType.Following:c = missionBg[1];break;
                case StepType.Searching:c = missionBg[2];break;
                case StepType.Robbing:c = missionBg[3];break;				
			}
			for(int i=0;i<missionDialog.sprites.Length;i++){
				missionDialog.sprites[i].color = c;
			}
			
		}
		
        
    }
    /// <summary>
    /// Walks backward from the current index and wraps around; for example, with 5 ids and
    /// currentMissionI 1, i=2 gives -1, which becomes 4. It stops at the first mission of the
    /// current level. dotBarI wraps from 0 to dotBarCount-1. If no other mission matches, the
    /// current one is reloaded.
    /// </summary>
    public void LoadPrevMission()
    {
        loadScene.PlaySfx(0);
        for(int i = 1; i < missionIds.Length; i++)
        {
            int index = currentMissionI - i;
            if(index < 0)
                index = missionCount + index ;

            Mission m = (Mission)(StarPortDataManager.Instance.missions[missionIds[index]]);
            if (m.level == currentLevel + 1)
            {
                Debug.Log(index);
                currentMissionI = index;
                dotBarI = dotBarI-1;
                if(dotBarI < 0)
                    dotBarI = dotBarCount + dotBarI;
                break;
            }
        }
        currentMissionId = missionIds[currentMissionI];
        mission = (Mission)(StarPortDataManager.Instance.missions[currentMissionId]);
        missionStep = (MissionStep)DataManager.Instance.GetMissionStep(mission.steps[mission.currentStep]);
        GenerateMissionDetailIfNeeded();
        SetDotBar(true);
		ShowMission();
	}
	
    /// <summary>
    /// Walks forward with wrap-around. With a single mission, 1 % 1 is 0, so the loop checks the
    /// current mission itself and dotBarI stays (0+1)%1 = 0.
    /// </summary>
    public void LoadNextMission()
    {
        loadScene.PlaySfx(0);
        for (int i = 1 % missionCount; i < missionIds.Length; i++)
        {
            int index = (currentMissionI + i) % missionCount;
            Mission m = (Mission)(StarPortDataManager.Instance.missions[missionIds[index]]);
            if (m.level == currentLevel + 1)
            {
                currentMissionI = index;
                dotBarI = (dotBarI+1)%dotBarCount;
                break;
            }
        }
        currentMissionId = missionIds[currentMissionI];
        mission = (Mission)(StarPortDataManager.Instance.missions[currentMissionId]);
        missionStep = (MissionStep)DataManager.Instance.GetMissionStep(mission.steps[mission.currentStep]);
        GenerateMissionDetailIfNeeded();
        SetDotBar(true);
		ShowMission();
    }

    /// <summary>
    /// Switches the dialog into current-mission mode without reloading it: the button now abandons
    /// and navigation is hidden.
    /// </summary>
    public void OnMissionReceived()
    {
        loadScene.PlaySfx(0);
        if (missionDialog.buttons.Length > 0)
            missionDialog.buttons[1].functionName = "OnAbandonMission";

		if(prevBtn!=null)
			prevBtn.SetActiveRecursively(false);
		if(nextBtn!=null)
			nextBtn.SetActiveRecursively(false);
    }

    /// <summary>
    /// The int overload lets a message carrying an int argument remove the whole object.
    /// </summary>
    void Destroy(int _dummy){
		Destroy(gameObject);
		
	}

    /// <summary>
    /// Appends the pressed digits. With 12 entered, "5" gives 125, and "00" parses to 0 but shifts
    /// two places, giving 1200. The result is capped at investMax, so with a cap of 1000, 125
    /// followed by "0" gives 1000.
    /// </summary>
    void OnNumberPressed(string i)
    {
        loadScene.PlaySfx(0);
        Debug.Log(i);
        int inputNumber = int.Parse(i);
        if (i == "00")
            amountToInvest = Mathf.Min(amountToInvest * 100 + inputNumber, investMax);
        else
            amountToInvest = Mathf.Min(amountToInvest * 10 + inputNumber, investMax);

        investDialog.guiMessages[4].text = string.Format("{0:N0}", amountToInvest);
    }

    void OnInvestMax()
    {
        loadScene.PlaySfx(0);
        // Limited by both the level cap and the player's money.
        amountToInvest = Mathf.Min(investMax, SavedDataManager.Instance.myData.money);
        investDialog.guiMessages[4].text = string.Format("{0:N0}", amountToInvest);
    }

    void OnInvestMin()
    {
        loadScene.PlaySfx(0);
        // Sets 10 without checking money or investMax.
        amountToInvest = 10;
        investDialog.guiMessages[4].text = string.Format("{0:N0}", amountToInvest);
    }

    void OnInvestClear()
    {
        loadScene.PlaySfx(0);
        amountToInvest = 0;
        investDialog.guiMessages[4].text = string.Format("{0:N0}", amountToInvest);
    }


    /// <summary>
    /// Applies only when the player has enough money, and nothing is shown otherwise. The entered
    /// amount isn't reset. DisplayLevel recomputes the level and the new cap before the message
    /// reports the level.
    /// </summary>
    void OnInvestConfirm()
    {
        loadScene.PlaySfx(0);

        if (SavedDataManager.Instance.myData.money >= amountToInvest)
        {
            investment.currentInvestment += amountToInvest;
            SavedDataManager.Instance.myData.money -= amountToInvest;
            SavedDataManager.Instance.facilityInvestment[string.Format("{0}{1}", StarPortDataManager.Instance.starPortName, facilityId)] = investment;
            sceneManager.SendMessage("UpdateMoney");
            DisplayLevel();
            UIDialogController.MessageDialog(Language.Get("Info"), string.Format(Language.Get("Levelup Message IA"), currentLevel+1), null, transform.parent, "OnOK");
        }
        
    }

    /// <summary>
    /// Navigation also refreshes the reward panel so it matches the newly shown mission.
    /// </summary>
    void OnNextMission()
    {
        LoadNextMission();
        MissionRewardHelper();
    }

    void OnPrevMission()
    {
        LoadPrevMission();
        MissionRewardHelper();
    }

    /// <summary>
    /// Smuggling steps with npcs[0] &lt;= 0 load parameter2 units of item parameter1 into the hold
    /// and are refused when space is short or that item is already held. Every other step is just
    /// saved. In both branches the saved step's status is set to 0 before the panel switches to the
    /// current mission.
    /// </summary>
    void OnAcceptMission()
    {
        loadScene.PlaySfx(0);

        if (missionStep.type == StepType.Smuggling && missionStep.npcs[0] <= 0)
        {
            if (missionStep.parameter2 > SavedDataManager.Instance.myData.cargoHoldRemaining)
            {
                UIDialogController.MessageDialog(Language.Get("Notice"), Language.Get("NOT_ENOUGH_CARGO_FOR_MISSION"), sceneManager, transform, "OnOK");
            }
            else if (SavedDataManager.Instance.items.ContainsKey((int)missionStep.parameter1))
            {
                // The mission item takes the goods' own entry, so goods of its kind in the hold would be lost.
                UIDialogController.MessageDialog(Language.Get("Notice"), Language.Get("SELL_GOODS_BEFORE_MISSION"), sceneManager, transform, "OnOK");
            }
            else
            {
                SavedDataManager.Instance.mission = mission;
                SavedDataManager.Instance.missionStep = missionStep;
                Item smugglingItem = DataManager.Instance.GetItem((int)SavedDataManager.Instance.missionStep.parameter1);

                // Type 101 matches the trade item case used in MissionRewardHelper.
                SavedDataManager.Instance.items[smugglingItem.id] = new ItemBought(smugglingItem.id, 101, (int)SavedDataManager.Instance.missionStep.parameter2, false, true, smugglingItem.size, 0f,null,-1,-1,1);
                // Reserves hold space equal to the loaded quantity, which abandoning gives back.
                SavedDataManager.Instance.myData.cargoHoldRemaining -= (int)SavedDataManager.Instance.missionStep.parameter2;
                SavedDataManager.Instance.missionStep.status = 0;

                sceneManager.SendMessage("UpdateCargoHold");
                UIDialogController.MessageDialog(Language.Get("Notice"), Language.Get("MISSION_ASSIGNED_TO_YOU"), sceneManager, transform, "OnOK");

                LoadCurrentMission();
            }
        }
        else
        {
            SavedDataManager.Instance.mission = mission;
            SavedDataManager.Instance.missionStep = missionStep;
            SavedDataManager.Instance.missionStep.status = 0; 
            
            UIDialogController.MessageDialog(Language.Get("Info"), Language.Get("MISSION_ASSIGNED_TO_YOU"), sceneManager, transform, "OnOK");
            
            LoadCurrentMission();
		}
    }

	/// <summary>
	/// Removes only the first item flagged as a mission item and returns its size to the hold. The
	/// loop breaks right after Remove, so enumeration never continues over the changed table.
	/// </summary>
	void ClearMissionItemHelper(){
		bool cargoUpdated = false;
		foreach (DictionaryEntry entry in SavedDataManager.Instance.items)
		{
			ItemBought item = (ItemBought)entry.Value;
			if(item!=null && item.isMissionItem)
			{
				SavedDataManager.Instance.myData.cargoHoldRemaining += item.size;
				SavedDataManager.Instance.items.Remove(item.id);
				cargoUpdated = true;
				break;
			}
		}
		if(cargoUpdated && onUpdateCargo!=null){
				onUpdateCargo();
		}
	}
	
    /// <summary>
    /// Abandons without reloading the mission list. The dialog's OK runs OnCheckMissionFinished on
    /// the scene manager.
    /// </summary>
    void OnAbandonMissionOutSide()
    {
        loadScene.PlaySfx(0);
		ClearMissionItemHelper();
        SavedDataManager.Instance.mission = null;
        SavedDataManager.Instance.missionStep = null;
        UIDialogController.MessageDialog(Language.Get("Info"), Language.Get("MISSION_ABONDONED"), sceneManager, transform, "OnCheckMissionFinished");
		if(onMissionAbandon!=null){
			onMissionAbandon();
		}
    }

    /// <summary>
    /// Besides clearing the flagged item, a smuggling step with status 1 returns parameter2 of
    /// space and drops item parameter1. This must run before the saved step is set to null.
    /// Afterwards the new-mission list is shown.
    /// </summary>
    void OnAbandonMission()
    {
        loadScene.PlaySfx(0);
		ClearMissionItemHelper();
		if (SavedDataManager.Instance.missionStep.type == StepType.Smuggling && SavedDataManager.Instance.missionStep.status == 1)
        {
            SavedDataManager.Instance.myData.cargoHoldRemaining += (int)SavedDataManager.Instance.missionStep.parameter2;
            SavedDataManager.Instance.items.Remove((int)SavedDataManager.Instance.missionStep.parameter1);
			if(onUpdateCargo!=null){
				onUpdateCargo();
			}
        }
        SavedDataManager.Instance.mission = null;
        SavedDataManager.Instance.missionStep = null;
        UIDialogController.MessageDialog(Language.Get("Info"), Language.Get("MISSION_ABONDONED"), sceneManager, transform, "OnOK");
        LoadNewMission();
		if(onMissionAbandon!=null){
			onMissionAbandon();
		}
    }

    /// <summary>
    /// Swaps to the reward panel and disables both tab buttons until OnMissionRewardOK enables them
    /// again.
    /// </summary>
    void OnMissionReward()
    {
        loadScene.PlaySfx(0);
        missionDialog.gameObject.SetActiveRecursively(false);
        uiRewardDialog.gameObject.SetActiveRecursively(true);
        uiRewardDialog.buttons[0].enabled = true;
        uiRewardDialog.buttons[0].GetComponent<UIButton>().isEnabled = true;
        buttons[0].isEnabled = false;
        buttons[1].isEnabled = false;
        MissionRewardHelper();
    }
    /// <summary>
    /// Label 20 shows money. Labels 2–9 are names and 10–17 are values, four rows for each of up to
    /// two rewards: reward 1 uses 6–9 and 14–17, and 18+i holds its title. Trade items use another
    /// layout; for reward 1 that puts the name at 15, "Qty" at 5 and the amount at 11. Every reward
    /// shows mission.qty, and unlisted types leave their slot blank.
    /// </summary>
    void MissionRewardHelper()
    {
        if (uiRewardDialog != null)
        {
            uiRewardDialog.guiMessages[0].text = Language.Get("Rewards");
            uiRewardDialog.guiMessages[20].text = String.Format("{0:N0}", mission.money);
            uiRewardDialog.guiMessages[2].text = string.Empty;
            uiRewardDialog.guiMessages[3].text = string.Empty;
            uiRewardDialog.guiMessages[4].text = string.Empty;
            uiRewardDialog.guiMessages[5].text = string.Empty;
            uiRewardDialog.guiMessages[6].text = string.Empty;
            uiRewardDialog.guiMessages[7].text = string.Empty;
            uiRewardDialog.guiMessages[8].text = string.Empty;
            uiRewardDialog.guiMessages[9].text = string.Empty;
            uiRewardDialog.guiMessages[10].text = string.Empty;
            uiRewardDialog.guiMessages[11].text = string.Empty;
            uiRewardDialog.guiMessages[12].text = string.Empty;
            uiRewardDialog.guiMessages[13].text = string.Empty;
            uiRewardDialog.guiMessages[14].text = string.Empty;
            uiRewardDialog.guiMessages[15].text = string.Empty;
            uiRewardDialog.guiMessages[16].text = string.Empty;
            uiRewardDialog.guiMessages[17].text = string.Empty;

            for (int i = 0; i < 2; i++)
            {
                uiRewardDialog.widgets[i].enabled = false;
                uiRewardDialog.sprites[i].enabled = false;
            }
            UILabel[] labels = new UILabel[4];
            UILabel[] labelValues = new UILabel[4];
            // Only the first two reward types are shown, matching the two widget and sprite slots.
            for (int i = 0; i < Mathf.Min(mission.rewardTypes.Length, 2); i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    labels[j] = uiRewardDialog.guiMessages[j + 2 + i * 4];
                    labelValues[j] = uiRewardDialog.guiMessages[j + 10 + i * 4];
                }
                int type = mission.rewardTypes[i];
                int id = mission.rewardIds[i];
                int qty = mission.qty;
                switch (type)
                {
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                        uiRewardDialog.widgets[i].enabled = true;
                        uiRewardDialog.sprites[i].enabled = true;
						UIEquipmentDesc.AssignDesc(id, type, uiRewardDialog.guiMessages[18 + i], labels, labelValues, uiRewardDialog.widgets[i], null, null, uiRewardDialog.sprites[i],-1);
                        break;
                    case 101: //Trade Item
                        Item item = DataManager.Instance.GetItem(id);
                        uiRewardDialog.guiMessages[14 + i].text = item.name;
                        uiRewardDialog.guiMessages[2 + i * 3].text = "Qty";
                        uiRewardDialog.guiMessages[8 + i * 3].text = String.Format("{0:N0}", qty);
                        uiRewardDialog.widgets[i].enabled = true;
                        uiRewardDialog.widgets[i].material.SetTexture("_MainTex", (Texture2D)Resources.Load(String.Format("Main Game UI/Icon/{0}", item.icon)));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Undoes OnMissionReward: back to the mission panel with both tab buttons enabled.
    /// </summary>
    void OnMissionRewardOK()
    {
        loadScene.PlaySfx(0);
        uiRewardDialog.gameObject.SetActiveRecursively(false);
        missionDialog.gameObject.SetActiveRecursively(true);
        buttons[0].isEnabled = true;
        buttons[1].isEnabled = true;
    }
}
