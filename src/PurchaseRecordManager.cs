using System;
using UnityEngine;

public class PurchaseRecordManager : MonoBehaviour
{
	public static PurchaseRecordManager Instance;
	public static event Action<PurchaseRecord> onCreateRecordSucceededEvent;
	public static event Action<string> onCreateRecordFailedEvent;
	public static event Action<PurchaseRecord.PurchaseState> onUpdateRecordSucceededEvent;
	public static event Action<string> onUpdateRecordFailedEvent;
}
