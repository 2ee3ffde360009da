using System;
using UnityEngine;

/// <summary>
/// One island entry configured in the Inspector. requiredQuest is a runtime cache filled from
/// requiredQuestName and is not serialized, and completed is set when the player flies to the
/// island and cleared by ResetIslands.
/// </summary>
[Serializable]
public class GuiMapButton {
	public Texture2D texture;
	public Rect rect;
	public string scene;
	public int requiredLevel;
	public string requiredQuestName;

	[NonSerialized]
	public PlayerQuest requiredQuest;
	public bool completed;
	public bool enabled = true;
}

public class GuiMap : GuiWindow {
	public GUIStyle wndSkin;
	public GUIStyle buttonStyle;

	public GuiMapButton[] buttons;

	public Texture2D playerMarkerTexture;
	private Rect markerRect;

	public static GuiMap instance;

	/// <summary>
	/// True at start and after each Display, so markerRect is computed once per opening, from the
	/// button whose scene matches the current scene.
	/// </summary>
	private bool updateMarker = true;

	void Awake () {
		instance = this;
	}

	public static void Display () {
		instance.display = true;
		instance.updateMarker = true;

		ResetIslands();
	}

	// Сброс завершенности можно островов при возвращении на главный остров.
	static void ResetIslands () {
		if ( Scenes.loadedSceneType.name == "main" ) {
			foreach ( GuiMapButton guiMapButton in instance.buttons ) {
				guiMapButton.completed = false;
			}
		}
	}

	void OnGUI () {
		if ( display == false ) {
			return;
		}

		if ( GuiWindow.CanDisplay() == false ) {
			return;
		}
	
		// Opening the quest window closes the map.
		if ( GuiQuests.instance.display ) {
			display = false;
		}

		ModalBackground(true);
		wndRect = GUI.Window(wndId,wndRect,OnWnd,string.Empty,wndSkin);
	}
	
	void OnWnd (int windowID) {
		// Saved so that each button's disabling can be undone after it is drawn, restoring
		// whatever state the caller had.
		bool guiEnabled = GUI.enabled;

		foreach ( GuiMapButton guiMapButton in buttons ) {
			string buttonText = "<size=18>"+Language.GetValue(guiMapButton.scene)+"</size>";

			// Checks run in order: disabled island, already completed, level too low, then
			// required quest. Only the first failing check adds its text, and the button for the
			// current scene is never disabled.
			if ( Scenes.loadedSceneType.name != guiMapButton.scene ) {
				if ( ! guiMapButton.enabled ) {
					buttonText += "\n "+Language.GetValue("COMING_SOON");
					GUI.enabled = false;
				} else if ( guiMapButton.completed ) {
					buttonText += "\n "+Language.GetValue("ISLAND_COMPLETED");
					GUI.enabled = false;
				} else if ( guiMapButton.requiredLevel > Player.instance.level ) {
					buttonText += "\n "+Language.GetValue("REQUIRED_LEVEL")+guiMapButton.requiredLevel;
					GUI.enabled = false;
				} else if ( guiMapButton.requiredQuestName != string.Empty ) {
					bool questCompleted = false;
					// The lookup is cached on the button; if it returns null, it is tried again
					// next frame and the button stays disabled.
					if ( guiMapButton.requiredQuest == null ) {
						guiMapButton.requiredQuest = PlayerQuests.GetPlayerQuest(guiMapButton.requiredQuestName);
					}
					if ( guiMapButton.requiredQuest != null && guiMapButton.requiredQuest.completed ) {
						questCompleted = true;
					}
					if ( ! questCompleted ) {
						buttonText += "\n "+Language.GetValue("REQUIRED_QUEST");
						GUI.enabled = false;
					}
				}
			}

			if ( GUI.Button (guiMapButton.rect,new GUIContent(buttonText,guiMapButton.texture),buttonStyle) ) {
				// Clicking the current island only closes the map; clicking another one marks it
				// completed, advances the dragon's state and broadcasts OnFly with the target
				// scene.
				if ( Scenes.loadedSceneType.name == guiMapButton.scene ) {
					display = false;
				} else {
					guiMapButton.completed = true;

					Entity dragon = Entities.GetEntityByName("dragon");

					dragon.state.NextState();

					dragon.BroadcastMessage("OnFly",guiMapButton.scene);

					display = false;
				}
			}
			
			GUI.enabled = guiEnabled;
			
			if ( Scenes.loadedSceneType.name == guiMapButton.scene ) {
				if ( updateMarker ) {
					// Centres the marker on the button; with rect x 100, width 80 and a
					// 32-pixel-wide texture, x is 100 + 40 - 16 = 124.
					markerRect = new Rect (guiMapButton.rect.x+guiMapButton.rect.width/2-playerMarkerTexture.width/2,guiMapButton.rect.y+guiMapButton.rect.height/2-playerMarkerTexture.height/2,playerMarkerTexture.width,playerMarkerTexture.height);
					updateMarker = false;
				}
				
				GUI.Label(markerRect,playerMarkerTexture);
			}
		}

		GUI.DragWindow();
	}
}
