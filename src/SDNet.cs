using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class SDNet : MonoBehaviour
{
	public enum ReturnCode
	{
		OK,
		Error
	}

	public delegate void OnServerReply(ReturnCode _code, JSONObject _result);

	public static SDNet Instance;

	public IEnumerator ContactServer(string _url, OnServerReply _callback) { yield break; }
	public IEnumerator sendRequest(string _url, OnServerReply _callback, Dictionary<string, string> _parameters) { yield break; }
}
