/*
 * Drives an engine flame's look by broadcasting ChangeScale and BillboardChangeScale to children,
 * swapping between a large and a small fire texture, and optionally spawning a trail and setting a
 * point light. MinToMax and MaxToMin start a timed transition that Update plays out. command holds
 * the state (0 idle, 1 growing, 2 shrinking) and accumulatedTime holds the progress. While idle,
 * each frame copies the x scale of targetScaleTransform, if set, to the children.
 */
using UnityEngine;

public class EngineFire : MonoBehaviour {

	public Texture2D largeFire;
	public Texture2D smallFire;
	
	private float accumulatedTime;
	
	/// <summary>
	/// Length of one grow or shrink transition in seconds, so the halfway texture swap falls at 0.4
	/// s.
	/// </summary>
	private float transitionTime = 0.8f;
	
	private int command;
	private bool changedTexture;
	
	public Transform targetScaleTransform;
	
	// Trail
	public GameObject trail;
	
	// PointLight
	public GameObject pointLight;
	public float lightIntensity = 6;
	
	private float trailTime;
	
	public ArbitraryAxisBillboard[] billBoards;
	
	public bool isPlayer;
	
	private bool isTrailEnabled = true;
	private float trailScale = 1;
	
	public bool trailOn = true;
	
	void Start () {
		if (targetScaleTransform != null)
		{
			BroadcastMessage("ChangeScale", targetScaleTransform.localScale.x);
			BroadcastMessage("BillboardChangeScale", targetScaleTransform.localScale.x);
		}
		if (trailOn)
		{
            // The trail is created at runtime from Resources, parented here and placed 2 units
            // forward on local z; it exists only if trailOn is true at Start.
            trail = (GameObject)(Instantiate(Resources.Load("BattleEffects/Effect ship trail other"),
				transform.position, transform.rotation));
			trail.transform.parent = transform;
			trail.transform.localPosition = new Vector3(0, 0, 2);
			
			billBoards = GetComponentsInChildren<ArbitraryAxisBillboard>();
			// Reapplies the values SetTrailActive stored if it was called before Start, when there
			// was no trail to change yet.
			SetTrailActive(isTrailEnabled, trailScale);
		}
		
		SetLightIntensity(lightIntensity);
	}
	
	public void SetLightIntensity(float _lightIntensity) {
		lightIntensity = _lightIntensity;
		
		if (pointLight != null)
			pointLight.GetComponent<Light>().intensity = lightIntensity;
	}
	
	/// <summary>
	/// Enables or disables each MeleeWeaponTrail under the trail and sets each billboard's base
	/// scale y to 0.2 when on or 1 when off, then sends it ChangeScale with 1.
	/// </summary>
	public void SetTrailActive(bool _status, float _trailScale = 1) {
		isTrailEnabled = _status;
		trailScale = _trailScale;
		if (trail != null) {
			MeleeWeaponTrail[] meleeWeaponTrails = trail.GetComponentsInChildren<MeleeWeaponTrail>();
			for (int i = 0; i < meleeWeaponTrails.Length; i++) {
				meleeWeaponTrails[i].enabled = isTrailEnabled;
			}
		}
		
		if (billBoards != null) {
			if (_status) {
				for (int i = 0; i < billBoards.Length; i++) {
					billBoards[i].scaleOri = new Vector3(1, 0.2f, 2);
					billBoards[i].SendMessage("ChangeScale", 1);
				}
			} else {
				for (int i = 0; i < billBoards.Length; i++) {
					billBoards[i].scaleOri = new Vector3(1, 1, 2);
					billBoards[i].SendMessage("ChangeScale", 1);
				}
			}
		}
	}
	
	public void FollowScale(Transform _target) {
		targetScaleTransform = _target;
		// Clearing the target resets children to scale 1 at once, because idle Update broadcasts
		// only while a target exists.
		if (_target == null)
		{
			BroadcastMessage("ChangeScale", 1);
			BroadcastMessage("BillboardChangeScale", 1);
		}
	}
	
	/// <summary>
	/// The large texture is broadcast here right away and again by Update at the halfway point.
	/// </summary>
	public void MinToMax() {
        BroadcastMessage("ChangeTexture", largeFire, SendMessageOptions.DontRequireReceiver);
		accumulatedTime = 0;
		command = 1;
	}
	public void MaxToMin() {
        BroadcastMessage("ChangeTexture", smallFire, SendMessageOptions.DontRequireReceiver);
		accumulatedTime = 0;
		command = 2;
	}
	
	void Update() {
		if (command == 0) //idle
		{
			//FOLLOW TARGET
			if (targetScaleTransform != null)
			{
				BroadcastMessage("ChangeScale", targetScaleTransform.localScale.x);
				BroadcastMessage("BillboardChangeScale", targetScaleTransform.localScale.x);
			}
			
			return;
		}
		else if (command == 1) //min to max
		{
			// Clamping keeps timeRatio within 0 to 1 even when one frame overshoots the end.
			accumulatedTime = Mathf.Clamp(accumulatedTime + TimeEx.deltaTime, 0, transitionTime);
			float timeRatio = accumulatedTime / transitionTime;
			float _curveScale = MyCurve.CosineZero(timeRatio);
			
			BroadcastMessage("ChangeScale", _curveScale);
			// The billboard factor rises from 0.5 to 1; at timeRatio 0.5 it is 0.5*0.5+0.5 = 0.75.
			BroadcastMessage("BillboardChangeScale", _curveScale * (0.5f * timeRatio + 0.5f));
			
			if (accumulatedTime >= transitionTime) {
				command = 0;
			} else {
				if (timeRatio >= 0.5f && changedTexture == false) {
					changedTexture = true;
                    // This is sent without DontRequireReceiver, so Unity reports an error if no
                    // child handles ChangeTexture.
                    BroadcastMessage("ChangeTexture", largeFire);
				}
			}
		}
		else if (command == 2) //max to min
		{
			accumulatedTime = Mathf.Clamp(accumulatedTime + TimeEx.deltaTime, 0, transitionTime);
			float timeRatio = accumulatedTime / transitionTime;
			float _curveScale = MyCurve.CosineZero(timeRatio);
			
			BroadcastMessage("ChangeScale", _curveScale);
			// The billboard factor falls from 1 to 0.3; at timeRatio 0.5 it is -0.7*0.5+1 = 0.65.
			BroadcastMessage("BillboardChangeScale", _curveScale * (-0.7f * timeRatio + 1));
			
			if (accumulatedTime >= transitionTime) {
				command = 0;
			} else {
				if (timeRatio >= 0.5f && changedTexture == false) {
					changedTexture = true;
                    BroadcastMessage("ChangeTexture", smallFire);
				}
			}
		}
	}
}
