/*
 * Fades in the back and unequip buttons and a panel, then fills a ship fitting view for one
 * instance in one of two modes: type 1 passes true to InitFittingMap, any other type passes false.
 * SetFittingType must be called before InitFittingMap, which reads the current type. Destroy fades
 * the widgets out, and Update removes the object once the given animation time has passed.
 */
using UnityEngine;

public class UIFitting : MonoBehaviour {
	public UIShipFitting fittingMap;
	public UIMenuButton backBtn;
	public UIMenuButton unequipBtn;
	public UIAnimatedWidget panel;
	
	private int currentFitting = 1;
	private float accumulatedTime = 0.0f;
	private bool waitingToDestroy = false;
	private float timeToDestroy = 0.0f;
	
	private int instanceId = 0;
	
	// Use this for initialization
	void Start ()
	{
		backBtn.Show(0.0f, 0.5f);
		unequipBtn.Show(0.0f, 0.5f);
		panel.Show (0.0f, 0.5f);
	}
	
#region callbacks
	private void SetFittingType( int _fittingType ) {
		currentFitting = _fittingType;	
	}
	
	private void InitFittingMap( int _instanceId ) {
		instanceId = _instanceId;
		fittingMap = transform.Find("FittingView").GetComponent<UIShipFitting>();
        fittingMap.ClearFittingMap();
		if (currentFitting == 1) {
			fittingMap.InitFittingMap( instanceId, true );
		} else {
			fittingMap.InitFittingMap( instanceId, false );
		}  
		 
		// The back button carries the instance id as its command parameter.
		backBtn.commandParam = instanceId;
	}
#endregion
	// Update is called once per frame
	void Update () 
	{
        if (waitingToDestroy) {
            accumulatedTime += Time.deltaTime;
            if (accumulatedTime > timeToDestroy) {
                waitingToDestroy = false;
                Object.Destroy(gameObject);
            }
        }
	}
	
	public void Destroy( float _animationTime ) {
        backBtn.Hide(0.0f, _animationTime);
        unequipBtn.Hide(0.0f, _animationTime);
		panel.Hide(0.0f, _animationTime);	
		waitingToDestroy = true;
        timeToDestroy = _animationTime;
        accumulatedTime = 0.0f;		
		fittingMap.gameObject.SetActiveRecursively(false);
	}
	
	private void OnFittingPressed( int i )
	{
		// Pressing the fitting that is already selected does nothing, so the map is rebuilt only
		// on a real change.
		if ( currentFitting != i )
		{
			currentFitting = i;
			
			fittingMap.ClearFittingMap();
	
			if (currentFitting == 1)
			{
				fittingMap.InitFittingMap(instanceId, true);
			}
			else
			{
				fittingMap.InitFittingMap(instanceId, false);
			}  
		}
	}
}
