using UnityEngine;

// Game console commands. Type this to Console Window
public class GameConsole : MonoBehaviour
{
	public static GameConsole instance;

	private void Awake()
	{
		instance = this;
	}

	// Commands

	// Save current game
	private void ConsoleSave()
	{
		Profile.Save();
	}

	// Reset profile and start new game
	private void ConsoleReset()
	{
		Profile.Delete(Player.instance.profile);
		// Reloads the first scene so the game starts again from the deleted profile.
		Application.LoadLevel(0);
	}

	// Change scene and set player position to spawn point
	private void ConsoleChangeScene(string[] args)
	{
		if(args.Length > 1)
		{
			// The optional second argument is the spawn point name.
			StartCoroutine(Game.instance.ChangeScene(args[0], args[1]));
		}
		else
		{
			StartCoroutine(Game.instance.ChangeScene(args[0]));
		}
	}

	// Add new entity to saves
	private void ConsoleAddEntity(string[] args)
	{
		JSONObject entityJSON = new JSONObject();
		
		entityJSON.AddField("asset", args[0]);
		entityJSON.AddField("positionX", 0);
		entityJSON.AddField("positionY", 0);
		entityJSON.AddField("positionZ", 0);
		
		PlayerEntities.AddEntity(this, entityJSON);
	}

	// Add item to inventory
	private void ConsoleAddItem(string[] args)
	{
		Console.Log("Add item " + args[0]);
		int count = 1;
		// Count defaults to 1; a non-numeric value makes int.Parse throw.
		if(args.Length > 1) count = int.Parse(args[1]);

		PlayerItems.AddItem(args[0], count);
	}
}
