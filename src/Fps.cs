/*
 * Every second of real time, computes the frames per second for that interval and adds it to a
 * running sum. Once more than 5 s of game time have passed, shows the last interval's frame time
 * in milliseconds and the average FPS in a top-left label.
 */
using UnityEngine;

public class Fps : MonoBehaviour {
	private string Result=string.Empty;
	private float updateInterval = 1.0f;
	private float lastInterval;
	private float elaspedTime;
	private int frames;
	float fps;
	int count;

	// Use this for initialization
	void Start () {
		GUI.depth = 2000;
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	void OnGUI() {
		GUI.Label(new Rect(0,0,200,20), Result);
	}

	// Update is called once per frame
	void Update () {
		elaspedTime = elaspedTime + Time.deltaTime;
		frames++;
		float now = Time.realtimeSinceStartup;

		if (now > lastInterval + updateInterval){
			// For example, 60 frames over 1.0 s gives t = 60 and pt ≈ 16.7 ms.
			float t = frames / (now - lastInterval);
			float pt = 1000 / t;

			fps = fps + t;
			count++;

			frames = 0;
			lastInterval = now;
			if (elaspedTime > 5.0f)
				Result = pt.ToString("f1") + "ms " + (fps / count).ToString("f2") + "FPS";
		}
	}
}
