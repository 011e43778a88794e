/*
 * Finds a camera by tag and assigns it to every UIAnchor under this object, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FindCorrectCamera : MonoBehaviour {

	public GameObject _targetCamera;
	public string[] desiredCamera = new string[2] {"uiCamera","UICamera"};
	// Use this for initialization
	void Start () {
	
		// When more than one tag matches, the last match in desiredCamera wins.
		foreach (string cam in desiredCamera){
			if (GameObject.FindGameObjectWithTag(cam) != null){
				_targetCamera = GameObject.FindGameObjectWithTag(cam);
			}
		}
		
		Component[] uiAnchors = GetComponentsInChildren<UIAnchor>();
		
		// With no match, the anchors keep their current camera.
		if (_targetCamera != null){
			foreach (UIAnchor anchor in uiAnchors){
				anchor.uiCamera = _targetCamera.camera;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
