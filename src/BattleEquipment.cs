/*
 * Draws a beam between two transforms and applies a single hit to the target. Start spawns the
 * begin effect, sends "WeaponComing" to the target and hides the beam by zeroing its scale. Each
 * LateUpdate adds to a timer. On the first frame after timeToStart it spawns the head, applies
 * damage once, raycasts for the hit point and picks a block, shield or normal hit effect; on every
 * later frame it stretches the beam and turns it toward the camera. After timeToDestroy, or when
 * either end is gone, it sends "WeaponDestroying" and destroys itself, the head and the end.
 */
using UnityEngine;

public class BattleEquipment : MonoBehaviour {
	/// <summary>
	/// Delay in seconds before the beam appears; the begin effect lives 0.5 s longer than this.
	/// </summary>
	public float timeToStart = 0.5f;
	public float timeToDestroy = 1f;
	
	public Transform from;
	public Transform to;
	public EffectWithParent beginPrefab;
	public GameObject headPrefab;
	public GameObject endPrefab;
	public GameObject effectPrefab;
	public GameObject shieldPrefab;
	public GameObject blockPrefab;
	
	/// <summary>
	/// Selects the ApplyEffect branch (1, 23, 24, 25 or 26); any other value applies no effect.
	/// </summary>
	public int equipmentType;
	public float effect1 = 10;
	public float effect2 = 10;
	public float effect3 = 10;
	public float criticalHitChance = 0.3f;
	public float criticalHitDamage;
	
	public int type;
	public float duration = 10;
	
	/// <summary>
	/// These belong to the shooter and are used through "this."; the target's controllers are
	/// looked up locally in each method.
	/// </summary>
	public BattleControlNew battleControl;
	public ComputerControlNew computerControl;

	public float width = 0.1f;
	
	float accumulatedTime;
	/// <summary>
	/// Makes the spawning, damage and raycast happen only once per beam.
	/// </summary>
	bool effectCreated;

	Vector3 hittedPoint;
	Transform hitTransform;
	bool armorHitted;
	bool targetHitted;
	
	RaycastHit raycastHit;
	
	LoadScene loadScene;
	GameObject hitEffect;
	
	GameObject head;
	GameObject end;
	
	bool isTargetBlockingLaser;
	bool isTargetArmorOn;
	/// <summary>
	/// Set only when the target's armor is on and it is not blocking lasers; it pulls the visible
	/// end 25 units back from the hit point.
	/// </summary>
	bool isBlocked;

	void Start () {
		EffectWithParent effect = (EffectWithParent) Instantiate(beginPrefab, from.position, from.rotation);
		effect.from = from;
		effect.timeToEnd = timeToStart + 0.5f;

		if(to != null) {
			to.gameObject.SendMessage("WeaponComing", transform);
		}

		loadScene = GameObject.FindWithTag("GameController").GetComponent<LoadScene>();
		// Zero scale keeps the beam invisible until timeToStart.
		transform.localScale = new Vector3(0f, 0f, 0f);
	}

