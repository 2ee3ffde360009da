// Stand-in for the Google in-app billing plugin (GoogleIAB, GoogleIABManager events, GooglePurchase,
// GoogleSkuInfo), with only what the scripts call. Billing is supported and the inventory lists the
// skus asked for; a purchase fails unpaid unless a test has set GoogleIAB.testPays.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GoogleIAB
{
	// Only a test sets this: then purchases succeed and their consume succeeds.
	public static bool testPays = false;

	// Purchases made and not yet consumed, by product id.
	static Dictionary<string, GooglePurchase> purchases = new Dictionary<string, GooglePurchase>();

	public static void init(string publicKey)
	{
		GoogleIABManager.BillingSupported();
	}

	// Answers with a sku info per sku: title = sku, price "$0.99", "$1.99", ... by its order.
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		for (int i = 0; i < skus.Length; i++) {
			GoogleSkuInfo info = new GoogleSkuInfo();
			info.productId = skus[i];
			info.title = skus[i];
			info.price = "$" + (i + 0.99).ToString("0.00", CultureInfo.InvariantCulture);
			infos.Add(info);
		}
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), infos);
	}

	// The answer comes on a later frame, as the store's does: PaymentsAndroid.Purchase sets
	// Payments.wait only after this call returns.
	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!testPays) {
			GoogleIABManager.Later(() => GoogleIABManager.PurchaseFailed("purchase of " + sku + " was not paid"));
			return;
		}
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.developerPayload = developerPayload;
		purchases[sku] = purchase;
		GoogleIABManager.Later(() => GoogleIABManager.PurchaseSucceeded(purchase));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (sku != null && purchases.TryGetValue(sku, out purchase)) {
			purchases.Remove(sku);
			GoogleIABManager.Later(() => GoogleIABManager.ConsumePurchaseSucceeded(purchase));
		} else {
			GoogleIABManager.Later(() => GoogleIABManager.ConsumePurchaseFailed("no purchase of " + sku + " to consume"));
		}
	}
}

// Its static events carry the answers; an instance, made when first needed, hands on the delayed
// ones in its Update.
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager runner;
	static List<Action> pending = new List<Action>();

	internal static void Later(Action answer)
	{
		pending.Add(answer);
		if (runner == null) {
			runner = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
		}
	}

	void Update()
	{
		Action[] answers = pending.ToArray();
		pending.Clear();
		foreach (Action answer in answers) {
			answer();
		}
	}

	internal static void BillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	internal static void PurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal static void PurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(error);
	}

	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
	}

	internal static void ConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
	}
}

public class GooglePurchase
{
	public string productId;
	public string developerPayload;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
}
