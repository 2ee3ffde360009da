/*
 * Boots the game in order: Mage init, profile and player, items after a frame, characters, then
 * the main scene if a profile exists or the start scene if not, then quests, and only after that
 * the GUI and controls. ChangeScene is also the shared scene switcher for later calls. firstLoad
 * makes its first call skip the transition screen, the new-quest check and re-enabling controls,
 * because StartGame does those itself.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour
{
	public static Game instance;

	public string profileName = "player";

	// Control flags
	private bool firstLoad = true;

	private void Start()
	{
		instance = this;

		// Start Game Process
		StartCoroutine(StartGame());
	}

	public IEnumerator StartGame()
	{
		// Load Mage
		yield return StartCoroutine(Mage.Init());

		// Load Profile and player
		bool profileExists = Profile.Load(profileName);
		Player.Unserialize();

		// User Items
		yield return new WaitForEndOfFrame();
		PlayerItems.Unserialize();

		// Player Entities Load
		PlayerCharacterControl.Load();

		// Load Level
		if(profileExists)
		{
			yield return StartCoroutine(ChangeScene("main"));
		}
		else
		{
			yield return StartCoroutine(ChangeScene("start"));
		}

		// Quests
		PlayerQuests.Unserialize();
		
		GuiChangeScreen.Hide();
		
		yield return new WaitForSeconds(0.3f);

		Gui.Display();
		
		Control.Enable();

		yield return new WaitForSeconds(5);
		// An ad is shown five seconds after start, and only for an existing profile with no
		// recorded payments.
		if(profileExists && Player.instance.payments == 0)
		{
			Flurry.DisplayAd();
		}
	}

	public IEnumerator ChangeScene(string sceneName = "main", string spawnPoint = "SpawnPoint")
	{
		Control.Disable();

		// Later scene changes show the transition screen and wait 0.4 s before loading, then hide
		// it and wait again before checking for new quests.
		if( ! firstLoad)
		{
			GuiChangeScreen.Show();
			yield return new WaitForSeconds(0.4f);
		}

		yield return instance.StartCoroutine(Scenes.LoadScene(sceneName));

		// Set character position
		PlayerCharacterControl.SetToSpawnPoint(spawnPoint);

		if( ! firstLoad)
		{
			GuiChangeScreen.Hide();
			yield return new WaitForSeconds(0.4f);
			PlayerQuests.CheckNewQuests();
		}

		if( ! firstLoad)
		{
			Control.Enable();
		}

		// Cleared only at the end, so a first load that is still in progress also counts as first
		// for a change started during it.
		firstLoad = false;
	}
}
