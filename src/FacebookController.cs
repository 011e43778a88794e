using System;
using UnityEngine;

/// <summary>
/// Facebook for the store's Friends tab: the login (OnFacebookLogin) and the credits friends sent
/// (QueryCredits). While a call is under way the store shows its loading indicator
/// (asyncCallStart, asyncCallEnd); without a session the tab shows the login button (loggedOutEvent).
/// </summary>
public class FacebookController : MonoBehaviour
{
	public static event Action moneyOrCreditChanged;
	public static event Action loggedOutEvent;
	public static event Action asyncCallStart;
	public static event Action asyncCallEnd;

	void OnEnable()
	{
		FacebookManager.sessionOpenedEvent += SessionOpened;
	}

	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= SessionOpened;
	}

	void OnFacebookLogin()
	{
		if (asyncCallStart != null)
			asyncCallStart();
		FacebookAndroid.login();
	}

	void SessionOpened()
	{
		if (asyncCallEnd != null)
			asyncCallEnd();
	}

	void QueryCredits()
	{
		Debug.Log("QueryCredits");
		if (!FacebookAndroid.isSessionValid() && loggedOutEvent != null)
			loggedOutEvent();
	}
}
