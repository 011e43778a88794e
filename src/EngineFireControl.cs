/*
 * Drives every EngineFire under this object together, starting their grow or shrink transitions at
 * once. It also keeps one turbo effect per engine in turboObjects, whose index matches engineFire.
 */
using UnityEngine;

public class EngineFireControl : MonoBehaviour {

	// Fire
	EngineFire[]	engineFire;
	GameObject[]	turboObjects;
	
	// Use this for initialization
	void Start () {
		FindEngineFires();
	}
	
	public void FindEngineFires() {
		// GetComponentsInChildren returns an empty array rather than null, so the null checks
		// below matter only for calls made before this runs.
		engineFire = GetComponentsInChildren<EngineFire>();

		if (engineFire != null) {
			turboObjects = new GameObject[engineFire.Length];
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetEngineFireToMax() {
		if (engineFire != null) {
			for (int i = 0; i < engineFire.Length; i++) {
				engineFire[i].MinToMax();
				// Any earlier turbo effect for this engine is destroyed so that repeated calls do
				// not stack effects; the new one is parented to this object, not to the engine.
				if (turboObjects[i] != null) {
					Destroy(turboObjects[i]);
				}
                turboObjects[i] = (GameObject)(Instantiate(Resources.Load("BattleEffects/Effect ship turbo travel"),
					engineFire[i].transform.position, engineFire[i].transform.rotation));
				turboObjects[i].transform.parent = transform;
			}
		}
	}
	
	public void SetEngineFireToMaxInBattle() {
		if (engineFire != null) {
			for (int i = 0; i < engineFire.Length; i++) {
				engineFire[i].MinToMax();
				if (turboObjects[i] != null) {
					Destroy(turboObjects[i]);
				}
                turboObjects[i] = (GameObject)(Instantiate(Resources.Load("BattleEffects/Effect ship turbo"),
					engineFire[i].transform.position, engineFire[i].transform.rotation));
				turboObjects[i].transform.parent = transform;
			}
		}
	}
	
	public void SetEngineFireToMin() {
		if (engineFire != null) {
			for (int i = 0; i < engineFire.Length; i++) {
				engineFire[i].MaxToMin();
				if (turboObjects[i] != null) {
					Destroy(turboObjects[i]);
					turboObjects[i] = null;
				}
			}
		}
	}
}
