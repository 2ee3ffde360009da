/*
 * Hides the renderer on Start with a chance-in-100 probability; 0 never hides it and 100 always
 * does.
 */
using UnityEngine;

public class RandomVisible : MonoBehaviour {

	public int chance = 50;

	void Start () {
		
		if(Random.Range(0,100) < chance){
			renderer.enabled = false;
		}
		
	}
	
}
