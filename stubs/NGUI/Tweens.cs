// Stand-in for NGUI 2.x tweens (with the from/to overloads of the game's modified NGUI): each
// reaches its end value over its duration through the frame loop.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float elapsed;
	protected abstract void Sample(float factor);
	protected void Restart(float d) { duration = d; elapsed = 0; enabled = true; if (d <= 0) Finish(); }
	void Update()
	{
		// Uses scaled time, so tweens stop at time scale 0; NGUI 2.x tweens ignore time scale by
		// default.
		elapsed += Time.deltaTime;
		if (elapsed >= duration) Finish(); else Sample(elapsed / duration);
	}
	void Finish()
	{
		Sample(1f);
		// No finish callback or loop style here, unlike NGUI's tweeners.
		enabled = false;
	}
	protected static T Prepare<T>(GameObject go) where T : UITweener
	{
		T t = go.GetComponent<T>();
		return t != null ? t : go.AddComponent<T>();
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = Prepare<TweenPosition>(go);
		t.from = go.transform.localPosition; t.to = pos;
		t.Restart(duration);
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) { return Begin(go, duration, go.transform.localScale, scale); }
	public static TweenScale Begin(GameObject go, float duration, Vector3 from, Vector3 to)
	{
		TweenScale t = Prepare<TweenScale>(go);
		t.from = from; t.to = to;
		t.Restart(duration);
		return t;
	}
}

public class TweenColor : UITweener
{
	public Color from, to;
	protected override void Sample(float f)
	{
		Color c = Color.Lerp(from, to, f);
		foreach (UIWidget w in gameObject.GetComponents<UIWidget>()) w.color = c;
	}
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		return Begin(go, duration, w != null ? w.color : Color.white, color);
	}
	public static TweenColor Begin(GameObject go, float duration, Color from, Color to)
	{
		TweenColor t = Prepare<TweenColor>(go);
		t.from = from; t.to = to;
		t.Restart(duration);
		return t;
	}
}
