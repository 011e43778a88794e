/*
 * Destroys its GameObject on the next Update once toBeDestroyed is true.
 */
using UnityEngine;

public class HighQualityDeviceOnly : MonoBehaviour
{
	bool toBeDestroyed=false;
	
	void Start ()
	{
		
	}

	void Update ()
	{
		if(toBeDestroyed){
			Destroy(gameObject);
		}
	}
}
