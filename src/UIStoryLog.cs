/*
 * Shows a paged story log built from DataManager's rollback tables, up to the highest mission the
 * player has reached. Label slots come in pairs: a title holding the entry number, then its
 * description. Each row also has a rollback button and an arrow marking the entry that contains
 * the current mission. Show fills the slots and slides the panel in or out with tweens, and the
 * forward and backward handlers page by 10 slots.
 */
using UnityEngine;
using System;

public class UIStoryLog : SceneController {

    public UILabel[] texts;
    public GameObject leftBtn;
    public GameObject rightBtn;

    public GameObject backPanel;

    public UIButtonMessageProp[] rollbackBtns;

    public GameObject[] arrow;

    public GameObject restoreBtn;

    public bool displayRestoreBtn = false;

    /// <summary>
    /// First slot of the current page, counted in text slots; two slots per entry, so 10 means 5
    /// entries.
    /// </summary>
    int currentLine;
    /// <summary>
    /// Index of the newest unlocked rollback entry; rows count down from it.
    /// </summary>
    int logLine0;

    LoadScene loadScene;

    bool withRestoreBtn = false;

    // Use this for initialization
    void Start() {
        GameObject sceneManager = GameObject.FindWithTag("GameController");
        loadScene = sceneManager.GetComponent<LoadScene>();
    }

    public void Refresh()
    {
        Show(currentLine, true, withRestoreBtn);
    }

    /// <summary>
    /// _status true fills the rows and slides the panel and back panel into view; false slides them
    /// out to (0,1000,0) and (0,-100,0).
    /// </summary>
    public void Show(int _currentLine, bool _status, bool _withRestoreBtn)
    {
        withRestoreBtn = _withRestoreBtn;
        this.restoreBtn.SetActiveRecursively(_withRestoreBtn);

        currentLine = _currentLine;

        if (_status)
        {
            // Scans from the end for the last entry whose mission number is at or below
            // highestMissionId: numbers [1,5,9] with 6 give 1. If none qualifies, logLine0 keeps
            // its previous value.
            for (int i = DataManager.Instance.rollbackMissionNo.Count - 1; i >= 0; i--)
            {
                if (SavedDataManager.Instance.myData.highestMissionId >= (int)DataManager.Instance.rollbackMissionNo[i])
                {
                    logLine0 = i;
                    break;
                }
            }

            // every two texts form a story line
            string description = string.Empty;
            string title = string.Empty;
            int actualCount = 0;

            for (int i = 0; i < texts.Length; i++)
            {
                int missionNo = 0;
                int missionNoNext = 0;
                
                if (i % 2 == 0)
                {
                    description = string.Empty;
                    // Entries run newest first: with logLine0 4 and currentLine 0, slot 0 shows
                    // entry 4 and slot 2 shows entry 3; currentLine 10 moves both down by 5.
                    int highestStory = logLine0 - ((i + currentLine) / 2);
                    if (highestStory >= 0)
                    {
                        description = (string)DataManager.Instance.rollbackMissionObjective1[highestStory];
                        missionNo = (int)DataManager.Instance.rollbackMissionNo[highestStory];
                        // The next entry's number bounds the arrow test below; the last entry
                        // reuses its own number.
                        missionNoNext = ((highestStory + 1) >= DataManager.Instance.rollbackMissionNo.Count ? missionNo : (int)DataManager.Instance.rollbackMissionNo[highestStory + 1]);
                        
                        title = String.Format("{0}", highestStory + 1);
                        texts[i].text = title;                      

                        if (rollbackBtns.Length > 0)
                        {
                            rollbackBtns[i / 2].gameObject.SetActiveRecursively(displayRestoreBtn);
                            rollbackBtns[i / 2].commandParam = missionNo;
                        }
                    }
                    else
                    {
                        // empty

                        texts[i].text = string.Empty;

                        if (rollbackBtns.Length > 0)
                        {
                            rollbackBtns[i / 2].gameObject.SetActiveRecursively(false);
                            rollbackBtns[i / 2].commandParam = -1;
                        }
                    }

                    // The arrow shows when the current mission id lies in [missionNo,
                    // missionNoNext); empty rows keep both at 0 and stay hidden.
                    arrow[i / 2].SetActiveRecursively((missionNo <= SavedDataManager.Instance.myData.missionId ) 
                        && missionNoNext > SavedDataManager.Instance.myData.missionId);

                }
                else
                {
                    // Odd slots take the description set by the preceding even slot, so texts must
                    // alternate title and description, with arrow and rollbackBtns holding one
                    // element per pair.
                    texts[i].text = description;
                    Debug.Log(description);
                }
            }

            if (SavedDataManager.Instance.storyLog.Count == 0)
            {
                texts[1].text = "The story log is empty.";
            }

            SetLeftRightButton();

            TweenPosition.Begin(this.gameObject, 0.3f, Vector3.zero);
            TweenPosition.Begin(this.backPanel, 0.3f, new Vector3(0, 0, 0));
        }
        else
        {
            TweenPosition.Begin(this.gameObject, 0.3f, new Vector3(0, 1000, 0));
            TweenPosition.Begin(this.backPanel, 0.3f, new Vector3(0, -100, 0));
        }
    }

    void SetLeftRightButton()
    {
        // The right button appears while entries remain past this page: with logLine0 7 and
        // currentLine 0, 0+5 ≤ 7 shows it.
        if (currentLine / 2 + 5 <= logLine0)
        {
            this.rightBtn.SetActiveRecursively(true);
        }
        else
        {
            this.rightBtn.SetActiveRecursively(false);
        }

        if (currentLine > 0)
        {
            this.leftBtn.SetActiveRecursively(true);
        }
        else
        {
            this.leftBtn.SetActiveRecursively(false);
        }
    }

    void OnStoryLogForward()
    {
        loadScene.PlaySfx(0);
        // Advances one page of 10 slots, clamped to the saved story log count.
        Show(Mathf.Min(currentLine + 10, SavedDataManager.Instance.storyLog.Count), true, withRestoreBtn);
        SetLeftRightButton();
    }

    void OnStoryLogBackward()
    {
        loadScene.PlaySfx(0);
        Show(Mathf.Max(currentLine - 10, 0), true, withRestoreBtn);
        SetLeftRightButton();
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Toggles rollback buttons on filled rows; rows marked -1 by Show stay hidden.
    /// </summary>
    void OnListRollBack()
    {
        displayRestoreBtn = !displayRestoreBtn;
        for (int i = 0; i < rollbackBtns.Length; i++)
        {
            if (rollbackBtns[i].commandParam != -1)
            {
                rollbackBtns[i].gameObject.SetActiveRecursively(displayRestoreBtn);
            }
            else
            {
                rollbackBtns[i].gameObject.SetActiveRecursively(false);
            }
        }
    }
}
