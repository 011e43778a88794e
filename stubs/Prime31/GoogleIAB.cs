// Stand-in for Prime31's Google in-app billing plugin. No store can be had here: every purchase
// fails as the store reports a failure, and nothing is ever owned or consumed. The events are plain
// fields, so only a test's own call can raise a success.
using System;
using UnityEngine;

public class GooglePurchase
{
	public string orderId, productId, originalJson, signature;
}

public static class GoogleIABManager
{
	public static Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent, consumePurchaseFailedEvent;
}

public static class GoogleIAB
{
	public static void purchaseProduct(string sku)
	{
		Debug.Log("GoogleIAB: purchase of " + sku + " failed (no store here)");
		if (GoogleIABManager.purchaseFailedEvent != null) GoogleIABManager.purchaseFailedEvent("Unable to buy item (response: 3:Billing Unavailable)");
	}
	public static void consumeProduct(string sku)
	{
		if (GoogleIABManager.consumePurchaseFailedEvent != null) GoogleIABManager.consumePurchaseFailedEvent("Item not owned (response: 8)");
	}
}
