using UnityEngine;

/// <summary>
/// The text that pops up where loot was picked up, then fades away.
/// </summary>
public class UILoot : MonoBehaviour
{
	public string text;
	public Vector3 targetPosition;
	public float lifeTime = 1.5f;

	void Start()
	{
		transform.position = targetPosition;
		Debug.Log("Loot: " + text);
		Destroy(gameObject, lifeTime);
	}
}
