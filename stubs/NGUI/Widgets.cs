// Stand-in for the NGUI 2.x toolkit's widgets: they keep their state (text, sprite, colour, fill,
// enabled, slider value) and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public Material material;
	public int depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public void MarkAsChanged() { }
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int lineWidth;
	public bool multiLine = true;
	public UIFont font;
}

public class UIFont : MonoBehaviour { }
public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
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
	public GameObject tweenTarget;
	public Color hover, pressed, disabledColor;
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
	public Transform foreground, thumb;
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
	public UISprite checkSprite;
	void Awake() { isChecked = startsChecked; }
	public void Set(bool state)
	{
		isChecked = state;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPanel : MonoBehaviour
{
	public bool clipping;
	public void Refresh() { }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
	public Camera uiCamera;
	public Side side = Side.Center;
}

public class UIRoot : MonoBehaviour { public int manualHeight = 768; }

public class UICamera : MonoBehaviour
{
	public bool allowMultiTouch = true;
	public bool useMouse = true, useTouch = true, useKeyboard = true, useController = true;
	public static GameObject hoveredObject, selectedObject;
	public static bool IsHighlighted(GameObject go) { return hoveredObject == go; }
}

public static class NGUITools
{
	public static float soundVolume = 1f;
	public static AudioSource PlaySound(AudioClip clip) { return null; }
	public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
	public static void SetActiveChildren(GameObject go, bool state) { foreach (Transform t in go.transform) t.gameObject.SetActive(state); }
	public static void Destroy(Object o) { Object.Destroy(o); }
}
