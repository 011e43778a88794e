/*
 * Shows one panel of an array at a time, starting with the first and hiding the loading panel at
 * Start. OnFree, OnFriends and OnLuck select index 0, 1 or 2.
 */
using UnityEngine;

public class UIFacebookPanel : MonoBehaviour {
	public	GameObject[]
				panels;
	public	GameObject
				panelLoading;
	private	int		currentPanel = 0;
	
	// Use this for initialization
	void Start () {
		panelLoading.SetActiveRecursively(false);
		OnPanel( currentPanel );
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnPanel( int _current )
	{
		for( int i=0; i<panels.Length; i++ )
		{
			// An index outside the array leaves every panel hidden.
			panels[i].SetActiveRecursively( i==_current );
		}
	}
	
	private void OnFree()
	{
		currentPanel = 0;
		OnPanel( currentPanel );
	}
	
	private void OnFriends()
	{
		currentPanel = 1;
		OnPanel( currentPanel );
	}
	
	private void OnLuck()
	{
		currentPanel = 2;
		OnPanel( currentPanel );
	}
}
