/*
 * Owns the player's character instance and static helpers for loading, placing, acting and
 * sitting. Load creates the character entity from characterName, caches its CharacterControl and
 * points the camera at it. Action locks Control input for the given delay while the animation and
 * sound play. Sit pins the character to a spawn point on every physics step with Control turned
 * off, until StandUp ends it.
 */
using UnityEngine;
using System.Collections;

public class PlayerCharacterControl : MonoBehaviour {
	public string characterName;
	
	public GameObject character;
	public CharacterControl characterManager;
	public string defaultAction = "action";
	public string currentAction = string.Empty;
	
	public static PlayerCharacterControl instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}

	public static void Load()
	{
		JSONObject data = new JSONObject();
		data.AddField("asset", instance.characterName);
		instance.character = Entities.LoadEntity(data, false, false);
		instance.characterManager = instance.character.GetComponent<CharacterControl>();
		
		// Камера и управление
		IsoCameraFollow.SetTarget(instance.character.transform);
	}
	
	public static Transform SetToSpawnPoint(string spawnPointName) {
		if (!instance.characterManager)
			return null;
		
		// StandUp ends sitting and turns Control back on before the teleport; StopCoroutine with a
		// name only stops coroutines that were started by that name.
		StandUp();

		GameObject spawnPoint = GameObject.Find(spawnPointName);
		if (spawnPoint) {
			instance.characterManager.Teleport(spawnPoint.transform);
			instance.character.transform.eulerAngles = spawnPoint.transform.eulerAngles;
			return spawnPoint.transform;
		}
		
		return null;
	}
	
	public static IEnumerator Action(string action, float delay = 1f)
	{
		// Use default action when none is given
		if (action == string.Empty)
			action = instance.defaultAction;

		instance.currentAction = action;
		
		// Movement stops so the action plays in place.
		instance.characterManager.StopMovement();

		Control.enableControl = false;
		instance.characterManager.Play(action);
		
		// Sound
		Sound.PlaySound(action, delay);

		// Eases the model toward the last target point once, at the start of the action.
		instance.characterManager.LookAtTargetPoint(true);

		yield return new WaitForSeconds(delay);
		
		instance.characterManager.Idle();
		Control.enableControl = true;
		
		instance.currentAction = string.Empty;
	}

	// Set character to spawn point and play animation
	public static IEnumerator Sit(string spawnPointName, string animationName = "sit")
	{
		// Get spawn point
		Transform spawnPoint = SetToSpawnPoint(spawnPointName);
		
		// Play animation
		instance.characterManager.Play(animationName);
		
		// Disable control
		Control.Disable();
		instance.currentAction = "sit";
		
		// Force character on chair
		while (spawnPoint != null) {
			instance.characterManager.Teleport(spawnPoint);
			yield return new WaitForFixedUpdate();
		}
	}
	
	// Stop character actions
	public static void StandUp()
	{
		instance.StopCoroutine("Sit");
		instance.characterManager.Idle();
		Control.Enable();
		instance.currentAction = string.Empty;
	}
}
