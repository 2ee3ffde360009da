/*
 * Quest tracker UI. GuiQuest holds the display data for one PlayerQuest. When PlayerQuests raises
 * its update or complete events, OnQuestUpdate refreshes the static quests list, chooses one quest
 * to pop up, and triggers a mail check if any uncompleted mail quest exists. YieldDisplay waits
 * until the window can be shown and then calls Display. OnGUI draws a column of quest icon buttons
 * while Gui.display is set, and OnWnd either completes a completable quest or acknowledges a new
 * one.
 */
using UnityEngine;
using System.Collections;

public class GuiQuest {
	public PlayerQuest playerQuest;
	public Texture2D icon;
	public string title;
	public string text;
	public bool canBeCompleted;
	public bool isEmpty;
}

public class GuiQuests : GuiWindow {
	public Texture2D questIcon;
    public Texture2D newQuestIcon;
    public Texture2D completedQuestIcon;
	public GUIStyle buttonStyle;
	public GUIStyle rewardStyle;
	
	/// <summary>
	/// Static and also read by GuiMailbox, which casts entries to GuiQuest; it is created in Awake,
	/// so it is null until then, which is why QuestsList checks for null.
	/// </summary>
	public static ArrayList quests;
	
	private GuiQuest currentQuest;

	public static GuiQuests instance;

	void Awake () {
		instance = this;
		
		quests = new ArrayList();
		
		PlayerQuests.QuestsUpdateEvent += OnQuestUpdate;
		PlayerQuests.QuestsCompleteEvent += OnQuestUpdate;
	}
	
	void OnQuestUpdate () {
		GuiQuest displayQuest = null;
		bool checkMails = false;
		foreach ( PlayerQuest playerQuest in PlayerQuests.playerQuests ) {
			GuiQuest guiQuest = null;
			foreach ( GuiQuest existingQuest in quests ) {
				// Entries are matched by quest type name, and with duplicate names the last match
				// wins. Reusing the entry keeps its identity, which Display and QuestsList compare
				// against currentQuest.
				if ( existingQuest.playerQuest.questType.name == playerQuest.questType.name ) {
					guiQuest = existingQuest;
				}
			}
			if ( guiQuest == null ) {
				guiQuest = new GuiQuest();
				quests.Add (guiQuest);
			}

			guiQuest.playerQuest = playerQuest;
			guiQuest.title = Language.GetValue("QUEST_"+playerQuest.questType.name+"_TITLE");
			guiQuest.text = Language.GetValue("QUEST_"+playerQuest.questType.name);
			guiQuest.canBeCompleted = playerQuest.CanBeCompleted();

			// A quest with no reward items is marked empty; the window then hides the rewards row
			// and labels the completion button OK instead of COMPLETE.
			if ( guiQuest.playerQuest.questType.rewardItems.Length == 0 ) {
				guiQuest.isEmpty = true;
			}

			// Icon priority: the quest type's own icon, then the new icon, then the completable
			// icon, then the default.
			if ( guiQuest.playerQuest.questType.icon != null ) {
				guiQuest.icon = guiQuest.playerQuest.questType.icon;
			} else if ( guiQuest.playerQuest.isNew ) {
				guiQuest.icon = newQuestIcon;
			} else if ( guiQuest.canBeCompleted ) {
				guiQuest.icon = completedQuestIcon;
			} else {
				guiQuest.icon = questIcon;
			}

			// The displayQuest == null test keeps the first qualifying quest in PlayerQuests
			// order; mail quests and completed quests never pop up.
			if ( ! guiQuest.playerQuest.completed && ! guiQuest.playerQuest.questType.isMail && displayQuest == null ) {
				if ( guiQuest.canBeCompleted || guiQuest.playerQuest.isNew ) {
					displayQuest = guiQuest;
				}
			}

			if ( ! guiQuest.playerQuest.completed && guiQuest.playerQuest.questType.isMail ) {
				checkMails = true;
			}
		}

		if ( checkMails ) {
			Mailbox.CheckMails (false);
		}
		
		if ( instance != null && displayQuest != null ) {
			StartCoroutine( YieldDisplay (displayQuest) );
		}
	}

