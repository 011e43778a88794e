/*
 * Draws a marker that follows a target ship, with hp, mp and sh bars, a rank sprite, a lock-on
 * ring and laser lock trays. Each LateUpdate measures the distance to the player. Within 3500 the
 * full marker shows; beyond it only outRange shows, and it shrinks with distance. While the target
 * is within playerTargetAngle and range, the ring shrinks from big to small over
 * focusAnimationTime with a half turn, and otherwise it resets. SetTargetCount shows one tray per
 * lock, and the bar setters take fractions.
 */
using UnityEngine;

public class UITargetShip : MonoBehaviour {
	
	public UISprite bg;
	
	public UIFilledSprite hpBar;
	public UIFilledSprite mpBar;
	public UIFilledSprite shBar;
	
	public UISprite rank;
	
	public UISprite focusSmall;
	
	public UISprite outRange;
	
	public Transform focusBig;
	
	public string bgInFocus="u01_target_enemy_lock";
	public string bgOutFocus="u01_target_enemy";
	
	public int focusBigWidth=128;
	public int focusSmallWidth=64;
	
	public float focusAnimationTime=0.3f;
	
	Vector3 screenPos=Vector3.zero;
	
	//gui for lasers
	public UISprite[] laserInd;
	public UISprite[] laserIndGrow;
	public UISprite laserBg; //or tray
	
	//gameobject which this GUI is following
	public Transform target;
	public Transform player;
	
	public float playerTargetAngle;
	
	
	public int targeted=0;
	
	public float distaneFromPlayer;
	
	private float angleOnCamera;
	
	private Vector3 outRangeScaleOri;
	
	public bool isPlayerUsingLaser;
	
	public float accumulatedTimeToLock;
	
	int lockCount;
	
	public Vector3[] laserIndScaleOri;
	
	// Use this for initialization
	void Start () {
		// A count of 0 never reaches the tween branch, so this can run before laserIndScaleOri is
		// filled below.
		SetTargetCount(0);
		if(outRange!=null){
			outRangeScaleOri=outRange.transform.localScale;
			// outRange shows only while the full marker is inactive.
			outRange.enabled=!isActive;
		}
		if(laserIndGrow.Length>0){
			laserIndScaleOri=new Vector3[laserIndGrow.Length];
			for(int i=0;i<laserIndGrow.Length;i++)
				laserIndScaleOri[i]=laserIndGrow[i].transform.localScale;
		}
	}
	
	//set target count which means trays other than laser bg.
	public void SetTargetCount(int _count){
		
		if(laserBg!=null){
			// The tray background turns on only when the count grows, and off when it stays the
			// same or drops.
			if(targeted<_count){
				laserBg.enabled=true;
			}
			else{
				laserBg.enabled=false;
			}
		}	
		
		targeted=_count;
		accumulatedTimeToLock=0;
		
		for(int i=0;i<laserInd.Length;i++){
			if(i<_count){
				laserInd[i].enabled=true;
				laserIndGrow[i].enabled=true;
				
				// The newest tray grows from double its original scale back down, fading from
				// white to clear over 0.5 seconds.
				if(i==_count-1){
					TweenScale.Begin(laserIndGrow[i].gameObject,0.5f,laserIndScaleOri[i]*2,laserIndScaleOri[i]);
					TweenColor.Begin(laserIndGrow[i].gameObject,0.5f,Color.white,new Color(1,1,1,0));
				}
			}
			else
			{
				laserInd[i].enabled=false;
				laserIndGrow[i].enabled=false;
			}
			
		}
	}
	
	bool isActive=true;
	
	
	//determine whether the target should be rendered in screen or border of screen. (changed smaller to avoid conflict with map screen)
	public void SetActive(bool _status){
		// This acts only when the state changes, so LateUpdate can call it every frame.
		if(isActive!=_status){
			isActive=_status;
			bg.enabled=_status;
			hpBar.enabled=_status;
			mpBar.enabled=_status;
			shBar.enabled=_status;
			rank.enabled=_status;
			focusBig.gameObject.SetActiveRecursively(_status);
			
			for(int i=0;i<laserInd.Length;i++){
				if(i<targeted){
					laserInd[i].enabled=_status;
				}
				else
				{
					laserInd[i].enabled=false;
				}
				// The grow sprites are switched off in both states.
				laserIndGrow[i].enabled=false;
			}
			
			if(outRange!=null)
				outRange.enabled=!_status;
			
		}
	}
	
	void LateUpdate(){
		
		
		if(Camera.mainCamera!=null && target!=null){
			screenPos=Camera.mainCamera.WorldToScreenPoint(target.position);
			
			if(player!=null){
				distaneFromPlayer=Vector3.Distance(player.position,target.position);
				if(distaneFromPlayer<=3500){
					SetActive(true);
				}
				else{
					SetActive(false);

					// The shrink factor is 3500 divided by distance: 5000 gives 0.7, and 7000 or
					// more gives 0.5.
					float factor=Mathf.Clamp(3500/distaneFromPlayer,0.5f,1);
					
					if(outRange!=null)
						outRange.transform.localScale=outRangeScaleOri*factor;
					
				}
				
				// Angle between the camera-to-target direction and the player's forward direction.
				angleOnCamera=Vector3.Angle(target.position - Camera.mainCamera.transform.position,player.forward);
				
				if(angleOnCamera<=playerTargetAngle && distaneFromPlayer<=3500){
					
					// Lock time is held between 0 and focusAnimationTime.
					accumulatedTimeToLock=Mathf.Clamp(accumulatedTimeToLock+Time.deltaTime,0,focusAnimationTime);
					
					if(bgInFocus!=string.Empty)
						bg.spriteName=bgInFocus;
					
					
					if(focusBig!=null){
						
						// The ring animation pauses while the player uses lasers and holds at
						// least one lock.
						if(!isPlayerUsingLaser || targeted==0){
							float w=0;
							
							// Halfway, at 0.15 of 0.3 seconds, the width is 96 and the rotation 90
							// degrees.
							w=Mathf.Lerp(focusBigWidth,focusSmallWidth,accumulatedTimeToLock/focusAnimationTime);
							
							focusBig.localScale=new Vector3(w,w,1);
							focusBig.localRotation=Quaternion.Euler(0,0,accumulatedTimeToLock/focusAnimationTime*180);
						}
					}
				}
				else 
				{
					lockCount=0;
					
					accumulatedTimeToLock=0;
					
					if(bgOutFocus!=string.Empty)
						bg.spriteName=bgOutFocus;
					
					// Zero scale hides the ring.
					focusBig.localScale=new Vector3(0,0,1);
					focusBig.localRotation=Quaternion.identity;
					
				}
				
			}
		}
		
	
	}

	
	
    public void SetHpLength(float _hpInPercent)
    {
        // Takes a fraction from 0 to 1 for the filled sprite; the mp and sh bars may be absent.
        hpBar.fillAmount=_hpInPercent;
    }
    
	public void SetMpLength(float _mpInPercent)
    {
		if(mpBar!=null)
			mpBar.fillAmount=_mpInPercent;
    }
	
	public void SetDmLength(float _dmInPercent){
		if(shBar!=null)
			shBar.fillAmount=_dmInPercent;
	}
}
