/*
 * Keeps a registry of scene types and provides a coroutine that swaps the loaded scene prefab.
 * LoadScene destroys the current instance, saves player entities and clears the loaded entities.
 * It then instantiates the named prefab and loads that scene's stored entities, followed by the
 * player's, before calling back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class Scenes : MonoBehaviour {

	public SceneType[] types;
	public static GameObject loadedScene;
	public static SceneType loadedSceneType;
	public static Scenes instance;

	void Awake(){
		instance = this;
	}


	/// <summary>
	/// Returns the first type whose name matches, or null.
	/// </summary>
	public static SceneType GetSceneType(string name){
		foreach (var type in instance.types){
			if (type.name == name){
				return type;
			}
		}
		return null;
	}

	/// <summary>
	/// True while LoadScene runs; cleared 0.1 s after the callback.
	/// </summary>
	public static bool loadNow = false;

	public static IEnumerator LoadScene(string sceneName, Callback callback = null, string gridName = "scenes"){
		Console.Log("Load Game Scene " + sceneName);


		/// Prepare loading screen
		loadNow = true;
		
		if (loadedScene){
			Destroy(loadedScene);
		}
		/// Serialize old player scene
		if (loadedScene){
			PlayerEntities.Serialize();
		}
		
		Entities.DeleteLoadedEntities();
		yield return new WaitForFixedUpdate();
		
		

		/// Instantiate new scene
		loadedScene = Instantiate(GetSceneType(sceneName).prefab) as GameObject;
		loadedScene.name = sceneName;
		loadedScene.transform.position = Vector3.zero;
		loadedSceneType = GetSceneType(sceneName);
		
		// Load scene entities			    
		yield return instance.StartCoroutine(Entities.LoadEntities(new JSONObject(loadedScene.GetComponent<Scene>().entitiesList), false));
		
		
		/// Load player entities   
		yield return instance.StartCoroutine(Entities.LoadEntities(new JSONObject(PlayerEntities.instance.serializedEntities), true));
		
		if (callback != null){
			callback(loadedScene);
		}

		yield return new WaitForSeconds(0.1f);
		loadNow = false;
		

				
	}
	
		
		
	
}
