/*
 * Tracks the entities the player owns. Live entities are the Entity children of this object in the
 * loaded scene. Entities from other scenes survive only as JSON in serializedEntities. Serialize
 * merges the two, so every change in the current scene is written back into one array for Profile.
 */
using UnityEngine;
using System;

public class PlayerEntities : MonoBehaviour
{
	public String	serializedEntities;
	public static bool	serializeNow = false;
	
	public static CallbackVoid OnEntityAddEvent = null;
	
	public static PlayerEntities instance;

	void Awake()
	{
		instance = this;
	}
	
	public static Entity[] GetPlayerEntities()
	{
		// Includes nested children. GetEntityByName returns the first of these whose GameObject
		// name matches.
		return instance.transform.GetComponentsInChildren<Entity>();
	}
	
	public static Entity GetEntityByName(String entityName)
	{
		Entity[] entities = GetPlayerEntities();
		foreach (Entity entity in entities)
		{
			if (entity.name == entityName) {
				return entity;
			}
		}
		
		return null;
	}
	
	public static GameObject AddEntity(MonoBehaviour sender, JSONObject entityData)
	{
		GameObject go = Entities.LoadEntity(entityData, true);
		// Serialize runs at once, so the new entity is already in serializedEntities before sender
		// and OnEntityAddEvent are notified.
		Serialize();
		if (sender) {
			sender.SendMessage("OnAddEntity", go, SendMessageOptions.DontRequireReceiver);
		}
		OnEntityAddEvent.Invoke();
		return go;
	}
	
	public static GameObject AddEntity(MonoBehaviour sender, String name, bool frozen = false)
	{
		JSONObject entityData = new JSONObject();
		entityData.AddField("asset", name);
		if (frozen) {
			entityData.AddField("frozen", true);
		}
		return AddEntity(sender, entityData);
	}

	// Return all entities (in all scenes)
	public static JSONObject GetFullEntitiesList()
	{
		return new JSONObject(PlayerEntities.Serialize());
	}
	
	public static String Serialize()
	{
		JSONObject serializedEntities = new JSONObject(JSONObject.Type.ARRAY);
		
		// serializedEntities must parse as an array whose entries each carry a "scene" field.
		// Entries of the loaded scene are dropped here and rebuilt from the live children below.
		JSONObject existedEntities = new JSONObject(instance.serializedEntities);
		foreach (JSONObject existedEntity in existedEntities.list)
		{
			// Copy entities that are not in loaded scene
			if (existedEntity.GetField("scene").str != Scenes.loadedScene.name) {
				serializedEntities.Add(existedEntity);
			}
		}
		
		Entity[] entities = GetPlayerEntities();
		foreach (Entity entity in entities)
		{
			// Scenes.loadedScene must be set. Every live entity is tagged with its name, so the
			// next Serialize can tell scenes apart.
			serializedEntities.Add( entity.Serialize(Scenes.loadedScene.name, true) );
		}
		
		instance.serializedEntities = serializedEntities.print();
		return instance.serializedEntities;
	}
}
