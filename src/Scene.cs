/*
 * Stores a scene's lighting and its entities as JSON. Save copies the current ambient light,
 * skybox and serialized entities into the fields, and Start applies the stored lighting again when
 * the scene starts.
 */
using UnityEngine;
using System;

public class Scene : MonoBehaviour {

	public Color ambient;
	public Material skybox;
	public string entitiesList;
	public static Scene instance;
	void Awake(){
		instance = this;
	}
	void Start(){
		RenderSettings.ambientLight = ambient;
		RenderSettings.skybox = skybox;
	}
	public void Save(){
		ambient = RenderSettings.ambientLight;
		skybox = RenderSettings.skybox;
		entitiesList = SerializeSceneEntities();
	}
	public string SerializeSceneEntities(){

		JSONObject scene = new JSONObject(JSONObject.Type.ARRAY);
		
		var objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		GameObject entitiesGameObject = null;
		// Only root objects named Entities are used; if several exist, the last one enumerated
		// wins.
		foreach (GameObject so in objects){
			if (so.transform.parent == null){
				if (!so.name.Contains("Test")){
					if (so.name == "Entities"){
						entitiesGameObject = so;
					}
				}
			}
		}
		if (entitiesGameObject){
			var ent = entitiesGameObject.transform.GetComponentsInChildren<Entity>();
			foreach (Entity entity in ent){
				scene.Add(
					entity.Serialize("scene", true)
				);
			}
			return scene.print();
		}
		return string.Empty;
	}

}
