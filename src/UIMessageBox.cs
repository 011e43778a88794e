/*
 * Opens and closes a dialog built from GUIText and GUITexture parts, optionally blocking other
 * input through Constant.inputDisabled while it is open. Show activates the whole hierarchy and
 * starts the child UIAnimatedWidget's show animation. Hide starts the hide animation, and Update
 * deactivates the hierarchy once the animation time has counted down. Destroy hides the same way
 * but removes the object afterwards.
 */
using UnityEngine;
public class UIMessageBox : MonoBehaviour {
	public bool isBlockingDialog = true;
	public GUIText	guiTitle;
	public GUIText[] guiMessages;
	public UIMenuButton[] buttons;
	public GUITexture[] widgets;
	public GUITexture bg;
	private bool isHiding = true;
	
	private UIAnimatedWidget _animatedWidget;
	private float accumulatedTime;
	private bool waitingToDestroy = false;
	private float timeToDestroy = 0;
	
	// Use this for initialization
	void Awake ()
	{
		_animatedWidget = GetComponentInChildren<UIAnimatedWidget>();
	}
	
	public bool IsHiding()
	{
		return isHiding;
	}
	
	public void Show(float _animationTime = 0.3f)
	{
		gameObject.SetActiveRecursively(true);
		if(isBlockingDialog)
		{
			Constant.inputDisabled = true;
		}
		if(bg != null)
		{
			bg.enabled = true;
		}
		if(_animatedWidget != null)
		{
			_animatedWidget.Show(0f, _animationTime);
		}
		isHiding = false;
	}
	
	public void Hide(float _animationTime = 0.3f)
	{
		accumulatedTime = _animationTime;
		if(isBlockingDialog)
		{
			Constant.inputDisabled = false;
		}
		if(bg != null)
		{
			bg.enabled = false;
		}
		if(_animatedWidget != null)
		{
			_animatedWidget.Hide(0f, _animationTime);
		}
		isHiding = true;
	}
	
	void Update()
	{
		if(waitingToDestroy)
		{
			accumulatedTime += Time.deltaTime;
			if(accumulatedTime > timeToDestroy)
			{
				waitingToDestroy = false;
				// The GameObject argument selects the inherited Object.Destroy, not the
				// Destroy(float) method below.
				Destroy(gameObject);
			}
		}
		else if(isHiding && accumulatedTime > 0)
		{
			// accumulatedTime counts down from the hide duration here, but counts up toward
			// timeToDestroy after Destroy.
			accumulatedTime = Mathf.Max(accumulatedTime - Time.deltaTime, 0);
			if(accumulatedTime == 0)
			{
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void Destroy(float _animationTime)
	{
		if(isBlockingDialog)
		{
			Constant.inputDisabled = false;
		}
		if(_animatedWidget != null)
		{
			_animatedWidget.Hide(0f, _animationTime);
		}
		waitingToDestroy = true;
		timeToDestroy = _animationTime;
		accumulatedTime = 0;
	}
}
