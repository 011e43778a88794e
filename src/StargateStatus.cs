/*
 * Holds a stargate's id and name plus a locked flag, which Lock overwrites with the given value.
 */
using UnityEngine;

public class StargateStatus 
{
	public int id = 0;
	public string stargate = "";
	public bool locked = false;
	
	public StargateStatus (int _id=0, string _stargate="", bool _locked=false)
	{
		id = _id;
		stargate = _stargate;
		locked = _locked;
	}
		
	public void Lock(bool _status)
	{
		locked = _status;
	}
}
