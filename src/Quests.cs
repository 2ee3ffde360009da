/*
 * Holds every quest type, as filled by QuestsTable.Load. GetQuestType finds one by name with a
 * linear scan and returns null when none matches.
 */
using UnityEngine;

public class Quests : MonoBehaviour
{
	public QuestType[] types;
	
	public static Quests instance;
	
	void Awake() { instance = this; }

	public static QuestType GetQuestType(string questName)
	{
		foreach (QuestType type in instance.types) {
			if (type.name == questName) {
				return type;
			}
		}
		return null;
	}
}
