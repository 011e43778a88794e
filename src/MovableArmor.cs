/*
 * Moves armorPoint around the ship and keeps this object and its capsule collider on it. While
 * operating with nothing approaching, the armor orbits the ship's forward axis. When objects
 * approach, it moves toward the first one at battleRadius; once the list empties, it eases back to
 * its original local position and then resumes orbiting. When not operating, it only eases back.
 * Operate switches the collider and shrinks it to zero size when off.
 */
using UnityEngine;
using System.Collections;

public class MovableArmor : MonoBehaviour {
	
	public Transform armorPoint;
	public Transform ship;
	public Transform objectApproaching;
	
	public float nonBattleRadius = 3f;
	public float battleRadius = 3f;
	
	public float speed = 30f;
	public bool isOperating = false;

	public ArrayList objectList = new ArrayList();		//	Use for multiple objects
	private bool _backToStart;

	public Vector3 _modelPositionOffset = new Vector3(0f, 0f, 0f);
	
	private Vector3 axis = Vector3.zero;
	
	private Vector3 armorPointPosOri = Vector3.zero;
	
	private float colliderRadius;
	private float colliderHeight;
	private CapsuleCollider capsuleCollider;
	
	// Use this for initialization
	void Start () {
		// The real collider size must be cached before Operate(false) sets it to zero; otherwise
		// Operate(true) would restore zeros.
		capsuleCollider = GetComponent("CapsuleCollider") as CapsuleCollider;
		colliderRadius = capsuleCollider.radius;
		colliderHeight = capsuleCollider.height;
		
		Operate(false);
		
		if(armorPoint != null)
		{
			armorPointPosOri = armorPoint.localPosition;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		
		// Without a ship nothing updates. armorPoint must be assigned, since its position is read
		// at the end of this method.
		if(ship != null)
		{
			transform.forward = ship.forward;
		}
		else
		{
			return;
		}
		
		UpdateObjectList();
		
		if(isOperating)
		{
			if(objectList.Count == 0)
			{
				if(_backToStart)
				{
					if(armorPoint != null)
					{
						Vector3 target = armorPointPosOri + ship.position;
						// Eases by speed/20 × deltaTime of the remaining gap per frame; with speed
						// 30 at 50 fps, that is 3% per frame.
						armorPoint.localPosition = Vector3.Lerp(armorPoint.localPosition, armorPointPosOri, speed / 20 * Time.deltaTime);
						
						// Within 0.05 units of the start position, the armor switches back to
						// orbiting.
						if(Vector3.Distance(armorPoint.localPosition, armorPointPosOri) < 0.05f)
						{
							_backToStart = false;
						}
					}
				}
				else
				{
					axis = ship.forward;
					// Orbits at speed degrees per second around the ship's forward axis through
					// its position.
					armorPoint.RotateAround (ship.position, axis, -speed * Time.deltaTime);
				}
			}
			else
			{
			
				// Only the first object in the list is tracked; duplicates can be present because
				// SetObjectApproaching does not check for them.
				Transform tempTransform = (Transform)objectList[0];
				
		        // The point on a sphere of battleRadius around the ship that faces the object,
		        // plus the model offset.
		        Vector3 temp = ship.position + (tempTransform.position - ship.position).normalized * battleRadius + _modelPositionOffset;
		        
		        armorPoint.position = Vector3.Lerp(armorPoint.position, temp, speed / 5 * Time.deltaTime);
			}
		}
		else
		{
			if(armorPoint != null)
			{
				armorPoint.localPosition = Vector3.Lerp(armorPoint.localPosition, armorPointPosOri, speed / 20 * Time.deltaTime);
			}
		}
		
		transform.position = armorPoint.position;
		transform.rotation = ship.rotation;
	}
	
	/// <summary>
	/// A null argument adds nothing and only requests the return to start.
	/// </summary>
	public void SetObjectApproaching(Transform _object)
	{
		
		if(_object == null)
		{
			_backToStart = true;
		}
		else
		{
			objectList.Add(_object);
		}
	}
	
	void UpdateObjectList(){
		int oldCount = objectList.Count;
		
		for(int i = 0; i < objectList.Count; i++){
			Transform objectA = (Transform)objectList[i];
			
			// Destroyed Unity objects compare equal to null; i-- rechecks the slot the next
			// element shifted into.
			if(objectA == null)
			{
				objectList.RemoveAt(i);
				i--;
			}
		}
		
		// The return is requested only when the list becomes empty in this frame, not on every
		// frame it is empty.
		if(oldCount > 0 && objectList.Count == 0)
		{
			_backToStart = true;
		}
	}
	
	/// <summary>
	/// Start must have cached the collider before any call, since this method uses capsuleCollider
	/// directly.
	/// </summary>
	public void Operate(bool _status)
	{
		isOperating = _status;
		
		capsuleCollider.enabled = isOperating;
		
		if(_status)
		{
			capsuleCollider.radius = colliderRadius;
			capsuleCollider.height = colliderHeight;
		}
		else
		{
			capsuleCollider.radius = 0;
			capsuleCollider.height = 0;
		}
	}
}
