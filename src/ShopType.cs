/*
 * Shop entry parsed from the shop table; priceValue keeps the raw price text and price holds its
 * parsed form.
 */
using UnityEngine;

[System.Serializable]
public class ShopType   {

	public string name;
	
	public bool priority;
	public string category;
	public int count;
	public int requiredLevel;
	public string requiredQuest;
	public int maxCount;
	public ItemPrice[] price;
	public string priceValue;
	public PaymentType paymentType;
	public int currentCount;
	private ItemType itemType;

	/// <summary>
	/// Cached after the first non-null lookup; a null result is looked up again on the next call.
	/// </summary>
	public ItemType GetItemType(){
		if (itemType == null){
			itemType = Items.GetItemType(name);
		}
		return itemType;
	}
	
	public PaymentType GetPaymentType(){
		if (paymentType == null){
			paymentType = Payments.GetPaymentType(priceValue);
		}
		return paymentType;
	}

}
