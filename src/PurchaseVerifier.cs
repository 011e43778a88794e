/*
 * Checks store purchase receipts against a game server in two steps. checkServer contacts the
 * server, and an OK reply marks it as up and stores the verification URL it returns. verify then
 * posts the receipt and signature to that URL while a timeout coroutine runs alongside. Results
 * come back only through the static events, so callers subscribe first and wait for
 * onConnectToOwnServerOK before calling verify; otherwise verify fails at once. The
 * isResultReplied flag is shared by the reply handler and the timeout, so the timeout reports
 * failure only when no reply has come.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class PurchaseVerifier : MonoBehaviour {
	#region Public event
	public static event System.Action onConnectToOwnServerOK;
	public static event System.Action<string> onConnectToOwnServerFail;
	public static event System.Action<PurchaseRecord> onVerifyPurchaseIsReal;
	public static event System.Action<PurchaseRecord> onVerifyPurchaseIsInvalid;
	public static event System.Action<string> onVerifyPurchaseFail;
	#endregion
	
	private void logMsg(object obj) {
		Debug.Log("--------------------PurchaseVerifier|| " + obj);
	}

	private string serverVerificationURL;
	private string serverURL = "https://api.game-server.example";
	private bool isServerUp;
	private bool isResultReplied;
	/// <summary>
	/// Holds the last record accepted by verify; it is passed to the result events and reused by
	/// reverify.
	/// </summary>
	private PurchaseRecord record;
	
	#region Public interface
	public void checkServer() {
		logMsg("checkServer()");
		isResultReplied = false;
		isServerUp = false;
		StartCoroutine(SDNet.Instance.ContactServer(serverURL, OnServerReplyStatus));
	}
	
	// The method starts the verification process.
	// It will invoke one of these events (onVerifyPurchaseIsReal, onVerifyPurchaseIsInvalid, onVerifyPurchaseFail) eventually.
	public void verify(PurchaseRecord p) {
		// Reset so that this attempt's timeout reports a failure unless a reply arrives in time.
		isResultReplied = false;
		if(isServerUp && p != null) {
			record = p;
			logMsg("verify()");
					
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			parameters.Add("receipt", p.originalJson);
			parameters.Add("signature", p.signature); // signature = null for iOS
			StartCoroutine(SDNet.Instance.sendRequest(serverVerificationURL, OnServerReplyVerificationResult, parameters));
			// A reply that arrives after the timeout still fires its own result event, so
			// listeners may get both a "Timeout!" failure and a later result.
			StartCoroutine(WaitTimeout());
		} else {
			if(onVerifyPurchaseFail != null) {
				onVerifyPurchaseFail("Server is not up or PurchaseRecord is null");
			}
		}
	}
	
	public void reverify() {
		if(record != null) {
			verify(record);
		}
	}
	#endregion
	#region Network
	public IEnumerator WaitTimeout() {
		// Two seconds, counted by subtracting Time.deltaTime after each fixed step.
		float timeOut = 2.0f;
		while(timeOut > 0f) {
			yield return new WaitForFixedUpdate();
			timeOut -= Time.deltaTime;
		}
		// time out!
		if(!isResultReplied && onVerifyPurchaseFail != null) {
			onVerifyPurchaseFail("Timeout!");
		}
		yield return new WaitForFixedUpdate();
	}
	
	private void OnServerReplyStatus(SDNet.ReturnCode code, JSONObject res) {
		if(code == SDNet.ReturnCode.OK) {
			isServerUp = true;
			if(res != null) {
				// If the key is missing, an empty string is stored and later used as the
				// verification URL.
				serverVerificationURL = (res["verification url"] != null ? res["verification url"].Str : string.Empty);
			}
			if(onConnectToOwnServerOK != null) {
				onConnectToOwnServerOK();
			}
		} else {		
			isServerUp = false;
			if(onConnectToOwnServerFail != null) {
				onConnectToOwnServerFail(res["error"].Str);
			}
		}
	}
	
	private void OnServerReplyVerificationResult(SDNet.ReturnCode code, JSONObject res) {
		// Set before the code is checked, so the timeout treats an error reply as answered too.
		isResultReplied = true;
		if(code == SDNet.ReturnCode.OK) {
			// OK, just need to check the returned JSON object from the server
			// res += {"ret" = 1 or 0}
			if(res["ret"].Str == "1" && onVerifyPurchaseIsReal != null) {
				onVerifyPurchaseIsReal(record);
			} else if(res["ret"].Str == "0" && onVerifyPurchaseIsInvalid != null) {
				onVerifyPurchaseIsInvalid(record);
			}
		} else {
			// Error
			if(onVerifyPurchaseFail != null) {
				onVerifyPurchaseFail(res["error"].Str);
			}
		}
	}
	#endregion
}
