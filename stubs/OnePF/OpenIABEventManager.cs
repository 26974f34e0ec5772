// Stand-in for OpenIAB's OpenIABEventManager: the events through which the store's answers arrive
// (raised by the OpenIAB stand-in).
using System;
using OnePF;

public static class OpenIABEventManager
{
	public static event Action billingSupportedEvent;
	/// <summary>
	/// Nothing here ever raises billingNotSupportedEvent or queryInventoryFailedEvent, while the
	/// real manager raises them when the store reports those failures.
	/// </summary>
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<Purchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void RaiseQueryInventorySucceeded(Inventory inventory)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
	}

	internal static void RaisePurchaseSucceeded(Purchase purchase)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal static void RaisePurchaseFailed(int errorCode, string message)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, message);
	}

	internal static void RaiseConsumePurchaseSucceeded(Purchase purchase)
	{
		if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
	}

	internal static void RaiseConsumePurchaseFailed(string message)
	{
		if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(message);
	}
}
