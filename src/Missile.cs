/*
 * Flies a projectile from a launching ship toward a target and applies damage on arrival. After
 * timeToWait it detaches from its parent and homes on the target every frame while accelerating. A
 * raycast decides whether it will strike a MovableArmor child of the target or the hull. Impact
 * comes from either the per-frame distance check in Update or OnTriggerEnter; the hitted flag
 * keeps damage from being applied twice. Impact leads to DeductArmor or DeductHp with a random
 * critical bonus, and both ships are told by SendMessage at launch and on destruction.
 */
using UnityEngine;
public enum CriticalHitDisplay{
	None,
	PlayerHit,
	ComputerHit,
	Both,
}
	
/// <summary>
/// Missile.
/// </summary>
public class Missile : MonoBehaviour {
	/// <summary>
	/// Sent back to the launcher in MyMissileDestroyed.
	/// </summary>
	public int id;
	public Transform to;
	public Transform from;
	public Transform tail;
	private float tailScale=5;
	public MissileTrailer _trailer;
	public ComboEffect effect;
	public ComboEffect shieldEffect;


	public FreeCamera freeCamera;
	public float criticalHit;
	public float criticalHitDamage;
	public CriticalHitDisplay criticalHitDisplay = CriticalHitDisplay.None;
	public float timeToWait = 0.5f;
	private float _timeAlive=0;
	private Vector3 _dir;
	private float timeToDestory=5;
	public float speed=100;
	public float radius=10;
	public Vector3 plane=Vector3.right;
	public Vector3 axis = Vector3.up;
	
	public float hit=10;
	bool _collided=false;
	float _angle=0;
	private bool isTargetAnArmor;
	float finalSpeed;
	
	private float _accumulatedTime=0;
	private bool started;
	private bool endTimeDefined=false;
		private Transform hittedArmor;
	private bool hitted;
	private LoadScene loadScene;
	// Use this for initialization
	void Start () {
		// Pairs with the WeaponDestroying message sent in NoticeShipOnDestroy.
		to.gameObject.SendMessage("WeaponComing",transform);
		// Flight speed starts at ten times speed, e.g. 100 gives 1000 units per second.
		finalSpeed = speed*10f;
		_dir=(to.position-from.position).normalized;
		_angle+=speed*3*Time.deltaTime;
		// Spawns plane times radius away from the launcher, 10 units along world right by default.
		transform.position = from.position+plane*radius;
		transform.forward = _dir;
		// Needs an object tagged GameController that holds a LoadScene component, which plays the
		// impact sounds.
		loadScene=GameObject.FindWithTag("GameController").GetComponent<LoadScene>();
	}
	
