/*
 * Shows one modal box at a time, either a message with an OK button or a confirm box with OK and
 * Cancel. The box is built from a Resources prefab under a given UI parent. Button presses are
 * routed by method name to a receiver object, and the static messageBox means opening a new box
 * first destroys the one already open. loadScene is filled in Start from the object tagged
 * GameController, so the sound calls here depend on an instance having started.
 */
using UnityEngine;

public class UIDialogController : MonoBehaviour {
	private static GameObject messageBox = null;
	private static LoadScene loadScene;
	public static UIMessageBoxNew ui;
	
	void Start () {
		loadScene = GameObject.FindWithTag("GameController").GetComponent<LoadScene>();
	}
	
	void Update () {
	}
	
	/// <summary>
	/// The parent is set before the local values, so position, rotation and scale are relative to
	/// _parent.
	/// </summary>
	public static GameObject InstantiateObject(string _path, Transform _parent, Vector3 _localPos, Vector3 _localEuler, Vector3 _localScale){
		GameObject newObject = (GameObject)Instantiate(Resources.Load(_path), new Vector3(0, 0, 0), Quaternion.identity);
		newObject.transform.parent = _parent;
		newObject.transform.localPosition = _localPos;
		newObject.transform.localRotation = Quaternion.Euler(_localEuler);
		newObject.transform.localScale = _localScale;
		return newObject;
	}
	
	public static void MessageDialog(string _title, string _message, 
	                                 GameObject _commandReceiver, Transform _uiParent, string _command = "OnOK"){
		if(messageBox != null){
			Destroy(messageBox);
		}
		// The OK button's command defaults to "OnOK", and ConfirmDialog's cancel defaults to
		// "OnCancel". These match the method names below, for receivers that carry this component.
		messageBox = InstantiateObject("UI/Widgets/MessageBox", _uiParent, 
		                                                         Vector3.zero, Vector3.zero, Vector3.one);
		ui = messageBox.GetComponent<UIMessageBoxNew>();
		ui.SetButtonReceiver(_commandReceiver);
		
		ui.guiTitle.text = _title;
		ui.guiMessages[0].text = _message;
		UIButtonMessageProp okButton = messageBox.GetComponentInChildren<UIButtonMessageProp>();
		if(okButton != null){
			okButton.functionName = _command;
		}
		ui.Show();
	}
	
	/// <summary>
	/// The int parameter has a default, so the method can be invoked with or without a single int
	/// argument.
	/// </summary>
	public void OnOK(int _dummy = 0){
		loadScene.PlaySfx(SFX.SEL);
		OnOKHelper();
	}
	
	/// <summary>
	/// Clearing the static reference lets the next dialog skip its Destroy step.
	/// </summary>
	private void OnOKHelper(){
		if(messageBox != null){
			Destroy(messageBox);
			messageBox = null;
		}
	}
	
	private void OnCancel(int _dummy = 0){
		loadScene.PlaySfx(SFX.MALE_AH);
		OnOKHelper();
	}
	
	public static void ConfirmDialog(string _title, string _message, 
	                                 string _okCommand, int _okCommandParam, 
	                                 GameObject _commandReceiver, Transform _uiParent, 
	                                 string _cancelCommand = "OnCancel"){

		loadScene.PlaySfx(SFX.SEL);
		if(messageBox != null){
			Destroy(messageBox);
		}
		messageBox = InstantiateObject("UI/Widgets/ConfirmBox", _uiParent, 
		                                                          Vector3.zero, Vector3.zero, Vector3.one);
		ui = messageBox.GetComponent<UIMessageBoxNew>();
		ui.SetButtonReceiver(_commandReceiver);
		
		ui.guiTitle.text = _title;
		ui.guiMessages[0].text = _message;
		// The confirm prefab is expected to have its OK button at index 0 and its Cancel button at
		// index 1. The OK command also receives _okCommandParam.
		ui.buttons[0].functionName = _okCommand;
		ui.buttons[0].commandParam = _okCommandParam;
		ui.buttons[1].functionName = _cancelCommand;
		ui.Show();
	}
	
	
}
