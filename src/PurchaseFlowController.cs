using UnityEngine;
using System;

/*
	PurchaseFlowController

	This class stores static events, which exposes information about the status of the purchase flow.
	This class also controls the purchase flow and provides prompts to user when problem occurs.

	[Events]
	onAwaitingRealPurchaseDeliveryEvent (product Id)
	- When a real purchase has been confirmed, and is awaiting delivery.

	onPurchaseFlowCompletedEvent (product Id)
	- When purchase flow is completed, product Id might be empty string when no activities is carried, hence no reward.
	This includes completed verifying test purchase, or successfully delivering real purchase.

	onPurchaseFlowDidNotCompleteEvent (error code, error message)
	- When purchase flow is interrupted.
	Details are noted in the error code.


	[Flow]
	- Verify the server is reachable
	- Initiate purchase
	- If purchase fails, handle exception
	- If purchase succeeds, create a purchase record
	- If record creation succeeds, begin verification of receipt with the server
	- If verification of receipt is authentic, consume the purchase and await its delivery
	- If verification of receipt is not authentic, mark the record as invalid
*/
public class PurchaseFlowController : SceneController
{
	/// <summary>
	/// Codes passed to onPurchaseFlowDidNotCompleteEvent tell which step of the flow stopped.
	/// </summary>
	public enum FlowErrorCode{
		ServerNotConnected,
		PurchaseFailed,
		UserCancelled,
		ItemAlreadyOwned,
		RecordNotCreated,
		RecordNotUpdated,
		ConsumeFailed,
		VerifyFailed
	};

	public static event Action<string> onAwaitingRealPurchaseDeliveryEvent; 
	public static event Action<FlowErrorCode, string> onPurchaseFlowDidNotCompleteEvent;
	public static event Action<string> onPurchaseFlowCompletedEvent; 
    /// <summary>
    /// This event is invoked without a null check, so a listener must be attached before any retry
    /// dialog or retryState runs.
    /// </summary>
    public static event Action<bool> onDisableLoadingScreenEvent;
	

	private PurchaseVerifier verifier;
	private string currentProductId; // the product Id currently being requested for purchase
	private string currentUniqueId; // the internal Id of the purchase record on server
	/// <summary>
	/// This is true only after the server has confirmed the receipt. It decides whether a consume
	/// leads to delivery or ends the flow with no reward.
	/// </summary>
	private bool isConfirmedReal;
	private short consumeRetryCount;
	private short verifyRetryCount;

