/*
 * Plays a timed battle-result screen. Start shows the starting experience and level, pops up newly
 * changed achievements and hides every item row. Update then reveals content by elapsed time:
 * experience and money at 2.5 s, and items one per second from 3.5 s. The level bar follows the
 * animated experience counter on every frame and fires level-up effects when the level changes.
 */
using UnityEngine;

public class UIBattleResult : MonoBehaviour {
	
	public UILabel level;
	public UIAnimatedText expAcquired;
	public UIAnimatedText expCurrent;
	public UILabel expNextlevel;
	public UILabel[] items;
	public UILabel[] itemData1;
	public UILabel[] itemData2;
	public UILabel[] itemData3;
	public UILabel[] itemData4;
	
	public UILabel[] itemLabel1;
	public UILabel[] itemLabel2;
	public UILabel[] itemLabel3;
	public UILabel[] itemLabel4;
	
	public UITexture[] itemIcons;
	public UISprite[] itemType;
	public UISprite[] itemEffect;
	public UISprite rewardEffect;
	public UISprite levelUp;
	
	public GameObject commandLevelup;
	
	public UILabel money;
	
	public UIFilledSprite levelBar;
	
	public GameObject okButton;
	
	//Set these before load scene
	public int intExpAcquired;
	public int intExpCurrent;
	public int intMoney;
	public bool[] displayItemType = new bool[]{true, true};
	public string[] strItems = new string[2];
	public string[] strItemText1 = new string[2];
	public string[] strItemText2 = new string[2];
	public string[] strItemText3 = new string[2];
	public string[] strItemText4 = new string[2];
	
	public string[] strItemLabel1 = new string[2];
	public string[] strItemLabel2 = new string[2];
	public string[] strItemLabel3 = new string[2];
	public string[] strItemLabel4 = new string[2];
		
	Level currentLevel;
	/// <summary>
	/// Number of item rows revealed so far; rows are re-enabled only when the computed count
	/// exceeds it.
	/// </summary>
	int currentPopupItem;
	float accumulatedTime;
	bool resultShown;
	bool expShown;
	bool okButtonShown;
	float itemPopupInterval = 1;
	float showResultTime = 1.5f;
	float showMoneyTime = 2.5f;
	float showItemTime = 3.5f;
	
	/// <summary>
	/// One past the last row whose label text is non-empty; empty rows before that one still count.
	/// </summary>
	int realItemCount;
	bool itemDisplayFinished;
	bool moneyDisplayFinished;
	public Rect levelBarRect = new Rect(-130, 384, 112, 8);
	LoadScene loadScene;
	GameObject gameController;
	
