/*
 * Lists the player's items from the fourth onward as slots wrapped into rows, with unpack buttons.
 * OnAddEntity places a new entity at the player character, locks target changes, starts move mode
 * and shows GuiActions in confirm mode. Confirm removes one item of that name and unfreezes the
 * entity, while cancel destroys it. Both then unsubscribe their handlers and release the target.
 */
using UnityEngine;

public class GuiInventory : GuiWindow
{	
	private Vector2 scroll;
	
	public static GuiInventory instance;
	
	void Awake ()
	{
		instance = this;
	}
	
	void OnGUI ()
	{
		Wnd(OnWnd);
	}
	
	void OnWnd (int windowID)
	{	
		WndTitle("INVENTORY");
		
		GUILayout.BeginVertical();
		scroll = GUILayout.BeginScrollView(scroll, false, true);
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		int offset = 0;
		for (int i = 0; i < PlayerItems.instance.playerItems.Count; i++)
		{
			// Items 0 to 2 are the ones GuiBottomPanel binds to its slots, so they are skipped
			// here.
			if (i < 3) continue;
			PlayerItem playerItem = (PlayerItem)PlayerItems.instance.playerItems[i];
			string bottomText = playerItem.count.ToString();
			// Usage-based items hide the count, because their usage bar shows it.
			if (playerItem.type.maxUsage != 0) bottomText = string.Empty;
			GuiItemSlotElement.PlayerItem(this, playerItem.type, bottomText, false, playerItem, true);
			offset += GuiItemSlotElement.instance.slotWidth;
			// A new row starts once the next slot would not fit with a 40-pixel margin. For
			// example, with a window width of 600 and slot width of 100, the limit is 460, so a
			// row breaks after five slots (offset 500).
			if (offset > wndRect.width - GuiItemSlotElement.instance.slotWidth - 40)
			{
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				offset = 0;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		CloseButton("OK");
		GUILayout.EndVertical();
	}
	
	public void OnAddEntity (GameObject entity)
	{
		display = false;
		entity.transform.position = PlayerCharacterControl.instance.character.transform.position;
		Control.instance.ChangeCurrentTarget(entity);
		Control.enableTargetChange = false;
		ControlMoveTarget.Enable();
		// Handlers are attached before GuiActions shows its confirm buttons, because those buttons
		// invoke the events directly.
		GuiActions.ConfirmButtonHandler += OnConfirmButton;
		GuiActions.CancelButtonHandler += OnCancelButton;
		GuiActions.Display(true, true);
	}
	
	public void OnConfirmButton ()
	{
		// The item removed is the one named by the target GameObject's name.
		PlayerItems.RemoveItem(Control.currentTarget.name, 1);
		if (Control.currentTargetEntity.state)
		{
			Control.currentTargetEntity.state.frozen = false;
			Control.currentTargetEntity.state.UpdateState();
		}
		Control.enableTargetChange = true;
		Control.instance.ChangeCurrentTarget(null);
		GuiActions.ConfirmButtonHandler -= OnConfirmButton;
		GuiActions.CancelButtonHandler -= OnCancelButton;
	}
	
	public void OnCancelButton ()
	{
		Entities.DestroyEntity(Control.currentTarget, true);
		Control.enableTargetChange = true;
		Control.instance.ChangeCurrentTarget(null);
		GuiActions.ConfirmButtonHandler -= OnConfirmButton;
		GuiActions.CancelButtonHandler -= OnCancelButton;
	}
}
