/*
 * Creates entity objects from JSON records and tracks them in two static lists: every loaded
 * object, and those that DeleteLoadedEntities removes. LoadEntity finds the type from the record's
 * "asset" field and may skip the record by chance in random-spawn scenes. It then instantiates the
 * prefab, lets the Entity component read the record, and parents the object under the player
 * container or the current scene. LoadEntities filters records by scene, waits until the frame
 * ends, then raises the player and update events. Awake must run first, since it creates both
 * lists and replaces any existing ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EntityType : ItemTypeBase {	
		
	// the entity prefab
	public GameObject entityPrefab;
	// entity can be unpacked (become item)
	public bool unpackable;
	
	// entity states (for behavior library)
	public EntityStateType[] states;
	// entity recipes
	public ItemRecipeType[] recipes;	
	
	/// <summary>
	/// Chance out of 100; values of 100 or more always spawn, and 0 or less never do.
	/// </summary>
	public int spawnChance;
}

public class Entities : MonoBehaviour {
	
	// params
	public EntityType[] types;
		
	// singleton static
	public static ArrayList loadedEntities;
	public static ArrayList autodeleteEntities;
	public static Entities instance;
	
	/// <summary>
	/// Needs a subscriber before LoadEntities or DestroyEntity run, since both invoke it directly.
	/// </summary>
	public static CallbackVoid OnEtitiesUpdateEvent;

	void Awake () {
		instance = this;
		loadedEntities = new ArrayList ();
		autodeleteEntities = new ArrayList ();
	}
	
	public static EntityType GetEntityType (string name) {
		foreach (EntityType entityType in instance.types) {
			if (entityType.name == name) 
				return entityType;
		}
		return null;
	}
	
	// get entity by name
	public static Entity GetEntityByName (string entityName) {
		foreach (GameObject entityObject in loadedEntities) {
			if (entityObject.name == entityName)
				return entityObject.GetComponent <Entity> ();
		}
		return null;
	}
	
	public static GameObject LoadEntity (JSONObject entityData, bool playerEntity = false, bool autodelete = true) {
		
		// get entity type
		string typeName = entityData.GetField ("asset").str;
		EntityType type = GetEntityType (typeName);
		
		if (type == null) {
			Console.Error ("Entity type " + typeName + " not found");
			return null;
		}
		
		// this entity is not a player entity
		if (Scenes.loadedSceneType != null && Scenes.loadedSceneType.randomSpawn && !playerEntity) {
			// The roll is 0 to 99, so with spawnChance 30 the entity is kept when the roll is 70
			// or more, which is 30 rolls in 100.
			int roll = Random.Range (0, 100);
			if (type.spawnChance < 100 - roll) return null;
		}
		
		// create entity object
		GameObject entityObject = Instantiate (type.entityPrefab) as GameObject;	
		// Removing the suffix lets GetEntityByName match instances by the prefab's name.
		entityObject.name = entityObject.name.Replace ("(Clone)", string.Empty);
		entityObject.transform.position = Vector3.zero;
		
		// get entity component
		Entity entity = entityObject.GetComponent <Entity> ();
		if (entity) {
			entity.LoadParameters (entityData);
		}
		
		if (playerEntity) {
			entityObject.transform.parent = PlayerEntities.instance.transform;
		} else if (Scenes.loadedScene) {
			entityObject.transform.parent = Scenes.loadedScene.transform;
		}
		
		loadedEntities.Add (entityObject);
		if (autodelete) autodeleteEntities.Add (entityObject);
		
		return entityObject;
	}
	
	public static IEnumerator LoadEntities (JSONObject serializedEntities, bool playerEntitities = true) {
		
		Console.Log ("Load " + serializedEntities.list.Count + " entities");
		foreach (JSONObject entityData in serializedEntities.list) {
			string sceneName = entityData.GetField ("scene").str;
			// A record whose scene field is literally "scene" loads in any scene; other records
			// load only in the scene with that name.
			if (sceneName == "scene" || sceneName == Scenes.loadedScene.name) {
				LoadEntity (entityData, playerEntitities);
			}
		}
		yield return new WaitForEndOfFrame ();
		// Serialization and the events happen only after the frame in which every record was
		// instantiated has ended.
		if (playerEntitities) {
			PlayerEntities.Serialize ();
			PlayerEntities.OnEntityAddEvent ();
		}
				
		// dispatch update event
		OnEtitiesUpdateEvent ();
	}
	
	public static void DeleteLoadedEntities () {
		foreach (GameObject entity in autodeleteEntities) {
			loadedEntities.Remove (entity);
			Destroy (entity);
		}
		// Cleared after the loop, because removing items from autodeleteEntities inside its own
		// foreach would make the enumerator throw.
		autodeleteEntities.Clear ();
	}
	
	public static void DestroyEntity (GameObject destroyEntity, bool dispatchEvent = true) {
		foreach (GameObject entity in loadedEntities) {
			if (entity == destroyEntity) {
				loadedEntities.Remove (entity);
				Destroy (entity);
				// dispatch update event
				if (dispatchEvent) OnEtitiesUpdateEvent ();
				// Returning right after Remove keeps the foreach from moving on over the list it
				// just changed.
				return;
			}
		}	
		// An object missing from the list is still destroyed, and the event is still sent.
		if (destroyEntity) Destroy (destroyEntity);
				
		if (dispatchEvent) OnEtitiesUpdateEvent ();
	}
}
