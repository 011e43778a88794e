/*
 * Plain mission record stored in the object database, unique and indexed by id, with an OID
 * property for Siaqodb. GenerateDetails resets progress and rolls the required quantity.
 */
using UnityEngine;
using Sqo;
using Sqo.Attributes;

public class Mission
{
	[UniqueConstraint, Index] public int id;
	public string title;
	public int level;
	public int[] steps;
	public int exp;
	public int money;
	public int qtyFrom;
	public int qtyTo;
	public int[] rewardTypes;
	public int[] rewardIds;
	
	public int qty;				// qty can be qty_a (KILL_TYPE_A) or count (visit station count or many more)
	public int currentStep;
	
	public string battleBGM;
	
	public bool isStoryMission;
	
	// For Siaqodb
	public int OID
  {
     get;
     set;
  }
  	
  	public Mission(){
	}
  
	/// <summary>
	/// qty defaults to -1 until GenerateDetails rolls it.
	/// </summary>
	public Mission(int _id, string _title, int _level, int[] _steps, int _exp, int _money, int _qtyFrom, int _qtyTo, int[] _rewardTypes, int[] _rewardIds, int _qty = -1, int _currentStep = 0, string _battleBGM = "BattleA", bool _isStoryMission = true)
	{
		id = _id;
		title = _title;
		level = _level;
		steps = _steps;
		
		exp = _exp;
		money = _money;
		
		qtyFrom = _qtyFrom;
		qtyTo = _qtyTo;
		
		rewardTypes = _rewardTypes;
		rewardIds = _rewardIds;
		
		qty = _qty;
		currentStep = _currentStep;
		
		battleBGM = _battleBGM;
		isStoryMission = _isStoryMission;
	}
  
	public void GenerateDetails()
  {
  	currentStep = 0;
		// The float roll runs from qtyFrom up to qtyTo + 0.5 and is truncated. For 3..5, values
		// land in [3,4), [4,5) or [5,5.5), so 5 is reachable but half as likely as the others.
		qty = (int)Random.Range(qtyFrom, qtyTo + 0.5f);
  }
}
