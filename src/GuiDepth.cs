/*
 * Sets GUI.depth to _depth on every OnGUI call and logs the starting depth once.
 */
using UnityEngine;

public class GuiDepth : MonoBehaviour
{
	public int _depth=2;

	void Start ()
	{
		Debug.Log(GUI.depth);
	}

	void Update ()
	{
	
	}
	void OnGUI(){
		GUI.depth=_depth;
	}
}
