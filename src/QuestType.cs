/*
 * Data records for quests as they are loaded from the quests table. A QuestType holds the unlock
 * conditions, the required entity states and items, and the rewards. A QuestEntity asks for count
 * events of entityName reaching stateName.
 */
using UnityEngine;
using System;

[System.Serializable]
public class QuestEntity
{
	public String entityName;
	public int count;
	public String stateName;
}

[System.Serializable]
public class QuestType
{
	public string name;
	public Texture2D icon;
	public Texture2D picture;
	public int requiredLevel;  //уровень, требуемый для получения квеста
	public string requiredQuests;  //если квест должен быть выполнен после какого-то другого
	public string requiredScenes;  //в каких локациях квест становится доступным
	public QuestEntity[] requiredEntities;      //энтити, пороля, итп, которые необходимы для выполнения квеста
	public ItemPrice[] requiredItems;           //сколько material или другх необходимо, чтобы выполнить квест
	public ItemPrice[] rewardItems;             //сколько crystals материала или энтити
	public bool isMail;
	
	/// <summary>
	/// First match wins. Returns null when the name isn't among the required entities.
	/// </summary>
	public QuestEntity GetQuestEntity(string entityName) {
		foreach (QuestEntity questEntity in requiredEntities) {
			if (questEntity.entityName == entityName) {
				return questEntity;
			}
		}
		return null;
	}
}
