/*
 * A purchase front that does not depend on the platform. Load and Purchase forward "Init" and
 * "Purchase" by SendMessage to components on the same GameObject. Such a component fills types and
 * then calls PurchaseComplete. The static flags loaded, wait and error are written by that
 * component.
 */
using UnityEngine;
using System;

public class Payments : MonoBehaviour
{
	public PaymentType[] types;
	
	public static event CallbackVoid PaymentCompleteEvent;
	
	public static bool loaded = false;
	public static bool wait = false;
	public static bool noInternet = false;
	public static String error = string.Empty;
	
	public static Payments instance;
	
	void Awake()
	{
		instance = this;
	}
	
	public static void Load()
	{
		// DontRequireReceiver lets Load run quietly when no platform component is attached.
		instance.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Linear scan with the first match winning. It returns null until a platform component has
	/// filled types.
	/// </summary>
	public static PaymentType GetPaymentType(string paymentId)
	{
		if (instance.types == null) {
			return null;
		}
		foreach (PaymentType type in instance.types) {
			if (type.paymentId == paymentId) {
				return type;
			}
		}
		return null;
	}
	
	public static PaymentType GetPaymentTypeByProduct(string productId)
	{
		if (instance.types == null) {
			return null;
		}
		foreach (PaymentType type in instance.types) {
			if (type.productId == productId) {
				return type;
			}
		}
		return null;
	}
	
	public static void Purchase(string paymentId)
	{
		PaymentType payment = GetPaymentType(paymentId);
		if (payment != null) {
			instance.SendMessage("Purchase", payment);
		}
	}
	
	public static void PurchaseComplete(string paymentId)
	{
		PaymentType payment = GetPaymentType(paymentId);
		if (payment != null) {
			// The product grants count crystals. The same count is added to Player.payments as a
			// running total.
			PlayerItems.AddItem("crystal", payment.count);
			Console.Log("Payments - add crystals " + payment.count);
			PaymentCompleteEvent();
			Player.instance.payments += payment.count;
		}
	}
}
