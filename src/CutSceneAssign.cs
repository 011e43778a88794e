using UnityEngine;

/// <summary>
/// A cut scene camera that attaches itself to the object with parentTag and plays its
/// AnimatedCamera, which tells the GameController when it has finished.
/// </summary>
public class CutSceneAssign : MonoBehaviour
{
	public string parentTag;

	void Start()
	{
		GameObject parent = GameObject.FindGameObjectWithTag(parentTag);
		if (parent != null)
			transform.parent = parent.transform;
		AnimatedCamera animatedCamera = GetComponent<AnimatedCamera>();
		if (animatedCamera != null && parent != null)
		{
			animatedCamera.AttachObjects(parent.transform);
			animatedCamera.Play();
		}
	}
}
