using UnityEngine;

// This class is responsible for 2 buttons in one : one for weapons and one for monsters
public class UIButtonWeaponNew : MonoBehaviour {
	public bool isPressed = false;
	
	public UILabel uiCount;
	public UILabel uiName;
	public UISprite icon;
	public UIFilledSprite uiTimeToWait;
	
	public UIButton uiButton;

	public float waitTime = 5; 							/// delay in second between two shots
	public float startTime = 5;							/// extra delay before the first shot
	public int weaponType = 1; 							/// 1 for weapon, 0 for monsters
	public string text = string.Empty; 					/// count/quantity
	public string name = string.Empty;					/// name of the weapon
	public string normalTexture = string.Empty;
	public string waitTexture = string.Empty;
	public bool isActive = true;
	public bool playerStunned = false;					/// flag to indicate if the player is stunned
	public bool ignorePlayerStunned = false;			/// flag to determine if I care for the player's stun
	
	// remaining time until the button is ready
	float accumulatedTime = 0;

	ButtonStatus buttonStatus;
	
	void OnEnable(){
		BattleControlNew.onPlayerStunEvent += OnPlayerStun;
	}
	
	void OnDisable(){
		BattleControlNew.onPlayerStunEvent -= OnPlayerStun;
	}
	
	void Start () {
		if(uiCount != null) uiCount.text = text;
		if(uiName != null) uiName.text = name;
		
		uiTimeToWait.fillAmount = 0;
	}

	void Update () {
		switch (buttonStatus) {
		case ButtonStatus.Ready:
			break;
		case ButtonStatus.Starting:
			accumulatedTime -= Time.deltaTime;
			// Starting lasts startTime seconds: accumulatedTime begins at startTime + waitTime and
			// hands over to Waiting once only waitTime remains.
			if(accumulatedTime <= waitTime)	{
				buttonStatus = ButtonStatus.Waiting;
			}
			break;
		case ButtonStatus.Waiting:
			accumulatedTime = Mathf.Max(accumulatedTime - Time.deltaTime, 0);
			// While stunned the fill stays at 1 as set by OnPlayerStun, but the countdown keeps
			// running underneath.
			if(!playerStunned) uiTimeToWait.fillAmount = accumulatedTime / waitTime;
			if(accumulatedTime <= 0)
				buttonStatus = ButtonStatus.Ready;
			break;
		}	
	}
	
	/// <summary>
	/// update the quantity
	/// </summary>
	/// <param name='_text'>
	/// quantity.
	/// </param>
	public void SetCount(string _text) {
		text = _text;	
		if(uiCount != null) uiCount.text = text;
	}
	
	/// <summary>
	/// set the name of the weapon, if exists
	/// </summary>
	/// <param name='_text'>
	/// _text, the name
	/// </param>
	public void SetName(string _text) {
		name = _text;
		if(uiName != null) uiName.text = name;
	}
	
	/// <summary>
	/// sets the icon with input.
	/// </summary>
	/// <param name='_icon'>
	/// _icon,  a string of the format [weapontype][number], because the icon will be created this way.
	/// </param>
	public void SetIcon(string _icon) {
		icon.spriteName = _icon;
		icon.color = Color.white;
	}
	
	/// <summary>
	/// Sets the active status.
	/// </summary>
	/// <param name='_status'>
	/// _status, true if this is active.
	/// </param>
	public void SetActive(bool _status) {
		if(isActive != _status) {
			isActive = _status;
		}
	}
	
	void SetPress(bool _isPressed) {
		// A release always clears the press; a press must pass the checks below.
		if(!_isPressed) isPressed = _isPressed;
		
		/// if it's not active, a press is ignored
		if(!isActive) return; 
		
		if(_isPressed && buttonStatus != ButtonStatus.Ready) return; /// don't execute if the button is not ready
		if(playerStunned) return;
		
		isPressed = _isPressed;
	}
	
	/// <summary>
	/// Sets the Starting status.
	///
	/// This is the code that provides the *delay* for the first shot.
	/// </summary>
	public void SetStarting() {
		// With startTime 5 and waitTime 5 the first shot is ready after 10 seconds.
		accumulatedTime = startTime + waitTime;
		buttonStatus = ButtonStatus.Starting;
	}
	
	void OnPlayerStun(bool _staus) {
		if(ignorePlayerStunned) return;
		playerStunned = _staus;
		if(playerStunned) {
			uiTimeToWait.fillAmount = 1;
		} else {
			// On recovery the fill jumps to the time actually left, since counting went on during
			// the stun.
			uiTimeToWait.fillAmount = accumulatedTime / waitTime;
		}
	}
}
