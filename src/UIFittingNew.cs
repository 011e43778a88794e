/*
 * Drives a ship fitting panel for one ship instance. InitFittingMap rebuilds the UIShipFittingNew
 * on this same object for that id and gives the id to the back button. Destroy(float) hides the
 * map at once and lets Update remove the whole object after the delay.
 */
using UnityEngine;

public class UIFittingNew : MonoBehaviour {
    public UIButtonMessageProp backBtn;
    public UIShipFittingNew fittingMap;
    private int currentFitting = 1;
    private float accumulatedTime;
    private bool waitingToDestroy;
    private float timeToDestroy;
    private int instanceId;

	// Use this for initialization
	void Start () {
	}
    void SetFittingType(int _fittingType)
    {
        currentFitting = _fittingType;
    }
    void InitFittingMap(int _instanceId)
    {

        instanceId = _instanceId;
        fittingMap = GetComponent<UIShipFittingNew>();
        fittingMap.ClearFittingMap();
        fittingMap.InitMap(instanceId);

        backBtn.commandParam = instanceId;
    }
	// Update is called once per frame
	void Update () {
        if (waitingToDestroy)
        {
            accumulatedTime += Time.deltaTime;
            if (accumulatedTime > timeToDestroy)
            {
                waitingToDestroy = false;
                // The argument is a GameObject, so this calls the engine's Destroy, not the float
                // overload below.
                Destroy(gameObject);
            }
        }
	}
    public void Destroy(float _animationTime)
    {
        waitingToDestroy = true;
        timeToDestroy = _animationTime;
        accumulatedTime = 0;
        fittingMap.gameObject.SetActiveRecursively(false);
    }
    void OnFittingPressed(int i)
    {
        // Pressing the fitting that is already active does nothing; any other value rebuilds the
        // map for the stored instanceId.
        if (currentFitting != i)
        {
            currentFitting = i;
            fittingMap.ClearFittingMap();
            fittingMap.InitMap(instanceId);
        }
    }
}
