using UnityEngine;

/// <summary>
/// The objects of a screen that are hidden or removed together when it changes.
/// </summary>
public class DestroyObject : MonoBehaviour
{
	public GameObject[] objectsToDestroy = new GameObject[0];
}
