using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Talks to the game's own server over HTTP. A reply is a JSON object handed to the callback with
/// OK; a failed request (no network, an error status, a reply that is not a JSON object) gives
/// Error and an object whose "error" tells why.
/// </summary>
public class SDNet : MonoBehaviour
{
	public enum ReturnCode
	{
		OK,
		Error
	}

	public delegate void OnServerReply(ReturnCode _code, JSONObject _result);

	public static SDNet Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Asks the server for its status (GET).</summary>
	public IEnumerator ContactServer(string _url, OnServerReply _callback)
	{
		return Reply(new WWW(_url), _callback);
	}

	/// <summary>Posts the parameters as a form.</summary>
	public IEnumerator sendRequest(string _url, OnServerReply _callback, Dictionary<string, string> _parameters)
	{
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> p in _parameters)
			form.AddField(p.Key, p.Value ?? string.Empty);
		return Reply(new WWW(_url, form), _callback);
	}

	/// <summary>
	/// Waits for the reply as long as PurchaseVerifier waits for a verification (2 s of frame time);
	/// no reply by then is an error.
	/// </summary>
	IEnumerator Reply(WWW _www, OnServerReply _callback)
	{
		float timeOut = 2.0f;
		while (!_www.isDone && timeOut > 0f)
		{
			yield return null;
			timeOut -= Time.deltaTime;
		}
		JSONObject result = null;
		string error = _www.isDone ? _www.error : "Timeout!";
		if (string.IsNullOrEmpty(error))
		{
			result = JSONObject.Parse(_www.text);
			if (result == null)
				error = "Invalid reply";
		}
		if (error != null)
		{
			Debug.Log("SDNet: " + _www.url + " failed: " + error);
			result = JSONObject.Parse(System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "error", error } }));
		}
		_callback(error == null ? ReturnCode.OK : ReturnCode.Error, result);
	}
}
