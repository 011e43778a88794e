/*
 * Shows queued strings one at a time on a label, playing the attached animation for each. AddText
 * tries to show its text at once, and Update retries every frame, so the next text appears as soon
 * as the animation stops.
 */
using UnityEngine;
using System.Collections;

public class UITextQueue : MonoBehaviour {
	
	public UILabel label;
	ArrayList texts=new ArrayList();
	
	bool displaying=false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		DisplayTextHelper();
	}
	
	public void AddText(string _text){
		texts.Add(_text);
		DisplayTextHelper();
	}
	
	
	void DisplayTextHelper(){
		// While the animation plays, the queue waits.
		if(animation.isPlaying)
			return;
		
		if(texts.Count>0){
			label.text=(string) texts[0];
			// The first entry is removed, so texts are shown first in, first out.
			texts.RemoveAt(0);
			animation.Rewind();
			animation.Play();
		}
	}
}
