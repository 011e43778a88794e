using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The store. OnIAP (the top bar's Get More button) or OnIAPCredit opens UIIapDialog over the
/// current screen and raises iapDialogOn; OnIAPClose closes it and raises iapDialogOff. A product's
/// button (OnPurchase) starts the purchase flow; a purchase the server confirmed is delivered here
/// (money, credit or a package, as the store's view lists them), then onAssignPurchaseSucceededEvent
/// lets the flow mark its record assigned. A blueprint is bought with credit (OnBuyBlueprint).
/// </summary>
public class IapController : SceneController
{
	public static event Action iapDialogOn;
	public static event Action iapDialogOff;
	public static event Action moneyOrCreditChanged;
	public static event Action<string, string> onAssignPurchaseSucceededEvent;

	public PurchaseFlowController purchaseFlow;

	const string StorePath = "UI/Widgets/Panel IAP";
	UIIapDialog iapDialog;

	void OnEnable()
	{
		PurchaseFlowController.onAwaitingRealPurchaseDeliveryEvent += AssignPurchase;
		PurchaseFlowController.onPurchaseFlowDidNotCompleteEvent += OnPurchaseFlowDidNotComplete;
		PurchaseFlowController.onPurchaseFlowCompletedEvent += OnPurchaseFlowCompleted;
		PurchaseFlowController.onDisableLoadingScreenEvent += OnDisableLoadingScreen;
	}

	void OnDisable()
	{
		PurchaseFlowController.onAwaitingRealPurchaseDeliveryEvent -= AssignPurchase;
		PurchaseFlowController.onPurchaseFlowDidNotCompleteEvent -= OnPurchaseFlowDidNotComplete;
		PurchaseFlowController.onPurchaseFlowCompletedEvent -= OnPurchaseFlowCompleted;
		PurchaseFlowController.onDisableLoadingScreenEvent -= OnDisableLoadingScreen;
	}

	void OnIAP()
	{
		OpenStore(IAPType.Package);
	}

	void OnIAPCredit()
	{
		OpenStore(IAPType.Credit);
	}

	void OpenStore(IAPType _type)
	{
		if (iapDialog == null)
		{
			iapDialog = InstantiateObject(StorePath, uiParent, new Vector3(0, 0, -800), Vector3.zero, Vector3.one).GetComponent<UIIapDialog>();
			if (iapDialogOn != null)
				iapDialogOn();
		}
		if (_type == IAPType.Credit)
			iapDialog.LoadCredits();
		else
			iapDialog.LoadPackages();
	}

	void OnIAPClose()
	{
		OnOKHelper();
		if (iapDialog == null)
			return;
		Destroy(iapDialog.gameObject);
		iapDialog = null;
		if (iapDialogOff != null)
			iapDialogOff();
	}

	/// <summary>A product's button: _productId is the store's id of a credit, money or package product.</summary>
	void OnPurchase(string _productId)
	{
		Debug.Log("OnPurchase " + _productId);
		SetLoading(true);
		purchaseFlow.startPurchase(_productId);
	}

	void SetLoading(bool _loading)
	{
		if (iapDialog != null)
			iapDialog.SetIAPLoading(_loading);
	}

	void OnDisableLoadingScreen(bool _disable)
	{
		SetLoading(!_disable);
	}

	void OnPurchaseFlowDidNotComplete(PurchaseFlowController.FlowErrorCode _code, string _message)
	{
		Debug.Log(string.Format("Purchase did not complete: {0} {1}", _code, _message));
		SetLoading(false);
		MessageDialog(Language.Get("Store"), Language.Get("IAP_" + _code), "OnOK");
	}

	void OnPurchaseFlowCompleted(string _productId)
	{
		SetLoading(false);
		if (iapDialog != null)
			iapDialog.Refresh();
	}

	/// <summary>
	/// Delivers a purchase the server confirmed: the credit or money of its pack, or a package's
	/// money and ship (to the warehouse). The products are the store view's.
	/// </summary>
	void AssignPurchase(string _productId)
	{
		UIIapDialog store = ((GameObject)Resources.Load(StorePath)).GetComponent<UIIapDialog>();
		SavedData data = SavedDataManager.Instance.myData;
		string title;
		int i;
		if ((i = Array.IndexOf(store.creditIapId, _productId)) >= 0)
		{
			data.credit += Amount(store.creditDesc[i]);
			title = string.Format(Language.Get("N Credits"), store.creditDesc[i]);
		}
		else if ((i = Array.IndexOf(store.moneyIapId, _productId)) >= 0)
		{
			data.money += Amount(store.moneyDesc[i]);
			title = "$" + store.moneyDesc[i];
		}
		else if ((i = Array.IndexOf(store.packageIapId, _productId)) >= 0)
		{
			data.money += Amount(store.packageMoney[i]);
			SavedDataManager.Instance.AddShip(((IapPackage)DataManager.Instance.packages[i]).shipId);
			title = store.packageDesc[i];
		}
		else
		{
			Debug.LogError("AssignPurchase: no product " + _productId);
			return;
		}
		Debug.Log("Purchase delivered: " + title);
		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		if (moneyOrCreditChanged != null)
			moneyOrCreditChanged();
		MessageDialog(Language.Get("Store"), string.Format(Language.Get("IAP_Delivered"), title), "OnOK");
		if (onAssignPurchaseSucceededEvent != null)
			onAssignPurchaseSucceededEvent(_productId, title);
	}

	static int Amount(string _text)
	{
		return int.Parse(_text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
	}

	/// <summary>A blueprint's button on the Blueprints tab: bought with credit.</summary>
	void OnBuyBlueprint(int _itemId)
	{
		Item item = DataManager.Instance.GetItem(_itemId);
		SavedData data = SavedDataManager.Instance.myData;
		if (data.credit < item.priceInCredit)
		{
			ConfirmDialog(Language.Get("Info"), Language.Get("Not enough credit"), "OnIAPCredit", 0, "OnCancel");
			return;
		}
		data.credit -= item.priceInCredit;
		ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[_itemId];
		if (itemBought == null)
			SavedDataManager.Instance.items[_itemId] = itemBought = new ItemBought(_itemId, 101, 0, false, false, item.size, 0f, null, -1, -1, 1);
		itemBought.amount++;
		SavedDataManager.Instance.Save(SaveOption.ToRepo);
		if (moneyOrCreditChanged != null)
			moneyOrCreditChanged();
		iapDialog.Refresh();
	}
}