	// Use this for initialization
	void Start () {
		commandLevelup.gameObject.SetActiveRecursively(false);
		accumulatedTime = 0;
		expCurrent.SetValue(intExpCurrent,"{0:N0}",0,Animated.False);
		currentLevel = DataManager.Instance.GetLevel(intExpCurrent);	
		// Fill is progress within the level: with expStart 100, next level at 300 and 200 exp, the
		// fill is 0.5.
		levelBar.fillAmount = ((float) (expCurrent.currentValue - currentLevel.expStart))/ (currentLevel.expToNextLevel - currentLevel.expStart); 
		level.text = string.Format("{0}",currentLevel.name);
		for(int i=0;i<items.Length;i++){
			if(items[i].text != string.Empty) realItemCount = i + 1;
		}
		gameController = GameObject.FindWithTag("GameController");
		loadScene = gameController.GetComponent<LoadScene>();
		GameCenterScript.Instance.Submit();
		for(int i=0;i<41;i++){//41 is current achievement number. Change it if used for other building
			// A flag of 1 marks a changed achievement; it is reset to 0 after the popup, so each
			// popup shows once.
			if(GameCenterScript.Instance.achievementsChange[i] == 1){
				loadScene.ShowAchievement(GameCenterScript.Instance.achievementsList[i].title, GameCenterScript.Instance.achievementsList[i].desc);
				GameCenterScript.Instance.achievementsChange[i] = 0;
			}
		}
		// Loops up to itemIcons.Length, so every parallel item array must be at least that long.
		for(int i=0; i<itemIcons.Length; i++){
			itemIcons[i].enabled = false;
			items[i].enabled = false;
			itemLabel1[i].enabled = false;
			itemLabel2[i].enabled = false;
			itemLabel3[i].enabled = false;
			itemLabel4[i].enabled = false;
			itemData1[i].enabled = false;
			itemData2[i].enabled = false;
			itemData3[i].enabled = false;
			itemData4[i].enabled = false;
			itemType[i].enabled = false;
		}
		if(money!=null) money.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
	
		accumulatedTime += Time.deltaTime;
		// Nothing happens during the first showResultTime seconds.
		if(accumulatedTime > showResultTime){
			// Runs once, one second after showResultTime.
			if(accumulatedTime > (showResultTime + 1) && !expShown){
				expShown = true;
				currentLevel = DataManager.Instance.GetLevel(intExpCurrent);
				level.text = string.Format("{0}",currentLevel.name);
				expAcquired.SetValue(intExpAcquired,"{0:N0}",0,Animated.False);
				// Requests an animated count up to the post-battle total, which drives the level
				// bar below.
				expCurrent.SetValue(intExpCurrent + intExpAcquired,"{0:N0}",1,Animated.True);
				expNextlevel.text = string.Format("{0}",currentLevel.expToNextLevel);
				loadScene.PlaySfx(15);
				for(int i=0; i<itemEffect.Length; i++){
					if(itemEffect[i] != null) itemEffect[i].enabled = false;
				}
				if(rewardEffect!=null) rewardEffect.enabled = false;
			}
			if(accumulatedTime > showItemTime){
				if(rewardEffect != null) rewardEffect.enabled = false;
				if(realItemCount > 0){
					// Visible rows grow by one per second, at least 1 and at most realItemCount:
					// at t = 5.2, (5.2 − 3.5) / 1 truncates to 1, and at t = 6.0 it gives 2.
					int shownItem = Mathf.Clamp((int)((accumulatedTime - showItemTime) / itemPopupInterval) ,1,realItemCount);
					if(currentPopupItem < shownItem ){
						currentPopupItem = shownItem;
						for(int i=0; i<currentPopupItem; i++){
							items[i].enabled = true;
							itemLabel1[i].enabled = true;
							itemData1[i].enabled = true;
							itemLabel2[i].enabled = true;
							itemData2[i].enabled = true;
							itemLabel3[i].enabled = true;
							itemData3[i].enabled = true;
							itemLabel4[i].enabled = true;
							itemData4[i].enabled = true;
							// Only the newest row shows its pop effect.
							if(i==currentPopupItem-1)itemEffect[i].enabled = true;
							else itemEffect[i].enabled = false;
							// Rows with empty label text get neither an icon nor a type sprite.
							if(items[i].text != string.Empty){
								itemIcons[i].enabled = true;
								if(displayItemType[i]) itemType[i].enabled = true;
							}
						}
						loadScene.PlaySfx(16);
					}
				}
			}
			// Unclamped count used to detect that every row is shown: with 2 items it exceeds 2
			// once t − 3.5 reaches 3.
			int currentShownItem =(int) ((accumulatedTime - showItemTime) / itemPopupInterval);
			// Money is shown once. Because of the else, the item-finish check is skipped on that
			// frame.
			if(!moneyDisplayFinished && accumulatedTime > showMoneyTime){
				if(intMoney > 0 && money != null){
					if(rewardEffect != null) rewardEffect.enabled = true;
					money.text = string.Format("{0:N0}",intMoney);
					loadScene.PlaySfx(17);
				}
				moneyDisplayFinished = true;
			}
			else if(currentShownItem > realItemCount  && !itemDisplayFinished){
				for(int i=0; i<currentPopupItem; i++){
					itemEffect[i].enabled = false;
				}
				itemDisplayFinished = true;
			}
			// Recomputed every frame from the animated counter, so the bar fills as the number
			// counts up.
			Level tempLevel = DataManager.Instance.GetLevel(expCurrent.currentValue);
			levelBar.fillAmount = ((float) (expCurrent.currentValue - tempLevel.expStart)) / (tempLevel.expToNextLevel - tempLevel.expStart); 
			if(currentLevel != tempLevel){
				currentLevel = tempLevel;
				level.text = string.Format("{0}",currentLevel.name);
				expNextlevel.text = string.Format("{0}",currentLevel.expToNextLevel);
				levelUp.GetComponent<Animation>().Play();
				// Ids where id + 1 is a multiple of 3, such as 2, 5 and 8, also play the command
				// level-up animation.
				if((currentLevel.id +1) % 3 == 0){
					commandLevelup.gameObject.SetActiveRecursively(true);
					commandLevelup.GetComponent<Animation>().Rewind();
					commandLevelup.GetComponent<Animation>().Play();
				}
				loadScene.PlaySfx(54);
			}

		}
	}
}