	// Update is called once per frame
	void Update () {
		_accumulatedTime+=Time.deltaTime;
		// Holds for timeToWait (0.5 seconds by default) and then detaches, so the missile stops
		// moving with its parent.
		if(_accumulatedTime>timeToWait && !started){
			started=true;
			transform.parent=null;
		}
		
		if(started){
			_timeAlive+=Time.deltaTime;
		}
		
		// Lifetime is counted only after launch, so a missile with no impact self-destructs 5
		// seconds after launch.
		if(!_collided && _timeAlive>timeToDestory){
			NoticeShipOnDestroy();
			Destroy(gameObject);
			return;
		}
		
		 
		if(started && to!=null && from!=null){
			if(!_collided){
				_dir=(to.position-transform.position).normalized;
				// Searches only until armor is found. Among hits tagged MovableArmor whose direct
				// parent is the target, it keeps the one whose hit point is nearest the launcher.
				if(!isTargetAnArmor){
	        			RaycastHit[] hits=Physics.RaycastAll(transform.position , _dir , 20000);
						int armorHitIndex=0;
						float minDist = 100000;
						int armorCount =0;
						Transform armor = null;
		
		
						for(int i=0;i<hits.Length;i++){
							RaycastHit hit=hits[i];
							if(hit.transform.tag=="MovableArmor" && hit.transform.parent == to){
		
									float dist=Vector3.Distance(hit.point,from.position);
		
									if(dist<minDist){
										minDist=dist;
										armorHitIndex=i;		
										armor = hit.transform;				
									}
                                    armorCount ++;
							}
						}
						// Any match switches the missile to armor mode for the rest of its flight.
						if(armorCount>0){
							Debug.Log(string.Format("missile found armor {0}",armorCount));
							hittedArmor=armor;
							isTargetAnArmor=true;
		
						}
			
				}
					
				// Skips the assignment when the missile sits exactly on the target, where the
				// direction is zero.
				if(_dir != Vector3.zero)
					transform.forward=_dir;
				float distanceToEnemy=Vector3.Distance(transform.position, to.position);
				// Speed grows by a factor of (1 + deltaTime) each frame, roughly e-fold per
				// second, up to 10000. For example, 1000 reaches the cap after about 2.3 seconds.
				finalSpeed=Mathf.Clamp(finalSpeed*(1+Time.deltaTime),0,10000);
				float symbol=(finalSpeed*Time.deltaTime);
				// Impact happens when this frame's step would pass the target, e.g. within 20
				// units at 1000 units per second with 0.02-second frames.
				if(symbol > distanceToEnemy){
					//Can hit both friendly ship/armor with same tag
					//Hit armor
					 
					if(isTargetAnArmor){
						hitted=true;
						
						// A hit value of zero or less skips effects and damage but still notifies
						// both ships and destroys the missile.
						if(hit>0){
							Debug.Log("hit armor 2to: "+to.position+" "+Time.timeSinceLevelLoad+" hp: "+hit);
							if(shieldEffect != null){
								ComboEffect ce=Instantiate(shieldEffect,transform.position,transform.rotation) as ComboEffect;
								// Aims the shield effect along the launcher-to-target line and
								// parents it to the target so it moves with the ship.
								ce.transform.forward=(to.position-from.position).normalized;
								ce.transform.parent=to;
								ce.from=to;
							}
							loadScene.PlaySfx(13);
							DeductArmor();
						}
						_collided=true;
						NoticeShipOnDestroy();
						Destroy(gameObject);
						
					}else{
						hitted=true;
									//Hit ship body
						if(hit>0){
							if(effect!=null){
								ComboEffect ce=Instantiate(effect,transform.position,Quaternion.identity) as ComboEffect;
								ce.from=to;
								ce.transform.parent=to;
							}
							DeductHp();
							loadScene.PlaySfx(12);
							// Only a target object named MyShipToBattle triggers the camera
							// reaction.
							if(freeCamera != null && to.gameObject.name=="MyShipToBattle") freeCamera.Collided();
						}
									
						Debug.Log("hit body 1to: "+to.position+" "+Time.timeSinceLevelLoad+" hp: "+hit);
						_collided=true;
						NoticeShipOnDestroy();
						
						Destroy(gameObject);
					}
					
				}else{
					transform.Translate(transform.forward*symbol, Space.World);
					if(tail!=null)
						tail.localScale=new Vector3(1,1+Mathf.Min(_accumulatedTime,1)*tailScale,1);
				}	
			}
		}
	}
	void OnTriggerEnter(Collider other){
		// Trigger contacts are ignored once the target is gone.
		if(to==null) return;

		// Any collider sharing the target's tag counts as a hull hit, unless the missile is in
		// armor mode or has already hit.
		if(other.gameObject.tag==to.gameObject.tag && !isTargetAnArmor && !hitted){
			hitted=true;
			if(hit>0){
				if(effect!=null){
					Vector3 hitPosition=other.ClosestPointOnBounds(transform.position);
					ComboEffect ce=Instantiate(effect,hitPosition,Quaternion.identity) as ComboEffect;
					ce.transform.parent=to;
					ce.from=to;
				}
				DeductHp();
				loadScene.PlaySfx(12);
				if(freeCamera != null && to.gameObject.name=="MyShipToBattle")
                    freeCamera.Collided();
				
			}
			_collided=true;
			NoticeShipOnDestroy();
			
			Destroy(gameObject);
		}else if((isTargetAnArmor && other.transform.parent != null && other.transform.parent.tag ==to.tag)  || (other.gameObject.tag == "MovableArmor" && other.transform.parent != null && other.transform.parent.tag ==to.tag)){
			if(!hitted){
				hitted=true;
				if(hit>0){
						if(shieldEffect!=null){
							Vector3 hitPosition=other.ClosestPointOnBounds(transform.position);
							ComboEffect ce=Instantiate(shieldEffect,hitPosition,transform.rotation) as ComboEffect;
							ce.transform.parent=to;
							ce.transform.forward=(to.position-from.position).normalized;
							ce.from=to;
						}
						loadScene.PlaySfx(13);
						DeductArmor();
				}
				_collided=true;
				NoticeShipOnDestroy();
				Destroy(gameObject);
			}
		}
	}
	