	void LateUpdate () {
	
		// Either end can be destroyed mid-flight; the target is still notified if it exists.
		if(to == null || from == null) {
			Debug.Log("Problem detected. Destroy myself");
			if(to != null) {
				to.gameObject.SendMessage("WeaponDestroying", transform);
			}
			
			Destroy(gameObject);
			if(head != null) {
				Destroy(head);
				head = null;
			}
			if(end != null) {
				Destroy(end);
				end = null;
			}
			return;
		}
		
		accumulatedTime += Time.deltaTime;
		
		// The lifetime check runs before the start logic, so the beam is removed even while it is
		// hidden.
		if(accumulatedTime > timeToDestroy) {
		
			if(to != null) {
				to.gameObject.SendMessage("WeaponDestroying", transform);
			}
		
			Destroy(gameObject);
			if(head != null) {
				Destroy(head);
				head = null;
			}
			if(end != null) {
				Destroy(end);
				end = null;
			}
			return;
		}
		
		if(accumulatedTime >= timeToStart) {
			
			// If the shooter has died, the beam stays hidden every frame until timeToDestroy
			// removes it.
			if(battleControl != null) {
				if(battleControl.currentHp <= 0) {
					this.transform.localScale = Vector3.zero;
					return;
				}
			}
			
			if(computerControl != null) {
				if(computerControl.currentHp <= 0) {
					this.transform.localScale = Vector3.zero;
					return;
				}
			}
			
			// Recomputed every frame because both ends can move.
			Vector3 direction = (to.position - from.position).normalized;
			
			if(!effectCreated) {
				effectCreated = true;
				head = (GameObject) Instantiate(headPrefab, from.position, from.rotation);
				ApplyEffect();
				hitTransform = to;
			
				transform.position = from.position;
				
				float hittedDistance;
				float shortestDistance = 100000;
				RaycastHit[] raycastHitAll;
				int selectedIndex = 0;
				int index = 0;
				// RaycastAll gives hits in no set order, so the loop keeps the nearest hit tagged
				// like the target; with matching hits at 12 and 7 units, the 7-unit hit is kept.
				raycastHitAll = Physics.RaycastAll(from.position, direction, 10000f);
				foreach(RaycastHit r in raycastHitAll) {
					Debug.Log(r.transform.tag);
					if(r.transform.tag == to.tag) {
						targetHitted = true;
						hittedDistance = Vector3.Distance(r.point, from.position);
						
						if(hittedDistance < shortestDistance) {
							shortestDistance = hittedDistance;
							selectedIndex = index;
							hittedPoint = r.point - to.position;
						}
					}
					index++;
				}
			
				EvaluateTargetStatus();
				if(targetHitted) {					
					RaycastHit raycastHit = raycastHitAll[selectedIndex];
					
					// Blocking wins over armor, and only the armor case sets isBlocked.
					if(isTargetBlockingLaser) {
						hitEffect = (GameObject) Instantiate(blockPrefab, raycastHit.point, to.rotation);
					    // Parenting to the target makes the hit effect follow it.
					    hitEffect.transform.parent = to;
					} else if(isTargetArmorOn) {
						isBlocked = true;
					    hitEffect = (GameObject) Instantiate(shieldPrefab, raycastHit.point, to.rotation);
					    hitEffect.transform.parent = to;
					} else {
						hitEffect = (GameObject) Instantiate(effectPrefab, raycastHit.point, to.rotation);
					    hitEffect.transform.parent = to;
					}
					
					// The end object is created only when the ray hit the target.
					if(endPrefab != null) {
						end = (GameObject) Instantiate(endPrefab, from.position, from.rotation);
					}
				}
			}
			
			float distance = 0f;
			
			if(hitEffect != null) {
				
				// With a hit 100 units away, the end moves back 25 units, so distance = 75 / 10 =
				// 7.5 and the beam is centred between the source and that shortened point.
				if(isBlocked) {
					distance = Vector3.Distance(hitEffect.transform.position - 
						(direction.normalized *25), from.position) / 10;
					transform.position = (from.position + hitEffect.transform.position  - 
						(direction.normalized *25)) / 2f;
				} else {
					distance = Vector3.Distance(hitEffect.transform.position, from.position) / 10f;
					transform.position = (from.position + hitEffect.transform.position) / 2f;
				}
			} else {
				// With no hit effect, the beam spans from the source to the target's centre.
				distance = Vector3.Distance(to.position, from.position) / 10f;
				transform.position = (from.position + to.position) / 2f;
				
				if(end != null) {
					end.transform.position = to.position;
				}
			} 
			
			// The two cross products give a vector perpendicular to the beam that faces the camera
			// as much as it can; LookAt with up = direction keeps local y along the beam and z
			// toward the viewer.
			Vector3 cross = Camera.main.transform.position - transform.position;
		    Vector3 right = Vector3.Cross(direction, cross);
		    cross = Vector3.Cross(right, direction);
			transform.LookAt(transform.position + cross, direction);
			
			transform.localScale = new Vector3(width, distance, 1);
			
			// distance is one tenth of the span, so distance * 5 is half the span: a span of 80
			// gives distance 8 and an endpoint 40 units up from the midpoint, at the far end.
			Vector3 endPoint = transform.position + transform.up * distance * 5f;
			
			if(head != null) {
				head.transform.position = from.position;
			}
			
			if(end != null) {
				end.transform.position = endPoint;
			}

			if(hitEffect != null) {
				// Points the hit effect along the beam.
				hitEffect.transform.forward = transform.up;
			}
		}
	}
	
