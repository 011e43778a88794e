/*
 * Follows the player from a fixed orbit offset whose length is scaled by a pinch-zoom factor. The
 * zoom factor is saved between sessions. Update reads two-finger pinches inside zoomRect and eases
 * touchOffset toward the orbit offset. FixedUpdate lerps the camera toward the player or, once
 * ZoomTarget has been called, toward zoomTarget. Start and ResetPosition drop damping to 2 and run
 * a coroutine that raises it again, so the camera first glides in slowly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Map scene camera.
/// The camera looks at the player.
/// The camera can be zoomed by two touches
/// </summary>
public class MapSceneCamera:MonoBehaviour {
    
	public Transform player;
	public Transform zoomTarget;
	
	public float accumulatedTime;
	private float zoomDistance;
	public float distanceFromPlayer = 300;
	public Vector2 touchVector= new Vector2(0,0);
	public float damping=5;
	public float zoomingTime = 2;
	public Rect zoomRect = new Rect(200,200,500,200);
	public float targetDamping = 30;
	public Vector3 tempPosition = Vector3.zero;
	private Vector3 touchOffset = new Vector3(0,0 , 0);
	public float zoomFactor=1;
	
	public void ResetPosition()
	{
        // Lifts the camera 5000 units, so it visibly sweeps back down under the low damping.
        transform.position += new Vector3(0,5000,0);
        damping=2;
        StartCoroutine(IncreaseDamping());
	}
    /// <summary>
    /// Waits 2 seconds, then over 3 seconds lerps damping from the value it had when started (2
    /// from both callers) to targetDamping, 30 by default.
    /// </summary>
    IEnumerator IncreaseDamping()
    {
        float accumulatedTime = 0;
        float dampingOri = damping;
        yield return new WaitForSeconds(2);
        while (accumulatedTime<3)
        {
            yield return new WaitForFixedUpdate();
            accumulatedTime += Time.deltaTime;
            damping = Mathf.Lerp(dampingOri,targetDamping,accumulatedTime/3);
        }
        yield return new WaitForFixedUpdate();
            
    }
    	
	void Start () {
		// The saved zoom is limited to 0.5..1, the same range the pinch code keeps.
		zoomFactor = Mathf.Clamp(SavedDataManager.Instance.myData.zoomFactor,0.5f,1);
		touchVector.x = touchVector.x%361;
		touchVector.y = Mathf.Clamp(touchVector.y,-70,70);
		// Starts the offset at its final value so the first frames do not ease in from zero.
		touchOffset = Quaternion.AngleAxis(touchVector.x , Vector3.up)
			*Quaternion.AngleAxis(touchVector.y , Vector3.right )	
			*Quaternion.AngleAxis(touchVector.y , Vector3.forward )	
			*Vector3.forward*distanceFromPlayer*zoomFactor;
		// Scales the design-space rectangle by Constant.guiFactor so it matches the screen's touch
		// coordinates.
		zoomRect= new Rect(zoomRect.x*Constant.guiFactor,zoomRect.y*Constant.guiFactor,zoomRect.width*Constant.guiFactor,zoomRect.height*Constant.guiFactor);
        damping=2;
        StartCoroutine(IncreaseDamping());
	}
	
	void FixedUpdate () {
        if (zoomTarget == null)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so the camera closes deltaTime
            // times damping of the gap per step.
            transform.position = Vector3.Lerp(transform.position , player.position+touchOffset , Time.deltaTime*damping);
            transform.LookAt(player.position);
        }
        else
        {
            // While a zoom target is set, the camera moves at a third of the damping and does not
            // call LookAt, so it keeps its last orientation.
            transform.position = Vector3.Lerp(transform.position,zoomTarget.transform.position+touchOffset,Time.deltaTime*damping/3);
	            
        }
	}
	
	public void ZoomTarget(Transform _target , float _zoomingToTime)
	{
		tempPosition = transform.position;
		zoomTarget=_target;
		accumulatedTime = 0;
		// A floor of 0.01 keeps zoomingTime positive even when a zero or negative time is passed.
		zoomingTime = Mathf.Max(_zoomingToTime , 0.01f);
	}


	void Update(){
		
		if(Input.touchCount==2){
		
			Touch t1 = Input.GetTouch(0);
			Touch t2 = Input.GetTouch(1);
			
			// Both fingers must lie inside zoomRect.
			if(zoomRect.Contains(t1.position) && zoomRect.Contains(t2.position) )
			{
				float distance=Vector2.Distance(t1.position,t2.position);
				
				// Spreading the fingers makes delta negative and shrinks zoomFactor, bringing the
				// camera closer. For example, going from 300 to 320 pixels with a 0.02-second
				// frame gives -20 * 0.02 * 0.1 = -0.004, so a factor of 1 becomes 0.996.
				float delta = (zoomDistance-distance)*Time.deltaTime*.100f;
				// A zoomDistance of zero means there is no earlier spread yet, so the first frame
				// only records one. The value is not reset when fingers lift, so the next pinch
				// compares against the last spread.
				if(zoomDistance!=0){
					zoomFactor = Mathf.Clamp(zoomFactor*(1+delta), 0.5f, 1);
					SavedDataManager.Instance.myData.zoomFactor=zoomFactor;
				}
				zoomDistance=distance;				
				
			}
		}
		// Eases the offset 5 times deltaTime of the way per frame toward the orbit offset scaled
		// by zoomFactor; touchVector is only changed through the public field.
		touchOffset = Vector3.Lerp(
			touchOffset , 
			Quaternion.AngleAxis(touchVector.x , Vector3.up)
			*Quaternion.AngleAxis(touchVector.y , Vector3.right )	
			*Quaternion.AngleAxis(touchVector.y , Vector3.forward )	
			*Vector3.forward*distanceFromPlayer*zoomFactor , 
			Time.deltaTime*5);
	}
}
