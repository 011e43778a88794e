/*
 * Shows or hides a whole panel of UI pieces at once. Start gathers the child buttons, text panels,
 * textures, ship buttons, texts and a single ship fitting, and SetActive passes the new state to
 * each of them. Texts are handled on a delay: hiding them happens at once in SetActive, while
 * showing them waits in Update until childAppearTime has passed since the last SetActive call.
 */
using UnityEngine;

public class UIControl : MonoBehaviour {
	public UIButtonMy[] uiButtons;
	public UITextPanel[] uiTextPanels;
	public GUITexture[] uiTextures;
	public GUIText[] uiTexts;
	public UIShipButton[] uiShipButtons;
	public bool status = true;
	
	private float accumulatedTime = 0;
	public float childAppearTime = 0.3f;
	private bool childAppeared = false;
	
	private UIShipFitting uiShipFitting = null;

	void Start () {
		uiButtons = gameObject.GetComponentsInChildren<UIButtonMy>();
		uiTextPanels = gameObject.GetComponentsInChildren<UITextPanel>();
		uiTextures = gameObject.GetComponentsInChildren<GUITexture>();
		uiTexts = gameObject.GetComponentsInChildren<GUIText>();
		uiShipButtons = gameObject.GetComponentsInChildren<UIShipButton>();		
		uiShipFitting = gameObject.GetComponentInChildren<UIShipFitting>();
	}
	
	void Update () {
		// The timer stops growing once it passes childAppearTime, which is all the check below
		// needs.
		if(accumulatedTime <= childAppearTime){
			accumulatedTime += Time.deltaTime;
		}
		
		// childAppeared keeps the texts from being re-enabled every frame. It is cleared again
		// when the panel is hidden, so the next activation reveals them once more.
		if(status && accumulatedTime > childAppearTime && childAppeared != status){
			childAppeared = status;
			foreach(GUIText text in uiTexts){
				text.enabled = status;
			}
		}
	}
	
	public void SetActive(bool _status){
		accumulatedTime = 0f;
		status = _status;
		// These arrays stay null until Start has run, so a SetActive call made earlier only
		// reaches what already exists.
		if(uiButtons != null){
			foreach(UIButtonMy button in uiButtons){
				button.SetActive(status);
			}
		}
		if(uiTextPanels != null){
			foreach(UITextPanel panel in uiTextPanels){
				panel.SetActive(status);
			}
		}
		if(uiTextures != null){
			foreach(GUITexture texture in uiTextures){
				texture.enabled = status;
			}
		}
		if(uiShipButtons != null){
			foreach(UIShipButton shipButton in uiShipButtons){
				shipButton.SetActive(status);
			}
		}
		if(uiShipFitting != null){
			uiShipFitting.SetActive(status);
		}
		if(!status){
			childAppeared = status;
			if(uiTexts != null){
				foreach(GUIText text in uiTexts){
					text.enabled = status;
				}
			}
		}
		
		// Disabling the component stops Update, so the delayed reveal cannot switch hidden texts
		// back on.
		enabled = _status;
	}
}
