/*
 * Shows a loading screen while the game's main expansion (OBB) file is made available, then moves
 * on to the next scene. On each GUI pass it asks GooglePlayDownloader for the expansion directory.
 * If there is none, it only shows a notice. If the main file is already there, the loadLevel
 * coroutine starts once. Otherwise a button starts the fetch and the same coroutine, which polls
 * until the file appears, loads it through WWW and then opens scene 1.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads the updates from a server and places them in the expansion directory. 
/// When the download is done, the next scene is loaded.
/// 
/// </summary>
public class PreloadSceneTestManager : MonoBehaviour {
	string expPath;
	private string logtxt;
	/// <summary>
	/// OnGUI runs several times per frame, so this flag keeps the path logging and the automatic
	/// coroutine start to one time.
	/// </summary>
	private bool alreadyLogged = false;
	private bool downloadStarted = false;

	void log(object obj) {
		Debug.Log ("^^^^^^^^^^^^^^^^^^PreloadSceneManager: "+obj);
	}
	
	void OnGUI() 
	{
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null) {
			GUI.Label(new Rect(10,10,Screen.width-10, 20),"External storage is not available!");
		} else {
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

			if (!alreadyLogged) {
				alreadyLogged = true;
				log ("expPath = " + expPath);
				log ("Main = " + mainPath);
				if (mainPath != null)
					log ("Main = " + mainPath.Substring(expPath.Length));

				if (mainPath != null){

						StartCoroutine(loadLevel());
				}
			}

			if (mainPath == null){

				/// Description of the Download
				GUI.Label (new Rect (Screen.width - 600, Screen.height - 230, 430, 60), "The game needs to download 200MB of game content. It's recommanded to use WIFI connexion.");
				/// Download button
				if (GUI.Button(new Rect (Screen.width - 500, Screen.height - 170, 250, 60), "Start Download !")) {
					GooglePlayDownloader.FetchOBB ();
					StartCoroutine(loadLevel());
				}
			}
		}
	}

	protected IEnumerator loadLevel(){
		string mainPath;

		// expPath is the value OnGUI stored before starting this coroutine; the loop checks again
		// every half second until the main file path is no longer null.
		do{
			yield return new WaitForSeconds (0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			log ("waiting mainPath "+mainPath);
		}while(mainPath == null);

		// The automatic start and the button can each run this coroutine; only the first to get
		// here goes on to load the file.
		if (!downloadStarted) {


			downloadStarted = true;
			string fileAddress =  "file://"+mainPath;

			log ("downloading "+fileAddress);

			WWW www = WWW.LoadFromCacheOrDownload (fileAddress, 0);
			yield return www;
			if (www.error != null) {
			log (www.error);
			} else {
			Application.LoadLevel(1);
			}
		}

	}


	
}
