/*
 * The player's inventory as a list of PlayerItem, with one entry per item type name. All changes
 * go through AddItem, RemoveItem, BuyItem and CraftItem, and each raises ItemsUpdatedEvent.
 * PlayerQuests subscribes to that event to check quest completion. Serialize and Unserialize move
 * the list to and from serializedItems as JSON for Profile.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class PlayerItem
{
	public int count = 1;
	public int usage = 0;
	public ItemType type;
}

public class PlayerItems : MonoBehaviour
{
	public ArrayList playerItems;
	public String	serializedItems;
	
	public static event PlayerItemsHandler ItemsUpdatedEvent;
	public static event CallbackVoid CoinsBuyEvent;
	
	public static PlayerItems instance;

	void Awake()
	{
		instance = this;
		playerItems = new ArrayList();
	}
	
	public static void OnItemsUpdate(bool sort = true)
	{
		ItemsUpdatedEvent();
	}

	public static void AddItem(String name, int count = 1)
	{
		ItemType item = Items.GetItemType(name);
		// "xp" is not stored. It goes to Player.AddExperience instead.
		if (name == "xp") {
			Player.AddExperience(count);
			return;
		}
		// An existing entry gets count added to it, so duplicates by name never arise here.
		foreach (PlayerItem playerItem in instance.playerItems)
		{
			if (playerItem.type.name == name) {
				playerItem.count += count;
				OnItemsUpdate();
				return;
			}
		}
		PlayerItem newItem = new PlayerItem();
		newItem.type = item;
		newItem.count = count;
		
		instance.playerItems.Add(newItem);

		ItemsUpdatedEvent();
	}
	
	public static bool BuyItem(MonoBehaviour sender, String name, int count = 1)
	{
		ItemType item = Items.GetItemType(name);
	
		if (!CanBuyItem(name)) {
			return false;
		}
		
		// CanBuyItem already checked every price. Each price is then removed in order, and an item
		// with no price is free.
		foreach (ItemPrice price in item.price) {
			if (price.IsEnough()) {
				RemoveItem(price.typeName, price.count);
			} else {
				return false;
			}
		}

		// Items that are entities are not stored here. The sender's OnBuyItem handler receives the
		// name and deals with them. Any name containing "coins" is credited as "coin".
		if (item.entityType == null) {
			if (name.Contains("coins")) {
				name = "coin";
				CoinsBuyEvent(); // Callback for billing
			}
			AddItem(name, count);
		}
		
		sender.SendMessage("OnBuyItem", name, SendMessageOptions.DontRequireReceiver);
		
		return true;
	}
	
	public static bool CanBuyItem(String name)
	{
		ItemType item = Items.GetItemType(name);
	
		foreach (ItemPrice price in item.price) {
			if (!price.IsEnough()) {
				return false;
			}
		}
		return true;
	}
	
	public static bool CraftItem(MonoBehaviour sender, ItemRecipeType recipeType, bool addItems = true)
	{	
		// Nothing checks that enough is held. Each craftPrice goes straight to RemoveItem, so the
		// caller must confirm the cost first. The method always returns true.
		foreach (ItemPrice price in recipeType.item.GetItemType().craftPrice) {
			RemoveItem(price.typeName, price.count);
		}
		
		if (addItems && recipeType.item.GetItemType().entityType == null) {
			AddItem(recipeType.item.GetItemType().name, recipeType.item.count);
		}
		
		sender.SendMessage("OnBuyItem", recipeType.item.GetItemType().name, SendMessageOptions.DontRequireReceiver);
		
		return true;
	}

	/// <summary>
	/// The dummy has count 0 and is not added to the list. Callers can read a count without a null
	/// check.
	/// </summary>
	public static PlayerItem GetItem(String name, bool returnDummy = true)
	{
		foreach (PlayerItem item in instance.playerItems)
		{
			if (item.type.name == name) {
				return item;
			}
		}
		
		if (returnDummy) {
			PlayerItem newItem = new PlayerItem();
			newItem.type = Items.GetItemType(name);
			newItem.count = 0;
			return newItem;
		} else {
			return null;
		}
	}
	
	public static void RemoveItem(String name, int rate = 1)
	{
		foreach (PlayerItem item in instance.playerItems)
		{
			if (item.type.name == name) {
				bool removeMe = false;
				bool remove = true;
				// Items with maxUsage count uses instead of units. Example: with maxUsage 3 and
				// usage 2, one more use brings usage to 3. Usage then resets to 0 and count drops
				// by exactly 1, because rate is forced to 1 whatever was passed.
				if (item.type.maxUsage != 0) {
					item.usage += rate;
					rate = 1;
					if (item.usage >= item.type.maxUsage) {
						item.usage = 0;
					} else {
						remove = false;
					}
				}
				if (remove) {
					item.count -= rate;
					// notRemovable entries stay in the list even at zero or below.
					if (!item.type.notRemovable && item.count <= 0) {
						removeMe = true;
					}
				}
				if (removeMe) {
					// The method returns right after this, so the list is not enumerated again
					// after it changes.
					instance.playerItems.Remove(item);
				}
				OnItemsUpdate();
				return;
			}
		}
	}

	public static void Unserialize()
	{
		// Clearing first lets a second profile load without keeping items from the first. The
		// "usage" field may be absent and then stays 0.
		instance.playerItems.Clear(); // For change profiles
		JSONObject serializedItems = new JSONObject( instance.serializedItems );
		foreach (JSONObject serializedItem in serializedItems.list)
		{
			PlayerItem item = new PlayerItem();
			item.type = Items.GetItemType( serializedItem.GetField("type").str );
			item.count = (int)serializedItem.GetField("count").n;
			if (serializedItem.HasField("usage")) {
				item.usage = (int)serializedItem.GetField("usage").n;
			}
			instance.playerItems.Add(item);
		}
		OnItemsUpdate(false);
	}
	
	public static String Serialize()
	{
		JSONObject serializedItems = new JSONObject(JSONObject.Type.ARRAY);
		foreach (PlayerItem item in instance.playerItems)
		{
			JSONObject serializedItem = new JSONObject(JSONObject.Type.OBJECT);
			serializedItem.AddField("type", item.type.name);
			serializedItem.AddField("count", item.count);
			serializedItem.AddField("usage", item.usage);
			serializedItems.Add(serializedItem);
		}
		
		instance.serializedItems = serializedItems.print();
		return instance.serializedItems;
	}
}
