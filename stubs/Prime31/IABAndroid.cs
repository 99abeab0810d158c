// Stand-in for Prime31's Google Play billing plugin (IABAndroid): billing is supported, and a purchase answers unpaid.
using System;

public static class IABAndroid
{
	private static bool succeedNextPurchase;

	public static void init(string key)
	{
		Prime31Answers.Later(() => IABAndroidManager.BillingSupported(true));
	}

	// The answer comes on a later frame, as from the store: MenuBuyCreditsANDROID puts up its
	// waiting message after this call, and the answer then replaces it.
	public static void purchaseProduct(string productId)
	{
		bool paid = succeedNextPurchase;
		succeedNextPurchase = false;
		Console.WriteLine("[Billing] purchase " + productId + (paid ? ": paid" : ": unpaid"));
		if (paid)
		{
			Prime31Answers.Later(() => IABAndroidManager.PurchaseSucceeded(productId));
		}
		else
		{
			Prime31Answers.Later(() => IABAndroidManager.PurchaseFailed(productId));
		}
	}

	public static void stopBillingService()
	{
	}

	// For tests only (the host and the game never call it): the next purchase answers paid.
	public static void SucceedNextPurchaseForTest()
	{
		succeedNextPurchase = true;
	}
}
