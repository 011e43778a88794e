using UnityEngine;

/// <summary>
/// A cut scene camera that attaches itself to the object with parentTag.
/// </summary>
public class CutSceneAssign : MonoBehaviour
{
	public string parentTag;

	void Start()
	{
		GameObject parent = GameObject.FindGameObjectWithTag(parentTag);
		if (parent != null)
			transform.parent = parent.transform;
	}
}
