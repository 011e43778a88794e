/*
 * Slides a newly shown object into place as a child of this transform while the previous one
 * slides out along starportCam's right axis. SetCurrentObject starts a transition, and Update
 * eases both positions on a sine curve. Once transitionTime has passed, Update destroys the
 * outgoing object.
 */
using UnityEngine;

public class ShipLocation : MonoBehaviour {

    public Transform starportCam;
    public Transform currentObject;
    public Transform previousObject;

    float accumulatedTime;
    public float transitionTime = 0.5f;
    bool isTransition;

    public void SetCurrentObject(Transform _currentObject, float _transitionTime = 0) {
        _currentObject.parent = transform;
        accumulatedTime = 0;
        transitionTime = _transitionTime;
        isTransition = true;
        // An object still leaving from an earlier transition is destroyed at once, before the
        // current object becomes the outgoing one.
        if (previousObject!=null) {
            Destroy(previousObject.gameObject);
        }
        previousObject = currentObject;
        currentObject = _currentObject;
        currentObject.localPosition = starportCam.right * 400;
    }

    void Start() {
        
    }

    void Update() {
        if (isTransition) {
            accumulatedTime += Time.deltaTime;
            // The blend factor is sin(clamped progress × π/2), which eases out; at half the time
            // it is sin 45° ≈ 0.71 of the way.
            if (previousObject != null)
                previousObject.localPosition = Vector3.Lerp(Vector3.zero, starportCam.right * -400, Mathf.Sin(Mathf.Clamp(accumulatedTime / transitionTime, 0, 1) * Mathf.PI/2));
            currentObject.localPosition = Vector3.Lerp(starportCam.right * 200, Vector3.zero, Mathf.Sin(Mathf.Clamp(accumulatedTime / transitionTime, 0, 1) * Mathf.PI / 2));
            // The clamp has already placed both objects at their end points before this ends the
            // transition.
            if (accumulatedTime > transitionTime) {
                isTransition = false;
                if (previousObject != null) {
                    Destroy(previousObject.gameObject);
                    previousObject = null;
                }
            }
        }
    }
}
