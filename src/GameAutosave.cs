/*
 * Autosaves on a timer: Update accumulates time and calls SaveNow once it passes timer. It also
 * sets allowSaveNow once more than minTime has passed since the last reset, which the top panel
 * uses to enable its save button.
 */
using UnityEngine;

public class GameAutosave : MonoBehaviour
{
	public static GameAutosave instance;
	public bool enableSave = true;
	public float timer = 10;
	public float minTime = 5;
	public static bool allowSaveNow = false;

	/// <summary>
	/// Static, so manual saves through the static SaveNow reset the same counter that Update
	/// advances.
	/// </summary>
	private static float currentTimer = 0;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if(currentTimer > timer)
		{
			SaveNow();
		}
		else
		{
			currentTimer += Time.deltaTime;
		}

		if(currentTimer > minTime)
		{
			allowSaveNow = true;
		}
		else
		{
			allowSaveNow = false;
		}
	}

	public static void SaveNow()
	{
		if( ! instance.enableSave) return;

		// Skipped while a scene is loading, when the scene type forbids saving, or while a window,
		// character action or item drop is active.
		if(Scenes.loadedSceneType.allowSave && ! Scenes.loadNow && GuiWindow.CanDisplay())
		{
			Profile.Save();
		}

		// Reset even when nothing was saved, so a skipped autosave waits a full period before
		// trying again.
		currentTimer = 0;
	}
}
