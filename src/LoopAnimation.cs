/*
 * Plays each named clip once, in list order, queued on the legacy animation component.
 */
using UnityEngine;
public class LoopAnimation:MonoBehaviour{
	public string[] animationNames;
	void Awake(){
		animation.Stop();
		for(int i=0;i<animationNames.Length;i++){
			animation.PlayQueued(animationNames[i]);
		}
	}
}
