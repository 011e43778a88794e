/*
 * Drives one homing projectile from a shooter transform to a target transform. It stays hidden and
 * attached for timeToWait seconds, then detaches, shows its renderers and flies toward the target,
 * speeding up every frame. A hit is registered by distance, not by physics: when the next step
 * would reach the target's centre, ApplyEffect deducts HP and adds debuffs through whichever
 * control component the target carries, then spawns a hit, shield or block effect and plays a
 * sound. The target is sent WeaponComing at Start and WeaponDestroying just before the missile
 * destroys itself, whether it hit or ran out of lifetime.
 */
using UnityEngine;

public class MissileNew : MonoBehaviour {

	public float timeToWait = 0.5f;
	/// <summary>
	/// Seconds of flight after launch, not counting the waiting time, before an unfinished missile
	/// destroys itself.
	/// </summary>
	private float timeToDestory = 4f;
	
	private float _timeAlive = 0;
	
	public float speed = 100f;

	public Transform to;
	public Transform from;
		
	public GameObject effect;
	public GameObject shieldEffect;
	public GameObject blockEffect;

	public Vector3 offset = Vector3.zero;

	public FreeCameraNew freeCamera;

	public string targetTag = "EnemyShip";

	public Transform smoke;
	public Transform tail;
	public float tailScale = 5;

	private Vector3 dir = new Vector3 ();

	private bool _collided = false;
	
	private bool isTargetted = false;

	/// <summary>
	/// Current speed in units per second. It starts at ten times speed and is multiplied by (1 +
	/// deltaTime) each frame.
	/// </summary>
	private float finalSpeed = 0f;
	
	private float _accumulatedTime = 0;
	
	private bool started = false;

	public float effectFactor = 1f;
	private bool endTimeDefined = false;
	public float effect1 = 10f;
	public float effect2 = 10f;
	public float effect3 = 10f;
	public float duration = 1f;
	public bool isHpAffected = true;
	
	private LoadScene loadScene;
		
	public BattleControlNew battleControl;
    public ComputerControlNew computerControl;
    
    /// <summary>
    /// 23, 25 and 26 select debuff hits that always spawn the plain effect; every other value uses
    /// the armor- and blocking-aware path in ApplyEffect.
    /// </summary>
    public int equipmentType;
    public float criticalHitChance;
    public float criticalHitDamage;
    
    private Renderer[] renderers;
    
    /// <summary>
    /// Filled by EvaluateTargetStatus just before the default hit effect is chosen.
    /// </summary>
    private bool isTargetBlockingMissile = false;
    private bool isTargetArmorOn = false;

    void Awake () {
        // Renderers stay hidden until Update launches the missile, so it is not visible while
        // still attached during the wait.
        renderers = GetComponentsInChildren<Renderer>();
        for(int i = 0; i < renderers.Length; i++)
        {
          renderers[i].enabled = false;
        }
    }
    
	// Use this for initialization
	void Start () {
		// For example, speed 100 gives a starting finalSpeed of 1000 units per second.
		finalSpeed = speed * 10f;
		transform.position = from.position + offset;
		
		if(to != null)
		{
			// With the default SendMessage options, Unity logs an error if nothing on the target
			// handles WeaponComing.
			to.gameObject.SendMessage("WeaponComing", transform);
			transform.forward = (to.position - transform.position).normalized;
		}
		else
		{
			// With no target the missile keeps the shooter's facing, and Update's untargeted
			// branch flies straight along it.
			transform.forward = from.forward;
			dir = transform.forward;
		}
        
        // These are the shooter's components, not the target's; ApplyEffect plays a sound only if
        // the shooter or the target has a BattleControlNew.
        battleControl = from.GetComponent<BattleControlNew>();
        computerControl = from.GetComponent<ComputerControlNew>();
		// Start needs an object tagged GameController that carries a LoadScene.
		loadScene = GameObject.FindWithTag("GameController").GetComponent<LoadScene>();
	}

