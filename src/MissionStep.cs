/*
 * Record for one mission step, stored in the object database. GenerateDetails rolls random start
 * and end maps, preferring normal map types, and writes their names into the story. GetTask builds
 * the displayed task text with colour markup. start and end default to -1, so GenerateDetails, or
 * explicit values, must come before GetTask, which indexes mapNames with start.
 */
using UnityEngine;
using Sqo;
using Sqo.Attributes;
	
public class MissionStep
{
	[Index][UniqueConstraint] public int id;
	
	public StepType type;
	public string title;
	[Text] public string story;
	[Text] public string task;

	public int crewId;
	
	public int startFrom;
	public int startTo;
	
	public int endFrom;
	public int endTo;
	
	public int timeLimit;
	
	public int locationCount = 0;
	
	public float parameter1;
	public float parameter2;
	
	public int exp;
	public int money;
	
	public int[] npcs;
	
	public int start;
	public int end;
	public int status;
	
	public int locationsFrom;
	public int locationsTo;
	
	public MissionStep(){
	}
	
	public MissionStep(
		int _id,
		StepType _type, 
		string _title, 
		string _story, 
		string _task,
		int _crewId,
		int _startFrom, 
		int _startTo, 
		int _endFrom, 
		int _endTo, 
		int _timeLimit, 
		int _locationCount, 
		float _parameter1,
		float _parameter2,
		int _exp, 
		int _money, 
		int[] _npcs, 
		int _locationsFrom,
		int _locationsTo,
		int _start = -1, 
		int _end = -1,
		int _status = 0)
	{
		id = _id;
		type = _type;
		title = _title;
		story = _story;
		task = _task;
		
		crewId = _crewId;
		
		startFrom = _startFrom;
		startTo = _startTo;
		
		endFrom = _endFrom;
		endTo = _endTo;
		
		timeLimit = _timeLimit;
		
		locationCount = _locationCount;
		
		parameter1 = _parameter1;
		parameter2 = _parameter2;
		
		exp = _exp;
		money = _money;
		
		npcs = _npcs;

		start = _start;
		end = _end;
		
		status = _status;
				
		locationsFrom = _locationsFrom;
		locationsTo = _locationsTo;
	}
		
	// For Siaqodb
	public int OID
  {
     get;
     set;
  }
  
  public string GetTask(int lineNo)
  {
  	Debug.Log("GetTask");
  	Debug.Log(DataManager.Instance.mapNames[start].ToString());
  	Debug.Log(task);
  	string _task = task;
  	// The colour markup wraps the map name, or "here" when the first NPC id is zero or less.
  	_task = _task.Replace("{from}", string.Format("[ffd030]{0}[-]", npcs != null && npcs[0] <= 0 ? "here" : DataManager.Instance.mapNames[start].ToString()));
	_task = _task.Replace("{dest}", string.Format("[ffd030]{0}[-]", npcs != null && npcs[0] <= 0 ? "here" : DataManager.Instance.mapNames[end].ToString()));
	// parameter2 is shown with thousands separators and no decimals; for example 1234.5 gives
	// "1,235" in an English culture.
	_task = _task.Replace("{car}", string.Format("[ffd030]{0:N0}[-]", parameter2));
	
	return _task;
  }
  
  public void GenerateDetails()
  {
  	if(type == StepType.Searching)
  	{
  		// The integer overload excludes its maximum, so the values fall between -1500 and 1499.
  		parameter1 = Random.Range(-1500, 1500);
  		parameter2 = Random.Range(-1500, 1500);
  	}
  	
  	// Up to ten rolls for a normal map. If none is found, the last roll is kept anyway.
  	for(var i = 0; i < 10; i++) 
  	{
  		start = (int)Random.Range(startFrom, startTo + 0.5f);
  		if((int)DataManager.Instance.mapTypes[start] == (int)MapType.MapNormal) break;
  	}
  	for(var i = 0; i < 10; i++) 
  	{
		  	end = (int)Random.Range(endFrom, endTo + 0.5f);
		  	// end must also differ from start, but after ten failed rolls it may still equal start
		  	// or be a non-normal map.
		  	if(end != start && (int)DataManager.Instance.mapTypes[end] == (int)MapType.MapNormal) break;
  	}
  	// story is changed in place, so a later call finds no placeholders left to replace.
  	story = story.Replace("{from}", DataManager.Instance.mapNames[start].ToString());
	story = story.Replace("{dest}", DataManager.Instance.mapNames[end].ToString());
  }
}
