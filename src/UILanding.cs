/*
 * Drives the landing prompt's dock and wander buttons from the status passed to SetStatus. A
 * starport enables both buttons and labels dock DOCK, with wander hidden once GMManager's
 * limitDockEvent has fired; a stargate hides wander and labels dock JUMP. Starport and stargate
 * statuses also broadcast an OnEvent to the game controller, and DetermineFunctionsAvailable
 * enables each entrance button whose tag exists in the scene.
 */
using System;
using UnityEngine;

public class UILanding : MonoBehaviour {
  public GameObject btnDock;
  public GameObject btnWander;

  public UILabel textStarport;
  public UILabel textDock;
  public UILabel textWander;
  
  public UIButton[] buttons;
	
  public UILandingStatus status = UILandingStatus.Invalid;
  private bool isActive = true;
  private GameObject gameController;
  /// <summary>
  /// Set by OnLimitToDock and never cleared in this class.
  /// </summary>
  private bool limitToDock;
	
  void OnEnable() {
    GMManager.limitDockEvent += OnLimitToDock;	
  }
  void OnDisable() {
    GMManager.limitDockEvent -= OnLimitToDock;
  }
	
  /// <summary>
  /// Found in Awake so it is ready before Start's first SetStatus.
  /// </summary>
  void Awake() {
    gameController = GameObject.FindGameObjectWithTag("GameController");
  }

  // Use this for initialization
  void Start () {
    // status starts as Invalid, so this None passes the equality check and runs SetNoneHelper.
    SetStatus(UILandingStatus.None, string.Empty);
  }
	
  // Update is called once per frame
  void Update () {
		
  }
	
  void OnLimitToDock() {
    limitToDock = true;
  }

  void SetNoneHelper() {
    Debug.Log("SetNoneHelper");
    // OnActivate goes to the components on this GameObject.
    SendMessage("OnActivate", false);
  }
	
  void SetStarportHelper(string _location) {
    Debug.Log("SetStarportHelper");
    SendMessage("OnActivate", true);
    textStarport.text = _location;
    textDock.text = "DOCK";
    btnDock.GetComponent<UIButton>().isEnabled = true;
    btnWander.GetComponent<UIButton>().isEnabled = true;
    if (!limitToDock) {
      btnWander.SetActiveRecursively(true);		
    } else {
      btnWander.SetActiveRecursively(false);
    }
  }
	
  void SetStargateHelper(string _location) {
    Debug.Log("SetStargateHelper");
    SendMessage("OnActivate", true);
    btnDock.GetComponent<UIButton>().isEnabled = true;
    btnWander.SetActiveRecursively(false);
    textStarport.text = _location;
    textDock.text = "JUMP";
  }
	
  void NotifyController(string _location) {
    // The event name is the location appended to OnDockTo, e.g. OnDockToStation for location
    // Station.
    gameController.BroadcastMessage("OnEvent", "OnDockTo"+_location);
  }
	
  public void SetStatus(UILandingStatus _status, String _location, bool forceUpdate=false) {
    if (!isActive) {
      return;
    }
    // Repeating the same status does nothing unless forceUpdate is set, which avoids repeated
    // broadcasts.
    if (status == _status && ! forceUpdate) return;
		
    status = _status;
    switch (status) {
      case UILandingStatus.None:
        SetNoneHelper();
        break;
      case UILandingStatus.Starport:
        SetStarportHelper(_location);
        NotifyController(_location);
        break;
      case UILandingStatus.Stargate:
        SetStargateHelper(_location);
        NotifyController(_location);
        break;
    }
  }

  /// <summary>
  /// Only the enabled flags change; visibility is untouched.
  /// </summary>
  public void SetActive(bool status) {
    btnDock.GetComponent<UIButton>().isEnabled = status;
    btnWander.GetComponent<UIButton>().isEnabled = status;
  }
	
  public void DetermineFunctionsAvailable() {
    // Button i follows the tag Entrance plus i, e.g. buttons[2] and Entrance2; its collider is
    // switched with it so a disabled button takes no touches.
    for (int i = 0; i < buttons.Length; i++) {
      string entranceName = string.Format("Entrance{0}", i);
      if (GameObject.FindWithTag(entranceName) != null) {
        buttons[i].isEnabled = true;
        buttons[i].GetComponent<Collider>().enabled = true;
      }  else {
        buttons[i].isEnabled = false;
        buttons[i].GetComponent<Collider>().enabled = false;
      }
    }
  }
}
