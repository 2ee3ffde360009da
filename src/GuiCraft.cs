/*
 * A window listing the recipes of one entity's type. Each row shows the ingredient slots separated
 * by plus labels, then the exactTexture label and the result slot with a create button. Display
 * must be given a non-null entity before the window shows, because OnWnd reads currentEntity.
 * Pressing create starts CraftNow, which hides the window and crafts through PlayerItems. It then
 * makes the target entity's current state drop the crafted item once, and reopens the window if
 * that entity is still selected.
 */
using System.Collections;
using UnityEngine;

public class GuiCraft : GuiWindow
{	
	public Texture2D plusTexture;
	public Texture2D exactTexture;
	
	private Entity currentEntity;
	private Vector2 scroll;
	
	public static GuiCraft instance;
	
	void Awake ()
	{
		instance = this;
	}
	
	void OnGUI ()
	{
		Wnd(OnWnd);
	}
	
	public static void Display (Entity newEntity)
	{
		instance.currentEntity = newEntity;
		// A null entity stores null but leaves display unchanged.
		if (instance.currentEntity != null)
		{
			instance.wndIcon = instance.currentEntity.type.icon;
			instance.display = true;
		}
	}
	
	void OnWnd (int windowID)
	{	
		WndTitle(currentEntity.type.name);
		
		GUILayout.BeginVertical();
		scroll = GUILayout.BeginScrollView(scroll, false, true);
		
		foreach (ItemRecipeType recipeType in currentEntity.type.recipes)
		{
			GUILayout.BeginVertical(Gui.boxStyle);
			
			// A recipe above the player's level shows the required level and draws the rest of its
			// row disabled; GUI.enabled is set back to true after each row.
			if (Player.instance.level < recipeType.requiredLevel)
			{
				GUILayout.Label(Language.GetValue("REQUIRED_LEVEL") + recipeType.requiredLevel);
				GUI.enabled = false;
			}
			
			GUILayout.BeginHorizontal(GUILayout.ExpandHeight(false));
			bool enoughItems = true;
			int j = 0;
			foreach (ItemPrice itemPrice in recipeType.item.GetItemType().craftPrice)
			{
				bool newItemEnabled = false;
				string bottomText = string.Empty;
				
				// Items with a maxUsage are used up gradually. With none owned the row shows 0 /
				// 1. With a single item whose remaining usage is below the cost, the cost is shown
				// as a percentage; for example, maxUsage 100, usage 80 and cost 30 give freeUsage
				// 20 < 30, so there are not enough items.
				if (itemPrice.GetPlayerItem().type.maxUsage != 0)
				{
					int freeUsage = itemPrice.GetPlayerItem().type.maxUsage - itemPrice.GetPlayerItem().usage;
					if (itemPrice.GetPlayerItem().count == 0)
					{
						bottomText = "<color=#B00000>0</color> / 1";
						enoughItems = false;
					}
					else if (freeUsage < itemPrice.count && itemPrice.GetPlayerItem().count < 2)
					{
						bottomText = "<color=#B00000>" + itemPrice.count + "%</color>";
						enoughItems = false;
					}
				}
				else
				{
					// Counted items show owned / needed, in red when short, and a shortfall turns
					// on the slot's buy button.
					bottomText = itemPrice.GetPlayerItem().count.ToString();
					if (itemPrice.count > itemPrice.GetPlayerItem().count)
					{
						bottomText = "<color=#B00000>" + bottomText + "</color>";
						enoughItems = false;
						newItemEnabled = true;
					}
					bottomText = bottomText + " / " + itemPrice.count;
				}
				
				GuiItemSlotElement.PlayerItem(this, itemPrice.GetItemType(), bottomText, newItemEnabled, itemPrice.GetPlayerItem());
				
				j++;
				// Plus labels go only between ingredients; for example, three ingredients get two.
				if (j < recipeType.item.GetItemType().craftPrice.Length)
				{
					GUILayout.FlexibleSpace();
					GUILayout.Label(plusTexture);
					GUILayout.FlexibleSpace();
				}
			}
			
			GUILayout.FlexibleSpace();
			GUILayout.Label(exactTexture);
			GUILayout.FlexibleSpace();
			
			CraftSlot(recipeType, enoughItems);
			GUI.enabled = true;
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
		}
		
		GUILayout.EndScrollView();
		CloseButton("OK");
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Ends the vertical group that DrawSlot opened. Create is disabled when any ingredient is
	/// short, and GUI.enabled is restored afterwards.
	/// </summary>
	public void CraftSlot (ItemRecipeType recipeType, bool enoughItems)
	{
		bool tempEnabled = GUI.enabled;
		GuiItemSlotElement.DrawSlot(this, recipeType.item.GetItemType());
		
		GUILayout.Label(Language.GetValue("ITEMS_EXISTS") + recipeType.item.GetPlayerItem().count, GuiItemSlotElement.instance.bottomLabelStyle);
		
		if (!enoughItems) GUI.enabled = false;
		if (GUILayout.Button(Language.GetValue("CREATE"), GuiItemSlotElement.instance.buyButtonStyle))
		{
			StartCoroutine(CraftNow(recipeType));
		}
		GUI.enabled = tempEnabled;
		
		GUILayout.EndVertical();
	}
	
	public IEnumerator CraftNow (ItemRecipeType recipeType)
	{
		display = false;
		// The target is captured at the start so the drop and the later selection check apply to
		// the entity crafted for, even if the target changes meanwhile.
		Entity targetEntity = Control.currentTargetEntity;
		PlayerItems.CraftItem(this, recipeType, false);
		
		EntityDropItem[] dropItems = new EntityDropItem[1];
		EntityDropItem drop = new EntityDropItem();
		drop.chance = 100;
		drop.itemType = recipeType.item.GetItemType().name;
		drop.minCount = 1;
		drop.maxCount = 1;
		dropItems[0] = drop;
		targetEntity.state.currentState.dropOnce = true;
		targetEntity.state.currentState.dropItems = dropItems;
		
		// The drop runs as its own coroutine. The wait is the state's actionDelay plus half a
		// second, then it waits until GuiWindow allows display again.
		StartCoroutine(targetEntity.state.Drop());
		yield return new WaitForSeconds(Control.currentTargetEntity.state.currentState.actionDelay + 0.5f);
		while (!GuiWindow.CanDisplay()) yield return new WaitForEndOfFrame();
		// Reopens only if the entity crafted for is still the selected one.
		if (targetEntity == ControlSelector.currentEntity) display = true;
	}
}
