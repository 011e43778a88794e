// Stand-in for the NGUI 2.x toolkit's widgets: they keep their state (text, sprite, colour, fill,
// enabled, slider value) and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public Material material;
}

public class UILabel : UIWidget
{
	public string text = "";
	public int lineWidth;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
		set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; enabled = value; }
	}
}

/// <summary>
/// A slider: its value (0 to 1, snapped to numberOfSteps) tells the receiver when it changes, as
/// the NGUI one does; the arrow keys move it a step (host tap "Path/To/Slider:OnKey:LeftArrow").
/// </summary>
public class UISlider : MonoBehaviour
{
	float mValue = 1f;
	public int numberOfSteps;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnKey(KeyCode key)
	{
		float step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
		if (key == KeyCode.LeftArrow || key == KeyCode.DownArrow) sliderValue = mValue - step;
		else if (key == KeyCode.RightArrow || key == KeyCode.UpArrow) sliderValue = mValue + step;
	}
}

/// <summary>A checkbox: Set(bool) keeps the state and tells the receiver, as the NGUI one does.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public bool isChecked;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	void Awake() { isChecked = startsChecked; }
	public void Set(bool state)
	{
		isChecked = state;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// The receiver of the checkbox's message (NGUI's UICheckboxControlledObject), in its plainest form:
/// OnActivate(bool) shows or hides the object's children.
/// </summary>
public class UICheckboxControlledObject : MonoBehaviour
{
	void OnActivate(bool isActive)
	{
		foreach (Transform child in transform.children)
			child.gameObject.SetActiveRecursively(isActive);
	}
}

public class UIPanel : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

public class UICamera : MonoBehaviour
{
	public bool allowMultiTouch = true;
	public bool useMouse = true, useTouch = true;
	/// <summary>Nothing is ever under a pointer here.</summary>
	public static bool IsHighlighted(GameObject go) { return false; }
}

public static class NGUITools
{
	public static float soundVolume = 1f;
}
