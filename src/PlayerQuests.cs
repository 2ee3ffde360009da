/*
 * Tracks the player's quests. Each PlayerQuest links a QuestType to per-entity progress records.
 * CheckNewQuests adds quests once their level, prerequisite and scene conditions hold.
 * UpdateQuestEntities counts entity state events. CheckCompletedQuests raises QuestsCompleteEvent
 * for quests that are ready, and CompleteQuest marks one done, pays its rewards and unlocks
 * follow-up quests. Awake must create playerQuests before anything else runs. Unserialize needs
 * Quests.instance.types to be loaded already.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerQuest
{
	public QuestType questType;
	public ArrayList entitiesProgress;
	public bool completed = false;
	public int progress = 0;
	public bool isNew = true;
	
	public bool CanBeCompleted() {
		bool itemsReady = true;
		// Every required item must be held in at least its count.
		foreach (ItemPrice item in questType.requiredItems) {
			PlayerItem playerItem = PlayerItems.GetItem(item.typeName);
			if (playerItem != null) {
				if (item.count > playerItem.count) {
					itemsReady = false;
				}
			} else {
				itemsReady = false;
			}
		}
		
		bool entitiesReady = true;
		// Entities are ready only when every progress record is completed and there are at least
		// as many records as required entities. A quest that needs entities but has no records is
		// not ready.
		if (entitiesProgress.Count > 0) {
			foreach (PlayerQuestEntityProgress entityProgress in entitiesProgress) {
				if (!entityProgress.completed) {
					entitiesReady = false;
				}
			}
			// Required entities with no progress entry yet are not done either.
			if (entitiesProgress.Count < questType.requiredEntities.Length) {
				entitiesReady = false;
			}
		} else {
			if (questType.requiredEntities.Length > 0) {
				entitiesReady = false;
			}
		}
		
		
		if (itemsReady && entitiesReady) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// When names repeat, the last match wins. A new record takes its QuestEntity from the quest
	/// type and is null if the type doesn't list that name.
	/// </summary>
	public PlayerQuestEntityProgress GetOrCreateEntityProgess(PlayerQuest playerQuest, string entityName)
	{
		PlayerQuestEntityProgress entityProgress = null;
		foreach (PlayerQuestEntityProgress progress in entitiesProgress) {
			if (progress.questEntity.entityName == entityName) {
				entityProgress = progress;
			}
		}
		if (entityProgress == null) {
			entityProgress = new PlayerQuestEntityProgress();
			entityProgress.questEntity = playerQuest.questType.GetQuestEntity(entityName);
			entitiesProgress.Add(entityProgress);
		}
		return entityProgress;
	}
}

public class PlayerQuestEntityProgress
{
	public QuestEntity questEntity;
	public int progress = 0;
	public bool completed = false;
}

public class PlayerQuests : MonoBehaviour
{
	public String serializedQuests;
	
	public static event CallbackVoid QuestsUpdateEvent;
	public static event CallbackVoid QuestsCompleteEvent;
	
	public static ArrayList playerQuests;
	
	public static PlayerQuests instance; 	//my singletone
	
	//задача этой функции пересмотреть все активные квесты и, если они выполнены, то отправить об этом сообщение
	public static void CheckCompletedQuests() {
		// Nothing is completed here. QuestsCompleteEvent fires once for each quest that is ready
		// and not completed, and listeners are expected to call CompleteQuest. This method also
		// runs on every ItemsUpdatedEvent.
		foreach (PlayerQuest playerQuest in playerQuests) 
		{
			if (!playerQuest.completed && playerQuest.CanBeCompleted()) {
				QuestsCompleteEvent();
			}
		}
	}
	
	public static bool CheckNewQuests() {
		bool hasNew = false;
		// A quest is added when it is not held yet, the player level is high enough, its
		// prerequisite is completed and its scene rule matches. requiredQuests is compared as one
		// whole quest name.
		foreach (QuestType questType in Quests.instance.types) {
			if (IsExists(questType.name)) {
				continue;
			}
			
			if (Player.instance.level < questType.requiredLevel) {
				continue;
			}
			if (questType.requiredQuests != string.Empty && !IsQuestCompleted(questType.requiredQuests)) {
				continue;
			}
			// This is a substring test: requiredScenes "forest,cave" matches a loaded scene type
			// named "cave".
			if (questType.requiredScenes != string.Empty && !questType.requiredScenes.Contains(Scenes.loadedSceneType.name)) {
				continue;
			}
			
			AddQuest(questType.name);
			hasNew = true;
		}
		if (hasNew) {
			PlayerQuests.QuestsUpdateEvent();
		}
		
		return hasNew;
	}
	
	public static PlayerQuest AddQuest(String questName)  //реалиизация добавления квеста
	{
		// Duplicate names and unknown quest names both return null. A new quest starts with isNew
		// true, completed false and an empty progress list.
		if (IsExists(questName)) {
			return null;
		}
		
		QuestType questType = Quests.GetQuestType(questName);
		if (questType != null) 
		{
			PlayerQuest quest = new PlayerQuest();
			quest.questType = questType;  //привязывает экземпляр PlayerQuest к QUestType(находит нужный тип квеста по имени)
			quest.entitiesProgress = new ArrayList();
			playerQuests.Add(quest);
			return quest;
		}
		return null;
	}

	public static void CompleteQuest(PlayerQuest playerQuest, bool addReward = true) {
		if (playerQuest.completed) {
			return;
		}
		playerQuest.completed = true;
		if (addReward) {
			// Rewards go through AddItem, which raises ItemsUpdatedEvent and so runs
			// CheckCompletedQuests again.
			foreach (ItemPrice reward in playerQuest.questType.rewardItems) {
				PlayerItems.AddItem(reward.typeName, reward.count);
			}
		}
		//выполняем проверку на нвовые квеста, если их нет, то вызываем QuestsUpdateEvent (оправляется сообщение UI панельке,  чтобы она обновилась)
		if (!CheckNewQuests()) {
			// CheckNewQuests raises QuestsUpdateEvent itself when it added quests. Either way,
			// listeners get exactly one update.
			QuestsUpdateEvent();
		}
	}
	
	public static void UpdateQuestEntities(String entityName, String stateName)
	{
		foreach (PlayerQuest playerQuest in playerQuests)
		{
			//проверяем все сущности, необходимые для выполнения квеста
			foreach (QuestEntity questEntity in playerQuest.questType.requiredEntities)
			{
				// Progress counts only when both the entity name and the state name match. One
				// event can advance several quests.
				if (questEntity.entityName == entityName && questEntity.stateName == stateName) {
					PlayerQuestEntityProgress entity = playerQuest.GetOrCreateEntityProgess(playerQuest, entityName);
					entity.progress ++;
					// Example: with count 3, the third matching event marks the record completed.
					// Later events still raise progress.
					if (entity.progress >= questEntity.count) {
						entity.completed = true;
					}
				}
			}
		}
		//теперь проверяем, выполнен ли квест
		CheckCompletedQuests();
	}

	public static PlayerQuest GetPlayerQuest(String questName)
	{
		foreach (PlayerQuest playerQuest in playerQuests)
		{
			if (playerQuest.questType.name == questName) {
				return playerQuest;
			}
		}
		return null;
	}

	public static bool IsExists(String questName)
	{
		foreach (PlayerQuest playerQuest in playerQuests)
		{
			if (playerQuest.questType.name == questName) {
				return true;
			}
		}
		return false;
	}
	
	public static bool IsQuestCompleted(String questName)
	{
		foreach (PlayerQuest playerQuest in playerQuests)
		{
			if (playerQuest.questType.name == questName && playerQuest.completed) {
				return true;
			}
		}
		return false;
	}

	void Awake()
	{
		instance = this;
		playerQuests = new ArrayList();
	}
	
	public static void Unserialize()
	{
		// Clearing first lets another profile load cleanly.
		playerQuests.Clear();// For change profiles. Очищаем наш лист квестов, чтобы можно было перезагружаться и работать с другим профилем
		//получаем сохранненую строку из Profile при помощи JSON и составляем из значений свой объект квеста с возможностью разархивирования
		JSONObject serializedQuests = new JSONObject( instance.serializedQuests );
		foreach (JSONObject serializedQuest in serializedQuests.list)  //распоковываем  
		{
			// Saved quests whose type no longer exists are skipped and dropped at the next save.
			// "new" and "completed" must be present.
			PlayerQuest playerQuest = AddQuest(serializedQuest.GetField("type").str);    //ищем по имени и возвращаем ссылку, дышим жизнью в квест, зная его имя
			if (playerQuest == null) continue;
			playerQuest.isNew = serializedQuest.GetField("new").b;   //распаковываем значенияя из строки сохранения
			playerQuest.completed = serializedQuest.GetField("completed").b;  
			
			if (serializedQuest.HasField("entities")) {
				ArrayList serializedEntities = serializedQuest.GetField("entities").list;  //распаковываем то, что записали в квест
				foreach (JSONObject serializedEntity in serializedEntities) {
					PlayerQuestEntityProgress entity = playerQuest.GetOrCreateEntityProgess(playerQuest, serializedEntity.GetField("entity").str);  //получаем ссылку на прогресс сущности
					entity.progress = (int)serializedEntity.GetField("progress").n;  //на эту сущность перезаписываем значения из струки предыдущего прагресса
					entity.completed = serializedEntity.GetField("completed").b;
				}
			}
		}
		
		// Quests that have become eligible since the save are added here.
		if (!CheckNewQuests()) {
			QuestsUpdateEvent();
		}
	
		// Removing the handler before adding it keeps exactly one subscription when Unserialize
		// runs for several profiles.
		PlayerItems.ItemsUpdatedEvent -= CheckCompletedQuests;
		PlayerItems.ItemsUpdatedEvent += CheckCompletedQuests;
	}
	
	//файл, который запсывается в объект сохранения. возвращает эту строку. вызывается из кода Profile
	public static String Serialize()
	{
		// Serialize quests
		JSONObject serializedQuests = new JSONObject(JSONObject.Type.ARRAY);
		// Each quest is stored as its type name, completed and new flags, and an entities array of
		// name, progress and completed. Unserialize reads the same fields.
		foreach (PlayerQuest playerQuest in playerQuests) 
		{
			JSONObject serializedQuest = new JSONObject(JSONObject.Type.OBJECT);
			serializedQuest.AddField("type", playerQuest.questType.name);   //название квеста
			serializedQuest.AddField("completed", playerQuest.completed);  //выполнен ли 
			serializedQuest.AddField("new", playerQuest.isNew);     //новый ли квест
			if(playerQuest.entitiesProgress != null) {   //если есть прогресс выполнения сущностей, то упаковываем в файл, что не null
				JSONObject serializedEntities = new JSONObject(JSONObject.Type.ARRAY);
				foreach (PlayerQuestEntityProgress entity in playerQuest.entitiesProgress) {
					JSONObject serializedEntity = new JSONObject(JSONObject.Type.OBJECT);
					serializedEntity.AddField("entity", entity.questEntity.entityName);
					serializedEntity.AddField("progress", entity.progress);
					serializedEntity.AddField("completed", entity.completed);
					serializedEntities.Add(serializedEntity);
				}
				serializedQuest.AddField("entities", serializedEntities);
			}
			serializedQuests.Add(serializedQuest);
		}
		
		instance.serializedQuests = serializedQuests.print();
		
		return instance.serializedQuests;
	}
}
