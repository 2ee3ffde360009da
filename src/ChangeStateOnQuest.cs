using UnityEngine;
using System.Collections;

// Change state if required quest completed

public class ChangeStateOnQuest : MonoBehaviour
{
	public string requiredQuestName = "";
	public string stateName = "disable";

	private IEnumerator Start()
	{
		// Waits until the game has started, so the player's quests are loaded.
		while( ! Gui.display)
		{
			yield return null;
		}

		PlayerQuest quest = PlayerQuests.GetPlayerQuest(requiredQuestName);

		if(quest != null && quest.completed)
		{
			EntityState entityState = GetComponent<EntityState>();
			if(entityState != null && entityState.currentState.name != stateName)
			{
				entityState.ChangeState(stateName);
			}
		}
	}
}
