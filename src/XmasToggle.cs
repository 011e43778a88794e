/*
 * Keeps one child object under this transform, built from the Christmas prefab when
 * Constant.inChristmas is 1 and from the normal prefab otherwise. Start builds it once; while the
 * object is enabled, the Christmas-setting events of two scene managers rebuild it and then start
 * an unload of unused assets.
 */
using UnityEngine;
using System.Collections;

public class XmasToggle : MonoBehaviour {

	public Object			prefabNormal;
	public Object			prefabChristmas;
	
	public GameObject		currentObject;
	
	// Use this for initialization
	void OnEnable () {
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps disabled objects from
		// reacting to the events.
		StarportOutManager.onChristmasSetting += UpdateAssetNClearMemory;
		StarportSceneManagerNew.onChristmasSetting += UpdateAssetNClearMemory;
	}
	
	void OnDisable() {
		StarportOutManager.onChristmasSetting -= UpdateAssetNClearMemory;
		StarportSceneManagerNew.onChristmasSetting -= UpdateAssetNClearMemory;
	}
	
	void Start() {
		UpdateAsset();
	}
	
	private static IEnumerator UnloadResources() {
		// The shared Constant.releasingMemory flag stops unloads from overlapping; a call made
		// while one is running does nothing.
		if(!Constant.releasingMemory) {
			Constant.releasingMemory = true;
			// Waits for the unload to finish before clearing the flag.
			yield return Resources.UnloadUnusedAssets();
			Constant.releasingMemory = false;
		}
	}
	
	void UpdateAssetNClearMemory() {
		UpdateAsset();
		StartCoroutine(UnloadResources());
	}
	
	void UpdateAsset() {
		if(Constant.inChristmas == 1) {
			// The old child is destroyed before the new one is built so only one copy is kept;
			// Destroy takes effect at the end of the frame.
			if(currentObject != null) {
				GameObject.Destroy(currentObject);
			}
			
			// The instance takes this object's rotation, then is parented and reset to the local
			// origin with unit scale.
			currentObject = Instantiate(prefabChristmas, Vector3.zero, transform.rotation) as GameObject;
			currentObject.transform.parent = this.transform;
			currentObject.transform.localScale = Vector3.one;
			currentObject.transform.localPosition = Vector3.zero;
		}
		else {
				if(currentObject != null) {
				GameObject.Destroy(currentObject);
			}
			
			currentObject = Instantiate(prefabNormal, Vector3.zero, transform.rotation) as GameObject;
			currentObject.transform.parent = this.transform;
			currentObject.transform.localScale = Vector3.one;
			currentObject.transform.localPosition = Vector3.zero;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