	// Use this for initialization
	void Start ()
	{
		if(onAwaitingRealPurchaseDeliveryEvent == null)
		{
			logMsg("onAwaitingRealPurchaseDeliveryEvent is not handled properly! Please make sure you add a proper event handler!");
		}
		if(onPurchaseFlowDidNotCompleteEvent == null)
		{
			logMsg("onPurchaseFlowDidNotCompleteEvent is not handled properly! Please make sure you add a proper event handler!");
		}
		if(onPurchaseFlowCompletedEvent == null)
		{
			logMsg("onPurchaseFlowCompletedEvent is not handled properly! Please make sure you add a proper event handler!");
		}
		initializePurchaseVerifier();

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnEnable()
	{
		logMsg("OnEnable()");
		// register to all events upon enabling
		PurchaseVerifier.onConnectToOwnServerFail += this.onConnectToOwnServerFail;
		PurchaseVerifier.onConnectToOwnServerOK += this.onConnectToOwnServerOK;
		PurchaseVerifier.onVerifyPurchaseFail += this.onVerifyPurchaseFail;
		PurchaseVerifier.onVerifyPurchaseIsInvalid += this.onVerifyPurchaseIsInvalid;
		PurchaseVerifier.onVerifyPurchaseIsReal += this.onVerifyPurchaseIsReal;

		GoogleIABManager.purchaseSucceededEvent += this.purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += this.purchaseFailedEvent;
        GoogleIABManager.consumePurchaseFailedEvent += this.consumePurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += this.consumePurchaseSucceededEvent;

        PurchaseRecordManager.onCreateRecordSucceededEvent += this.onCreateRecordSucceededEvent;
        PurchaseRecordManager.onCreateRecordFailedEvent += this.onCreateRecordFailedEvent;
        PurchaseRecordManager.onUpdateRecordSucceededEvent += this.onUpdateRecordSucceededEvent;
        PurchaseRecordManager.onUpdateRecordFailedEvent += this.onUpdateRecordFailedEvent;

        IapController.onAssignPurchaseSucceededEvent += this.onAssignPurchaseSucceededEvent;
	}

	void OnDisable()
	{
		logMsg("OnDisable()");
		// remove registration to all events upon disabling
		PurchaseVerifier.onConnectToOwnServerFail -= this.onConnectToOwnServerFail;
		PurchaseVerifier.onConnectToOwnServerOK -= this.onConnectToOwnServerOK;
		PurchaseVerifier.onVerifyPurchaseFail -= this.onVerifyPurchaseFail;
		PurchaseVerifier.onVerifyPurchaseIsInvalid -= this.onVerifyPurchaseIsInvalid;
		PurchaseVerifier.onVerifyPurchaseIsReal -= this.onVerifyPurchaseIsReal;

		GoogleIABManager.purchaseSucceededEvent -= this.purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= this.purchaseFailedEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= this.consumePurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= this.consumePurchaseSucceededEvent;

        PurchaseRecordManager.onCreateRecordSucceededEvent -= this.onCreateRecordSucceededEvent;
        PurchaseRecordManager.onCreateRecordFailedEvent -= this.onCreateRecordFailedEvent;
        PurchaseRecordManager.onUpdateRecordSucceededEvent -= this.onUpdateRecordSucceededEvent;
        PurchaseRecordManager.onUpdateRecordFailedEvent -= this.onUpdateRecordFailedEvent;

        IapController.onAssignPurchaseSucceededEvent -= this.onAssignPurchaseSucceededEvent;
	}

	/*
		When there's a connection error with server, let the calling function know
	*/
	private void onConnectToOwnServerFail(string errmsg)
	{
		// ping server failed
		logMsg("onConnectToOwnServerFail() Error: " + errmsg);
		if(onPurchaseFlowDidNotCompleteEvent != null)
		{
			onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.ServerNotConnected, string.Empty);
		}
	}

	/*
		When server has been connected, start the purchase with google
	*/
	private void onConnectToOwnServerOK(){
		logMsg("onConnectToOwnServerOK()");
		GoogleIAB.purchaseProduct(currentProductId);
	}

