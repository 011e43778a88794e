/*
 * Editor-only tool: ticking assignNow in the Inspector removes every UIAutoPosition on this object
 * and its active children, then clears the toggle.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RemoveAutoPosition : MonoBehaviour {
	public bool assignNow = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Application.isPlaying) {
			return;
		}
		if(assignNow == false) {
			return;
		}
		assignNow = false;
		
		UIAutoPosition[] tmps = GetComponentsInChildren<UIAutoPosition>();
		for(int i = 0; i< tmps.Length; i++) {
			Debug.Log("UIAutoPosition remove: " + tmps[i].gameObject.name);
			DestroyImmediate(tmps[i]);
		}
	}
}
