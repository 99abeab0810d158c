// Stand-in for Prime31's billing events (IABAndroidManager): the events through which the billing stand-in answers.
using System;

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	/// <summary>
	/// Nothing here raises this or purchaseRefundedEvent, unlike Prime31's plugin, where the
	/// store's answers do.
	/// </summary>
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> purchaseRefundedEvent;

	internal static void BillingSupported(bool supported)
	{
		if (billingSupportedEvent != null) billingSupportedEvent(supported);
	}

	internal static void PurchaseSucceeded(string productId)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId);
	}

	internal static void PurchaseFailed(string productId)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(productId);
	}
}
