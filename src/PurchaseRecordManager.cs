/*
 * Sends purchase records to the game server through SDNet coroutines and reports each result
 * through a static event. CreateRecord holds the new record in a field until its reply arrives,
 * and UpdateRecord holds the requested state the same way. A second call of either kind before the
 * first reply replaces that field, so both replies then report the later value. Instance is set in
 * Awake, so callers need the component to have woken first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the purchase records on the game's server: CreateRecord stores a Google purchase's receipt
/// and answers the record (with the server's id), UpdateRecord marks a record invalid or assigned.
/// Each ends in its succeeded or failed event.
/// </summary>
public class PurchaseRecordManager : MonoBehaviour
{
	public static PurchaseRecordManager Instance;
	public static event Action<PurchaseRecord> onCreateRecordSucceededEvent;
	public static event Action<string> onCreateRecordFailedEvent;
	public static event Action<PurchaseRecord.PurchaseState> onUpdateRecordSucceededEvent;
	public static event Action<string> onUpdateRecordFailedEvent;

	private string serverURL = "https://api.game-server.example";
	/// <summary>
	/// Held between CreateRecord and its reply; OnCreateReply fills in uniqueId and passes this
	/// same object to subscribers.
	/// </summary>
	private PurchaseRecord creating;
	private PurchaseRecord.PurchaseState updating;

	void Awake()
	{
		Instance = this;
	}

	public void CreateRecord(GooglePurchase _purchase)
	{
		Debug.Log("CreateRecord " + _purchase.orderId);
		creating = new PurchaseRecord();
		creating.originalJson = _purchase.originalJson;
		creating.signature = _purchase.signature;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("productId", _purchase.productId);
		parameters.Add("orderId", _purchase.orderId);
		parameters.Add("receipt", _purchase.originalJson);
		parameters.Add("signature", _purchase.signature);
		StartCoroutine(SDNet.Instance.sendRequest(serverURL + "/purchase/create", OnCreateReply, parameters));
	}

	void OnCreateReply(SDNet.ReturnCode _code, Boomlagoon.JSON.JSONObject _res)
	{
		if (_code == SDNet.ReturnCode.OK && _res["id"] != null)
		{
			creating.uniqueId = _res["id"].Str;
			if (onCreateRecordSucceededEvent != null)
				onCreateRecordSucceededEvent(creating);
		}
		else if (onCreateRecordFailedEvent != null)
		{
			// A failed SDNet reply carries an "error" entry; an OK reply with no "id" has none, so
			// the fallback text is sent.
			onCreateRecordFailedEvent(_res["error"] != null ? _res["error"].Str : "No record id");
		}
	}

	public void UpdateRecord(PurchaseRecord _record, PurchaseRecord.PurchaseState _state)
	{
		UpdateRecord(_record.uniqueId, _state);
	}

	public void UpdateRecord(string _uniqueId, PurchaseRecord.PurchaseState _state)
	{
		Debug.Log("UpdateRecord " + _uniqueId + " " + _state);
		// Remembered so OnUpdateReply can report which state succeeded, since the reply is not
		// read for it.
		updating = _state;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("id", _uniqueId);
		parameters.Add("state", _state.ToString());
		StartCoroutine(SDNet.Instance.sendRequest(serverURL + "/purchase/update", OnUpdateReply, parameters));
	}

	void OnUpdateReply(SDNet.ReturnCode _code, Boomlagoon.JSON.JSONObject _res)
	{
		if (_code == SDNet.ReturnCode.OK)
		{
			if (onUpdateRecordSucceededEvent != null)
				onUpdateRecordSucceededEvent(updating);
		}
		else if (onUpdateRecordFailedEvent != null)
		{
			onUpdateRecordFailedEvent(_res["error"].Str);
		}
	}
}
