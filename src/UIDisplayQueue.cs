/*
 * Shows queued title and description pairs one at a time in a panel that tweens in and out.
 * AddToQueue puts each entry in the queue followed by an empty pair. Update treats an empty pair
 * as a step that hides the panel, and it pops the next item only after the current timer runs out.
 * titles and descriptions are parallel lists and must always be added to and removed from
 * together.
 */
using UnityEngine;
using System.Collections;

public class UIDisplayQueue : MonoBehaviour{
	private ArrayList titles = new ArrayList();
	private ArrayList descriptions = new ArrayList();
	public UILabel guiTitle;
	public UILabel guiDescription;
	private float accumulatedTime;
	public float displayPeriod = 3f;
	public float switchPeriod = 0.5f;
	
	private bool isHiding = true;
	
	void Start () {
		
	}
	
	public void AddToQueue(string _title, string _description){
		titles.Add(_title);
		titles.Add(string.Empty);
		descriptions.Add(_description);
		descriptions.Add(string.Empty);
	}
	
	void Update () {
		if(accumulatedTime > 0){
			accumulatedTime -= Time.deltaTime;
		}else if(titles.Count > 0){
			string title = (string)titles[0];
			string description = (string)descriptions[0];
			guiTitle.text = title;
			guiDescription.text = description;
			titles.RemoveAt(0);
			descriptions.RemoveAt(0);
			if(title == string.Empty && description == string.Empty){
				isHiding = true;
				// Hide step: the panel slides up to y = 60 and the next item waits for the slide.
				// With the defaults, each message lasts 0.5 + 3 seconds shown plus 0.5 seconds
				// hiding.
				TweenPosition.Begin(gameObject, switchPeriod, new Vector3(0, 60, 0));
				accumulatedTime = switchPeriod;
			}else{
				isHiding = false;
				TweenPosition.Begin(gameObject, switchPeriod, new Vector3(0, -60, 0));
				accumulatedTime = displayPeriod + switchPeriod;
			}
		}else{
			// Leaving the queue empty also slides a visible panel away, but only once, guarded by
			// isHiding.
			if(!isHiding){
				isHiding = true;
				TweenPosition.Begin(gameObject, switchPeriod, new Vector3(0, 60, 0));
			}
		}
	}
}
