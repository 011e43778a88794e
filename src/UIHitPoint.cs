using UnityEngine;

/// <summary>
/// A number that rises from the target's screen position and is removed after displayTime seconds.
/// </summary>
public class UIHitPoint : MonoBehaviour {

    public Transform target;
    public float displayTime = 1;
    public string text;
    float accumulatedTime;
    Vector3 screenPos;
    float heightToRaise = 100;

	// Use this for initialization
	void Start () {
        // The rise is 100 units scaled by guiFactor.
        heightToRaise = heightToRaise * Constant.guiFactor;
        // With no camera or target the number starts at the screen centre.
        if (Camera.main != null && target != null)
        {
            screenPos = Camera.main.WorldToScreenPoint(target.position);
        }
        else
        {
            screenPos = new Vector3(Screen.width / 2, Screen.height / 2);
        }
        guiText.text = text;
	}
	// Update is called once per frame
	void Update () {
        // The clamp caps the elapsed time at displayTime, so the height never overshoots before
        // the object is removed.
        accumulatedTime = Mathf.Clamp(accumulatedTime + Time.deltaTime, 0, displayTime);

        if (accumulatedTime >= displayTime)
        {
            Destroy(gameObject);
        }
        else
        {
            // Rises linearly with time. Half of a 1-second display with a guiFactor of 1 puts it
            // 50 units above its start.
            float currentHeight = (accumulatedTime / displayTime) * heightToRaise;
            guiText.pixelOffset = new Vector2(screenPos.x, screenPos.y + currentHeight);
        }
	}
}
