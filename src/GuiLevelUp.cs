/*
 * Shows a level-up window whenever Player.LevelUpEvent fires. Display counts the shop types whose
 * requiredLevel equals the player's current level, starts the "level_up" action for 1 second, and
 * starts DelayedDisplay with 2 seconds. OnWnd draws the level number and, only when that count is
 * positive, a row of slots for the same matching types.
 */
using UnityEngine;

public class GuiLevelUp : GuiWindow {
	public GUIStyle levelStyle;
	
	private int newItemsCount;

	public static GuiLevelUp instance;

	void Awake() {
		instance = this;
		// Subscribed once in Awake, so Display runs on every level-up event from then on.
		Player.LevelUpEvent += Display;
	}

	void Display() {
		// The count is stored when the event fires, and OnWnd only uses it to decide whether to
		// draw the new-items row; for example, two shop types with requiredLevel 5 at level 5 give
		// 2.
		newItemsCount = GetNewItemsCount();
		
		StartCoroutine( PlayerCharacterControl.Action("level_up",1.0f) );
		
		StartCoroutine( DelayedDisplay (2.0f) );
	}

	int GetNewItemsCount() {
		int newItems = 0;
		for ( int i=0; i<Shop.instance.types.Length; i++ ) {
			if ( Shop.instance.types[i].requiredLevel == Player.instance.level) {
				newItems ++;
			}
		}
		return newItems;
	}

	void OnGUI() {
		Wnd (OnWnd,true);
	}

	void OnWnd (int windowID) {
		WndTitle("LEVEL_UP_TITLE");

		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label (Player.instance.level.ToString(),levelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		if ( newItemsCount > 0 ) {
			GUILayout.Label( Language.GetValue("LEVEL_UP_NEW") );
			GUILayout.BeginHorizontal(Gui.boxStyle);
			GUILayout.FlexibleSpace();
			// Uses the same equality test as GetNewItemsCount, so the slots drawn are the types
			// that were counted.
			for ( int i=0; i<Shop.instance.types.Length; i++ ) {
				if ( Shop.instance.types[i].requiredLevel == Player.instance.level) {
					ItemType itemType = Shop.instance.types[i].GetItemType();
					GuiItemSlotElement.SimpleSlot(this,itemType,string.Empty,false,1);
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.FlexibleSpace();

		GUILayout.EndVertical();
		
		CloseButton("OK");
	}
}
