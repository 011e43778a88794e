using System;
using UnityEngine;

public class PurchaseRecordManager : MonoBehaviour
{
	public static PurchaseRecordManager Instance;
	public static event Action<PurchaseRecord> onCreateRecordSucceededEvent;
	public static event Action<string> onCreateRecordFailedEvent;
	public static event Action<PurchaseRecord.PurchaseState> onUpdateRecordSucceededEvent;
	public static event Action<string> onUpdateRecordFailedEvent;

	public void CreateRecord(GooglePurchase _purchase) { }
	public void UpdateRecord(PurchaseRecord _record, PurchaseRecord.PurchaseState _state) { }
	public void UpdateRecord(string _uniqueId, PurchaseRecord.PurchaseState _state) { }
}
