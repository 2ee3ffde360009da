/*
 * Shared drawing helpers for an item slot. DrawSlot opens a vertical group with the localised name
 * and icon. PlayerItem and SimpleSlot add a usage bar, caption and buy or unpack button before
 * closing the group. Callers that use DrawSlot directly must end the group themselves. Types named
 * with "crystals" are bought through Payments; others pay their first price and either add an
 * entity or buy the item.
 */
using UnityEngine;

public class GuiItemSlotElement : MonoBehaviour
{
	public GUIStyle backgroundStyle;
	public GUIStyle topLabelStyle;
	public GUIStyle imageStyle;
	public GUIStyle bottomLabelStyle;
	public GUIStyle usageBackgroundStyle;
	public GUIStyle usageProgressStyle;
	public GUIStyle buyButtonStyle;
	
	public int slotWidth = 100;
	
	public static GuiItemSlotElement instance;
	
	void Awake ()
	{
		instance = this;
		// Slot width is the fixed width plus left and right padding; for example, 80 + 10 + 10
		// gives 100. GuiInventory uses it to wrap rows.
		slotWidth = (int)backgroundStyle.fixedWidth + backgroundStyle.padding.left + backgroundStyle.padding.right;
	}
	
	public static void PlayerItem (MonoBehaviour sender, ItemType itemType, string bottomText, bool buy, PlayerItem playerItem, bool unpack = false)
	{
		DrawSlot(sender, itemType);
		
		if (itemType.maxUsage != 0 && playerItem.count > 0)
		{
			GUILayout.BeginHorizontal(instance.usageBackgroundStyle);
			// The bar shows the share of usage left; for example, maxUsage 100, usage 25 and a
			// fixedWidth of 80 give 0.75 × 80 = 60. w is a float, so the division keeps the
			// fraction.
			float w = itemType.maxUsage - playerItem.usage;
			w = w / itemType.maxUsage * instance.usageBackgroundStyle.fixedWidth;
			GUILayout.Label(playerItem.count.ToString(), instance.usageProgressStyle, GUILayout.Width(w));
			GUILayout.EndHorizontal();
		}
		
		// An empty caption is skipped.
		if (bottomText != string.Empty) GUILayout.Label(bottomText, instance.bottomLabelStyle);
		if (buy) BuyButton(sender, itemType);
		else if (unpack) UnpackButton(sender, itemType);
		
		GUILayout.EndVertical();
	}
	
	public static void SimpleSlot (MonoBehaviour sender, ItemType itemType, string bottomText, bool buy = true, int itemsCount = 1)
	{
		DrawSlot(sender, itemType);
		GUILayout.Label(bottomText, instance.bottomLabelStyle);
		if (buy) BuyButton(sender, itemType, itemsCount);
		GUILayout.EndVertical();
	}
	
	public static void DrawSlot (MonoBehaviour sender, ItemType itemType)
	{
		GUILayout.BeginVertical(instance.backgroundStyle, GUILayout.MaxHeight(instance.backgroundStyle.fixedHeight));
		GUILayout.Label(Language.GetValue(itemType.name), instance.topLabelStyle);
		GUILayout.Label(itemType.icon, instance.imageStyle);
	}

	static void BuyButton (MonoBehaviour sender, ItemType itemType, int itemsCount = 1)
	{
		// Crystals show a status label while payments load or while a purchase waits, and get no
		// button when the shop type has no payment type.
		if (itemType.name.Contains("crystals"))
		{
			if (!Payments.loaded)
			{
				GUILayout.Label(Language.GetValue("PAYMENTS_LOADING"), instance.bottomLabelStyle);
				return;
			}
			if (Payments.wait)
			{
				GUILayout.Label(Language.GetValue("PAYMENTS_WAIT"), instance.bottomLabelStyle);
				return;
			}
			if (itemType.shopType.GetPaymentType() == null) return;
			if (GUILayout.Button(itemType.shopType.GetPaymentType().price, instance.buyButtonStyle))
			{
				Payments.Purchase(itemType.shopType.priceValue);
			}
		}
		else
		{
			bool tempEnabled = GUI.enabled;
			// Only the first price is used, and a type with no price gets no button. The button is
			// disabled when that price is not covered or the type cannot be used.
			if (itemType.price.Length > 0)
			{
				if (!itemType.price[0].IsEnough() || !itemType.CanBeUsed()) GUI.enabled = false;
				if (GUILayout.Button(itemType.price[0].GetContent(), instance.buyButtonStyle))
				{
					if (itemType.entityType != null)
					{
						PlayerEntities.AddEntity(sender, itemType.name);
					}
					else
					{
						PlayerItems.BuyItem(sender, itemType.name, itemsCount);
					}
				}
				GUI.enabled = tempEnabled;
			}
		}
	}
	
	static void UnpackButton (MonoBehaviour sender, ItemType itemType)
	{
		// Only unpackable entity types get the button, and it is disabled outside a player
		// location or when the type cannot be used.
		if (itemType.entityType == null) return;
		if (itemType.entityType != null && !itemType.entityType.unpackable) return;
		bool tempEnabled = GUI.enabled;
		if (!Scenes.loadedSceneType.playerLocation) GUI.enabled = false;
		if (!itemType.CanBeUsed()) GUI.enabled = false;
		if (GUILayout.Button(Language.GetValue("UNPACK"), instance.buyButtonStyle))
		{
			PlayerEntities.AddEntity(sender, itemType.name);
		}
		GUI.enabled = tempEnabled;
	}
}
