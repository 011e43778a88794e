/*
 * Rescales a particle effect with its distance from the main camera. Start records each child
 * emitter's sizes and velocities and each child's local position; Update multiplies those saved
 * values by one factor linear in distance. Because the factor is always applied to the saved
 * originals, scaling never compounds from frame to frame.
 */
using UnityEngine;

public class AutoScaleEffect : MonoBehaviour {

	private Transform[] childTransforms;
	private ParticleEmitter[] childEmitters;
	
	public float scaleNear = 20.0f;
	public float scaleFar = 60.0f;
	public float distanceNear = 30.0f;
	public float distanceFar = 2000.0f;
	
	private float scaleSlope;
	
	private Vector3[] localPositionOri;
	
	private float[] minSizeOri;
	private float[] maxSizeOri;
	private Vector3[] worldVelocityOri;
	private Vector3[] localVelocityOri;
	private Vector3[] rndVelocityOri;
	
	// Use this for initialization
	void Start () {	
		// This list includes this object's own transform, which Update leaves unscaled.
		childTransforms = this.GetComponentsInChildren<Transform>();
		childEmitters = this.GetComponentsInChildren<ParticleEmitter>();
		// With the defaults the slope is (60-20)/(2000-30), about 0.0203 scale per unit of
		// distance.
		this.scaleSlope = (this.scaleFar - this.scaleNear)/(this.distanceFar - this.distanceNear);
		
		this.minSizeOri = new float[this.childEmitters.Length];
		this.maxSizeOri = new float[this.childEmitters.Length];
		this.worldVelocityOri = new Vector3[this.childEmitters.Length];
		this.localVelocityOri = new Vector3[this.childEmitters.Length];
		this.rndVelocityOri = new Vector3[this.childEmitters.Length];
		
		for (int i=0; i<this.childEmitters.Length; i++) {
			// Original values are captured once here; changing an emitter's values later at run
			// time would be overwritten by the next Update.
			this.minSizeOri[i] = this.childEmitters[i].minSize;
			this.maxSizeOri[i] = this.childEmitters[i].maxSize;
			this.worldVelocityOri[i] = this.childEmitters[i].worldVelocity;
			this.localVelocityOri[i] = this.childEmitters[i].localVelocity;
			this.rndVelocityOri[i] = this.childEmitters[i].rndVelocity;
		}
		
		this.localPositionOri = new Vector3[this.childTransforms.Length];
		for (int i=0; i<this.childTransforms.Length; i++) {
			this.localPositionOri[i] = this.childTransforms[i].localPosition;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Camera cam = Camera.main;
		if (cam != null) {
			float distance = Vector3.Distance(this.transform.position, cam.transform.position);
			
			// Recomputed each frame so edits to the near and far settings take effect while
			// running.
			this.scaleSlope = (this.scaleFar - this.scaleNear)/(this.distanceFar - this.distanceNear);
			
			// Distance 30 gives 20, distance 2000 gives 60 and distance 1000 gives about 39.7;
			// there is no clamp, so distances outside the range extrapolate the same line.
			float factor = this.scaleSlope*(distance - this.distanceNear) + this.scaleNear;
			
			for (int i=0; i<this.childEmitters.Length; i++) {
				if (this.childEmitters[i] != null) {
					this.childEmitters[i].minSize = this.minSizeOri[i] * factor;
					this.childEmitters[i].maxSize = this.maxSizeOri[i] * factor;
					this.childEmitters[i].worldVelocity = this.worldVelocityOri[i] * factor;
					this.childEmitters[i].localVelocity = this.localVelocityOri[i] * factor;
					this.childEmitters[i].rndVelocity = this.rndVelocityOri[i] * factor;
				}
			}
			
			for (int i=0; i<this.childTransforms.Length; i++) {
				// Skipping this object's own transform keeps the effect's anchor in place while
				// its children spread out.
				if (this.childTransforms[i] != null && this.childTransforms[i] != this.transform) {
					this.childTransforms[i].localPosition = this.localPositionOri[i] * factor;
				}
			}
		}
	}
}
