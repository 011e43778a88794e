/*
 * Plain data holders: one records a starport facility's type, invested amount, remaining time and
 * level; the other pairs an id with per-level investment amounts.
 */
using UnityEngine;

public class FacilityInvestment{

	public string starport;
	public int type;
	public int currentInvestment;
	public float timeToComplete;
	public int level;

	/// <summary>
	/// Level is not set here, so it keeps the int default of zero.
	/// </summary>
	public FacilityInvestment(string _starport,int _type,int _currentInvest,float _timeToComplete){
		starport = _starport;
		type = _type;
		currentInvestment = _currentInvest;
		timeToComplete = _timeToComplete;
	}

}


public class FacilityLevel{
	public int id;
	public int[] levelInvestment;

	public FacilityLevel(int _id, int[] _levelInvestment){
		id = _id;
		levelInvestment = _levelInvestment;
	}
}