	/*
		When verification with the server failed, prompt the user to retry, or let the calling function know
	*/
	private void onVerifyPurchaseFail(string errmsg)
	{
		logMsg("onVerifyPurchaseFail() Error: " + errmsg);
		// The count goes up before the comparison, so the user gets three retry prompts before
		// VerifyFailed is raised.
		if(verifyRetryCount++ < 3)
        {
            onDisableLoadingScreenEvent(true);
            // The trailing 1s route the dialog answers to retryState and quitFlow with state 1,
            // which means verification.
            YesNoDialog(Language.Get("Connection Problem"),Language.Get("VerifyFailedRetry_msg"), "retryState", 1, "quitFlow", 1);
        }
        else if(onPurchaseFlowDidNotCompleteEvent != null)
        {
            onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.VerifyFailed, string.Empty);
        }
	}

	/*
		When server verified the response to be fake, mark the record as invalid
	*/
	private void onVerifyPurchaseIsInvalid(PurchaseRecord record)
	{
		logMsg("onVerifyPurchaseIsInvalid()");
		isConfirmedReal = false;
		// An invalid purchase is still consumed, once the record update finishes or fails, so the
		// store does not treat the item as owned.
		PurchaseRecordManager.Instance.UpdateRecord(record, PurchaseRecord.PurchaseState.invalid);
	}

	/*
		When server has verified the receipt and recorded it duly, invoke google iab to consume it
	*/
	private void onVerifyPurchaseIsReal(PurchaseRecord record)
	{
		logMsg("onVerifyPurchaseIsReal()");
		isConfirmedReal = true;
		// The item is consumed only after server verification, so a failed verify leaves the
		// purchase unconsumed and open to reverify.
		GoogleIAB.consumeProduct(currentProductId);
	}

	/* 
		From google, a purchase was successful
	*/
	private void purchaseSucceededEvent(GooglePurchase productInstance)
	{
        logMsg("purchaseSucceededEvent()");
		// create the record which contains all the receipt information
		PurchaseRecordManager.Instance.CreateRecord(productInstance);
	}

	/*
		Informs the calling script depending on the response error code
		NOTE on error code: these are the error codes on the Google IAB v3 simulation, they differ only slightly for another version of Google IAB.
			-1005 -> user cancelled
			7     -> item already owned
	*/
	private void purchaseFailedEvent(string errmsg)
	{
		logMsg("purchaseFailedEvent() Error: " + errmsg);
		// The plain substring check for "response: 7" would also match codes such as 70, so the
		// cancel check has to come first.
		if(errmsg.Contains("response: -1005"))
		{
			if(onPurchaseFlowDidNotCompleteEvent != null)
			{
				onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.UserCancelled, string.Empty);
			}
		}
		else if(errmsg.Contains("response: 7"))
		{
			if(onPurchaseFlowDidNotCompleteEvent != null)
			{
				onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.ItemAlreadyOwned, string.Empty);
			}
		}
		else
		{
			if(onPurchaseFlowDidNotCompleteEvent != null)
			{
				onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.PurchaseFailed, errmsg);
			}
		}
	}

	/*
		From google, a consume was successful, communicates event to proper parties depending on whether its a real purchase or test purchase
	*/
	private void consumePurchaseSucceededEvent(GooglePurchase productInstance)
	{
        logMsg("consumePurchaseSucceededEvent()");
		// A real purchase is only handed on for delivery here. The flow completes later, after the
		// record is marked assigned.
		if(isConfirmedReal)
		{
			if(onAwaitingRealPurchaseDeliveryEvent != null)
			{
				onAwaitingRealPurchaseDeliveryEvent(currentProductId);
			}
		}
		else
		{
			if(onPurchaseFlowCompletedEvent != null)
			{
				onPurchaseFlowCompletedEvent(string.Empty);
			}
		}
	}

	/*
		From google, a consume was unsuccessful
	*/
	private void consumePurchaseFailedEvent(string errmsg)
	{
		logMsg("consumePurchaseFailedEvent() Error: " + errmsg);
		if(isConfirmedReal)
		{
			// Same three-prompt limit as verification. State 0 in the dialog means consume.
			if(consumeRetryCount++ < 3)
            {
                onDisableLoadingScreenEvent(true);
                YesNoDialog(Language.Get("Error Occured"),Language.Get("ConsumeFailedRetry_msg"), "retryState", 0, "quitFlow", 0);
            }
            else if(onPurchaseFlowDidNotCompleteEvent != null)
            {
                onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.ConsumeFailed, string.Empty);
            }
		}
		else
		{
			// A failed consume of an invalid purchase still ends the flow, with an empty product
			// Id and no reward.
			if(onPurchaseFlowCompletedEvent != null)
			{
				onPurchaseFlowCompletedEvent(string.Empty);
			}
		}
	}

	/*
		Upon successful creation of purchase record, connect to server to verify the receipt
	*/
	private void onCreateRecordSucceededEvent(PurchaseRecord rec)
	{
		logMsg("onCreateRecordSucceededEvent()");
		// Kept so the record can be marked assigned once delivery is confirmed.
		currentUniqueId = rec.uniqueId;
		verifier.verify(rec);
	}

	private void onCreateRecordFailedEvent(string errmsg)
	{
		logMsg("onCreateRecordFailedEvent() Error: " + errmsg);
		if(onPurchaseFlowDidNotCompleteEvent != null)
		{
			onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.RecordNotCreated, string.Empty);
		}
	}

	private void onUpdateRecordSucceededEvent(PurchaseRecord.PurchaseState state){
		logMsg("onUpdateRecordSucceededEvent(" + state + ")");
		// For a real purchase this update is the assigned mark, so the flow ends. Otherwise it was
		// the invalid mark and the consume follows.
		if(isConfirmedReal)
		{
			if(onPurchaseFlowCompletedEvent != null)
			{
				onPurchaseFlowCompletedEvent(string.Empty);
			}
		}
		else
		{
			GoogleIAB.consumeProduct(currentProductId);
		}
	}

	private void onUpdateRecordFailedEvent(string errmsg){
		logMsg("onUpdateRecordFailedEvent() Error: " + errmsg);
		// A failed update is treated like a successful one, so the flow never stalls on record
		// bookkeeping.
		if(isConfirmedReal)
		{
			if(onPurchaseFlowCompletedEvent != null)
			{
				onPurchaseFlowCompletedEvent(string.Empty);
			}
		}
		else
		{
			GoogleIAB.consumeProduct(currentProductId);
		}
	}
	
	/*
		This event may directly follow onConsumeSucceededEvent if there's no cache of outstanding purchases.
		If there is cache, this occurs when the next retrieveAllPurchases is done and succeeded in instance of ApplicationResume.
	*/
	private void onAssignPurchaseSucceededEvent(string productId, string producTitle)
	{
    logMsg("onAssignPurchaseSucceededEvent()");
        // Only the product currently in the flow updates the record. Assignments for other
        // products are ignored.
        if (productId == currentProductId)
        PurchaseRecordManager.Instance.UpdateRecord(currentUniqueId, PurchaseRecord.PurchaseState.assigned);
	}

	/*
		This is when user has given a go ahead after be prompted to retry due to some error
	*/
	private void onConfirmRetryEvent(FlowErrorCode code)
	{
		logMsg("onConfirmRetryEvent");
		if(code == FlowErrorCode.ConsumeFailed)
		{
			GoogleIAB.consumeProduct(currentProductId);
		}
	}

	private void logMsg(System.Object obj)
	{
		Debug.Log("--------------------PurchaseFlowController|| " + obj);
	}

	private void initializePurchaseVerifier()
	{
		GameObject go = GameObject.Find("PurchaseVerifier");
		if(go)
		{
			this.verifier = go.GetComponent<PurchaseVerifier>();
		}
		else
		{
			go = new GameObject("PurchaseVerifier");
			this.verifier = go.AddComponent<PurchaseVerifier>();
		}
	}

    private void retryState(int state)
    {
        logMsg("retryState("+state+")");
        OnOKHelper();
        onDisableLoadingScreenEvent(false);
        if(state == 0)
        {
            GoogleIAB.consumeProduct(currentProductId);
        }
        else if(state == 1)
        {
            verifier.reverify();
        }
    }

    private void quitFlow(int state)
    {
        logMsg("quitFlow("+state+")");
        OnCancel(0);
        if(state == 0)
        {
            if(onPurchaseFlowDidNotCompleteEvent != null)
            {
                onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.ConsumeFailed, string.Empty);
            }
        }
        else if(state == 1)
        {
            if(onPurchaseFlowDidNotCompleteEvent != null)
            {
                onPurchaseFlowDidNotCompleteEvent(FlowErrorCode.VerifyFailed, string.Empty);
            }
        }
    }
		
	/* Public 
		Special purchase needed to be a valid action of the game
	*/
	public void startPurchase(string productId)
	{
		logMsg("startPurchase()");
        currentProductId = productId;
        currentUniqueId = string.Empty;
        isConfirmedReal=false;
        consumeRetryCount = 0;
        verifyRetryCount = 0;
        verifier.checkServer();
	}
}
