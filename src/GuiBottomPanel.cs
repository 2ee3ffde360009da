/*
 * Draws the bottom bar of inspector-configured buttons and keeps three of them bound to the
 * player's first three items. Each button is a slot, a sticker or a plain button. Slots open the
 * shop's PAYMENTS category, and plain buttons toggle the shop or inventory window. OnItemsUpdated
 * runs on PlayerItems' ItemsUpdatedEvent and fills buttons 2 to 4, so the array must have at least
 * five entries with the slots at those positions.
 */
using UnityEngine;

[System.Serializable]
public class GuiBottomButton
{
	public string name;
	public Rect rect;
	public GUIContent content;
	public bool isSlot;
	public bool isSticker;
	/// <summary>
	/// Not serialized, so it is only set at runtime by OnItemsUpdated.
	/// </summary>
	[System.NonSerialized]
	public PlayerItem item;
}

public class GuiBottomPanel : MonoBehaviour
{
	public Texture2D panelTexture;
	public Rect panelRect;
	
	public GUIStyle buttonStyle;
	public GUIStyle slotStyle;
	public GUIStyle stickerStyle;

	public GuiBottomButton[] buttons;
	
	public static GuiBottomPanel instance;
	
	void Awake ()
	{
		instance = this;
		PlayerItems.ItemsUpdatedEvent += OnItemsUpdated;
	}
	
	void OnDestroy ()
	{
		PlayerItems.ItemsUpdatedEvent -= OnItemsUpdated;
	}
	
	void OnResize ()
	{
		// Centres the panel and places its bottom edge one pixel below the screen bottom.
		panelRect = new Rect(Screen.width / 2 - panelRect.width / 2, Screen.height - panelRect.height + 1, panelRect.width, panelRect.height);
	}
	
	void OnGUI ()
	{
		if (!Gui.display) return;
		
		// Saved so a button's disabling is undone before the next button.
		bool tempEnabled = GUI.enabled;
		
		GUI.DrawTexture(panelRect, panelTexture);
		GUILayout.BeginArea(panelRect);
		
		foreach (GuiBottomButton button in buttons)
		{
			if (button.isSlot)
			{
				// Slots are drawn in every scene but only act in a player location and when an
				// item is bound.
				if (GUI.Button(button.rect, button.content, slotStyle) && Scenes.loadedSceneType.playerLocation)
				{
					if (button.item != null)
					{
						GuiShop.instance.currentCategory = "PAYMENTS";
						GuiShop.instance.Display(true);
					}
				}
			}
			
			else if (button.isSticker)
			{
				// The friends sticker is always drawn disabled, and a sticker click does nothing.
				if (button.name == "friends") GUI.enabled = false;
				if (GUI.Button(button.rect, button.content, stickerStyle))
				{
					
				}
				GUI.enabled = tempEnabled;
			}
			
			else
			{
				// Because && binds tighter than ||, this disables every plain button while move
				// mode is on, and the shop button outside a player location. The inventory branch
				// is reached only when the first condition is false.
				if (button.name == "shop" && !Scenes.loadedSceneType.playerLocation || ControlMoveTarget.enable)
				{
					GUI.enabled = false;
				}
				else if(button.name == "inventory" && ControlMoveTarget.enable)
				{
					GUI.enabled = false;
				}
			
				if (GUI.Button(button.rect, button.content, buttonStyle))
				{
					if (button.name == "shop") GuiShop.instance.display = !GuiShop.instance.display;
					if (button.name == "inventory") GuiInventory.instance.display = !GuiInventory.instance.display;
				}
			
				GUI.enabled = tempEnabled;
			}
		}
		
		GUILayout.EndArea();
	}
	
	void OnItemsUpdated ()
	{
		// Items 0 to 2 map to buttons 2 to 4, and slots without an item are cleared; for example,
		// a single item leaves buttons 3 and 4 empty.
		for (int i = 0; i < 3; i++)
		{
			if (PlayerItems.instance.playerItems.Count > i)
			{
				PlayerItem playerItem = (PlayerItem)PlayerItems.instance.playerItems[i];
				buttons[2 + i].item = playerItem;
				buttons[2 + i].content = new GUIContent(playerItem.count.ToString(), playerItem.type.icon);
			}
			else
			{
				buttons[2 + i].item = null;
				buttons[2 + i].content = new GUIContent(string.Empty);
			}
		}
	}
}
