/*
 * Gives the renderer a randomly chosen material and colour. The choice is made once in Awake and
 * reapplied on OnStateChange and OnViewChange, so it stays the same across those events.
 */
using UnityEngine;

public class RandomDiffuse : MonoBehaviour {

	public Color[] colors;
	public Material[] materials;
	
	private int colorId;
	private int materialId;

	void Awake (){
		
		// The integer Random.Range excludes its maximum, so an empty array yields 0, which
		// UpdateDiffuse never indexes.
		colorId = Random.Range(0, colors.Length);
		materialId = Random.Range(0, materials.Length);
		
		UpdateDiffuse();
		
	}
	
	void OnStateChange (){
		UpdateDiffuse();
	}
	
	void OnViewChange (){
		UpdateDiffuse();
	}
	
	void UpdateDiffuse() {
		
		if(!renderer){
			return;
		}
		
		if(materials.Length != 0){
			renderer.material = materials[materialId];
		}
		
		// The colour is set after the material so it tints the newly assigned material.
		if(colors.Length != 0){
			renderer.material.color = colors[colorId];
		}
		
	}

}
