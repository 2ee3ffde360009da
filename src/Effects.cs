/*
 * Spawns effect prefabs chosen by name from a list set in the inspector, and can destroy the copy
 * after a delay.
 */
using UnityEngine;

public class Effects : MonoBehaviour {
	
	// params
	public GameObject[] prefabs;
	
	// singleton
	public static Effects instance;

	void Awake () {
		instance = this;
	}
	
	/// <summary>
	/// Linear search on the exact name; the first match wins, and an unknown name gives null, which
	/// Spawn returns.
	/// </summary>
	public static GameObject GetEffectPrefab (string name) {
		foreach (GameObject effect in instance.prefabs) {
			if (effect.name == name)
				return effect;
		}
		return null;
	}
	
	public static GameObject Spawn (string name, Vector3 position, float autoDestruct = 0) {
		GameObject effect = GetEffectPrefab (name);
		if (effect == null)
			return null;
		
		// spawn effect
		GameObject e = Instantiate (effect) as GameObject;
		// set position
		e.transform.position = position;
		
		// destroy by timeout
		if (autoDestruct != 0)
			Destroy (e, autoDestruct);
		
		return e;
	}
}
