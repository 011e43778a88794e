/*
 * Pins lock GUI textures to a target's screen position and slides each by its own offset to hide
 * or show them. Start scales the insets by guiFactor and stores their resting positions.
 * LateUpdate places each lock at target screen point plus resting position plus offset times a
 * factor, where 0 means resting and 1 means fully offset.
 */
using UnityEngine;

public class UIMyLock : MonoBehaviour {

    public GUITexture[] locks;
    public Vector2[] lockOffsetForHiding;
    public Transform target;
    private Vector2[] lockPositions;
    private bool showing;
    private float animationTime;
    private float timeMax;
	// Use this for initialization
    void Start()
    {
        lockPositions = new Vector2[locks.Length];
        for (int i = 0; i < lockPositions.Length; i++)
        {
            locks[i].pixelInset = new Rect(locks[i].pixelInset.x * Constant.guiFactor, locks[i].pixelInset.y * Constant.guiFactor, locks[i].pixelInset.width * Constant.guiFactor, locks[i].pixelInset.height * Constant.guiFactor);
            lockPositions[i] = new Vector2(locks[i].pixelInset.x, locks[i].pixelInset.y);
        }
    }

    /// <summary>
    /// Without a target the locks are placed relative to the screen origin. Before any Show the
    /// factor is 1, so locks sit fully offset.
    /// </summary>
    void LateUpdate()
    {
        Vector3 screenPos = Vector3.zero;
        if (target != null)
        {
            screenPos = Camera.main.WorldToScreenPoint(target.position);
        }
        else
        {
            screenPos = Vector3.zero;
        }

        float factor = 1;
        if (showing)
            factor = 0;
        // While showing, the factor falls from 1 to 0; while hiding, it rises from 0 to 1. For
        // example, with timeMax 0.5 and 0.25 left when showing, the factor is 0.5. A zero
        // animation time skips this branch, so the change is immediate and never divides by zero.
        if (animationTime > 0)
        {
            animationTime = Mathf.Clamp(animationTime - Time.deltaTime, 0, timeMax);
            if (showing)
            {
                factor = Mathf.Clamp(animationTime / timeMax, 0, 1);
            }
            else
            {
                factor = Mathf.Clamp(1 - animationTime / timeMax, 0, 1);
            }
        }
        for (int i = 0; i < lockPositions.Length; i++)
        {
            locks[i].pixelInset = new Rect(Mathf.Floor(screenPos.x + lockPositions[i].x) + lockOffsetForHiding[i].x * factor,
                                        Mathf.Floor(screenPos.y + lockPositions[i].y) + lockOffsetForHiding[i].y * factor,
                                        locks[i].pixelInset.width,
                                        locks[i].pixelInset.height);
        }
	
    }

    /// <summary>
    /// Enables the locks and starts the slide in. Hide leaves them enabled and only slides them
    /// out.
    /// </summary>
    public void Show(float _animationTime)
    {
        if (!showing)
        {
            showing = true;
            animationTime = _animationTime;
            timeMax = _animationTime;
            for (int i = 0; i < locks.Length; i++)
            {
                locks[i].enabled = true;
            }
        }
    }

    public void Hide(float _animationTime)
    {
        if (showing)
        {
            animationTime = _animationTime;
            timeMax = _animationTime;
            showing = false;
        }
    }
}
