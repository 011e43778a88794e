/*
 * Shows a caution message on a UILabel, either for lifeTime seconds or indefinitely, and toggles
 * the object's active state. SetText restarts the timer for a timed display, and Update hides the
 * message once lifeTime passes, but only when displayOnce is set. SetActive ignores a repeated
 * state, replays any animation when activating, and broadcasts OnActivate to this object and its
 * children.
 */
using UnityEngine;

public class GuiCaution : MonoBehaviour
{
	private GUITexture myTexture;
	
	public float lifeTime=2f;
	public bool infinite=false;
	public bool displayOnce;
	
	public string text=string.Empty;
	public UILabel message;
	
	public bool initialStatus;
	public bool status;
	public float accumulatedTime;
	
	void Start(){
		SetActive(initialStatus);
	}
	void Update ()
	{
		if(infinite){
			return;
		}
		accumulatedTime+=Time.deltaTime;
		// The timer keeps growing after the message hides, and later calls to SetActive(false)
		// return early.
		if(accumulatedTime>lifeTime&&displayOnce){
			text=string.Empty;
			message.text=string.Empty;
			SetActive(false);
		}
	}
	public void SetText(string _text1){
		Debug.Log(_text1);
		text=_text1;
		accumulatedTime=0f;
		SetActive(true);
		
		message.text=text;
		infinite=false;
	}
	public void SetTextInfinite(string _text1){
		Debug.Log(_text1);
		SetActive(true);
		infinite=true;
		message.text=_text1;
	}
	public void SetActive(bool _status){
		if(status==_status){
			return;
		}
			Debug.Log(string.Format("guiCaution SetActive {0}",_status));
		status=_status;
		if(status&&animation!=null){
			animation.Rewind();
			animation.Play();
		}
		gameObject.BroadcastMessage("OnActivate",_status,SendMessageOptions.DontRequireReceiver);
		
	}
}
