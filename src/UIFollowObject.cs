/*
 * Keeps a UI element over a world object each frame by turning the target's viewport position into
 * local coordinates under the bottom-left anchor. The element is parked far off-screen when there
 * is no target or main camera, or when the target is behind the camera.
 */
using UnityEngine;

public class UIFollowObject : MonoBehaviour {

    public Transform anchor;
    public Transform target;
    public Vector3 offset;
    public Vector3 offsetFromObject = Vector3.zero;
	// Use this for initialization
	void Start () {
        // Turns the pixel offset into a viewport fraction: x 64 on a 1280-wide screen with
        // guiFactor 1 gives 0.05.
        offset.x = offset.x / Screen.width * Constant.guiFactor;
        offset.y = offset.y / Screen.height * Constant.guiFactor;
        anchor = GameObject.FindGameObjectWithTag("AnchorBottomLeft").transform;
        if (transform.parent == null)
        {
            transform.parent = anchor;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }
	}
	// Update is called once per frame
    void LateUpdate()
    {
        if (target != null && Camera.main != null)
        {
            Vector3 targetPos = Camera.main.WorldToViewportPoint(target.position + offsetFromObject);
            if (targetPos.z > 0)
            {
                // The 0..1 viewport value is scaled by twice the anchor's distance from its
                // parent's origin: an anchor at x -480 spans 960, so viewport 0.5 lands at 480.
                targetPos.x = (targetPos.x + offset.x) * Mathf.Abs(anchor.localPosition.x * 2);
                targetPos.y = (targetPos.y + offset.y) * Mathf.Abs(anchor.localPosition.y * 2);
                transform.localPosition = new Vector3(targetPos.x, targetPos.y, 0);
            }
            else
            {
                transform.localPosition = new Vector3(-10000, -10000, 0);
            }
        }
        else
        {
            transform.localPosition = new Vector3(-10000, -10000, 0);
        }
    }
}
