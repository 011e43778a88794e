/*
 * Advances a saved in-game calendar at one week per 8 real seconds and shows it as year, month and
 * week. The saved week value grows smoothly every frame. The labels, the mission deadline check
 * and the price-factor reset only run when a whole 8-second block has passed.
 */
using UnityEngine;

public class UIDateCalculator : MonoBehaviour {
	public GUIText year;
	public GUIText month;
	public GUIText week;
	public GuiCaution subTitle;

	private bool missionExpired = false;
	private float accumulatedTime = 0;
	
	void Start () {
		UpdateTime();
	}
	
	void Update () {		
		UpdateGameTime();
	}
	
	private void UpdateGameTime(){
		accumulatedTime += Time.deltaTime;
		// Writing the fraction every frame keeps the saved week current between the 8-second
		// refreshes.
		SavedDataManager.Instance.myData.week += Time.deltaTime / 8;

		if(accumulatedTime >= 8){
			// Subtracting instead of zeroing keeps any overshoot, so the blocks do not drift.
			accumulatedTime -= 8;
			UpdateTime();
			if(!missionExpired){
				CheckMissionExipry();
			}
			CheckPriceFactorReset();
		}
	}
	
	private void CheckPriceFactorReset(){
		int week = (int)SavedDataManager.Instance.myData.week;
		// Both conditions together hold only when week % 48 is 0. For example, week 48 resets the
		// prices, but week 52 gives month index 1 and does not.
		if(week % 4 == 0 && (week % 48) / 4 % 12 == 0){
			SavedDataManager.Instance.ResetPriceFactor();
		}
	}
	
	private void UpdateTime(){
		int current = (int)SavedDataManager.Instance.myData.week;
		
		// A month is 4 weeks and a year is 48 weeks, all shown 1-based. For example, week 53 shows
		// week 2, month 2 and year 2.
		week.text = string.Format("{0}", current % 4 + 1);
		month.text = string.Format("{0}", (current % 48) / 4 % 12 + 1);
		year.text = string.Format("{0}", current / 48 + 1);
	}
	
	/// <summary>
	/// Only the mission whose number matches missionType is checked. On expiry the mission is
	/// cleared, saved and announced. After that, missionExpired stops further checks for the life
	/// of this component.
	/// </summary>
	private void CheckMissionExipry(){
		int missionType = SavedDataManager.Instance.missionType;
		switch(missionType){
		case 1: // smuggling
			if(SavedDataManager.Instance.missionSmuggling.timeLimit < SavedDataManager.Instance.myData.week){
				missionExpired = true;
				SavedDataManager.Instance.missionSmuggling = null;
				SavedDataManager.Instance.missionType = 0;
				SavedDataManager.Instance.Save (SaveOption.ToRepo);
				subTitle.SetText("Mission Deadline Expired.");
			}
			break;
		case 2: // robbery
			if(SavedDataManager.Instance.missionRobbery.timeLimit < SavedDataManager.Instance.myData.week){
				missionExpired = true;
				SavedDataManager.Instance.missionRobbery = null;
				SavedDataManager.Instance.missionType = 0;
				SavedDataManager.Instance.Save (SaveOption.ToRepo);
				subTitle.SetText("Mission Deadline Expired.");
			}
			break;
		case 3: // mercenary
			if(SavedDataManager.Instance.missionMercenary.timeLimit < SavedDataManager.Instance.myData.week){
				missionExpired = true;
				SavedDataManager.Instance.missionMercenary = null;
				SavedDataManager.Instance.missionType = 0;
				SavedDataManager.Instance.Save (SaveOption.ToRepo);
				subTitle.SetText("Mission Deadline Expired.");
			}
			break;
		}
	}
}
