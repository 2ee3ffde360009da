using UnityEngine;
using System.Collections;

public class GameQuit : MonoBehaviour
{
	public Texture2D quitPicture;
	public Texture2D likePicture;

	public static GameQuit instance;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// GetKeyDown fires once per press, so a held key asks once.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Dialog();
		}
	}

	public static void Dialog()
	{
		GuiDialog.YesNoDialog("DIALOG_QUIT_TITLE", "DIALOG_QUIT", instance.quitPicture, instance.OnQuitAnswer);
	}

	private void OnQuitAnswer(bool answer)
	{
		if(answer)
		{
			// The rating request appears only until the player has agreed once.
			if( ! PlayerPrefs.HasKey("like"))
			{
				GuiDialog.YesNoDialog("DIALOG_LIKE_TITLE", "DIALOG_LIKE", instance.likePicture, instance.OnLikeAnswer);
			}
			else
			{
				StartCoroutine(Quit());
			}
		}
	}

	private void OnLikeAnswer(bool answer)
	{
		if(answer)
		{
			PlayerPrefs.SetString("like", "true");
			Application.OpenURL("market://details?id=com.example.game");
		}

		StartCoroutine(Quit());
	}

	public static IEnumerator Quit()
	{
		Console.Log("Init Game Quit");

		Flurry.Save();
		// Waits a frame after flushing analytics and after saving, before the app closes. Started
		// from the dialog, the first wait ends only the dialog's frame, whose window blocks saving.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		GameAutosave.SaveNow();

		yield return new WaitForEndOfFrame();
		Application.Quit();
		print("Quit Game");
	}
}
