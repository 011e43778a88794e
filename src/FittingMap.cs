/*
 * Holds a record with an indexed, unique id, a map name, a count, and arrays of V3 offsets and int
 * types, all settable through the optional-argument constructor.
 */
using UnityEngine;
using Sqo;
using Sqo.Attributes;

public class FittingMap  {
	[IndexAttribute]
	[UniqueConstraint]
	public int id;
	public string mapName;
	public int count;
	public V3[] offsets;
	public int[] types;
	
	public FittingMap(){
	}
	
	public FittingMap(int _id = 0, string _mapName = "", int _count = 0, V3[] _offsets = null, int[] _types = null){
		id = _id;
		mapName = _mapName;
		count = _count;
		offsets = _offsets;
		types = _types;
	}
	
	public int OID{
        get;
        set;
    }
}