	/// <summary>
	/// A ComputerControlNew on the target takes priority over a BattleControlNew. In cases 1, 24
	/// and 26, sounds play only when the shooter or the target has a BattleControlNew.
	/// </summary>
	void ApplyEffect() {
		
		if(to != null) {
			ComputerControlNew computerControl = to.GetComponent<ComputerControlNew>();
			BattleControlNew battleControl = to.GetComponent<BattleControlNew>();
			
			float effect;
			float dice = Random.value;
			
			switch(equipmentType) {
			case 1:
				effect = effect1;
				if((this.battleControl != null) || (battleControl != null)) {
					if(isTargetBlockingLaser) {
						loadScene.PlaySfx(13); //missed
					} else if(isTargetArmorOn) {
						loadScene.PlaySfx(12);
					} else {
						loadScene.PlaySfx(5);
					}
				}
				
				if(computerControl != null) {
					computerControl.DeductHp(effect, type);
				} else if(battleControl != null) {
					battleControl.DeductHp(effect, type, transform.position);
				}
				
				break;
			// Deals damage and then breaks the shield, with no sound.
			case 23:
				effect = effect1;
				if(computerControl != null) {
					computerControl.DeductHp(effect, type);
					computerControl.BreakShield();
				} else if(battleControl != null) {
					battleControl.DeductHp(effect, type, transform.position);
					battleControl.BreakShield();
				}
				break;
			case 24:
					{
				// With effect2 = 10 and effect3 = 10, the target loses 10 MP and the shooter gains
				// 100.
				float mpRecovery = effect2 * effect3;
				effect = effect1;
				if(this.battleControl != null || battleControl != null) {
					loadScene.PlaySfx(19);
				}
				
				if(computerControl != null) {
					computerControl.DeductHp(effect, type);
					computerControl.DeductMp(effect2);
					computerControl.ApplyDebuffEffect(equipmentType);
				} else if(battleControl != null) {
					battleControl.DeductHp(effect, type, transform.position);
					battleControl.DeductMp(effect2);
					battleControl.ApplyDebuffEffect(equipmentType);
				}
				
				// The shooter's BattleControlNew is checked before its ComputerControlNew.
				if(this.battleControl != null) {
					this.battleControl.IncreaseMp(mpRecovery);
				} else if(this.computerControl != null) {
					this.computerControl.IncreaseMp(mpRecovery);
				}
				
				GameObject effectTemp = (GameObject) Instantiate(Resources.Load("BattleEffects/Effect laser en absorb recover") ,
					from.position, from.rotation);
				effectTemp.transform.parent = from;
				
				break;
					}
			// Plays its sound whatever the sides are, then slows the target for duration.
			case 25:
				loadScene.PlaySfx(5);
				effect = effect1;
				
				if(computerControl != null) {
					computerControl.DeductHp(effect, type);
					computerControl.ControlSpeed(effect2, effect3, duration);
					computerControl.ApplyDebuffEffect(equipmentType);
				} else if(battleControl != null) {
					battleControl.DeductHp(effect, type, transform.position);
					battleControl.ControlSpeed(effect2, effect3, duration);
					battleControl.ApplyDebuffEffect(equipmentType);
				}
				
				break;
			case 26:
				effect = effect1;
				
				if((this.battleControl != null) || (battleControl != null)) {
					if(isTargetBlockingLaser) {
						loadScene.PlaySfx(13); //missed
					} else if(isTargetArmorOn) {
						loadScene.PlaySfx(12);
					} else {
						loadScene.PlaySfx(20);
					}
				}
				
				// A ComputerControlNew target takes damage before the stun; a BattleControlNew
				// target is stunned before the damage.
				if(computerControl != null) {
					computerControl.DeductHp(effect, type);
					computerControl.Stun(true);
					computerControl.ControlSpeed(effect2, effect3, duration);
					computerControl.ApplyDebuffEffect(equipmentType);
				} else if(battleControl != null) {
					battleControl.Stun(true);
					battleControl.DeductHp(effect, type, transform.position);
					battleControl.ControlSpeed(effect2, effect3, duration);
					battleControl.ApplyDebuffEffect(equipmentType);
				}
				
				break;
			}
		}
	}
	
	private void TargetArmorActive(bool _armorStatus) {
	}
	
	/// <summary>
	/// Here BattleControlNew is checked first, and any positive laserBlocking counts as blocking.
	/// </summary>
	private void EvaluateTargetStatus() {
		if(to != null) {
			BattleControlNew battleControl = to.GetComponent<BattleControlNew>();
			ComputerControlNew computerControl = to.GetComponent<ComputerControlNew>();
			
			if(battleControl != null) {
				isTargetArmorOn = battleControl.defenseNow;
				isTargetBlockingLaser = battleControl.laserBlocking > 0;
			} else if(computerControl != null) {
				isTargetArmorOn = computerControl.defenseNow;
				isTargetBlockingLaser = computerControl.laserBlocking > 0;
			}
		}
	}
}
