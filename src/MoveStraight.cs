/*
 * Runs a scripted straight approach from startPosition to endPosition at a speed taken from saved
 * ship 0. With warping, it moves at warp speed, then eases into endPosition along a cosine curve
 * while the camera shakes and the listed objects fade out. Without warping, it moves at constant
 * speed for the whole duration. At the end it broadcasts SetMove true, destroys the faded objects,
 * optionally broadcasts WarpingEnded and removes this component.
 */
using UnityEngine;

public class MoveStraight : MonoBehaviour {

	public Vector3 startPosition = new Vector3(3544.807f, 0f, 194.873f);
	public Vector3 endPosition = new Vector3(-15.27013f, 0f, 199.8442f);
	public Vector3 startRotation = new Vector3(0, 266.5f, 0);
	public float distanceToDecelerate;
    public float duration = 15;
	private float accumulatedTime = 0f;
	private float timeToDecelerate;
	public float speed = 0;
	
	private Vector3 direction = new Vector3(0, 0, 0);
	
	public bool beginWithWarping = false;
	
	public GameObject[] objectToFadeOut;
	
	private bool startShake = false;
	
	private float[] objectAlphaToFadeOut;
	private string[] objectColorType;
	
	public bool boardcastWarpingStatus = false;
	public GameObject sceneManager;
	public GameObject myCamera;
	
	private Vector3 positionWhenDecelerate;
	
	private float slowFactor = 0.1F;
	
	private const float speedUpOutsidePort = 0.8f;
	
	// Use this for initialization
	void Start () {
		transform.position = startPosition;
		transform.rotation = Quaternion.Euler(startRotation);
		// Movement handlers on this object and its children are told to stop; Update re-enables
		// them when the run ends.
		gameObject.BroadcastMessage("SetMove", false);
		
		var d = Vector3.Distance(startPosition, endPosition);
		direction = (endPosition - startPosition).normalized;
		
      	Ship ship = SavedDataManager.Instance.GetShip(0);
		
	    if(beginWithWarping)
	    {
	    	speed = ship.warpSpeed;
	        // Change duration to d / speed
	        duration = d / speed;
	        // timeToDecelerate is distance before starting path
	        timeToDecelerate = duration * (1f - (distanceToDecelerate / d));
	    }
	    else
	    {
	    	
	    	// Without warping, timeToDecelerate equals duration, so the movement runs for duration
	    	// in total.
	    	speed = ship.battleSpeed * speedUpOutsidePort;
	    	// Example: battleSpeed 100 gives speed 80, so a 3560-unit path takes 44.5 seconds.
	    	duration = d / speed;
	    	timeToDecelerate = duration;
	    }
	    
		if(objectToFadeOut.Length > 0)
		{
			objectAlphaToFadeOut = new float[objectToFadeOut.Length];
			objectColorType = new string[objectToFadeOut.Length];
			for(int i = 0; i < objectToFadeOut.Length; i++)
			{
				Debug.Log(objectToFadeOut[i].renderer.material.name);
				// Additive particle materials keep their alpha in _TintColor; other materials use
				// _Color.
				if(objectToFadeOut[i].renderer.material.shader == Shader.Find("Particles/Additive"))
				{
					objectColorType[i] = "_TintColor";
				}
				else
				{
					objectColorType[i] = "_Color";
				}
				
				// The original alpha is stored so the fade can scale it down to zero.
				objectAlphaToFadeOut[i] = objectToFadeOut[i].renderer.material.GetColor(objectColorType[i]).a;
			}
		}
		
		if(sceneManager == null)
		{
			sceneManager = GameObject.FindWithTag("GameController");
		}
		
		if(myCamera == null)
		{
			myCamera = GameObject.FindWithTag("FreeCamera");
		}
	}
	
	// Update is called once per frame
	void Update () {
		// accumulatedTime is zero only before the first Update adds time, so WarpingStarted is
		// sent once. sceneManager must exist when the flag is set.
		if(accumulatedTime == 0 && boardcastWarpingStatus)
	    {
	      sceneManager.BroadcastMessage("WarpingStarted");
    	}
    	
	    accumulatedTime += Time.deltaTime;
	    	
	    // Total run time is duration plus its tail. Example: d 3560, warp speed 1000 and
	    // distanceToDecelerate 500 give duration 3.56 and timeToDecelerate about 3.06, so the run
	    // ends near 4.06 seconds.
	    if(accumulatedTime <= duration + (duration - timeToDecelerate))
	    {
		    if (beginWithWarping && accumulatedTime > timeToDecelerate)
		    {
		      if (!startShake)
		      {
		      	startShake = true;
		      	
		      	positionWhenDecelerate = transform.position;
		      	if (myCamera != null)
		        {
		        	Debug.Log("startShake");
		          	// The shake lasts for the whole deceleration phase, twice the time the last
		          	// stretch would take at full speed.
		          	myCamera.BroadcastMessage("StartShaking", (duration - timeToDecelerate) * 2);
		        }
		        
		        gameObject.BroadcastMessage("MaxToMin");
		      }
		      
		      // The curve argument runs from 0 to 1 over the deceleration phase, so the factor
		      // falls from 1 to 0 and the position slides from where braking began to endPosition.
		      float tempFactor = MyCurve.CosineDownHill((accumulatedTime - timeToDecelerate) / (2 * (duration - timeToDecelerate)));
		      transform.position = Vector3.Lerp(endPosition, positionWhenDecelerate, tempFactor);
		      
		      if(startShake){
		      	for(int i = 0; i < objectToFadeOut.Length; i++)
		      	{
		      		Color tempColor = objectToFadeOut[i].renderer.material.GetColor(objectColorType[i]);
		      		// Alpha fades with the same factor as the position, reaching zero as the ship
		      		// arrives.
		      		tempColor.a = objectAlphaToFadeOut[i] * tempFactor;
					objectToFadeOut[i].renderer.material.SetColor(objectColorType[i], tempColor);
		      	}
		      }
		    }
		    else
		    {
		      transform.position = transform.position + direction * Time.deltaTime * speed;
		    }
	    }
	    else
	    {
	    	if (beginWithWarping && myCamera != null)
        	{
          		myCamera.BroadcastMessage("StopShaking");
        	}
        	
	      	// Movement control is handed back before this component removes itself.
	      	gameObject.BroadcastMessage("SetMove", true);
		    
		    if(objectToFadeOut.Length > 0)
		    {
		    	for(int i = 0; i < objectToFadeOut.Length; i++)
		    	{
		    		Destroy(objectToFadeOut[i]);
		    	}
		    }
		    
		    
		    if(boardcastWarpingStatus && sceneManager != null)
	    	{
	      		sceneManager.BroadcastMessage("WarpingEnded");
	    	}
	    	
	    	// Only this component is destroyed, not the GameObject.
	    	Destroy(this);
	    }
	}
	
	void SetMove(bool _status)
	{
	}
	
	void DestroyMyself(){
		// Removes only this component.
		Destroy(this);
	}
	
	/// <summary>
	/// Recomputes path timing from the current speed and moves the object back to startPosition.
	/// accumulatedTime is not reset, and speed must already be non-zero.
	/// </summary>
	public void PathDefined(){
		transform.position = startPosition;
		
		var d = Vector3.Distance(startPosition, endPosition);
		direction = (endPosition - startPosition).normalized;
		
		transform.forward = direction;
	    // Change duration to d / speed
	    duration = d / speed;
	    // timeToDecelerate is distance before starting path
	    timeToDecelerate = duration * (1f - (distanceToDecelerate / d));
	}
}
