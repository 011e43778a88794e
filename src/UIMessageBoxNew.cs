/*
 * Dialog for UILabel, UITexture and UISprite widgets. When it blocks input, it raises the static
 * blockingInputOn and blockingInputOff events on enable and disable, so listeners need no
 * reference to the instance. Show activates both this object and guiDialog. Hide deactivates only
 * guiDialog, leaving Update running, which Destroy relies on to remove the object after the given
 * delay.
 */
using UnityEngine;
using System;
public class UIMessageBoxNew : MonoBehaviour
{
	public bool isBlockingDialog = true;
	public UILabel	guiTitle;
	public UILabel[] guiMessages;
	public UITexture[] widgets;
	public UISprite[] sprites;
	public UIButtonMessageProp[] buttons;
	public GameObject guiDialog;
	private float accumulatedTime;
	private bool waitingToDestroy = false;
	private float timeToDestroy = 0;
	public static event Action blockingInputOn;
	public static event Action blockingInputOff;

	void Awake ()
	{
	}

	void OnEnable()
	{
		if(isBlockingDialog && blockingInputOn != null)
		{
			blockingInputOn();
		}
	}

	void OnDisable()
	{
		if(isBlockingDialog && blockingInputOff != null)
		{
			blockingInputOff();
		}
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		guiDialog.SetActiveRecursively(true);
	}
	
	public void Hide()
	{
		guiDialog.SetActiveRecursively(false);
	}
	
	void Update()
	{
		if(waitingToDestroy)
		{
			accumulatedTime += Time.deltaTime;
			if(accumulatedTime > timeToDestroy)
			{
				waitingToDestroy = false;
				Destroy(gameObject);
			}
		}
	}
	
	public void Destroy(float _animationTime = 0)
	{
		Hide();
		waitingToDestroy = true;
		timeToDestroy = _animationTime;
		accumulatedTime = 0;
	}

	public void SetButtonReceiver(GameObject _receiver)
	{
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].target = _receiver;
		}
	}
}
