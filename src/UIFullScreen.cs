/*
 * Fades every GameObject in children together by starting a color tween on each, between opaque
 * white and transparent white. FadeIn and FadeOut pass the two colors in opposite order, and both
 * default to one second.
 */
using UnityEngine;

public class UIFullScreen : MonoBehaviour {

    public GameObject[] children;
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
    public void FadeIn(float _duration = 1)
    {
        for (int i = 0; i < children.Length; i ++)
        {
            TweenColor.Begin(children[i], _duration, Color.white, new Color(1, 1, 1, 0));
        }
    }
    public void FadeOut(float _duration = 1)
    {
        for (int i = 0; i < children.Length; i++)
        {
            TweenColor.Begin(children[i], _duration, new Color(1, 1, 1, 0), Color.white);
        }
    }
}
