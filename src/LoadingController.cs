/*
 * Shows loadingIndicator while SceneController reports a load: loadingStartEvent activates it,
 * loadingEndEvent deactivates it, and Start hides it at the outset. OnDisable removes both
 * subscriptions, so a disabled controller no longer reacts.
 */
using UnityEngine;

public class LoadingController : MonoBehaviour {
	public GameObject loadingIndicator;
	
	private void OnEnable() {
		SceneController.loadingStartEvent += OnLoadingStart;
		SceneController.loadingEndEvent += OnLoadingEnd;
	}
	
	private void OnDisable() {
		SceneController.loadingStartEvent -= OnLoadingStart;
		SceneController.loadingEndEvent -= OnLoadingEnd;
	}
	
	void OnLoadingStart() {
		if (loadingIndicator != null) {
			loadingIndicator.SetActiveRecursively(true);
		}
	}
	
	void OnLoadingEnd() {
		if (loadingIndicator != null) {
			loadingIndicator.SetActiveRecursively(false);
		}
	}
	
	void Start() {
		if (loadingIndicator != null) {
			loadingIndicator.SetActiveRecursively(false);
		}
	}
	
	void Update() {
	
	}
}
