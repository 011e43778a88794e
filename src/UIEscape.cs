/*
 * Runs a ten-second escape countdown. OnEscape swaps the escape button for the cancel panel, plays
 * a warp sound and lets Update count down, showing one decimal place. At zero, the object tagged
 * GameController gets "OnEscape" and the countdown stops. OnCancel, Show and Hide also stop it.
 * Start must run first because it finds that object and its LoadScene.
 */
using UnityEngine;

public class UIEscape : MonoBehaviour
{
	public UILabel guiCountDown;
	public GameObject	guiButtonEscape;
	public UIPanel		guiPanelCancel;
	
	private float accumulatedTime = 10.0f;
	private bool isEscaping = false;
	
	private GameObject sceneManager;
	private LoadScene loadScene;
	// Use this for initialization
	void Start ()
	{
		sceneManager = GameObject.FindWithTag("GameController");
		loadScene = sceneManager.GetComponent<LoadScene>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isEscaping)
		{	
			accumulatedTime -= Time.deltaTime;
			// Clamping keeps the label from going negative when a frame overshoots: 0.03 minus a
			// 0.05 frame shows 0.0.
			accumulatedTime = Mathf.Max(0, accumulatedTime);
			guiCountDown.text = string.Format ("{0:0.0}" , accumulatedTime);
			
			if (accumulatedTime <= 0)
			{
				sceneManager.SendMessage("OnEscape");
				// Clearing the flag means the message is sent once per countdown.
				isEscaping = false;
			}	
		}
	}
	
	public void Show()
	{
		Debug.Log("Show");
		guiButtonEscape.gameObject.SetActiveRecursively(true);
		guiPanelCancel.gameObject.SetActiveRecursively(true);
		isEscaping = false;
	}
	
	public void Hide()
	{
		Debug.Log("Hide");
		guiButtonEscape.gameObject.SetActiveRecursively(false);
		guiPanelCancel.gameObject.SetActiveRecursively(false);
		isEscaping = false;
	}
	
	public void OnEscape ()
	{
		Debug.Log("onEscape");
		guiButtonEscape.SendMessage("OnActivate", false);
		guiPanelCancel.SendMessage("OnActivate", true);
		loadScene.PlaySfx(SoundManager.Kind.ESCAPE_WARP);
		accumulatedTime = 10.0f;
		isEscaping = true;
	}
	
	public void OnCancel ()
	{
		Debug.Log("OnCancel");
		guiButtonEscape.SendMessage("OnActivate", true);
		guiPanelCancel.SendMessage("OnActivate", false);
		isEscaping = false;
	}
}
