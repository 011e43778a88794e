/*
 * Plays a scripted animation that temporarily takes over tagged scene objects, such as the main
 * camera, and hands them back afterwards. AttachObjects must run before Play: it parents this rig
 * to an origin, finds each object by tag, saves its parent and local pose, and re-parents it under
 * the matching animated point. While the animation runs, LateUpdate keeps camera-flagged objects
 * aimed at cameraTarget. When it stops, DetachObjects restores the saved parents and the
 * GameController object is told through SendMessage("AnimationFinished").
 */
using UnityEngine;

public class AnimatedCamera : MonoBehaviour {

	public Transform cameraTarget;
	public float distanceFromCamera;
	public Transform[] points = new Transform[2];
	public string[] objectTags = new string[2]{"MainCamera", "Ship0"};
	public bool[] keepPositionAfterAnimation = new bool[2]{true, true};
	public bool[] isCamera = new bool[2]{true, false};
	public Vector3 initialEulerAngle = Vector3.zero;
	public Vector3[] objectEulerAngles = new Vector3[2]{Vector3.zero, new Vector3(270.0f, 180.0f, 0.0f)};
	
	Transform[] objects;
	Vector3[] localPositionOri;
	Quaternion[] localRotationOri;
	Transform[] parents;
	bool isPlaying;
	
	GameObject gameController;
	
	void Start() {
		gameController = GameObject.FindWithTag("GameController");
	}
	
	public void AttachObjects(Transform myOrigin) {
		transform.parent = myOrigin;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler(initialEulerAngle);
		
		// Every per-object array is sized by points, so objectTags, objectEulerAngles,
		// keepPositionAfterAnimation and isCamera must be at least that long.
		this.objects = new Transform[points.Length];
		this.localPositionOri = new Vector3[points.Length];
		this.localRotationOri = new Quaternion[points.Length];
		this.parents = new Transform[points.Length];
		
		for(int i=0; i<this.points.Length; i++) {
			Debug.Log (objectTags[i]);
			
			GameObject obj = GameObject.FindWithTag (objectTags[i]);
			
			if (obj != null) {
				objects[i] = obj.transform;
				
				// The saved parent and local pose are what DetachObjects restores; an untagged
				// slot stays null and is skipped there and in LateUpdate.
				localPositionOri[i] = objects[i].localPosition;
				localRotationOri[i] = objects[i].localRotation;
				parents[i] = objects[i].parent;
				
				objects[i].parent = points[i];
				objects[i].localPosition = Vector3.zero;
				objects[i].localRotation = Quaternion.Euler(objectEulerAngles[i])*Quaternion.identity;
			}
		}
	}
	
	public void Play() {
		// Rewinding first restarts the clip from its beginning even if it was played before.
		animation.Rewind ();
		animation.Play();
		isPlaying = true;
	}

	public void DetachObjects() {
		for(int i=0; i<this.points.Length; i++) {
			if (objects[i] != null) {
				objects[i].parent = parents[i];
				
				// The former parent is moved to the object's final world pose, so whatever it
				// carries ends where the animation left off.
				if (keepPositionAfterAnimation[i] && parents[i] != null) {
					parents[i].position = objects[i].position;
					parents[i].rotation = objects[i].rotation;
					
				}
				// After that the object goes back to its saved offset from the parent.
				objects[i].localPosition = localPositionOri[i];
				objects[i].localRotation = localRotationOri[i];
			}
		}
		transform.parent = null;
	}
	
	void LateUpdate() {
		if (isPlaying) {
			// Finishing is detected here rather than by an event; the flag is cleared first so
			// detaching and notifying happen once.
			if (animation.isPlaying == false) {
				isPlaying = false;
				
				DetachObjects ();
				
				if (gameController != null) {
					gameController.SendMessage ("AnimationFinished");
				}
			} else {
				for (int i=0; i<this.objects.Length; i++) {
					if (objects[i] != null && isCamera[i]) {
						if (distanceFromCamera > 0) {
							// Places the object on the line from its point to the target,
							// distanceFromCamera short of the target: point (0,0,0), target
							// (0,0,10), distance 3 gives (0,0,7).
							objects[i].position = (cameraTarget.position-points[i].position).normalized*((cameraTarget.position-points[i].position).magnitude - distanceFromCamera) + points[i].position;
						}
						
						objects[i].LookAt (cameraTarget);
					}
				}
			}
		}		
	}
}
