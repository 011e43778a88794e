using UnityEngine;

/// <summary>
/// Holds an inspector-assigned array of GameObjects for other components to read.
/// </summary>
public class UIOjects : MonoBehaviour 
{	
	public GameObject[] objects;
	
}
