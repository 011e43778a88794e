using System.Collections;

/// <summary>
/// A spot of the star map (type 2 starport, 3 stargate, 4 sun), found by name in
/// DataManager.starMapSpots, or a link between two spots (from, to), found by id in
/// DataManager.starMapLinks. A spot keeps its links in mapLinks (by link id) and the lengths of
/// its links in mapItemDistances (by the other spot's name); a link keeps its length in
/// linkDistance.
/// </summary>
public class StarMapItem
{
	public int id;
	public string name;
	public int type;
	public string from;
	public string to;
	public float linkDistance;
	public Hashtable mapLinks = new Hashtable();
	public Hashtable mapItemDistances = new Hashtable();
}
