/*
 * Moves this object under the object found with parentTag, optionally resetting its local
 * position, then removes this component on the first Update.
 */
using UnityEngine;

public class FindParent : MonoBehaviour {

	public string parentTag;
	
	public bool adjustPositionOnStart = true;
	public Vector3 localPositionOnStart = Vector3.zero;
	
	void Start () {
		
		GameObject parent = GameObject.FindGameObjectWithTag(parentTag);
		
		if (parent != null)
		{
			transform.parent = parent.transform;
			if (adjustPositionOnStart){
				transform.localPosition = localPositionOnStart;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only this component is destroyed, not the game object.
		Destroy(this);
	}
}
