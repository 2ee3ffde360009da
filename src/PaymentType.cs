/*
 * A record for one store product. count is the number of crystals that Payments.PurchaseComplete
 * grants for it.
 */
using UnityEngine;
using System;

public class PaymentType
{
	public String	paymentId			= string.Empty;
	public String	productId			= string.Empty;
	public String	title				= string.Empty;
	public String	price				= string.Empty;
	public int		count				= 0;
}
