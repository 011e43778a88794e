using UnityEngine;

public class FollowAlpha : MonoBehaviour {
	public Transform alphaControl;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Reads, edits and writes the tint back each frame; touching renderer.material gives this
		// object its own material instance.
		Color col = renderer.material.GetColor("_TintColor");
		// Alpha is the x scale clamped to 0..1, e.g. scale 0.5 gives 0.5; Color alpha
		// is normally 0..1, so the scale maps straight onto it.
		col.a = Mathf.Clamp(alphaControl.localScale.x, 0, 1);
		renderer.material.SetColor("_TintColor", col);
	}
}
