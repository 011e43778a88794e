/*
 * Turns this object about its parent's forward axis so it faces the main camera as far as that
 * axis allows, and, when tinted, fades its _TintColor alpha as the camera looks more nearly along
 * that axis.
 */
using UnityEngine;

public class ArbitraryAxisBillboard : MonoBehaviour {

	public Transform m_parent;
	
	public float originalAlpha = 0.7f;
	public float angletToScaleAlpha = 45.0f;
	public bool hasTintColor = true;
	
	public Vector3 scaleOri = new Vector3(1.0f, 1.0f, 1.0f);
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate() {
		if (Camera.main != null) {
			Vector3 VectorToCam = Camera.main.transform.position - transform.position;
			
			Vector3 ParentRight = Vector3.Cross(m_parent.forward, VectorToCam);
			// The double cross product leaves the camera direction with its component along the
			// parent's forward axis removed.
			Vector3 NewForward = Vector3.Cross(ParentRight, m_parent.forward);
			
			// Using -forward as up pins the billboard's up axis to the parent axis.
			transform.LookAt(transform.position + NewForward, -m_parent.forward);
			
			if (!hasTintColor) 
				return;
				
			float angle = Vector3.Angle(Camera.main.transform.position - transform.position, transform.up);
			
			if (transform.renderer != null) {
				Color color = transform.renderer.material.GetColor("_TintColor");
				
				float alpha = 0.0f;
				if (angle < angletToScaleAlpha) {
					// Alpha scales linearly below the threshold: 22.5 degrees with threshold 45
					// and originalAlpha 0.7 gives 0.35.
					alpha = angle / angletToScaleAlpha * originalAlpha;
				} else {
					alpha = originalAlpha;
				}
				
				// The material is written only when alpha changes.
				if (alpha != color.a) {
					color.a = alpha;
					
					transform.renderer.material.SetColor("_TintColor", color);
				}
			}
		}
	}
	
	void ChangeScale(float _factor) {
		transform.localScale = scaleOri*_factor;
	}
	
	void ChangeTexture(Texture2D _texture) {
		transform.renderer.material.mainTexture = _texture;
	}
}
