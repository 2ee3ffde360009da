using UnityEngine;

// Change state if required quest completed

public class ChangeStateOnQuest : MonoBehaviour
{
	public string requiredQuestName = "";
	public string stateName = "disable";

	private void Start()
	{
		PlayerQuest quest = PlayerQuests.GetPlayerQuest(requiredQuestName);

		if(quest != null && quest.completed)
		{
			EntityState entityState = GetComponent<EntityState>();
			// Compares the component's object name, not its current state name.
			if(entityState != null && entityState.name != stateName)
			{
				entityState.ChangeState(stateName);
			}
		}
	}
}
