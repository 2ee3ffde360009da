/*
 * Mailbox window plus a new-mail notice button. OnGUI hides the window outside the "main" scene,
 * draws the notice button while Mailbox.isNew is set, and passes OnWnd to Wnd. OnWnd lists the
 * uncompleted mail-type quests from the shared GuiQuests.quests list, showing each one's required
 * items against the player's counts and its rewards. It allows sending only when every requirement
 * is met, and sending starts Mailbox.SendMail and closes the window.
 */
using UnityEngine;

public class GuiMailbox : GuiWindow {
	public Texture2D mailIcon;
	public GUIStyle mailStyle;

	Vector2 scroll;

	public static GuiMailbox instance;

	void Awake () {
		instance = this;
	}

	void OnGUI () {
		// The null check lets this guard pass before any scene has been loaded.
		if ( Scenes.loadedScene != null && Scenes.loadedScene.name != "main" ) {
			display = false;
			return;
		}

		if ( Mailbox.isNew ) {
			if ( GUI.Button (new Rect(Screen.width/2-120,10,300,50), new GUIContent(Language.GetValue("MAILBOX_NEW_MESSAGE"),mailIcon),mailStyle) ) {
				Mailbox.instance.OnClick();
			}
		}

		Wnd (OnWnd,false);
	}
	
	void OnWnd (int windowID) {
		WndTitle ("MAILBOX");

		// Cleared every time the window body draws, so the notice button disappears once the
		// mailbox has been opened; each listed quest is likewise marked as no longer new.
		Mailbox.isNew = false;

		GUILayout.BeginVertical();

		scroll = GUILayout.BeginScrollView(scroll,false,true);

		for ( int i=0; i<GuiQuests.quests.Count; i++ ) {
			GuiQuest guiQuest = GuiQuests.quests[i] as GuiQuest;
			
			if ( ! guiQuest.playerQuest.questType.isMail || guiQuest.playerQuest.completed ) {
				continue;
			}

			guiQuest.playerQuest.isNew = false;

			GUILayout.BeginVertical(Gui.boxStyle);
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();

			GUILayout.Label( "<b>"+Language.GetValue("QUEST_"+guiQuest.playerQuest.questType.name+"_TITLE")+"</b>" );
			GUILayout.Label( Language.GetValue("QUEST_"+guiQuest.playerQuest.questType.name) );

			GUILayout.EndVertical();

			GUILayout.Label( guiQuest.playerQuest.questType.icon );

			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal(Gui.boxStyle,GUILayout.ExpandHeight(false));
			GUILayout.FlexibleSpace();

			bool isOk = true;

			foreach ( ItemPrice itemPrice in guiQuest.playerQuest.questType.requiredItems ) {
				string count = itemPrice.GetPlayerItem().count.ToString();
				// For example, needing 5 while holding 3 shows a red "3 / 5" and disables the send
				// button for this mail.
				if ( itemPrice.count > itemPrice.GetPlayerItem().count ) {
					count = "<color=#B00000>"+count+"</color>";
					isOk = false;
				}
				count = count + " / "+itemPrice.count;
				GuiItemSlotElement.PlayerItem(this,itemPrice.GetItemType(),count,true,itemPrice.GetPlayerItem(),false);
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();

			GUILayout.Label( Language.GetValue("QUEST_REWARDS"), GuiQuests.instance.rewardStyle );

			foreach ( ItemPrice itemPrice in guiQuest.playerQuest.questType.rewardItems ) {
				GUILayout.Label( new GUIContent(itemPrice.count.ToString(),itemPrice.GetItemType().icon), GuiQuests.instance.rewardStyle );
			}

			GUILayout.FlexibleSpace();

			if ( isOk == false ) {
				GUI.enabled = false;
			}

			if ( GUILayout.Button(new GUIContent(Language.GetValue("SEND_MAIL"),Gui.instance.agreeButtonTexture), GUILayout.MinWidth(250.0f) ) ) {
				StartCoroutine( Mailbox.SendMail(guiQuest) );
				display = false;
			}

			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();

			GUILayout.EndVertical();

			// Reset at the end of every entry, so a disabled send button does not carry over to
			// the next mail in the list.
			GUI.enabled = true;
		}

		GUILayout.EndScrollView();

		CloseButton("OK");
		GUILayout.EndVertical();
	}
}
