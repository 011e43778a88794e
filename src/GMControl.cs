using System.Collections;
using UnityEngine;

/// <summary>
/// The player's ship on the galaxy map, which the map's NPCs watch. The stick (the host's
/// Horizontal and Vertical axes) points the way on the map, x east and z north: the ship turns to
/// it and flies at its flagship's warp speed, slower as the stick is pushed less. With no fuel left
/// (ControlFuel.noFuelEvent) it stops.
/// </summary>
public class GMControl : MonoBehaviour
{
	private float speed;
	private bool isNoFuel = false;

	void OnEnable()
	{
		ControlFuel.noFuelEvent += OnNoFuel;
	}

	void OnDisable()
	{
		ControlFuel.noFuelEvent -= OnNoFuel;
	}

	void Start()
	{
		foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
		{
			Ship ship = (Ship)de.Value;
			if (ship.slot == 1)
				speed = DataManager.Instance.GetShipProperty(ship.id).warpSpeed;
		}
	}

	void FixedUpdate()
	{
		Vector3 stick = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		if (isNoFuel || stick == Vector3.zero)
			return;
		transform.rotation = Quaternion.LookRotation(stick);
		transform.position += stick.normalized * Mathf.Min(stick.magnitude, 1f) * speed * Time.deltaTime;
	}

	void OnNoFuel()
	{
		isNoFuel = true;
		Debug.Log("No fuel");
	}
}
