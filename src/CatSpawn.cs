/*
 * At start, removes this object by sending the Destroy message to its own components once the
 * named quest is completed.
 */
using UnityEngine;

public class CatSpawn : MonoBehaviour
{
	public string requiredQuestName = "ISLAND_1_BOAT";

	private void Start()
	{
		PlayerQuest quest = PlayerQuests.GetPlayerQuest(requiredQuestName);

		if(quest != null && quest.completed)
		{
			SendMessage("Destroy");
		}
	}
}
