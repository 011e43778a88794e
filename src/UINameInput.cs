/*
 * Drives the new-player name screen. It shows the dialog, mirrors the on-screen keyboard into the
 * name label, and on OK creates a fresh save under that name and loads the next scene. OnChange
 * opens the keyboard, and OnGUI copies its text every frame, reopening it while the result is
 * empty or the placeholder. OnOK starts the InitSaveFile coroutine, which fades out before it
 * touches saved data.
 */
using UnityEngine;
using System.Collections;
using System;
using Random=UnityEngine.Random;
using Hashtable = System.Collections.Hashtable;

public class UINameInput : MonoBehaviour 
{
	public GUIText username;
	public iPhoneKeyboard keyboard;
	
	public UIAnimatedWidget dialog; 
	public GameObject guiLoading;
	public LoadScene loadScene;
	
	private void Awake ()
	{
		Constant.Recalculate (); 
	}
	private void Start ()
	{
		dialog.Show (0.0f, 0.5f); 
		CameraFade.FadeInMain (0.5f);
	}
	
	private void Update ()
	{
		// When the normalized tilt's x-component exceeds 0.7 on either side, the landscape
		// orientation switches to match. Smaller tilts leave the orientation unchanged.
		if(Vector3.Dot(Input.acceleration.normalized, new Vector3(1,0,0)) > 0.7f)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight; 	
		}
		else if(Vector3.Dot(Input.acceleration.normalized, new Vector3(-1,0,0)) > 0.7f)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft; 	
		}
	}
	
	private void OnGUI ()
	{
		if(keyboard != null)
		{
			// The label shows at most 13 characters, so a 20-character entry is cut to its first
			// 13.
			username.text = keyboard.text.Substring (0, Mathf.Min (keyboard.text.Length, 13)); 
		
			if(keyboard.done)
			{
				username.text = keyboard.text.Substring (0, Mathf.Min (keyboard.text.Length, 13));
				if(keyboard.text == string.Empty || keyboard.text == "Your Name")
				{
					keyboard = iPhoneKeyboard.Open ("Your Name", iPhoneKeyboardType.Default); 
				}
			}	
		}
	}
	
	private void OnBack ()
	{
		loadScene.PlaySfx (1);	
		BroadcastMessage ("FadeOutOnQuit", true);
		BroadcastMessage ("AsyncLoad", "TitleScene");  
	}
	
	private IEnumerator InitSaveFile ()
	{
		BroadcastMessage ("FadeOutOnQuit", true);
		yield return new WaitForSeconds (0.5f); 
		
		// The save is reset only after the half-second fade. The typed name is then stored, and
		// the PlayerPrefs keys point the following loads at the freeport scenes.
		SavedDataManager.Instance.Init ("Data/Android/SavedData01", true);
		SavedDataManager.Instance.myData.name = username.text;
		SavedDataManager.Instance.ClearGMMap ();
		
		PlayerPrefs.SetString ("BattleScene", "Space_Freeport"); 
		PlayerPrefs.SetString ("StarportOutScene", "Space_Freeport");    
		PlayerPrefs.SetString ("StarportScene", "StarPort_Freeport");
		PlayerPrefs.SetInt ("GameSave", 2);
		PlayerPrefs.SetInt ("ToStarport", 1); 
		
		BroadcastMessage ("AsyncLoad", "StarportOutScene");
		yield return new WaitForSeconds (0.01f); 
	}
	
	private void OnOK ()
	{
		if(username.text != string.Empty)
		{
			loadScene.PlaySfx (3);
			StartCoroutine (InitSaveFile ());
		}
	}
	
	private void OnChange ()
	{
		loadScene.PlaySfx (1);
		keyboard = iPhoneKeyboard.Open (username.text, iPhoneKeyboardType.Default); 
	}
	
	private void OnQuit ()
	{
	}
}
