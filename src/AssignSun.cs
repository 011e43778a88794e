using UnityEngine;

/// <summary>
/// Points the SunShafts effect on this object at the object tagged "Sun".
/// </summary>
public class AssignSun : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SunShafts sunShaft = this.GetComponent<SunShafts>();
		GameObject sun = GameObject.FindWithTag("Sun");
		
		if (sunShaft != null && sun != null) {
			sunShaft.sunTransform = sun.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
