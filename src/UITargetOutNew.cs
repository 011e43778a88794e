/*
 * Places an indicator sprite on a ring toward a target that is outside the camera view, and hides
 * it while the target is on screen. LateUpdate takes the target's viewport point, finds its offset
 * from the centre, scales that direction to radius and converts it to local position using the
 * bottom-left anchor.
 */
using UnityEngine;


public class UITargetOutNew : MonoBehaviour {
	
	public Transform target;
	private UISprite  self;
	
	private Transform anchor;
	
	public Vector3 pos;
	public float radius = 0.5f;
	
	public Vector2 size = new Vector2(19, 19);
	
	public float factorForIPad = 1.1f;
	
	void Start() {
		self = GetComponent<UISprite>();
		transform.localScale = new Vector3(size.x, size.y, 1);
		
		anchor = GameObject.FindGameObjectWithTag("AnchorBottomLeft").transform;
		
		// Screens 1024 or 2048 pixels wide get a radius larger by factorForIPad.
		if(Screen.width == 1024 || Screen.width == 2048){
			radius = radius * factorForIPad;
		}
	}
		
	void LateUpdate () {
		if(Camera.mainCamera!=null && target!=null) {
			Vector3 point = Camera.mainCamera.WorldToViewportPoint(target.position);
			// The target is in front of the camera and inside 0 to 1 on both axes, so it is
			// visible and the indicator is hidden.
			if (point.z > 0 && point.x > 0 && point.x < 1 && point.y > 0 && point.y < 1) {
				self.enabled = false;
				return;
			}
			
			pos = Vector3.zero;
			if (point.z > 0) {
				pos.x = Mathf.Clamp(point.x - 0.5f, -0.5f, 0.5f);
				pos.y = Mathf.Clamp(point.y - 0.5f, -0.5f, 0.5f);
			}
			else {
				// Behind the camera the viewport point is mirrored, so the centred offset
				// is negated.
				pos.x = Mathf.Clamp(0.5f - point.x, -0.5f, 0.5f);
				pos.y = Mathf.Clamp(0.5f - point.y, -0.5f, 0.5f);
			}
            // Normalising keeps only the direction: an offset of (0.5, 0.5) at radius 0.5 becomes
            // about (0.354, 0.354). A zero offset stays zero.
            pos = pos.normalized * radius;
			// Both axes are scaled by twice the anchor's y distance; x is shifted by the anchor's
			// x distance and y by its y distance.
			transform.localPosition = new Vector3(pos.x * Mathf.Abs(anchor.localPosition.y*2) + Mathf.Abs(anchor.localPosition.x), pos.y * Mathf.Abs(anchor.localPosition.y*2) + Mathf.Abs(anchor.localPosition.y), 0);
			self.enabled = true;
		}
	}
}
