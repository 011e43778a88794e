using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the scene and dialog controllers. Panels open under uiParent; one panel at a time is
/// currentControl. The message, confirm, yes/no, reminder and loading dialogs are views whose
/// buttons send the callback names they are given, to this controller unless another receiver is
/// named. Only one such dialog is open at a time (messageBox).
/// </summary>
public class SceneController : MonoBehaviour
{
	public static Transform uiParent;
	public static GameObject currentControl;
	public static string currentControlName = string.Empty;
	public static GameObject helpArrow;
	public static event Action loadingStartEvent;
	public static event Action loadingEndEvent;

	protected static GameObject messageBox;
	protected static GameObject loadingBox;
	protected bool asyncLoading = false;

	public GameObject InstantiateObject(string _path, Transform _parent, Vector3 _localPos, Vector3 _localEuler, Vector3 _localScale)
	{
		return InstantiateObject(_path, _parent, _localPos, _localEuler, _localScale, true);
	}

	/// <summary>
	/// Creates a view under _parent. With _unloadUnused the assets no longer used are released
	/// afterwards.
	/// </summary>
	public GameObject InstantiateObject(string _path, Transform _parent, Vector3 _localPos, Vector3 _localEuler, Vector3 _localScale, bool _unloadUnused)
	{
		GameObject newObject = (GameObject)Instantiate(Resources.Load(_path), Vector3.zero, Quaternion.identity);
		newObject.transform.parent = _parent;
		newObject.transform.localPosition = _localPos;
		newObject.transform.localRotation = Quaternion.Euler(_localEuler);
		newObject.transform.localScale = _localScale;
		if (_unloadUnused)
			Resources.UnloadUnusedAssets();
		return newObject;
	}

	/// <summary>
	/// Opens a panel as currentControl a frame later, replacing the current one when asked, then
	/// sends _callback to this controller and clears asyncLoading.
	/// </summary>
	protected IEnumerator LoadAsync(string _path, bool _replaceCurrent, string _callback, bool _showLoading)
	{
		if (_showLoading && loadingStartEvent != null)
			loadingStartEvent();
		yield return null;
		if (_replaceCurrent && currentControl != null)
			Destroy(currentControl);
		currentControl = InstantiateObject(_path, uiParent, Vector3.zero, Vector3.zero, Vector3.one);
		currentControlName = _path;
		asyncLoading = false;
		if (_showLoading && loadingEndEvent != null)
			loadingEndEvent();
		if (!string.IsNullOrEmpty(_callback))
			SendMessage(_callback, SendMessageOptions.DontRequireReceiver);
	}

	protected IEnumerator DestroyCurrentControl()
	{
		if (currentControl != null)
			Destroy(currentControl);
		currentControl = null;
		currentControlName = string.Empty;
		yield return null;
		yield return UnloadResources();
	}

