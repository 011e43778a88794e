using System;
using UnityEngine;

public class FacebookController : MonoBehaviour
{
	public static event Action moneyOrCreditChanged;
	public static event Action loggedOutEvent;
	public static event Action asyncCallStart;
	public static event Action asyncCallEnd;
}
