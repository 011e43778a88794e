using UnityEngine;

public class FadeoutEffect : MonoBehaviour {

	public Transform from;
	public Vector3 rotate = new Vector3(90f, 0f, 0f);
	public float timeToDestroy = 1f;
	Vector3 offset;
	float accumulatedTime = 0;
	Renderer childRenderer;
	Color oriTintColor;
	// Use this for initialization
	void Start () {
		if (from != null){
			// Keeping the start offset lets the effect follow `from` at the same relative
			// position.
			offset = transform.position - from.position;
		}
		else{
			offset = new Vector3(0f,0f,0f);
		}
		childRenderer = GetComponentInChildren<Renderer>();
		// Needs a renderer in this object or its children.
		oriTintColor = childRenderer.material.GetColor("_TintColor");
	}
	
	// Update is called once per frame
	void Update () {
		accumulatedTime += Time.deltaTime;
		
		if (accumulatedTime > timeToDestroy){
			Destroy(gameObject);
		}
		else{
			// With no camera, nothing turns or fades, but the timer still runs toward
			// destruction.
			Camera cam = Camera.main;
			if (cam != null){
				transform.forward = (cam.transform.position - transform.position).normalized;
				// Applied after facing the camera, so this rotation is relative to that facing.
				transform.Rotate (rotate.x, rotate.y, rotate.z);
				Color _c = oriTintColor;
				// Example: timeToDestroy 1 and 0.25 seconds elapsed leaves 75% of the starting
				// alpha.
				_c.a = Mathf.Lerp(oriTintColor.a, 0f, Mathf.Clamp(accumulatedTime / timeToDestroy,0,1));
				childRenderer.material.SetColor("_TintColor", _c);
				if (from != null){
					transform.position = from.position + offset;
				}
			}
		}
		
		
	}
}
