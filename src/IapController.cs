using System;
using UnityEngine;

public class IapController : MonoBehaviour
{
	public static event Action iapDialogOn;
	public static event Action iapDialogOff;
	public static event Action moneyOrCreditChanged;
	public static event Action<string, string> onAssignPurchaseSucceededEvent;
}
