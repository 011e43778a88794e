using UnityEngine;

public class ResetPlayTime : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Delete Key: StartGameTime
		if(PlayerPrefs.HasKey("StartGameTime")) {
			PlayerPrefs.DeleteKey("StartGameTime");
		}
	}
	
	void Start() {
		// Only this component is removed, after Awake has cleared the key. The GameObject stays.
		Destroy(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