	public static IEnumerator UnloadResources()
	{
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	// ---------------------------------------------------------------- widgets

	/// <summary>Shows or hides an object found by its full path, active or not.</summary>
	protected void SetWidgetActive(string _path, bool _active)
	{
		SetWidgetActive(FindByPath(_path), _active);
	}

	protected void SetWidgetActive(GameObject _widget, bool _active)
	{
		if (_widget != null)
			_widget.SetActiveRecursively(_active);
	}

	/// <summary>Turns the buttons of an active object and its children on or off.</summary>
	protected void EnableWidget(string _path, bool _enabled)
	{
		EnableWidget(GameObject.Find(_path), _enabled);
	}

	protected void EnableWidget(GameObject _widget, bool _enabled)
	{
		if (_widget == null)
			return;
		foreach (UIButton button in _widget.GetComponentsInChildren<UIButton>())
			button.isEnabled = _enabled;
		foreach (UIButtonMessageProp button in _widget.GetComponentsInChildren<UIButtonMessageProp>())
			button.enabled = _enabled;
	}

	static GameObject FindByPath(string _path)
	{
		int slash = _path.IndexOf('/');
		if (slash < 0)
			return GameObject.Find(_path);
		GameObject root = GameObject.Find(_path.Substring(0, slash));
		if (root == null)
			return null;
		Transform t = root.transform.Find(_path.Substring(slash + 1));
		return t != null ? t.gameObject : null;
	}

	/// <summary>Points an arrow, with an optional text, at a control; one arrow at a time.</summary>
	protected GameObject CreateHelpArrow(Transform _target, float _scale, string _text)
	{
		if (helpArrow != null)
			Destroy(helpArrow);
		helpArrow = InstantiateObject("UI/Widgets/Panel HelpArrow", _target, new Vector3(0f, -50f, -400f), Vector3.zero, Vector3.one * _scale);
		UILabel label = helpArrow.GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = _text;
		Debug.Log(string.Format("[Panel HelpArrow] on {0}/{1}: {2}", _target.parent != null ? _target.parent.name : "", _target.name, _text));
		return helpArrow;
	}

	// ---------------------------------------------------------------- dialogs

	GameObject OpenBox(string _view, string _title, string _message, GameObject _receiver)
	{
		OnOKHelper();
		messageBox = InstantiateObject("UI/Widgets/" + _view, uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
		UIMessageBoxNew ui = messageBox.GetComponent<UIMessageBoxNew>();
		ui.SetButtonReceiver(_receiver != null ? _receiver : gameObject);
		ui.guiTitle.text = _title;
		ui.guiMessages[0].text = _message;
		ui.Show();
		Debug.Log(string.Format("[{0}] {1}: {2}", _view, _title, _message));
		return messageBox;
	}

	static void SetButton(GameObject _box, int _index, string _command, int _param)
	{
		UIButtonMessageProp button = _box.GetComponent<UIMessageBoxNew>().buttons[_index];
		button.functionName = _command;
		button.commandParam = _param;
	}

	public void MessageDialog(string _title, string _message, string _command)
	{
		MessageDialog(_title, _message, _command, null);
	}

	public void MessageDialog(string _title, string _message, string _command, GameObject _receiver)
	{
		SetButton(OpenBox("MessageBox", _title, _message, _receiver), 0, _command, -1);
	}

	public void ConfirmDialog(string _title, string _message, string _okCommand, int _okParam, string _cancelCommand)
	{
		GameObject box = OpenBox("ConfirmBox", _title, _message, null);
		SetButton(box, 0, _okCommand, _okParam);
		SetButton(box, 1, _cancelCommand, -1);
	}

	public void YesNoDialog(string _title, string _message, string _yesCommand, int _yesParam, string _noCommand, int _noParam)
	{
		GameObject box = OpenBox("ConfirmBox", _title, _message, null);
		SetButton(box, 0, _yesCommand, _yesParam);
		SetButton(box, 1, _noCommand, _noParam);
	}

	/// <summary>Sign in, never remind again, or cancel.</summary>
	public void GPGReminderDialog(string _title, string _message, string _okCommand, string _disableCommand, GameObject _receiver, string _cancelCommand)
	{
		GameObject box = OpenBox("ConfirmBox2", _title, _message, _receiver);
		SetButton(box, 0, _okCommand, -1);
		SetButton(box, 1, _cancelCommand, -1);
		SetButton(box, 2, _disableCommand, -1);
	}

	public void LoadingDialog(string _title, string _message)
	{
		OnDisableLoadingBox();
		loadingBox = InstantiateObject("UI/Widgets/LoadingBox", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
		UIMessageBoxNew ui = loadingBox.GetComponent<UIMessageBoxNew>();
		ui.guiTitle.text = _title;
		ui.guiMessages[0].text = _message;
		Debug.Log(string.Format("[LoadingBox] {0}: {1}", _title, _message));
	}

	/// <summary>Closes the loading box, also one that a panel opened itself.</summary>
	protected void OnDisableLoadingBox()
	{
		if (loadingBox == null)
			loadingBox = GameObject.Find("LoadingBox(Clone)");
		if (loadingBox != null)
			Destroy(loadingBox);
		loadingBox = null;
	}

	/// <summary>The parameter lets a button that sends an int call it.</summary>
	protected void OnOK(int _dummy = 0)
	{
		OnOKHelper();
	}

	protected void OnCancel(int _dummy = 0)
	{
		OnOKHelper();
	}

	protected void OnOKHelper()
	{
		if (messageBox != null)
			Destroy(messageBox);
		messageBox = null;
	}
}