	/// <summary>
	/// The delay is 0.1 if the window was already open when this started, otherwise 1.0. The loop
	/// waits frame by frame until the window is closed and CanDisplay allows it, then checks again
	/// that the quest was not completed in the meantime.
	/// </summary>
	public IEnumerator YieldDisplay (GuiQuest displayQuest) {
		float delay = 1.0f;

		if ( display == true ) {
			delay = 0.1f;
		}
	
		while ( display == true || ! CanDisplay() ) {
			yield return new WaitForEndOfFrame();
		}
		
		if ( ! displayQuest.playerQuest.completed ) {
			Display(displayQuest,delay);
		}
	}

	public void Display (GuiQuest quest, float delay) {
		// A repeat request for the same quest is ignored while animatedShow is set.
		if ( currentQuest == quest && animatedShow ) {
			return;
		}
		
		currentQuest = quest;
		
		if ( currentQuest != null ) {
			wndIcon = currentQuest.icon;

			wndRect.height = 400;
			OnResize();

			// A delay above 0.1, such as the 1.0 from YieldDisplay, uses AnimatedShow(0.1). A
			// delay of 0.1 or less, including the 0 used by the icon list, goes to DelayedDisplay
			// with that delay.
			if ( delay > 0.1f ) {
				StartCoroutine( AnimatedShow(0.1f) );
			} else {
				StartCoroutine( DelayedDisplay(delay) );
			}
		}
	}

	void OnGUI() {
		if ( Gui.display ) {
			QuestsList();
		}
	
		Wnd (OnWnd,false);
	}

	void OnWnd (int windowID) {
		WndTitle (currentQuest.title);
		
		GUILayout.BeginVertical();
		// A completable quest with rewards shows the generic completed text instead of its own
		// description.
		if ( currentQuest.canBeCompleted && ! currentQuest.isEmpty ) {
			GUILayout.Label( Language.GetValue("QUEST_COMPLETED") );
		} else {
			GUILayout.Label(currentQuest.text);
		}

		if ( currentQuest.playerQuest.questType.picture != null ) {
			GUILayout.Label(currentQuest.playerQuest.questType.picture);
		}

		if ( ! currentQuest.isEmpty ) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label( Language.GetValue("QUEST_REWARDS"), rewardStyle );

			foreach ( ItemPrice itemPrice in currentQuest.playerQuest.questType.rewardItems ) {
				GUILayout.Label( new GUIContent(itemPrice.count.ToString(),itemPrice.GetItemType().icon),rewardStyle );
			}

			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();
		}
			
		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if ( currentQuest.canBeCompleted ) {
			string okText = Language.GetValue("COMPLETE");
			if ( currentQuest.isEmpty ) {
				okText = Language.GetValue("OK");
			}
			if ( GUILayout.Button(okText,GUILayout.Width(200.0f),GUILayout.Height(50)) ) {
				PlayerQuests.CompleteQuest(currentQuest.playerQuest,true);

				StartCoroutine( AnimatedHide () );

				Sound.PlaySound ("success",0f);
			}
		} else {
			if ( GUILayout.Button(Language.GetValue("OK"),GUILayout.Width(200.0f),GUILayout.Height(50)) ) {
				// Acknowledging clears isNew and switches the new-quest icon back to the default,
				// so the list button stops marking the quest as new.
				currentQuest.playerQuest.isNew = false;

				if ( currentQuest.icon == newQuestIcon ) {
					currentQuest.icon = questIcon;
				}

				StartCoroutine( AnimatedHide() );

				Sound.PlaySound ("click",0f);
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}

	void QuestsList () {
		if ( quests == null ) {
			return;
		}

		GUILayout.BeginArea(new Rect (10,100,100,500));

		for ( int i=0; i<quests.Count; i++ ) {
			GuiQuest guiQuest = quests[i] as GuiQuest;
			// An entry that is not a GuiQuest stops the list early.
			if ( guiQuest == null ) {
				break;
			}

			if ( guiQuest.playerQuest.completed ) {
				continue;
			}

			if ( guiQuest.playerQuest.questType.isMail ) {
				continue;
			}

			if ( GUILayout.Button(guiQuest.icon,buttonStyle) ) {
				// Clicking the icon of the quest already on screen does nothing; any other click
				// shows that quest straight away with delay 0.
				if ( display && currentQuest != guiQuest ) {
					Display(guiQuest,0.0f);
				} else if ( ! display ) {
					Display(guiQuest,0.0f);
				}
			}
		}

		GUILayout.EndArea();
	}
}
