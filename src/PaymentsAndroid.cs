/*
 * The Android billing side of Payments. Awake subscribes to GoogleIABManager events, and Init,
 * called through Payments.Load, starts billing. A successful inventory query fills
 * Payments.instance.types. A purchase then moves from purchaseProduct to consumeProduct to
 * Payments.PurchaseComplete. Payments.wait stays true from Purchase until the consume step
 * succeeds or fails, or until the purchase fails for a reason that is not "already".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PaymentsAndroid : MonoBehaviour
{
	public String[] skus;
	public String prefix = string.Empty;
	public String postfix = string.Empty;
	public String publicKey = string.Empty;
	
	int maxTries = 5;
	int billingRetry = 0;
	int inventoryRetry = 0;
	
	public static PaymentsAndroid instance;
	
	void Awake()
	{
		instance = this;
		
		// The handlers stay subscribed for the life of the process, so only one instance of this
		// component should exist.
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	public void Init()
	{
		Console.Log("Payments - init android billing");
		GoogleIAB.init(instance.publicKey);
	}
	
	private void billingSupportedEvent()
	{
		GoogleIAB.queryInventory( skus );
		Console.Log("Payments - billing supported");
	}
	
	private void billingNotSupportedEvent(string error)
	{
		Payments.error = error;
		Console.Log("Payments - billing not supported: " + error);
		// Because the test is <= with maxTries at 5, up to six retries happen, counted from 0
		// through 5. Each retry queries the inventory again.
		if (billingRetry <= maxTries) {
			billingRetry++;
			GoogleIAB.queryInventory( skus );
			Console.Log("Payments - billing retry " + billingRetry);
		}
	}
	
	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Payments.instance.types = new PaymentType[skus.Count];
		for (int i = 0; i < skus.Count; i++) {
			Console.Log("Payments - skus " + skus[i].productId + " " + skus[i].title + " " + skus[i].price);
			PaymentType type = new PaymentType();
			// prefix and postfix are stripped wherever they occur. Example: with prefix "p" and
			// postfix "c", productId "p100c" gives paymentId "100c" and count 100. A remainder
			// that is not numeric makes int.Parse throw.
			type.paymentId = skus[i].productId.Replace(prefix, string.Empty);
			type.productId = skus[i].productId;
			type.count = int.Parse( type.paymentId.Replace(postfix, string.Empty) );
			type.title = skus[i].title;
			type.price = skus[i].price;
			Payments.instance.types[i] = type;
		}
		
		Console.Log("Payments - inventory loaded");
		Payments.loaded = true;
	}
	
	private void queryInventoryFailedEvent(string error)
	{
		Payments.error = error;
		Console.Log("Payments - inventory load error: " + error);
		if (inventoryRetry <= maxTries) {
			inventoryRetry++;
			GoogleIAB.queryInventory( skus );
			Console.Log("Payments - retry get inventory " + inventoryRetry);
		}
	}
	
	public void Purchase(PaymentType paymentType)
	{
		Console.Log("Payments - purchase " + paymentType.productId);
		// paymentId is passed as the second argument. consumePurchaseSucceededEvent later reads
		// developerPayload back as the paymentId that is credited.
		GoogleIAB.purchaseProduct(paymentType.productId, paymentType.paymentId);
		lastProductId = paymentType.productId;
		Payments.wait = true;
	}
	
	private string lastProductId = string.Empty;

	private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Console.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);	
	}
	
	private void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Console.Log("Payments - succeeded: " + purchase.developerPayload);
		GoogleIAB.consumeProduct(purchase.productId);
	}
	
    private void purchaseFailedEvent(string error)
	{
		Console.Log("Payments - failed: " + error);
		// An error containing "already" consumes the last requested product, so credit then comes
		// through the consume-succeeded handler and wait stays set until that handler runs.
		if (error.Contains("already")) {
			GoogleIAB.consumeProduct(lastProductId);
		} else {
			Payments.wait = false;
		}
	}
	
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Console.Log("Payments - consume succeeded: " + purchase);
		Payments.PurchaseComplete(purchase.developerPayload);
		Payments.wait = false;
	}
	
	void consumePurchaseFailedEvent(string error)
	{
		Console.Log("Payments - consume failed: " + error);
		Payments.wait = false;
	}
}
