/*
 * Sends a named message, with a string or int parameter, to a target object when a chosen NGUI
 * event fires or when a key is pressed. The target defaults to the GameController-tagged object,
 * or to this object if none is found. While a message box blocks input, the button turns off its
 * collider and restores it afterwards.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Message Prop")]
public class UIButtonMessageProp : MonoBehaviour {
	
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }
    public GameObject target;
    public string functionName;
    public Trigger triggerMethod = Trigger.OnRelease;
    public KeyCode keyCode = KeyCode.A;
	public int commandParam = -1;
	public string commandParamString = string.Empty;
	public bool includeChildren = false;
	public bool isPressed = false;
	public bool alwaysReceivedInput = false;
	/// <summary>
	/// Static, so it is shared by every button; when true, only buttons with alwaysReceivedInput
	/// send.
	/// </summary>
	static private bool inputDisabled = false;
	
	private bool mStarted = false;
	private bool mHighlighted = false;
	private UIButtonSelf uiButtonSelf;
    private bool keyDown = false;
    private bool blocked = false;

	void Start () 
	{
		mStarted = true;

        if (target == null)
        {
            //default var
            target = GameObject.FindWithTag("GameController");
        }

        //check if UIButtonSelf exist
        uiButtonSelf = GetComponent<UIButtonSelf>();
	}

    /// <summary>
    /// After Start has run, a button that was highlighted re-reads its hover state on re-enable, so
    /// a stale hover is corrected.
    /// </summary>
    void OnEnable()
	{
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));

        //add event
        UIMessageBoxNew.blockingInputOn += new System.Action(BlockingInputOn);
        UIMessageBoxNew.blockingInputOff += new System.Action(BlockingInputOff);
	}

    void OnDisable()
    {
        //remove event
        UIMessageBoxNew.blockingInputOn -= new System.Action(BlockingInputOn);
        UIMessageBoxNew.blockingInputOff -= new System.Action(BlockingInputOff);
    }
	
	void OnHover (bool isOver)
	{
		if (enabled)
		{
            if ((isOver && triggerMethod == Trigger.OnMouseOver) || (!isOver && triggerMethod == Trigger.OnMouseOut))
			{
				if (!inputDisabled || alwaysReceivedInput)
				{
					Send();
				}
			}
			mHighlighted = isOver;
		}
	}

	/// <summary>
	/// Same press logic as OnPress, but it also runs when a UIButtonSelf is present, since it has
	/// no such check.
	/// </summary>
	void SetPress(bool _isPressed)
	{
		if (isPressed != _isPressed)
		{
			isPressed = _isPressed;
			
			if (enabled)
			{
                if ((isPressed && triggerMethod == Trigger.OnPress) || (!isPressed && triggerMethod == Trigger.OnRelease))
                {
					if (!inputDisabled || alwaysReceivedInput)
					{
						Send();
					}
				}
			}
		}
	}

	/// <summary>
	/// Ignored when a UIButtonSelf sits on the same object. isPressed guards against repeats, so
	/// each press or release sends at most once.
	/// </summary>
	void OnPress (bool _isPressed)
	{
		if (uiButtonSelf != null)
			return;
		
		if (isPressed != _isPressed)
		{
			isPressed = _isPressed;
			
			Debug.Log(string.Format("OnPress {0}", isPressed));
			
			if (enabled)
			{
				if ((isPressed && triggerMethod == Trigger.OnPress) || (!isPressed && triggerMethod == Trigger.OnRelease))
				{

					if (!inputDisabled || alwaysReceivedInput)
					{
						Send();
					}
				}
			}
		}
	}
	
	void OnClick()
	{
		if (uiButtonSelf != null)
			return;
		
		if (enabled && triggerMethod == Trigger.OnClick)
		{
			if (!inputDisabled || alwaysReceivedInput)
			{
				Send();
			}
		}
	}

	void OnDoubleClick()
	{
        if (enabled && triggerMethod == Trigger.OnDoubleClick)
		{
			if (!inputDisabled || alwaysReceivedInput)
			{
				Send();
			}
		}
	}

    void Send()
    {
		if (string.IsNullOrEmpty(functionName)) 
			return;
		
		if (target == null)
			target = gameObject;
		
		// GetComponentsInChildren includes the target's own transform, so the target receives the
		// message along with each descendant.
		if (includeChildren)
		{
			Transform[] ALL = target.GetComponentsInChildren<Transform>();
			for (int i = 0, imax = ALL.Length; i < imax; ++i)
			{
				Transform t = ALL[i];
				// A non-empty string parameter takes priority over the int one, which defaults to
				// -1.
				if (!string.IsNullOrEmpty(commandParamString))
					t.gameObject.SendMessage(functionName, commandParamString);
				else
					t.gameObject.SendMessage(functionName, commandParam);
			}
		}
		else 
		{
			if (!string.IsNullOrEmpty(commandParamString))
				target.SendMessage(functionName, commandParamString);
			else
				target.SendMessage(functionName, commandParam );
		}
    }

    /// <summary>
    /// keyDown keeps a held key from sending again until GetKeyUp clears it.
    /// </summary>
    void Update()
    {
	    if (!keyDown && Input.GetKeyDown(keyCode) && enabled)
        {
            keyDown = true;
            isPressed=true;
            if (!inputDisabled || alwaysReceivedInput)
            {
                Send();
            }
        }
        else if (Input.GetKeyUp(keyCode))
	    {
		    keyDown = false;
		    isPressed=false;
	    }
    }

    /// <summary>
    /// Only a collider this button turned off is marked blocked, so BlockingInputOff never enables
    /// a collider that was already disabled.
    /// </summary>
    void BlockingInputOn()
    {
        if (alwaysReceivedInput)
            return;
        Collider col = GetComponentInChildren<Collider>();
        if (col != null && col.enabled == true)
        {
            blocked = true;
            col.enabled = false;
        }
    }

    void BlockingInputOff()
    {
        if (alwaysReceivedInput)
            return;        
        Collider col = GetComponentInChildren<Collider>();
        if (col != null && blocked)
        {
            blocked = false;
            col.enabled = true;
        }
    }

}