	void DeductArmor(){
			float random=UnityEngine.Random.value;
			float hitFinal = hit;
			// criticalHit works as a probability: 0.2 gives about a 20% chance. The damage becomes
			// hit plus criticalHitDamage, e.g. 10 + 5 = 15.
			if(random<=criticalHit){
				hitFinal = hit + criticalHitDamage;
					// Places the critical-hit label at 70% of screen width, and at 30% or 70% of
					// height depending on the display mode.
					if (criticalHitDisplay==CriticalHitDisplay.PlayerHit){

						GameObject obj=Instantiate(Resources.Load("Main Game UI/GUI CriticalHit"),Vector3.zero, Quaternion.identity) as GameObject;
                        GUITexture cri=obj.GetComponent<GUITexture>();
						cri.pixelInset=new Rect(Screen.width*.7f,Screen.height*.3f,cri.pixelInset.height,cri.pixelInset.width);
					}else if(criticalHitDisplay==CriticalHitDisplay.ComputerHit){

						GameObject obj=Instantiate(Resources.Load("Main Game UI/GUI CriticalHit"),Vector3.zero, Quaternion.identity) as GameObject;
                        GUITexture cri=obj.GetComponent<GUITexture>();
						cri.pixelInset=new Rect(Screen.width*.7f,Screen.height*.7f,cri.pixelInset.height,cri.pixelInset.width);
					}
			}
			
            if (to != null)
            {
				// Tries BattleControlNew first, passing 1 where DeductHp passes 0, then
				// ComputerControlNew, then falls back to a DeductArmor message.
				BattleControlNew battleControl=to.GetComponent<BattleControlNew>();
				ComputerControlNew computerControl=to.GetComponent<ComputerControlNew>();
				if(battleControl!=null){
					battleControl.DeductHp(hitFinal,1,transform.position);
				}else if(computerControl!=null){
					computerControl.DeductHp(hitFinal,0);
				}else{
					to.gameObject.SendMessage("DeductArmor",hitFinal);
				}
			}
	}
	void DeductHp(){
			
			float random=UnityEngine.Random.value;
			float hitFinal = hit;
			if(random<=criticalHit){
				hitFinal=hit+criticalHitDamage;
				// Here the critical label is a UICriticalHit given the target transform.
				UICriticalHit cri=(Instantiate(Resources.Load("Main Game UI/GUI CriticalHit"),Vector3.zero, Quaternion.identity) as GameObject).GetComponent<UICriticalHit>();
				cri.target=to;
			}
			if(to != null){
				BattleControlNew battleControl=to.GetComponent<BattleControlNew>();
				ComputerControlNew computerControl=to.GetComponent<ComputerControlNew>();
				if(battleControl!=null){
					battleControl.DeductHp(hitFinal,0,transform.position);
				}else if(computerControl!=null){
					computerControl.DeductHp(hitFinal,0);
				}else{
					to.gameObject.SendMessage("DeductHp",hitFinal);
				}
			}
	}
	/// <summary>
	/// Tells the target that this weapon is gone and tells the launcher which missile id ended.
	/// </summary>
	void NoticeShipOnDestroy(){
			Debug.Log("NoticeShipOnDestroy");
			if(to!=null){
				to.gameObject.SendMessage("WeaponDestroying",transform);
			}
		if(from!=null){
			from.gameObject.SendMessage("MyMissileDestroyed",id);
		}
	}
	
	void TargetArmorActive(bool _armorStatus){
		// Setting this true from outside skips the raycast search and routes the impact to armor
		// damage.
		isTargetAnArmor=_armorStatus;
	}
}
