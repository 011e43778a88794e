using System;

/// <summary>
/// Fuel events raised by the ship's motion on the map: fuel ran out, fuel is back, and the fuel
/// left after a change.
/// </summary>
public static class ControlFuel
{
	public static Action noFuelEvent;
	public static Action haveFuelEvent;
	public static Action<float> fuelUpdateEvent;
}
