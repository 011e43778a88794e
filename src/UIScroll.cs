/*
 * Scrolls a list of UIMenuButtons with one-finger drags, horizontally when the content is wider
 * than the free screen width, otherwise vertically. AddButtons inserts a page at either end, trims
 * the far end to two pages, records the indices to request next and previous, and then
 * OnButtonAdded measures the content bounds into fullsize. LateUpdate clamps the drag target,
 * eases the offset toward it and shifts every button by the step. Dragging past an edge sends
 * commandToSendWhenOver once per load, with the next or previous index, to the parent, which is
 * expected to call AddButtons again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIScroll : MonoBehaviour
{
	public GUITexture[] uiUpIndicator;
	public GUITexture uiDownIndicator;
	public UIAnimatedWidget typeIndicator;
	public int commandParamNext;
	public int commandParamPrev;
	public ArrayList buttons;
	public GameObject parentObject;

	/// <summary>
	/// Screen pixels reserved above and below the list; they are subtracted from Screen.height to
	/// get the visible height.
	/// </summary>
	public int upperBound = 132;
	public int lowerBound = 76;
	public int leftBound;
	
	public Rect fullsize;
	public Vector3 itemPosition =new Vector3(0f, 0.5f, 60f);
	public Vector2 touchVector = new Vector2(0f, 0f);
	public Vector2 currentOffset = new Vector2(0f, 0f);
	/// <summary>
	/// Multiplies each frame's finger movement before it is added to the drag target.
	/// </summary>
	private float touchFactor = 3f;
	
	/// <summary>
	/// Maps a type passed to SetIndicator to the texture index shown by typeIndicator.
	/// </summary>
	public int[] typeId = new int[9];
	private int currentType;
	private bool typeChanged;
	public string commandToSendWhenOver = string.Empty;
	/// <summary>
	/// These two flags allow one next and one previous request per load; OnButtonAdded sets both
	/// back to true.
	/// </summary>
	private bool notYetOver = true;
	private bool notYetUnder = true;

	/// <summary>
	/// Size of one button plus the vertical margin; the last button measured sets it.
	/// </summary>
	private Vector2 moveMagnitude;

	// Use this for initialization
	private void Start () {
		if(transform.parent != null)
		{
			parentObject = transform.parent.gameObject;
		}
		
		touchVector = Vector2.zero;
		
		// Bounds and indicator insets are scaled only on screens smaller than the reference size,
		// never enlarged.
		if(Constant.guiFactor < 1)
		{
			upperBound = (int)(upperBound * Constant.guiFactor);
			lowerBound = (int)(lowerBound * Constant.guiFactor);
			leftBound = (int)(leftBound * Constant.guiFactor);
			
			if(uiDownIndicator != null && uiUpIndicator != null)
			{
				for(int i = 0; i < uiUpIndicator.Length; i++)
				{
					uiUpIndicator[i].pixelInset = new Rect(uiUpIndicator[i].pixelInset.x * Constant.guiFactor,
															uiUpIndicator[i].pixelInset.y * Constant.guiFactor,
															uiUpIndicator[i].pixelInset.width * Constant.guiFactor,
															uiUpIndicator[i].pixelInset.height * Constant.guiFactor);
				}
				uiDownIndicator.pixelInset = new Rect(uiDownIndicator.pixelInset.x * Constant.guiFactor,
														uiDownIndicator.pixelInset.y * Constant.guiFactor,
														uiDownIndicator.pixelInset.width * Constant.guiFactor,
														uiDownIndicator.pixelInset.height * Constant.guiFactor);
			}
		}
	}
	
	public void SetIndicator(int _type)
	{
		if(typeIndicator != null && currentType != _type)
		{
			currentType = _type;
			typeIndicator.SwitchTexture(0f, 0.5f, typeId[currentType]);
		}
	}
	
    public void AddButtons(Queue _newButtons, bool _toEnd, int _indexMax, int scrollCount)
	{
		Debug.Log("AddButtons");
		if(buttons == null){buttons = new ArrayList();}
		int toDelete = 0;
		if(_toEnd)
		{
            buttons.InsertRange(buttons.Count, _newButtons);
            Debug.Log(string.Format("{0} added", _newButtons.Count));
            // The oldest buttons are destroyed from the front, e.g. with scrollCount 10 and 25
            // buttons after the insert, five are removed.
            while (buttons.Count > scrollCount * 2)
            {
                UIMenuButton temp = (UIMenuButton)buttons[0];
                Debug.Log(temp.scrollIndex);
                Destroy(temp.gameObject);
                buttons.RemoveAt(0);
                toDelete++;
            }


            commandParamNext = Mathf.Clamp(((UIMenuButton)buttons[buttons.Count - 1]).scrollIndex + 1, 0, _indexMax);
            // The previous page starts one page before the first kept index, e.g. first index 30
            // with scrollCount 10 gives 20, and never drops below 0.
            commandParamPrev = Mathf.Max(((UIMenuButton)buttons[0]).scrollIndex - scrollCount, 0);

            Debug.Log(string.Format("next scroll prev:{0} next:{1} deleted:{2}", commandParamPrev, commandParamNext, toDelete));
		}
		else
		{
			buttons.InsertRange(0, _newButtons);
			
            // When prepending, the trimming runs from the back instead, so the newly inserted page
            // stays.
            while (buttons.Count > scrollCount * 2)
            {
                UIMenuButton temp = (UIMenuButton)buttons[buttons.Count - 1];
                Debug.Log(temp.scrollIndex);
                Destroy(temp.gameObject);
                buttons.RemoveAt(buttons.Count - 1);
                toDelete++;
            }
            
            
            // Next is clamped to _indexMax as when appending.
            commandParamNext = Mathf.Clamp(((UIMenuButton)buttons[buttons.Count - 1]).scrollIndex + 1, 0, _indexMax);
            commandParamPrev = Mathf.Max(((UIMenuButton)buttons[0]).scrollIndex - scrollCount, 0);
            Debug.Log(string.Format("prev scroll prev:{0} next:{1} deleted:{2}", commandParamPrev, commandParamNext, toDelete));
		}

	    OnButtonAdded(buttons);
	}
	
	private void OnButtonAdded(ArrayList _buttons)
	{
		Debug.Log ("OnButtonAdded");
		buttons = _buttons;
		float x = -100000f;
		float y = -100000f;
		float xMin = 100000f;
		float yMin = 100000f;
		
		foreach (UIMenuButton g in buttons)
		{
			float factor = 1f;
			if(Constant.guiFactor != 1f && !g.sizeAdjusted)
			{
				factor = Constant.guiFactor;
			}
			GUITexture temp = g.GetComponent<GUITexture>();
			
			// x and y track the right and top edges and xMin and yMin the left and bottom edges;
			// buttons not yet resized are scaled by guiFactor first.
			x = Mathf.Max((g.targetPosition.x + temp.pixelInset.width) * factor, x);
			xMin = Mathf.Min(g.targetPosition.x * factor, xMin);
			
			y = Mathf.Max(g.targetPosition.y * factor, y);
			yMin = Mathf.Min((g.targetPosition.y - temp.pixelInset.height) * factor, yMin);
			moveMagnitude = new Vector2(temp.pixelInset.width * factor, temp.pixelInset.height * factor + Constant.margin.y * Constant.guiFactor);
		}
		// fullsize uses y as the top edge and y minus yMin as the height, so it spans every
		// button.
		fullsize = new Rect(xMin, y, x - xMin, y - yMin);
		notYetOver = true;
		notYetUnder = true;
	}
	
	private void UpdateUpDownIndicator()
	{
		if(uiDownIndicator != null && uiUpIndicator != null)
		{
			// The down arrow shows while content remains below the visible height between
			// upperBound and lowerBound.
			if(fullsize.height - currentOffset.y > Screen.height - upperBound - lowerBound)
			{
				uiDownIndicator.enabled = true;
			}
			else
			{
				uiDownIndicator.enabled = false;
			}
			
			// The up arrow shows once the list has scrolled past more than one button height.
			if(currentOffset.y > moveMagnitude.y)
			{
				foreach(GUITexture gi in uiUpIndicator) gi.enabled = true;
			}
			else
			{
				foreach(GUITexture gi in uiUpIndicator) gi.enabled = false;
			}
		}
	}
	
	
	public void DeleteButtons()
	{
		Debug.Log("DeleteButtons");
		if(buttons != null)
		{
			foreach(UIMenuButton g in buttons)
			{
				Destroy(g.gameObject);
			}
			buttons = null;
		}
		
		touchVector = Vector3.zero;
		currentOffset = Vector3.zero;
	}
	
	private void LateUpdate()
	{
	    if (Constant.inputDisabled)
	    {
	        return;
	    }

		int count = Input.touchCount;
		// Only an exact single-finger touch scrolls; two or more fingers leave the target
		// unchanged.
		if(count == 1)
		{
			Vector2  direction =new Vector2(0,0);
			for(int i = 0; i < count; i++)
			{
				Touch t = Input.GetTouch(i);
				direction += t.deltaPosition;
			}

			if(fullsize.width >= Screen.width - leftBound)
			{
	    		touchVector.x += direction.x * touchFactor;
			}
			else if(fullsize.height >= Screen.height - upperBound - lowerBound)
			{
				touchVector.y += direction.y * touchFactor;
			}
		}
		
			
		// The unclamped target is kept so the edge checks below can see how far a drag overshot
		// the limits.
		Vector2 prevVector = touchVector;
       
		if(Screen.width - leftBound < fullsize.width)
		{
	        touchVector.x = Mathf.Clamp(touchVector.x, -fullsize.width - fullsize.x + Screen.width - Constant.fittingButtonRect.x * Constant.guiFactor, 0);
		}
		else if(fullsize.height >= Screen.height - upperBound - lowerBound)
		{
	        // For example, content 800 high on a 640 screen with bounds 132 and 76 leaves 432
	        // visible, so the target stays between 0 and 368.
	        touchVector.y = Mathf.Clamp(touchVector.y, 0, fullsize.height - Screen.height + upperBound + lowerBound);
		}
		
        // The offset moves 3 times deltaTime of the remaining distance each frame, giving a smooth
        // ease toward the target.
        var heading = Vector2.Lerp(currentOffset, new Vector2(touchVector.x, touchVector.y), 3 * Time.deltaTime);

        var direction2 = heading - currentOffset;

		if(buttons != null)
		{
            foreach (UIMenuButton ui in buttons)
            {
                // Buttons receive only this frame's step, not the total offset, so the movement
                // adds up across frames.
                ui.UpdateOffset(direction2);
                if (ui.transform.position != itemPosition) ui.transform.position = itemPosition;
            }
		}
		currentOffset = heading;
		
		UpdateUpDownIndicator();
		if(fullsize.width > Screen.width - leftBound)
		{
	        if (prevVector.x < -fullsize.width - fullsize.x + Screen.width - Constant.fittingButtonRect.x * Constant.guiFactor)
			{
				//over limit
				if(notYetOver)
				{
					Debug.Log(string.Format("over touchx:{0} compare:{1}", prevVector.x, (-fullsize.width - fullsize.x + Screen.width - Constant.fittingButtonRect.x * Constant.guiFactor)));
					notYetOver = false;
					if(commandToSendWhenOver != string.Empty && parentObject != null) parentObject.SendMessage(commandToSendWhenOver, commandParamNext);
				}
				
			}
			else if(prevVector.x > - fullsize.x + leftBound)
			{
				if(notYetUnder)
				{
					Debug.Log(string.Format("under touchx:{0} fullsize:{1}", prevVector.x, fullsize));
					notYetUnder = false;
					if(commandToSendWhenOver != string.Empty && parentObject != null) parentObject.SendMessage(commandToSendWhenOver, commandParamPrev);
				}
			}
		}
		else if(fullsize.height > Screen.height - upperBound - lowerBound)
		{
			// Dragging to or past the bottom limit asks for the next page, and dragging above the
			// top limit asks for the previous one.
			if(prevVector.y >= fullsize.height - Screen.height + upperBound + lowerBound)
			{
				if(notYetOver)
				{
					Debug.Log(string.Format("over touchy:{0} compare:{1}", prevVector.y, (-fullsize.height - fullsize.y)));
					notYetOver = false;
					if(commandToSendWhenOver != string.Empty && parentObject != null) parentObject.SendMessage(commandToSendWhenOver, commandParamNext);
				}
			}
			else if(prevVector.y < -fullsize.y + upperBound)
			{
				if(notYetUnder)
				{
					Debug.Log(string.Format("under touchx:{0} fullsize:{1}", prevVector.y, fullsize));
					notYetUnder = false;
					if(commandToSendWhenOver != string.Empty && parentObject != null) parentObject.SendMessage(commandToSendWhenOver, commandParamPrev);
				}
			}
		}
	}
}
