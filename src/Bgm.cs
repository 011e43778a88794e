using System.Collections;
using UnityEngine;

/// <summary>
/// A music track on an AudioSource, faded in or out, and the sound effect clips that
/// LoadScene.PlaySfx plays by index (with the least time between two plays of each).
/// </summary>
public class Bgm : MonoBehaviour
{
	public AudioClip[] sfx = new AudioClip[64];
	public float[] sfxRepeatLimit = new float[64];
	public float maxVolume = 1f;

	public void FadeNow(float _time, Fade _fade, bool _stopAtEnd)
	{
		StopAllCoroutines();
		StartCoroutine(FadeHelper(_time, _fade, _stopAtEnd));
	}

	IEnumerator FadeHelper(float _time, Fade _fade, bool _stopAtEnd)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
			yield break;
		float from = source.volume, to = _fade == Fade.In ? maxVolume : 0f;
		for (float t = 0; t < _time; t += Time.deltaTime)
		{
			source.volume = Mathf.Lerp(from, to, t / _time);
			yield return null;
		}
		source.volume = to;
		if (_stopAtEnd)
			source.Stop();
	}
}
