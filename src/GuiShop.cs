/*
 * Shop window that lists the shop types of the selected category as item slots. A slot is
 * disabled, with a reason shown, when the player's level is too low, a required quest is open or
 * the max count is reached. Per-type counts are rebuilt from the saved entity list whenever an
 * entity is added. A bought entity is placed at the character for moving; confirming pays for it
 * and cancelling destroys it. A completed payment or coin purchase closes the window and plays the
 * level-up action.
 */
using UnityEngine;

public class GuiShop : GuiWindow
{
	public string currentCategory;
	public GuiShopCategory[] categories;

	private Vector2 scroll;
	public static GuiShop instance;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		PlayerEntities.OnEntityAddEvent += UpdateEntitiesCount;
		Payments.PaymentCompleteEvent += OnPaymentComplete;
		PlayerItems.CoinsBuyEvent += OnPaymentComplete;
	}

	// Show buttons count
	public static void UpdateEntitiesCount()
	{
		// Reset
		foreach (ShopType type in Shop.instance.types)
		{
			// Counts are zeroed and rebuilt from scratch, so each saved copy of an asset adds one
			// and removed entities drop out.
			type.currentCount = 0;
		}
		
		// Load current entities
		JSONObject entities = PlayerEntities.GetFullEntitiesList();
		
		foreach (JSONObject entity in entities.list)
		{
			string asset = entity.GetField("asset").str;
			ShopType shopType = Shop.GetShopType(asset);
			// Assets that have no shop type are not counted.
			if(shopType != null)
			{
				shopType.currentCount++;
			}
		}
	}

	private void OnGUI()
	{
		Wnd(OnWnd);
	}

	private void OnWnd(int windowID)
	{
		WndTitle("SHOP");

		// Content
		GUILayout.BeginVertical();

		// Tabs
		GUILayout.BeginHorizontal();
		foreach(GuiShopCategory category in categories)
		{
			// The active tab's button is drawn disabled so it cannot be clicked again; GUI.enabled
			// is restored after each tab.
			if(category.name == currentCategory)
			{
				GUI.enabled = false;
			}

			if(GUILayout.Button(new GUIContent(Language.GetValue(category.name), category.icon)))
			{
				currentCategory = category.name;
			}

			GUI.enabled = true;
		}
		GUILayout.EndHorizontal();

		scroll = GUILayout.BeginScrollView(scroll, false, true);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();

		int currentWidth = 0;
		for(int i = 0; i < Shop.instance.types.Length; i++)
		{
			// Types from other categories are skipped before they add to the row width.
			if(Shop.instance.types[i].category != currentCategory) continue;

			ShopType type = Shop.instance.types[i];
			ItemType itemType = Shop.instance.types[i].GetItemType();
			string status = "";
			bool enabled = true;
			// The checks run in order and only the first failing one sets the status, so a type
			// needing level 5 for a level 3 player shows the level message even if its quest is
			// also open.
			if(type.requiredLevel > Player.instance.level)
			{
				status = Language.GetValue("REQUIRED_LEVEL") + type.requiredLevel;
				enabled = false;
			}
			else if(type.requiredQuest != "" && ! PlayerQuests.IsQuestCompleted(type.requiredQuest))
			{
				status = Language.GetValue("REQUIRED_QUEST");
				enabled = false;
			}
			else if(type.maxCount != 0 && type.currentCount >= type.maxCount)
			{
				// maxCount 0 means no limit; with maxCount 2 and two copies owned, the slot is
				// disabled.
				status = Language.GetValue("SHOP_MAX_COUNT", type.maxCount.ToString());
				enabled = false;
			}

			GuiItemSlotElement.SimpleSlot(this, itemType, status, enabled, type.count);

			currentWidth += GuiItemSlotElement.instance.slotWidth;
			// Starts a new row when another slot plus a 40 px margin might not fit. With 100 px
			// slots in a 500 px window, the row breaks after the fourth slot, when 400 exceeds
			// 360.
			if(currentWidth > wndRect.width - GuiItemSlotElement.instance.slotWidth - 40)
			{
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				currentWidth = 0;
			}
		}

		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.EndScrollView();

		CloseButton();

		GUILayout.EndVertical();
	}

	public void OnAddEntity(GameObject entity)
	{
		display = false;

		entity.transform.position = PlayerCharacterControl.instance.character.transform.position;
		Control.instance.ChangeCurrentTarget(entity);
		// Target switching is locked so the new entity stays selected while it is moved, until
		// confirm or cancel unlocks it.
		Control.enableTargetChange = false;
		ControlMoveTarget.Enable();
		GuiActions.ConfirmButtonHandler += OnConfirmButton;
		GuiActions.CancelButtonHandler += OnCancelButton;
		GuiActions.Display(true, true);
	}

	public void OnConfirmButton()
	{
		Sound.PlaySound("put");
		// Pays for one item named after the placed object.
		PlayerItems.BuyItem(this, Control.currentTarget.name, 1);
		// A state component, if present, is unfrozen and refreshed only once the placement is
		// confirmed.
		if(Control.currentTargetEntity.state)
		{
			Control.currentTargetEntity.state.frozen = false;
			Control.currentTargetEntity.state.UpdateState();
		}
		Control.enableTargetChange = true;
		Control.instance.ChangeCurrentTarget(null);
		// Both handlers are removed on confirm and on cancel, so the next placement does not stack
		// a second subscription.
		GuiActions.ConfirmButtonHandler -= OnConfirmButton;
		GuiActions.CancelButtonHandler -= OnCancelButton;
	}

	public void OnCancelButton()
	{
		Entities.DestroyEntity(Control.currentTarget);
		Control.enableTargetChange = true;
		Control.instance.ChangeCurrentTarget(null);
		GuiActions.ConfirmButtonHandler -= OnConfirmButton;
		GuiActions.CancelButtonHandler -= OnCancelButton;
	}

	public void OnPaymentComplete()
	{
		display = false;
		StartCoroutine(PlayerCharacterControl.Action("level_up"));
	}
}
