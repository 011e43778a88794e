/*
 * Moves a starport camera between three views: an orbit around a central point with pinch zoom, a
 * close view of one ship, and a timed return from the ship view to the start pose. LateUpdate
 * chooses the view from the mode set by SetMode and from distanceFromTarget set by
 * SetDistanceFromTarget. A positive distance frames that ship, and zero starts the one-second
 * return.
 */
using UnityEngine;

public class StarportCamera : MonoBehaviour {
    public Vector3 cameraOffset = new Vector3(3, 4.5f, -10.5f);
    public float leftMarginToIgnore = 253;

	public Transform center;
	public Transform[] shipCenter;
	public Transform cammeraDummy;
	public Vector3 eulerAngleInSingleMode;
	
    private Quaternion targetRotation = Quaternion.identity;
    private Vector3 targetPosition;
    private float touchX;

    private Vector3 positionOri;
    private Quaternion rotationOri;
    private Vector2 touchVector;
    private Quaternion cameraRotationOri;
    /// <summary>
    /// Both touchFactor and damping are kept but not read by the methods in this class.
    /// </summary>
    private float touchFactor = 0.3f;
    private float damping = 3.0f;
    private StarportCamMode mode;

    private Vector3 touchOffset = new Vector3(0f, 0f, 0f);
	private float targetDistanceFromCenter;
	/// <summary>
	/// Filled with 200 in Start and updated per slot by SetCameraDistance.
	/// </summary>
	public float[] distanceFromCenter = new float[3];
	private float oriDistanceFromCenter;

    private Vector3 lastPosition;
    private float zoomDistance;
	private float zoomFactor = 1.5f;
	
	private float distanceFromTarget;
	private int shipIndex;
    private float accumulatedTime;
	private Vector3 lastLookAt = Vector3.zero;
	private Vector3 lastLocalPosition = Vector3.zero;
    private float displacementFromCenterX, displacementFromCenterY;
    public float perlinSpeed = 0.01f;
    public float swingCameraPeriod = 2.0f;

    void Awake()
    {
        positionOri = transform.position;
        rotationOri = transform.rotation;
    }
	
    // Use this for initialization
    void Start()
    {
		// Measured once from the starting pose and used as the base that SetCameraDistance adds
		// to.
		oriDistanceFromCenter = (transform.position - center.position).magnitude;
        cameraRotationOri = transform.rotation;
		for(int i = 0 ; i<distanceFromCenter.Length ; ++i){
			distanceFromCenter[i] = 200;
		}
 
        lastPosition = transform.position;
        
    }

	void LateUpdate () {
        if (Camera.main == null || !enabled)
            return;

        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            float distance = Vector2.Distance(touchZero.position, touchOne.position);
            // Pinching from 300 to 200 pixels gives (300-200)*0.003 = 0.3, so zoomFactor is
            // multiplied by 1.3 and the camera moves further out. The result is kept between 1 and
            // 2.
            float deltaDistance = (zoomDistance - distance) * 3 * 0.001f;
            // zoomDistance is 0 on the first frame of a pinch, so that frame only records the
            // distance and does not jump the zoom.
            if (zoomDistance != 0)
                zoomFactor = Mathf.Clamp(zoomFactor * (1 + deltaDistance), 1, 2f);
            zoomDistance = distance;

        }
        else
        {
            zoomDistance = 0;
        }
		 
		if(mode == StarportCamMode.Single){
			// Eases 5% per frame from the current position toward a point on the parent-to-centre line at
			// the zoomed distance.
			transform.position = Vector3.Lerp(transform.position, center.position + (transform.parent.position-center.position).normalized *targetDistanceFromCenter * zoomFactor, 0.05f);		
			transform.LookAt(center.position);
		}else{
			if(distanceFromTarget>0){

				// Aims for a point at distanceFromTarget from the chosen ship along the line
				// toward the parent, eased at twice the frame time.
				Vector3 destinationPosition = shipCenter[shipIndex].position + (transform.parent.position -  shipCenter[shipIndex].position).normalized * distanceFromTarget;
				transform.position = Vector3.Lerp(transform.position, destinationPosition, Time.deltaTime * 2);
                cammeraDummy.LookAt(shipCenter[shipIndex].position);
                // Shifts the look point along the dummy's right and up axes by fractions of the
                // distance. The point and the local position are saved as the start of the later
                // return.
                lastLookAt = shipCenter[shipIndex].position + cammeraDummy.right * distanceFromTarget * displacementFromCenterX + cammeraDummy.up * distanceFromTarget * displacementFromCenterY;                
                lastLocalPosition = transform.localPosition;
                transform.LookAt(lastLookAt);
			}else{

                // Capped at 1, so the blend below reaches the rest pose about one second after
                // SetDistanceFromTarget was called.
                accumulatedTime = Mathf.Min(accumulatedTime + Time.deltaTime, 1f);
                if (transform.localPosition != Vector3.zero)
                {
                    Vector3 interpolateedLookAt = Vector3.Lerp(lastLookAt, center.position, accumulatedTime / 1f);
                    transform.localPosition = Vector3.Lerp(lastLocalPosition, Vector3.zero, accumulatedTime / 1f);
                    transform.LookAt(interpolateedLookAt);
                }else
                transform.LookAt(center.position);

			}
		}

        lastPosition = transform.position;
    }
	
	/// <summary>
	/// A distance of 0 ends the ship view and restarts the return blend from the last recorded look
	/// point.
	/// </summary>
	public void SetDistanceFromTarget(float _distance, int _shipIndex, float _displacementFromCenterX, float _displacementFromCenterY){
		distanceFromTarget = _distance;	
		shipIndex = _shipIndex;
        accumulatedTime = 0;
        displacementFromCenterX = _displacementFromCenterX; displacementFromCenterY = _displacementFromCenterY;
	}
    public void SetCameraDistance(float _distanceFromCenter, int _slot)
    {
		// Only targetDistanceFromCenter is read by the Single mode in LateUpdate.
		distanceFromCenter[_slot] = oriDistanceFromCenter + _distanceFromCenter;
		targetDistanceFromCenter = _distanceFromCenter;
    }

    /// <summary>
    /// Disabling also stops LateUpdate, which returns early when enabled is false.
    /// </summary>
    public void SetActive(bool _status)
    {
        if (_status)
        {
            enabled = true;
        }
        else
        {
            enabled = false;
        }
	}
	
	public void SetMode(StarportCamMode _mode){
		mode = _mode;
		if(_mode == StarportCamMode.Single){
		}
	}
}
