/*
 * Shows the player's crew as a paged scroll of buttons, eight at a time, each labelled with the
 * crew member's stats and set to send a dismiss command. LoadCrews builds buttons for a window of
 * indices and hands them to the scroll, telling it whether the window moved forward. It also sets
 * LoadCrews as the scroll's command to send when over. Destroy starts hide animations, and Update
 * removes the object once that time has passed.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIMyCrew : MonoBehaviour
{
    public UIScroll scroll;
    public UIAnimatedWidget label;
    public UIMenuButton backBtn;
    public UIAnimatedWidget empty;
    /// <summary>
    /// Starts at -1 so the first LoadCrews call, including index 0, is never skipped.
    /// </summary>
    private int indexFrom = -1;
    private ArrayList buttons;
    private float accumulatedTime;
    private bool waitingToDestroy;
    private float timeToDestroy;
    void Start()
    {
        backBtn.Show(0.0f, 0.5f);
    }
	// Update is called once per frame
	void Update () {
        if (waitingToDestroy)
        {
            accumulatedTime += Time.deltaTime;
            if (accumulatedTime > timeToDestroy)
            {
                waitingToDestroy = false;
                Destroy(gameObject);
            }
        }
	}

    void CheckEmpty()
    {
        if (scroll.buttons != null && scroll.buttons.Count > 0)
        {
            empty.Hide(0, 0);
        }
        else
        {
            empty.Show(0, 0);
        }
    }
    /// <summary>
    /// Enumerates all saved crew but builds buttons only for indices from _newIndexFrom up to seven
    /// more; for example, a start of 8 covers 8–15. It returns the total crew count. Fitted crew
    /// get OnDismissFittedCrew. When the prefab has no equipped marker, the prefab's own command is
    /// kept.
    /// </summary>
    int LoadCrewHelper(int _newIndexFrom, Vector2 _displacement, Queue resultQueue)
    {
        int index = 0;
        foreach(DictionaryEntry entry in SavedDataManager.Instance.crew)
        {
            ItemBought item = (ItemBought)entry.Value;            
            if (index >= _newIndexFrom && index < _newIndexFrom + 8)
            {
                Crew crew = DataManager.Instance.GetCrew(item.id);
                GameObject go = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI FittingBtnCrew"),new Vector3(-1,-1,-100), Quaternion.identity);
                GUITexture texture = go.GetComponent<GUITexture>();
                UIEquipment desc = go.GetComponentInChildren<UIEquipment>();
                UIMenuButton btn = go.GetComponentInChildren<UIMenuButton>();
                btn.scrollIndex = index;
                // x uses the absolute index, so later pages sit further right. Adding the
                // displacement lines new buttons up with ones already scrolled, while
                // targetPosition leaves it out.
                texture.pixelInset = new Rect(Constant.dismissButtonRect.x + _displacement.x / Constant.guiFactor + (texture.pixelInset.width + Constant.padding) * index, 
                                                Constant.dismissButtonRect.y + _displacement.y / Constant.guiFactor,
                                                Constant.dismissButtonRect.width,
                                                Constant.dismissButtonRect.height);
                btn.targetPosition = new Vector2(Constant.dismissButtonRect.x + (texture.pixelInset.width + Constant.padding) * index, Constant.dismissButtonRect.y);
                desc.name.text = crew.name;
                desc.labels[0].text = "Ability";
                desc.values[0].text = string.Format("{0}", crew.boost);
                desc.labels[1].text = "Engineering";
                desc.values[1].text = String.Format("{0}", crew.engineering);
                desc.labels[2].text = "Driving";
                desc.values[2].text = String.Format("{0}", crew.driving);
                desc.icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", crew.icon)));
                if (desc.equiped != null)
                {
                    if (!item.fitted)
                    {
                        desc.equiped.enabled = false;
                        btn.commandToSend = "OnDismissCrew";
                    }
                    else
                    {
                        desc.equiped.enabled = true;
                        btn.commandToSend = "OnDismissFittedCrew";
                    }
                }
                btn.commandParam = item.id;
                go.transform.parent = scroll.transform;
                resultQueue.Enqueue(btn);
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Skips reloading the same window. The displacement is how far the first existing button sits
    /// from its target, so new buttons start where the scroll currently is.
    /// </summary>
    public void LoadCrews(int _newIndexFrom)
    {
        Debug.Log(String.Format("LoadCrews index:{0}", _newIndexFrom));
        if (_newIndexFrom == indexFrom)
            return;

        scroll.commandToSendWhenOver = "LoadCrews";
        scroll.itemPosition = new Vector3(0, 0.5f, 60);
        Vector2 displacement = Vector2.zero;
        if (scroll.buttons != null && scroll.buttons.Count > 0)
        {
            UIMenuButton btn = (UIMenuButton)scroll.buttons[0];
            displacement = new Vector2(btn.guiTexture.pixelInset.x - btn.targetPosition.x, btn.guiTexture.pixelInset.y - btn.targetPosition.y);
        }
        Queue queue = new Queue();
        int count = LoadCrewHelper(_newIndexFrom , displacement, queue);
        if (queue.Count > 0)
        {
            if (_newIndexFrom > indexFrom)
            {
                scroll.AddButtons(queue, true, count, 8);
            }
            else
            {
                scroll.AddButtons(queue, false, count, 8);
            }
        }
        indexFrom = _newIndexFrom;
        CheckEmpty();
    }

    /// <summary>
    /// Hides the back button and any buttons, then arms the timer that Update uses to remove the
    /// object after _animationTime.
    /// </summary>
    public void Destroy(float _animationTime)
    {
        backBtn.Hide(0, _animationTime);

        waitingToDestroy = true;
        timeToDestroy = _animationTime;
        accumulatedTime = 0;
        if (buttons != null)
        {
            foreach (UIMenuButton btn in buttons)
            {
                btn.Hide(0, _animationTime);
            }
        }
    }
}
