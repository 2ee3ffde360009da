/*
 * Draws a foldable button panel in the top-right corner with save, sound, music and quit buttons.
 * When folded, only the toggle button at the panel's bottom stays on screen. Unfolding slides the
 * panel down to y 0, and pressing any button folds it again. Every frame, the button icons and
 * enabled states are set from the sound settings, the scene type and the autosave cooldown.
 */
using UnityEngine;
using System.Collections;

/**
 * Button of the top panel.
 */
[System.Serializable]
public class GuiTopButton
{
	/// <summary>
	/// Matched by GuiTopPanel against "save", "sound", "music" and "quit"; for sound and music,
	/// icon is overwritten each frame with onIcon or offIcon.
	/// </summary>
	public string name;
	public Texture2D icon;
	public Texture2D onIcon;
	public Texture2D offIcon;
}

/**
 * GUI panel with top right corner buttons.
 */
public class GuiTopPanel : MonoBehaviour
{
	public Rect panelRect;
	public GUIStyle panelStyle;
	public GUIStyle buttonStyle;
	public GUIStyle visibleButton;

	public GuiTopButton[] buttons;

	public static GuiTopPanel instance;

	public bool fold = true;  // Status

	void Awake()
	{
		instance = this;
	}

	private void OnResize()
	{
		// Pinned 10 px from the right edge. When folded, the panel is raised so only the toggle's
		// fixed height stays visible: a height of 300 with a 40 px button gives y = -260.
		panelRect = new Rect(Screen.width - panelRect.width - 10, 0, panelRect.width, panelRect.height);

		if(fold)
		{
			panelRect.y -= panelRect.height - visibleButton.fixedHeight;
		}
	}

	void OnGUI()
	{
		if( ! Gui.display) return;

		GUILayout.BeginArea(panelRect, panelStyle);

		// Buttons
		if(! fold)
		{
			// Saved once and restored after every button, so a disabled save or music button does
			// not disable the buttons after it or the toggle.
			bool guiEnabled = GUI.enabled;

			foreach(GuiTopButton button in buttons)
			{
				if(button.name == "save")
				{
					if(! Scenes.loadedSceneType.allowSave || ! GameAutosave.allowSaveNow)
					{
						GUI.enabled = false;
					}

				}
				else if(button.name == "sound")
				{
					if(Sound.soundEnabled)
					{
						button.icon = button.onIcon;
					}
					else
					{
						button.icon = button.offIcon;
					}
				}
				else if(button.name == "music")
				{
					// The music button is disabled while sound as a whole is off.
					if( ! Sound.soundEnabled)
					{
						GUI.enabled = false;
					}

					if(Sound.musicEnabled)
					{
						button.icon = button.onIcon;
					}
					else
					{
						button.icon = button.offIcon;
					}
				}

				if(GUILayout.Button(button.icon, buttonStyle))
				{
					if(button.name == "save")
					{
						GameAutosave.SaveNow();
					}
					else if(button.name == "sound")
					{
						Sound.soundEnabled = ! Sound.soundEnabled;
						Sound.Setup();
					}
					else if(button.name == "music")
					{
						Sound.musicEnabled = ! Sound.musicEnabled;
						Sound.Setup();
					}
					else if(button.name == "quit")
					{
						GameQuit.Dialog();
					}

					// Any button press folds the panel after its action runs.
					Fold();
				}

				GUI.enabled = guiEnabled;
			}
		}

		// Swith Button
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("", visibleButton))
		{
			// The toggle inverts fold: folding snaps the panel up at once, and unfolding slides it
			// down.
			Fold( ! fold);
		}

		GUILayout.EndArea();
	}

	private void Fold(bool enable = true)
	{
		fold = enable;
		if(fold)
		{
			OnResize();
		}
		else
		{
			StartCoroutine(SlideUp());
		}
	}

	private IEnumerator SlideUp()
	{
		// Moves the panel down at 1000 px per second until it reaches the top edge, then clamps it
		// to exactly 0.
		while(panelRect.y < 0)
		{
			panelRect.y += Time.deltaTime * 1000;
			yield return new WaitForEndOfFrame();
		}
		panelRect.y = 0;
	}
}