	void DetachSmoke(Vector3 _explosionPoint, Transform attachPoint)
	{
		if(smoke != null)
		{
			// Unparenting lets the smoke outlive the missile, which is destroyed right after
			// ApplyEffect; its AutoDestruct is reset to 3 seconds.
			smoke.parent = null;
			smoke.GetComponent<AutoDestruct>().ResetTimeToDestroy(3f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// _accumulatedTime counts from spawn, waiting time included; _timeAlive only starts
		// counting after launch.
		_accumulatedTime += Time.deltaTime;
		if(_accumulatedTime > timeToWait && !started)
		{
			started = true;
			// Detaching means the missile no longer follows the object it was spawned under.
			transform.parent = null;

			for(int i = 0; i < renderers.Length; i++)
            {
              renderers[i].enabled = true;
            }
		}
		
		if(started)
		{
			_timeAlive += Time.deltaTime;
		}
		
		if(!_collided && _timeAlive > timeToDestory)
		{
			Debug.Log("Cannot hit, destroy myself");
			NoticeShipOnDestroy();
			Destroy(this.gameObject);
			return;
		}
		
		
		// This stays zero when no ray hit matches the target tag, and ApplyEffect then falls back
		// to the missile's own position.
		Vector3 _hitPoint = Vector3.zero;

		if(started)
		{
			if(to != null && from != null && !_collided)
			{
				dir = (to.position - transform.position).normalized;
				
				// Aim is refreshed every frame, so the missile homes in on a moving target.
				RaycastHit[] hittedObjects = Physics.RaycastAll(transform.position, dir, 20000);
				
				int i = 0;
				int index = 0;
				// The starting value acts as a sentinel that any real hit distance beats.
				float minDistanceShip = 100000;
				int numOfValidObject = 0;
				
				while(i < hittedObjects.Length)
				{
					RaycastHit hit = hittedObjects[i];
					// A hit counts when the object or its grandparent carries the target's tag.
					// This matches the tag, not only the target object itself.
					if(hit.transform.tag == to.tag || (hit.transform.parent != null && hit.transform.parent.parent != null && hit.transform.parent.parent.tag == to.tag))
					{
						// The nearest hit is measured from the launch point (shooter position plus
						// offset), not from the missile's current position.
						float thisDistance = Vector3.Distance(hit.point, from.position + offset);
						
						if(thisDistance < minDistanceShip)
						{
							minDistanceShip = thisDistance;
							index = i;
							_hitPoint = hit.point;
						}
						numOfValidObject++;
					}
					
					i++;
				}
				
				// dir is zero only when the missile sits exactly on the target position; the guard
				// keeps the previous facing.
				if(dir != Vector3.zero) transform.forward = dir;
				
					float distance = Vector3.Distance(transform.position, to.position);
					
					// Example at 50 fps: 1000 becomes 1020, so the missile moves 20.4 units this
					// frame. Speed is capped at 10000.
					finalSpeed = Mathf.Clamp(finalSpeed * (1 + Time.deltaTime), 0, 10000);
					float amountToMove = finalSpeed * Time.deltaTime;

					// If this frame's step would reach or pass the target centre, it counts as a
					// hit, and the missile is removed in the same frame.
					if (amountToMove > distance)
					{
						ApplyEffect(_hitPoint);
						_collided = true;
						NoticeShipOnDestroy();
						Destroy(this.gameObject);
					}
					else
					{
						transform.Translate(transform.forward * amountToMove, Space.World);
					}
							
			}
			else
			{
				// With no target or no shooter, the missile still accelerates but only the
				// lifetime check ends it.
				finalSpeed = Mathf.Clamp(finalSpeed * (1 + Time.deltaTime), 0, 10000);
				float amountToMove = finalSpeed * Time.deltaTime;
				transform.Translate(transform.forward * amountToMove, Space.World);
			}
		
			// The tail stretches with time since spawn: with timeToWait 0.5 and tailScale 5, its z
			// scale is already 3.5 at launch and reaches 6 after one second.
			if(tail != null)
				tail.localScale = new Vector3(1, 1, 1 + Mathf.Min(_accumulatedTime, 1) * tailScale);
		}
	}
	
	/// <summary>
	/// Damage is effect1 × effectFactor, for example 10 × 1 = 10. ComputerControlNew is checked
	/// before BattleControlNew, and only types 23, 25 and 26 add effects beyond HP loss.
	/// </summary>
	void DeductHpAndApplyEffect(){
		if(isHpAffected)
		{
			ComputerControlNew computerControl = to.GetComponent<ComputerControlNew>();
			BattleControlNew battleControl = to.GetComponent<BattleControlNew>();
			
			float hpDeducted = effect1 * effectFactor;
			
			if(computerControl != null)
			{
				computerControl.DeductHp(hpDeducted, 0);
				
				switch(equipmentType)
				{
				case 23:
					computerControl.DeductDm(effect2 * effectFactor);
					computerControl.ApplyDebuffEffect(equipmentType);
					break;
					
				case 25:
					computerControl.ControlSpeed(effect2, effect3, duration);
					computerControl.ApplyDebuffEffect(equipmentType);
					break;
					
				case 26:
					computerControl.Stun(true);
					computerControl.ControlSpeed(effect2, effect3, duration);
					computerControl.ApplyDebuffEffect(equipmentType);
					break;
				}
			}
			else if(battleControl != null)
			{
				battleControl.DeductHp(hpDeducted, 0, transform.position);
				
				switch(equipmentType)
				{
				case 23:
					battleControl.DeductDm(effect2 * effectFactor);
					battleControl.ApplyDebuffEffect(equipmentType);
					break;
					
				case 25:
					battleControl.ControlSpeed(effect2, effect3, duration);
					battleControl.ApplyDebuffEffect(equipmentType);
					break;
					
				case 26:
					battleControl.Stun(true);
					// Unlike the ComputerControlNew branch, this case scales the speed values by
					// effectFactor.
					battleControl.ControlSpeed(effect2 * effectFactor, effect3 * effectFactor, duration);
					battleControl.ApplyDebuffEffect(equipmentType);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Checks BattleControlNew first, the reverse of DeductHpAndApplyEffect. If the target has
	/// neither component, both flags keep their previous values.
	/// </summary>
	void EvaluateTargetStatus()
	{
		if(to != null)
		{
			BattleControlNew battleControl = to.GetComponent<BattleControlNew>();
			ComputerControlNew computerControl = to.GetComponent<ComputerControlNew>();
			
			if(battleControl != null)
			{
				isTargetArmorOn = battleControl.defenseNow;
                isTargetBlockingMissile = battleControl.missileBlocking > 0f;
			}
			else if(computerControl != null)
			{
				isTargetArmorOn = computerControl.defenseNow;
                isTargetBlockingMissile = computerControl.missileBlocking > 0f;
			}	
		}
	}
	
	/// <summary>
	/// Falls back to 10 when the target is missing or has neither control component.
	/// </summary>
	float GetArmorRadius()
	{
		if(to != null)
		{
			BattleControlNew battleControl = to.GetComponent<BattleControlNew>();
			ComputerControlNew computerControl = to.GetComponent<ComputerControlNew>();
			
			if(battleControl != null)
			{
				return battleControl.shipProperty.armorRadius;
			}
			else if(computerControl != null)
			{
				return computerControl.shipProperty.armorRadius;
			}	
			else
			{
				return 10f;
			}
		}
		else
		{
			return 10f;
		}
	}
	
	void NoticeShipOnDestroy()
	{
		if(to != null) to.gameObject.SendMessage("WeaponDestroying", transform);
	}
	
	void TargetArmorActive(bool _armorStatus)
	{
	}
	
	/// <summary>
	/// With effectFactor at zero or below, nothing happens: no damage, no effect and no smoke
	/// detachment.
	/// </summary>
	void ApplyEffect(Vector3 _hitPoint)
	{
		if(to != null)
        {
            if(effectFactor > 0)
            {
                DeductHpAndApplyEffect();
                BattleControlNew targetBattleControl = to.GetComponent<BattleControlNew>();
                
                GameObject newInstance;
                Vector3 hitPosition = _hitPoint == Vector3.zero ? transform.position : _hitPoint;
                // Debuff types 23, 25 and 26 ignore the target's armor and blocking and always
                // spawn the plain effect parented to the target.
                switch(equipmentType)
                {
                    case 23:
                        newInstance = Instantiate(effect, hitPosition, transform.rotation) as GameObject;
                        newInstance.transform.parent = to;
                        if(battleControl != null || targetBattleControl != null) loadScene.PlaySfx(25);
                        break;
                        
                    case 25:
                        newInstance = Instantiate(effect, hitPosition, transform.rotation) as GameObject;
                        newInstance.transform.parent = to;
                        if(battleControl != null || targetBattleControl != null) loadScene.PlaySfx(44);
                        break;
                        
                    case 26:
                        newInstance = Instantiate(effect, hitPosition, transform.rotation) as GameObject;
                        newInstance.transform.parent = to;
                        if(battleControl != null || targetBattleControl != null) loadScene.PlaySfx(13);
                        break;
                        
                    default:
            
                        EvaluateTargetStatus();
                        
                        // Blocking is tested before armor, so a target that has both shows the
                        // block effect.
                        if(isTargetBlockingMissile)
                        {
                            // The effect is pulled back along the flight path by the armor radius
                            // so it appears at the shield surface. For example, radius 10 places
                            // it 10 units before the hit point.
                            hitPosition = _hitPoint == Vector3.zero ? transform.position - transform.forward * GetArmorRadius() : _hitPoint - transform.forward * GetArmorRadius();
                            newInstance = Instantiate(blockEffect, hitPosition, transform.rotation) as GameObject;
                            // The effect faces from shooter to target, and parenting keeps it
                            // attached as the target moves.
                            newInstance.transform.forward = (to.position - from.position).normalized;
                            newInstance.transform.parent = to;

                            if(battleControl != null || targetBattleControl != null) loadScene.PlaySfx(6);
                        }
                        else if(isTargetArmorOn)
                        {
                            hitPosition = _hitPoint == Vector3.zero ? transform.position - transform.forward * GetArmorRadius() : _hitPoint - transform.forward * GetArmorRadius();
                            newInstance = Instantiate(shieldEffect, hitPosition, transform.rotation) as GameObject;
                            newInstance.transform.forward = (to.position - from.position).normalized;
                            newInstance.transform.parent = to;
                            if(battleControl != null || targetBattleControl != null) loadScene.PlaySfx(42);
                        }
                        else
                        {
                            newInstance = Instantiate(effect, hitPosition, transform.rotation) as GameObject;
                            newInstance.transform.parent = to;
                            if(battleControl != null || targetBattleControl != null) loadScene.PlaySfx(43);
                        }
                        break;
                }
                // Runs after every branch, so the smoke is released for any hit.
                DetachSmoke(hitPosition, to);
            }
        }
    }
}
