/*
 * Moves this object in a straight line from startPosition to endPosition. Start takes its speed
 * from saved ship 0, derives duration and the moment deceleration begins, and records each fade
 * object's colour property and starting alpha. Update moves at constant speed; when warping, it
 * later eases the object into endPosition while fading those objects and shaking the camera. At
 * the end it restores the alphas, disables the fade objects, snaps to endPosition, sends the
 * finish messages and removes this component. PathDefined recomputes the timing from new endpoints
 * using the current speed.
 */
using UnityEngine;

public class StaticObjectMoveStraight : MonoBehaviour {
	public Vector3 startPosition = new Vector3(3544.807f, 0,194.873f);

	public Vector3 endPosition = new Vector3(-15.27013f, 0, 199.8442f);

	public float duration = 15;
	public float distanceToDecelerate = 0;
	public bool beginWithWarping = false;
	public GameObject[] objectToFadeOut;
	private const float speedUpOutsidePort = 1.0f;
	private const float warpSpeedConsant = 1.0f;
	private float slowFactor = 0.1f;
	public bool boardcastWarpingStatus = false;
	public GameObject sceneManager;
	public GameObject myCamera;
	
	private float accumulatedTime = 0;
	private float timeToDecelerate = 0;
	public float speed = 0;
	private Vector3 direction;
	private bool startShake = false;
	private float[] objectAlphaToFadeOut;
	private string[] objectColorType;
	private Vector3 positionWhenDecelerate;
	
	void Start () {
		transform.position = startPosition;
		float _distance = Vector3.Distance(startPosition, endPosition);
		direction = (endPosition-startPosition).normalized;
		Ship _ship = SavedDataManager.Instance.GetShip(0);
		
		if (beginWithWarping)
		{
			// warpSpeedConsant is 1, so speed equals the ship's warpSpeed.
			speed = _ship.warpSpeed/warpSpeedConsant;
			duration = _distance / speed;
			// Example: distance 1000, distanceToDecelerate 100, warpSpeed 50 gives duration 20 and
			// timeToDecelerate 20*(1-0.1)=18, so deceleration starts with 100 units left.
			timeToDecelerate = duration * (1-distanceToDecelerate/_distance);
		}
		else
		{
			speed = _ship.battleSpeed * speedUpOutsidePort;
			duration = _distance / speed;
			// Without warping there is no slowdown phase, so the constant-speed branch runs for
			// the whole duration.
			timeToDecelerate = duration;
		}
		
		// objectToFadeOut must be a non-null array; an empty one skips all fading.
		if(objectToFadeOut.Length > 0)
		{
			objectAlphaToFadeOut = new float[objectToFadeOut.Length];
			objectColorType = new string[objectToFadeOut.Length];
			
			for (int i=0;i<objectToFadeOut.Length;i++)
			{
				Debug.Log (objectToFadeOut[i].renderer.material.name);
				// Additive particle materials keep their colour in _TintColor and the rest in
				// _Color; the starting alpha is stored so fading can scale it and the end can
				// restore it.
				if (objectToFadeOut[i].renderer.material.shader == Shader.Find("Particles/Additive"))
				{
					objectColorType[i] = "_TintColor";
				}
				else
				{
					objectColorType[i] = "_Color";
				}
				objectAlphaToFadeOut[i] = objectToFadeOut[i].renderer.material.GetColor(objectColorType[i]).a;
			}
		}
		
		if (sceneManager == null)
		{
			sceneManager = GameObject.FindWithTag("GameController");

		}
		
		if (myCamera == null)
		{
			myCamera = GameObject.FindWithTag("FreeCamera");
		}
	}
	
	void Update () 
	{
		// accumulatedTime is zero only before its first increment, so WarpingStarted is broadcast
		// once, on the first frame.
		if (accumulatedTime <= 0 && boardcastWarpingStatus && sceneManager != null)
		{
			sceneManager.BroadcastMessage("WarpingStarted");	
		}
		accumulatedTime += Time.deltaTime;
		// The slowdown phase runs for twice (duration - timeToDecelerate), so the move ends at
		// timeToDecelerate + 2*(duration - timeToDecelerate); without warping timeToDecelerate
		// equals duration and the move ends at duration.
		if (accumulatedTime <= duration + (duration-timeToDecelerate))
		{
			// In the distance example this branch runs from 18 s to 22 s, a slowdown phase twice
			// the 2 s of constant-speed travel it replaces.
			if (beginWithWarping && accumulatedTime > timeToDecelerate)
			{
				// Runs once: the camera shakes for the full slowdown phase, and the position
				// reached here becomes the start of the eased path.
				if (!startShake)
				{
					startShake = true;
					if (myCamera != null)
					{
						Debug.Log ("startShake");
						myCamera.BroadcastMessage("StartShaking", (duration-timeToDecelerate)*2);
					}
					positionWhenDecelerate = transform.position;
				}
				// The input rises from 0 to 1 across the slowdown phase; in the Lerp a factor of 1
				// gives positionWhenDecelerate and 0 gives endPosition.
				float _factor = MyCurve.CosineDownHill((accumulatedTime-timeToDecelerate)/(2*(duration-timeToDecelerate)));
				transform.position = Vector3.Lerp(endPosition, positionWhenDecelerate, _factor);
				
				if (startShake)
				{
					for (int i=0;i<objectToFadeOut.Length;i++)
					{
						Color _color = objectToFadeOut[i].renderer.material.GetColor(objectColorType[i]);
						// Alpha is scaled by the same factor that places the object, so the
						// objects fade as it closes on endPosition.
						_color.a = objectAlphaToFadeOut[i]*_factor;
						objectToFadeOut[i].renderer.material.SetColor(objectColorType[i], _color);
					}
				}
				
			}
			else
			{
				// Constant-speed travel along the precomputed direction, scaled by the frame time.
				transform.position = transform.position+direction*Time.deltaTime*speed;
			}
			
		}
		else
		{
			if (beginWithWarping && myCamera != null)
			{
				myCamera.BroadcastMessage("StopShaking");
			}
			// Goes to every component on this GameObject; this class's own SetMove does nothing.
			gameObject.BroadcastMessage("SetMove", true);
			if (objectToFadeOut.Length > 0)
			{
				for (int i=0;i<objectToFadeOut.Length;i++)
				{
					Color _color = objectToFadeOut[i].renderer.material.GetColor(objectColorType[i]);
					// The original alpha is restored before the object is disabled, so it is not
					// left transparent if reactivated.
					_color.a = objectAlphaToFadeOut[i];
					objectToFadeOut[i].renderer.material.SetColor(objectColorType[i], _color);
					
					objectToFadeOut[i].SetActiveRecursively(false);
				}
			}
			transform.position = endPosition;
			if (boardcastWarpingStatus && sceneManager != null)
			{
				sceneManager.BroadcastMessage("WarpingEnded");
			}
			// Removes only this component; the GameObject stays at endPosition.
			Destroy(this);
		}
	}
	
	void SetMove(bool _status)
	{
	}
	
	void DestroyMyself()
	{
		Destroy(this);
	}
	
	/// <summary>
	/// Keeps the current speed, from Start or set by hand, and always uses the deceleration
	/// formula, even when beginWithWarping is false.
	/// </summary>
	public void PathDefined()
	{
		transform.position = startPosition;
		float _distance = Vector3.Distance(startPosition, endPosition);
		direction = (endPosition-startPosition).normalized;
		duration = _distance / speed;
		timeToDecelerate = duration * (1-distanceToDecelerate/_distance);
	}
}
