/*
 * When autoUpdate is on, drains fuel at one unit per second for each fleet and stops at zero. It
 * writes the whole-number value back to the saved food, reports fuel as a fraction of fuelMax, and
 * fires noFuelEvent once when fuel reaches zero.
 */
using UnityEngine;

public class FuelCalculator : MonoBehaviour {
	public bool autoUpdate;

	public GameObject sceneManager;
	
	public Rect fuelPixelInset;
	int fuelMax;
	
	private float accumulatedTime = 0.0f;

	float fuelCurrent;

	int fleetCount;
	bool noFuel;
	// Use this for initialization
	void Start () {
		fleetCount = SavedDataManager.Instance.GetFleetCount();
		fuelMax = SavedDataManager.Instance.GetFuelMax();
		fuelCurrent = SavedDataManager.Instance.myData.food;
		float width = Mathf.Max(0, fuelPixelInset.width * fuelCurrent / fuelMax);
		
		sceneManager = GameObject.FindWithTag("GameController");
	}
	
	// Update is called once per frame
	void Update () {
		if (autoUpdate){
			float fuelDecrease = 1.0f * fleetCount * Time.deltaTime;
			fuelCurrent = Mathf.Max(0, fuelCurrent - fuelDecrease);
			// fuelCurrent keeps its fraction while the saved value is truncated: 3 fleets over 0.5
			// s take off 1.5, and a remaining 10.4 is saved as 10.
			SavedDataManager.Instance.myData.food = (int)fuelCurrent;							
						
			float width = Mathf.Max(0, fuelPixelInset.width * fuelCurrent / fuelMax);
			if (ControlFuel.fuelUpdateEvent != null)
				ControlFuel.fuelUpdateEvent(fuelCurrent / fuelMax);
			if (fuelCurrent <= 0 && !noFuel)
			{
				noFuel = true;
				if (ControlFuel.noFuelEvent != null)
					ControlFuel.noFuelEvent();
			}
		}
	}

	void OnGUI () {
	}
}
