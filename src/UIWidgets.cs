using UnityEngine;

public class UIWidgets : MonoBehaviour {

	public UIAnimatedWidget[]			widgets;

	// Use this for initialization
	void Start () {
		// Every widget gets the same Show(0.0f, 0.5f) call once, when the scene starts.
		for(int i = 0; i < widgets.Length; i++ ) {
			widgets[i].Show(0.0f, 0.5f);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
