/*
 * Maps x to an ease-in-out curve: 0 up to _start, a rising half sine between, then 1.
 */
using UnityEngine;
/// <summary>
/// Mid sine curve.
/// </summary>
public class MidSineCurve {

	public float a=0.05f;
	public float b=0.95f;
	private const float k = Mathf.Deg2Rad*270;
	public static float y(float x , float _start=0.05f , float _end=0.95f)
	{
		if(x<=_start)
			return 0;
		if(x>_start && x<_end)
			return (Mathf.Sin(k+(x-_start)/(_end-_start)*Mathf.PI)+1)/2;
		return 1;
		
	}
}
