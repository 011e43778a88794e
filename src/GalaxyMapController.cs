/*
 * Shows and hides a galaxy map widget, creating it under galaxyMapParent on show and destroying it
 * on cancel, and raises the static onGalaxyEvent with the new state.
 */
using UnityEngine;
using System;



public class GalaxyMapController : SceneController{


    /// <summary>
    /// Guards both handlers, so repeated calls neither duplicate the map nor raise the event again.
    /// </summary>
    private bool isShowingGalaxy = false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnGalaxy(){
		if(!isShowingGalaxy) {
			isShowingGalaxy = true;
	
			if(onGalaxyEvent != null) {
				onGalaxyEvent(isShowingGalaxy);			
			}

			if(map == null) {		
				map = InstantiateObject("UI/Widgets/GalaxyMap", galaxyMapParent, Vector3.zero, Vector3.zero, Vector3.one);		

			}
		}
	}

	void OnGalaxyCancel() {
		if(isShowingGalaxy) {
			if(map != null) {
				Destroy(map.gameObject);
				map = null;
			}
			
			isShowingGalaxy = false;
	
			if(onGalaxyEvent != null) {
				onGalaxyEvent(isShowingGalaxy);			
			}
		}
	}

	public static event System.Action <bool>onGalaxyEvent;
	public Transform galaxyMapParent;
	public GameObject map;


}
