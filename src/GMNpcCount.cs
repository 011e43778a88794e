/*
 * Record keyed by a unique, indexed id, holding a system number and a three-entry type array.
 */
using Sqo.Attributes;

public class GMNpcCount {
	[Index, UniqueConstraint]
	public int id;
	public int system;
	public int[] type;
	
	/// <summary>
	/// This constructor leaves type null.
	/// </summary>
	public GMNpcCount() {
	}
	
	public GMNpcCount(int _id, int _system, int _type0, int _type1, int _type2) {
		id = _id;
		system = _system;
		type = new int[3];
		type[0] = _type0;
		type[1] = _type1;
		type[2] = _type2;
	}
	
	
	public int OID {
		get;
		set;
	}
}
