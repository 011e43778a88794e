using UnityEngine;

public class MyCurve {
	/// <summary>
	/// Goes from 0 at x = 0 to 1 at x = 0.5 and back to 0 at x = 1.
	/// </summary>
	static public float SineHill(float x){
		// y = (sin(2 * PI * x - (PI / 2)) + 1) / 2
		return (Mathf.Sin(2 * Mathf.PI * x - (Mathf.PI / 2)) + 1) / 2;
	}

	static public float CosineDownHill(float x){
		// x from 0 to 1
		// y from 1 to 0
		return (Mathf.Cos(Mathf.PI * x) + 1) / 2;
	}
	
	static public float CosineZero(float x){
		// x from 0 to 1
		// y from 1 to 0 and back to 1
		return (Mathf.Cos(2 * Mathf.PI * x) + 1) / 2;
	}
}
